using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// The game's balance: the player's base values, the opponents, the episodes of every level and
  /// the values behind the GameManager getters. Read from Resources/BalanceData.json.
  /// </summary>
  public class BalanceData
  {
    public string DataVersion;
    public BaseSettings BaseSettings;
    /// <summary>
    /// Indexed [(byte)DificultyLevel][episode].
    /// </summary>
    public Episode[][] Episodes;
    public Dictionary<string, OpponentData> Opponents;
    /// <summary>
    /// Every battle's opponent in the order they are fought: the levels, their episodes and their
    /// battles one after another. Built from Episodes.
    /// </summary>
    [JsonIgnore]
    public string[] OpponentsOrder;

    /// <summary>
    /// Values per item level (index (sbyte)ItemLevel), by name.
    /// </summary>
    public Dictionary<string, float[]> ItemLevelValues;
    /// <summary>
    /// Values per difficulty level (index (byte)DificultyLevel), by name.
    /// </summary>
    public Dictionary<string, float[]> DificultyValues;

    public ShopItemData PotionShopItem;
    public ShopItemData ShieldShopItem;
    public ShopItemData SpecialAttackShopItem;
    public ShopItemData PoisonShopItem;

    /// <summary>
    /// Price and number of dice per box, index (int)DiceBoxSize.
    /// </summary>
    public int[] BoxPrices;
    public int[] BoxDicesCounts;
    /// <summary>
    /// The chance of each die from a box to be a skin die.
    /// </summary>
    public float BoxSkinDiceChance;

    public float ChanceToGetBlank;
    public int JudgmentClockBonus;
    public float JudgmentClockHandDefaultSpeed;
    public float OpponentChanceToGetDiamondsModifire;

    public bool IsInitialized { get; private set; }

    public void LoadGameData()
    {
      JsonConvert.PopulateObject(Resources.Load<TextAsset>("BalanceData").text, this);

      foreach (var opponent in Opponents)
      {
        opponent.Value.Id = opponent.Key;
      }

      var order = new List<string>();
      for (int level = 0; level < Episodes.Length; level++)
      {
        foreach (Episode episode in Episodes[level])
        {
          episode.Dificulty = (DificultyLevel)level;
          foreach (Battle battle in episode.Battles)
          {
            battle.Id = battle.OpponentId;
            order.Add(battle.OpponentId);
          }
        }
      }
      OpponentsOrder = order.ToArray();
      IsInitialized = true;
    }
  }
}
