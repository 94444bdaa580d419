using UnityEngine;

namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Rules of the attack throw.
  /// </summary>
  public static class DiceBreakerRules
  {
    /// <summary>
    /// A throw rolls one die per equipment slot.
    /// </summary>
    public const int DICES_COUNT = 6;


    /// <summary>
    /// One die may always be redrawn, and one per die showing One when there are more, so a poor
    /// throw gets more second chances.
    /// </summary>
    public static int MaxDicesToRedraw(DiceRoll[] diceRolls)
    {
      int ones = 0;
      for (int i = 0; i < diceRolls.Length; i++)
      {
        if (diceRolls[i].Value == DiceValue.One) ones++;
      }
      return Mathf.Max(1, ones);
    }
  }
}
