namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Narrows every clock section. The strength does not depend on the level.
  /// </summary>
  public class DecreaseHitSectionsModifire : Modifire, IJudgmentClockDataModifire
  {
    private const float WIDTH_FACTOR = 0.6f;


    public DecreaseHitSectionsModifire() : base(ItemType.add_decrease_hit_sections, DEFAULT_DURATION)
    {
    }


    public void ApplyOnJudgmentClockData(JudgmentClockData data)
    {
      for (int i = 0; i < data.Sections.Length; i++)
      {
        data.Sections[i].Width *= WIDTH_FACTOR;
      }
      data.HasModifires = true;
    }
  }
}
