namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Widens the bonus strip of every clock section by the value of its level, a fraction of the
  /// section's width (a strip never outgrows its section).
  /// </summary>
  public class IncreaseBonusHitSectionsModifire : Modifire, IJudgmentClockDataModifire
  {
    private float _value;


    public IncreaseBonusHitSectionsModifire(ItemLevel level) : base(ItemType.add_increase_bonus_chance, GameManager.Instance.GetIncreaseBonusHitSectionsModifireDuration(level))
    {
      _value = GameManager.Instance.GetIncreaseBonusHitSectionsModifireValue(level);
    }


    public void ApplyOnJudgmentClockData(JudgmentClockData data)
    {
      for (int i = 0; i < data.Sections.Length; i++)
      {
        data.Sections[i].BonusPercentWidth = UnityEngine.Mathf.Min(1f, data.Sections[i].BonusPercentWidth + _value);
      }
      data.HasModifires = true;
    }
  }
}
