using System.Collections.Generic;
using RallaLia.DiceBreaker.Core.Presistance;
using UnityEngine;

namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// The player: cash, experience, the equipped dice, the bag and the unopened boxes.
  /// </summary>
  public class Player
  {
    public const int EQUIPMENT_SLOTS = 6;
    public const int BAG_SLOTS = 24;

    private CharacterStatistics _baseStatistics;

    public string Name { get; private set; }
    public string GUID { get; private set; }
    public int Cash { get; set; }
    public long Experience { get; set; }
    /// <summary>
    /// The equipped dice, one per slot; null is an empty slot.
    /// </summary>
    public EquipmentItem[] Equipment { get; private set; }
    /// <summary>
    /// The dice kept in the bag; null is an empty slot.
    /// </summary>
    public EquipmentItem[] Bag { get; private set; }
    public List<DiceBoxSize> Boxes { get; private set; }

    public int LevelIndex
    {
      get { return GameManager.Instance.GetPlayerLevelIndex(Experience); }
    }

    /// <summary>
    /// The base values with the bonus of the player's level and of the equipped stats_* dice.
    /// </summary>
    public CharacterStatistics Statistics
    {
      get
      {
        GameManager gameManager = GameManager.Instance;
        CharacterStatistics statistics = _baseStatistics.Clone();
        statistics.Life += gameManager.GetLevelLifeModifireValue(LevelIndex);
        statistics.Damage += gameManager.GetLevelDamageModifireValue(LevelIndex);

        foreach (EquipmentItem item in Equipment)
        {
          if (item == null) continue;

          switch (item.Type)
          {
            case ItemType.stats_increase_life:
              statistics.Life += gameManager.GetLifeStatsModifireValue(item.Level);
              break;
            case ItemType.stats_increase_damage:
              statistics.Damage += gameManager.GetDamageStatsModifireValue(item.Level);
              break;
            case ItemType.stats_increase_critical_damage_chance:
              statistics.CriticalDamageChance += gameManager.GetCriticalDamageChanceStatsModifireValue(item.Level);
              break;
            case ItemType.stats_increase_defense_chance:
              statistics.DefenseChance += gameManager.GetDefenseChanceStatsModifireValue(item.Level);
              break;
            case ItemType.stats_increase_attack_time:
              statistics.AttackTime += gameManager.GetAttackTimeStatsModifireValue(item.Level);
              break;
            case ItemType.stats_increase_incomes:
              statistics.Income += gameManager.GetIncomeStatsModifireValue(item.Level);
              break;
            case ItemType.stats_increase_initiative:
              statistics.ChanceToGetDiamond += gameManager.GetIncreaseInitiativeModifireValue(item.Level);
              break;
          }
        }
        return statistics;
      }
    }

    public Player(string name, CharacterStatistics baseStatistics, PresistantPlayerData data)
    {
      Name = name;
      _baseStatistics = baseStatistics;
      // A new game's data has no GUID yet.
      GUID = string.IsNullOrEmpty(data.GUID) ? System.Guid.NewGuid().ToString() : data.GUID;
      Cash = data.Cash;
      Experience = data.Experience;
      Equipment = data.Equipment;
      Bag = data.Bag;
      Boxes = data.Boxes;
    }

    public PresistantPlayerData GetPresistantData()
    {
      return new PresistantPlayerData()
      {
        GUID = GUID,
        Cash = Cash,
        Experience = Experience,
        Equipment = Equipment,
        Bag = Bag,
        Boxes = Boxes
      };
    }

    public void AddNewBox(DiceBoxSize size)
    {
      Boxes.Add(size);
    }

    /// <summary>
    /// A box can be opened when the bag has a free slot for every die it holds.
    /// </summary>
    public bool CanOpenBox(int boxIndex)
    {
      int freeSlots = 0;
      foreach (EquipmentItem item in Bag)
      {
        if (item == null) freeSlots++;
      }
      return boxIndex < Boxes.Count && GameManager.Instance.GetBoxDicesCount(Boxes[boxIndex]) <= freeSlots;
    }

    /// <summary>
    /// Removes the box and puts its dice in the bag: random dice, each of them a skin die by chance.
    /// </summary>
    public EquipmentItem[] OpenBox(int boxIndex)
    {
      var dices = new EquipmentItem[GameManager.Instance.GetBoxDicesCount(Boxes[boxIndex])];
      Boxes.RemoveAt(boxIndex);

      for (int i = 0; i < dices.Length; i++)
      {
        if (Random.value < GameManager.Instance.GetBoxSkinDiceChance())
          dices[i] = EquipmentItem.CreateSkinDice();
        else
          dices[i] = EquipmentItem.CreateRandomDice();

        PlaceEquipmentItemInBag(dices[i]);
      }
      return dices;
    }

    /// <summary>
    /// Puts the die in the first free bag slot; with a full bag it is not kept.
    /// </summary>
    public void PlaceEquipmentItemInBag(EquipmentItem item)
    {
      for (int i = 0; i < Bag.Length; i++)
      {
        if (Bag[i] == null)
        {
          Bag[i] = item;
          return;
        }
      }
    }
  }
}
