using System;
using System.Collections.Generic;

namespace RallaLia.DiceBreaker.Core.Presistance
{
  /// <summary>
  /// The save file's content, written as JSON.
  /// </summary>
  public class PresistantData
  {
    public DateTime Date;
    public PresistantPlayerData PlayerData;
    /// <summary>
    /// Battle statuses indexed [level][episode][battle], as BalanceData.Episodes.
    /// </summary>
    public BattleStatus[][][] Statuses;
    public Dictionary<string, string> Variables;
  }
}
