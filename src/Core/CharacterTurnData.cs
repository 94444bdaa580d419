using System.Collections.Generic;
using SimpleMessageSystem;
using UnityEngine;

namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// One side of a battle: its statistics with the active modifiers on top, its life, its stock
  /// of potions, shields and special attacks, its diamonds, its dice and its shop purchases. The
  /// setters of the shown numbers send the messages the status widgets wait for.
  /// </summary>
  public class CharacterTurnData
  {
    private const int BONUS_CASH = 5;

    private CharacterStatistics _baseStatistics;
    private Dictionary<ItemType, int> _boughtItems = new Dictionary<ItemType, int>();
    private float _shieldTimeLeft;
    private float _life;
    private int _diamonds;
    private int _numberOfPotions;
    private int _numberOfShields;
    private int _numberOfSpecialAttacks;


    #region Public properties
    /// <summary>
    /// Rebuilt from the base and the modifiers at each round end, so a raise made during the
    /// round (the defence test's DefenseChance) lasts until then.
    /// </summary>
    public CharacterStatistics Statistics { get; private set; }
    public EquipmentItem[] Equipment { get; private set; }
    public bool IsPlayer { get; private set; }
    public List<Modifire> Modifires { get; private set; }
    public DiceRoll[] DiceThrowResults { get; private set; }
    public BattleAction Action { get; set; }

    /// <summary>
    /// The damage this side has dealt; the special attack deals it again, times
    /// SpecialAttackDamage.
    /// </summary>
    public float CumulateDamage { get; set; }

    /// <summary>
    /// Life still to come from the potions drunk.
    /// </summary>
    public float LifeToHeal { get; private set; }

    public float Life
    {
      get { return _life; }
      set
      {
        _life = value;
        SMS.SendMessage(IsPlayer ? MessageType.PlayerLifesNumberChanged : MessageType.OpponentLifesNumberChanged);
      }
    }

    public float LifeNormalized
    {
      get { return Life / Statistics.Life; }
    }

    public bool ShieldIsActive
    {
      get { return _shieldTimeLeft > 0f; }
    }

    public int Diamonds
    {
      get { return _diamonds; }
      set
      {
        _diamonds = value;
        SMS.SendMessage(MessageType.DiamondsNumberChanged);
      }
    }

    public int NumberOfPotions
    {
      get { return _numberOfPotions; }
      set
      {
        _numberOfPotions = value;
        SMS.SendMessage(MessageType.PotionsNumberChanged);
      }
    }

    public int NumberOfShields
    {
      get { return _numberOfShields; }
      set
      {
        _numberOfShields = value;
        SMS.SendMessage(MessageType.ShieldsNumberChanged);
      }
    }

    public int NumberOfSpecialAttacks
    {
      get { return _numberOfSpecialAttacks; }
      set
      {
        _numberOfSpecialAttacks = value;
        SMS.SendMessage(MessageType.SpecialAttacksNumberChanged);
      }
    }
    #endregion


    /// <summary>
    /// Takes the statistics as they stand (the player's already hold his level and stats dice);
    /// the potion, shield and special attack dice set the strength of those items. Empty
    /// equipment slots are null.
    /// </summary>
    public CharacterTurnData(CharacterStatistics statistics, EquipmentItem[] equipment, bool isPlayer)
    {
      Equipment = equipment;
      IsPlayer = isPlayer;
      Modifires = new List<Modifire>();
      _baseStatistics = statistics.Clone();

      ItemLevel level = GetLevelOfItemType(ItemType.add_potion);
      if (level != ItemLevel.None) _baseStatistics.PotionHealingAmount = GameManager.Instance.GetPotionHealingAmount(level);
      level = GetLevelOfItemType(ItemType.add_shield);
      if (level != ItemLevel.None) _baseStatistics.ShieldDuration = GameManager.Instance.GetShieldDuration(level);
      level = GetLevelOfItemType(ItemType.add_special_attack);
      if (level != ItemLevel.None) _baseStatistics.SpecialAttackDamage = GameManager.Instance.GetSpecialAttackDamage(level);

      RefreshStatistics();
      _life = Statistics.Life;
    }


    #region Public methods
    /// <summary>
    /// The best equipped die of the type counts; None when no die of the type is equipped.
    /// </summary>
    public ItemLevel GetLevelOfItemType(ItemType type)
    {
      ItemLevel level = ItemLevel.None;
      for (int i = 0; i < Equipment.Length; i++)
      {
        if (Equipment[i] != null && Equipment[i].Type == type && Equipment[i].Level > level) level = Equipment[i].Level;
      }
      return level;
    }


    /// <summary>
    /// A new throw of every die, none marked.
    /// </summary>
    public void RollDices()
    {
      DiceThrowResults = new DiceRoll[DiceBreakerRules.DICES_COUNT];
      for (int i = 0; i < DiceThrowResults.Length; i++)
      {
        DiceValue value = (DiceValue)Random.Range((int)DiceValue.One, (int)DiceValue.Six + 1);
        DiceThrowResults[i] = new DiceRoll { Value = value, DesiredValue = value };
      }
    }


    /// <summary>
    /// The attack time of the throw in tenths of a second: AttackTime plus one tenth per pip, a
    /// die marked for a redraw counting with the face the player chose for it.
    /// </summary>
    public float GetPredictedAttackTime()
    {
      float time = Statistics.AttackTime * 10f;
      for (int i = 0; i < DiceThrowResults.Length; i++)
      {
        time += (int)DiceThrowResults[i].DesiredValue + 1;
      }
      return time;
    }


    /// <summary>
    /// The attack time of the throw in seconds, the redrawn dice included.
    /// </summary>
    public float GetTotalAttackTime()
    {
      return GetPredictedAttackTime() / 10f;
    }


    /// <summary>
    /// Refused (false) while the side has a modifier of the same kind or one that blocks it. The
    /// effect of a new modifier on the statistics starts at once.
    /// </summary>
    public bool AddModifire(Modifire modifire)
    {
      if (Modifires.Exists(m => m.GetType() == modifire.GetType() || m.Blocks(modifire))) return false;

      Modifires.Add(modifire);
      modifire.ApplyOnStatistics(Statistics);
      SMS.SendMessage(MessageType.ModifiresListChanged);
      SMS.SendMessage(new ItemTypeMessage(modifire.Type));
      return true;
    }


    /// <summary>
    /// Adds the modifier and lets it act at once (a bought poison hurts now, not only at the round
    /// end).
    /// </summary>
    public void AddModifireAndApply(Modifire modifire)
    {
      if (AddModifire(modifire)) modifire.Apply(this);
    }


    public bool HasModifireOfType<T>() where T : Modifire
    {
      return Modifires.Exists(m => m is T);
    }


    public void OnBuyItem(ItemType type)
    {
      _boughtItems[type] = NumberOfBoughtItemsOfType(type) + 1;
    }


    public int NumberOfBoughtItemsOfType(ItemType type)
    {
      int number;
      _boughtItems.TryGetValue(type, out number);
      return number;
    }


    /// <summary>
    /// Called on each damaging hit of the player: with the Income chance BONUS_CASH goes to the
    /// player's cash at once.
    /// </summary>
    public void TryAddBonusCash()
    {
      if (Random.value < Statistics.Income)
      {
        GameManager.Instance.GetPlayer().Cash += BONUS_CASH;
        SMS.SendMessage(MessageType.CashChanged);
      }
    }


    /// <summary>
    /// A potion heals PotionHealingAmount of the full life over PotionDelay seconds.
    /// </summary>
    public void UsePotion()
    {
      NumberOfPotions--;
      LifeToHeal += Statistics.PotionHealingAmount * Statistics.Life;
    }


    public void UseShield()
    {
      NumberOfShields--;
      _shieldTimeLeft = Statistics.ShieldDuration;
    }


    /// <summary>
    /// Called every frame of the battle: heals (never past the full life, and not a knocked out
    /// side) and runs the shield time down.
    /// </summary>
    public void Update(float deltaTime)
    {
      _shieldTimeLeft -= deltaTime;
      if (LifeToHeal > 0f && Life > 0f)
      {
        float heal = Mathf.Min(LifeToHeal, Statistics.PotionHealingAmount * Statistics.Life * deltaTime / Statistics.PotionDelay);
        LifeToHeal -= heal;
        Life = Mathf.Min(Life + heal, Statistics.Life);
      }
    }


    /// <summary>
    /// Between rounds: the modifiers act (poison) and count down, the expired ones go, and the
    /// statistics are rebuilt from the base and the modifiers left.
    /// </summary>
    public void OnTurnEnd()
    {
      for (int i = 0; i < Modifires.Count; i++)
      {
        Modifires[i].OnTurnEnd(this);
      }
      Modifires.RemoveAll(m => m.Duration <= 0);
      RefreshStatistics();
      SMS.SendMessage(MessageType.ModifiresListChanged);
    }
    #endregion


    private void RefreshStatistics()
    {
      Statistics = _baseStatistics.Clone();
      for (int i = 0; i < Modifires.Count; i++)
      {
        Modifires[i].ApplyOnStatistics(Statistics);
      }
    }
  }
}
