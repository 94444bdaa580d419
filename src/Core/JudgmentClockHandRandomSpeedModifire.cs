using System;
using UnityEngine;

namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Makes the clock hand speed up and slow down in a random rhythm; it still starts and ends
  /// where an even hand would, and never stops or turns back.
  /// </summary>
  public class JudgmentClockHandRandomSpeedModifire : Modifire, IJudgmentClockDataModifire
  {
    private const float MAX_SWING = 0.9f;
    private const int MAX_WAVES = 3;


    public JudgmentClockHandRandomSpeedModifire() : base(ItemType.add_clock_hand_random_speed_modifire, DEFAULT_DURATION)
    {
    }


    public void ApplyOnJudgmentClockData(JudgmentClockData data)
    {
      Func<float, float> position = data.CalculatePosition ?? (p => p * 360f);
      // The speed swings between 1 - swing and 1 + swing times the even speed, waves times a turn.
      float swing = UnityEngine.Random.Range(MAX_SWING * 0.5f, MAX_SWING);
      float waves = 2f * Mathf.PI * UnityEngine.Random.Range(1, MAX_WAVES + 1);
      data.CalculatePosition = p => position(p + swing * Mathf.Sin(waves * p) / waves);
      data.HasModifires = true;
    }
  }
}
