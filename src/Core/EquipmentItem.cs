/*
 * Models a dice item by skin, type and level, and holds the static rules for creating dice and
 * merging two of them into one. The factory methods draw from the registered skin and type lists.
 * MergeItems tests its inputs against an ordered chain of cases: blank upgrades, skin transfers,
 * skin rerolls, then equal-level merges that either raise the level or roll a blank or a new type.
 * Descriptions come from a per-type provider table, which is passed the item's Level.
 */
using System.Collections.Generic;
using UnityEngine;
using RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders;

namespace RallaLia.DiceBreaker.Core
{
  public class EquipmentItem
  {
    /// <summary>
    /// Index 0 must stay the default skin, because GetDefaultDiceSkinName reads index 0 and
    /// GetRandomDiceSkin draws only from index 1 up.
    /// </summary>
    private static List<string> RegistredSkins = new List<string>()
    {
      "default",
      "_diamonds",
      "_eyes",
      "_horny",
      "_horny2",
      "_metal",
      "_wood",
      "_dupa",
      "_boxes"
    };


    /// <summary>
    /// Only these types come from random dice and merge rolls. Types that appear only in
    /// DescriptionsProviders, such as add_harmonizer or enable_poisoning, arise only through
    /// CreateDiceOfType or the constructor.
    /// </summary>
    private static List<ItemType> RegistredTypes = new List<ItemType>()
    {
      ItemType.add_potion,
      ItemType.add_shield,
      ItemType.add_special_attack,

      ItemType.add_increase_damage,
      ItemType.add_increase_defense,
      ItemType.add_increase_critical_damage_chance,
      ItemType.add_increase_attack_time,
      ItemType.add_increase_bonus_chance,

      ItemType.stats_increase_damage,
      ItemType.stats_increase_critical_damage_chance,
      ItemType.stats_increase_defense_chance,
      ItemType.stats_increase_attack_time,
      ItemType.stats_increase_life,
      ItemType.stats_increase_incomes,
      ItemType.stats_increase_initiative,
    };


    /// <summary>
    /// Holds one provider per type, shared by every item. A type missing here makes
    /// GetItemDescriptionString return "ERROR".
    /// </summary>
    private static Dictionary<ItemType, IItemDescriptionProvider> DescriptionsProviders = new Dictionary<ItemType, IItemDescriptionProvider>()
    {
      { ItemType.blank, new DescriptionProvider_blank() },
      { ItemType.skin, new DescriptionProvider_skin() },
      { ItemType.add_potion, new DescriptionProvider_add_potion() },
      { ItemType.add_shield, new DescriptionProvider_add_shield() },
      { ItemType.add_special_attack, new DescriptionProvider_add_special_attack() },
      { ItemType.add_harmonizer, new DescriptionProvider_add_harmonizer() },
      { ItemType.add_increase_damage, new DescriptionProvider_add_increase_damage() },
      { ItemType.add_increase_defense, new DescriptionProvider_add_increase_defense() },
      { ItemType.add_increase_critical_damage_chance, new DescriptionProvider_add_increase_critical_damage_chance() },
      { ItemType.add_increase_attack_time, new DescriptionProvider_add_increase_attack_time() },
      { ItemType.add_increase_bonus_chance, new DescriptionProvider_add_increase_bonus_chance() },
      { ItemType.stats_increase_damage, new DescriptionProvider_stats_increase_damage() },
      { ItemType.stats_increase_critical_damage_chance, new DescriptionProvider_stats_increase_critical_damage_chance() },
      { ItemType.stats_increase_defense_chance, new DescriptionProvider_stats_increase_defense_chance() },
      { ItemType.stats_increase_attack_time, new DescriptionProvider_stats_increase_attack_time() },
      { ItemType.stats_increase_life, new DescriptionProvider_stats_increase_life() },
      { ItemType.stats_increase_incomes, new DescriptionProvider_stats_increase_incomes() },
      { ItemType.stats_increase_initiative, new DescriptionProvider_stats_increase_initiative() },
      { ItemType.add_clock_hand_speed_modifire, new DescriptionProvider_add_clock_hand_speed_modifire() },
      { ItemType.add_clock_hand_direction_modifire, new DescriptionProvider_add_clock_hand_direction_modifire() },
      { ItemType.add_clock_hand_random_speed_modifire, new DescriptionProvider_add_clock_hand_random_speed_modifire() },
      { ItemType.add_decrease_hit_sections, new DescriptionProvider_add_decrease_hit_sections() },
      { ItemType.add_decrease_damage, new DescriptionProvider_add_decrease_damage() },
      { ItemType.add_decrease_defense, new DescriptionProvider_add_decrease_defense() },
      { ItemType.enable_poisoning, new DescriptionProvider_enable_poisoning() },
    };


    #region Public properties
    public string Skin { get; set; }
    public ItemType Type { get; private set; }
    public ItemLevel Level { get; private set; }
    #endregion


    public EquipmentItem(string skin, ItemType type, ItemLevel level)
    {
      Skin = skin;
      Type = type;
      Level = level;
    }


    #region public methods
    public string GetItemDescriptionString()
    {
      IItemDescriptionProvider provider;
      if (DescriptionsProviders.TryGetValue(Type, out provider)) return provider.GetDescription(Level);
      else return "ERROR";
    }


    public string GetItemLevelString()
    {
      // The localized format needs a {0} slot, which is filled with the level text from
      // ConversionHelper.
      return string.Format(LocalizationManager.GetLocalizedString("item_level_format"), ConversionHelper.ItemLevelToString(Level));
    }
    #endregion


    #region Static methods

    #region skins

    /// <summary>
    /// A type's default skin is its enum name, so add_shield gives "add_shield". MergeItems
    /// compares Skin with this to tell an unskinned item from a reskinned one.
    /// </summary>
    public static string GetItemTypeDefaultSkinName(ItemType itemType)
    {
      return itemType.ToString();
    }


    public static EquipmentItem CreateBlankDice()
    {
      return CreateDiceOfType(ItemType.blank);
    }


    public static EquipmentItem CreateRandomDice()
    {
      return CreateDiceOfType(GetRandomDiceType());
    }


    public static EquipmentItem CreateSkinDice()
    {
      return new EquipmentItem(GetRandomDiceSkin(), ItemType.skin, ItemLevel.None);
    }


    public static EquipmentItem CreateDiceOfType(ItemType type)
    {
      if (type == ItemType.skin) return CreateSkinDice();

      return new EquipmentItem(GetItemTypeDefaultSkinName(type), type, ItemLevel.Lv1);
    }


    public static string GetDefaultDiceSkinName()
    {
      return RegistredSkins[0];
    }


    public static string GetRandomDiceSkin()
    {
      // Unity's integer Random.Range excludes its upper bound, so this picks indexes 1 to Count-1
      // and never the default skin.
      return RegistredSkins[Random.Range(1, RegistredSkins.Count)];
    }


    public static ItemType GetRandomDiceType()
    {
      return RegistredTypes[Random.Range(0, RegistredTypes.Count)];
    }


    /// <summary>
    /// Returns on the first case that matches, and result is null whenever false is returned. For
    /// example, a blank merged with add_shield Lv2 gives add_shield Lv3 with the shield's skin, and
    /// the blank's own level is ignored.
    /// </summary>
    public static bool MergeItems(EquipmentItem first, EquipmentItem second, out EquipmentItem result)
    {
      result = null;

      if (first == null || second == null)
      {
        result = null;
        return false;
      }

      // Increase leaves Lv6 unchanged, so a Lv6 item still merges with a blank but stays Lv6.
      if (first.Type == ItemType.blank &&
          second.Type != ItemType.blank &&
          second.Type != ItemType.skin)
      {
        result = new EquipmentItem(second.Skin, second.Type, second.Level.Increase());
        return true;
      }

      if (second.Type == ItemType.blank &&
          first.Type != ItemType.blank &&
          first.Type != ItemType.skin)
      {
        result = new EquipmentItem(first.Skin, first.Type, first.Level.Increase());
        return true;
      }

      // The skin die lends its skin, and the other item keeps its type and level.
      if (first.Type == ItemType.skin &&
          second.Type != ItemType.blank &&
          second.Type != ItemType.skin)
      {
        result = new EquipmentItem(first.Skin, second.Type, second.Level);
        return true;
      }

      if (second.Type == ItemType.skin &&
          first.Type != ItemType.blank &&
          first.Type != ItemType.skin)
      {
        result = new EquipmentItem(second.Skin, first.Type, first.Level);
        return true;
      }

      if (first.Type == ItemType.skin &&
          second.Type == ItemType.skin)
      {
        // Rerolls until the new skin differs from both inputs. Two of the eight non-default skins
        // can be excluded, so at least six remain.
        do result = CreateSkinDice();
        while (result.Skin == first.Skin || result.Skin == second.Skin);
        return true;
      }

      // The remaining pairs are two blanks, a blank with a skin die, or two real types, and any of
      // them merges only at equal levels.
      if (first.Level != second.Level) return false;

      if (first.Type == second.Type)
      {
        // Keeps the skin that is not the type's default, so a custom skin survives. Two Lv1 blanks
        // take this path and become one Lv2 blank.
        if (first.Skin == GetItemTypeDefaultSkinName(first.Type))
          result = new EquipmentItem(second.Skin, first.Type, first.Level.Increase());
        else
          result = new EquipmentItem(first.Skin, first.Type, first.Level.Increase());

        return true;
      }

      if (Random.value < GameManager.Instance.GetChanceToGetBlank())
      {
        result = CreateBlankDice();
        // CreateBlankDice starts at Lv1, so the blank is reset to the level both inputs share.
        result.Level = first.Level;

        return true;
      }

      ItemType itemType;

      // Rerolls until the type differs from both inputs, then gives the result that type's default
      // skin.
      do itemType = GetRandomDiceType();
      while (itemType == first.Type || itemType == second.Type);

      result = new EquipmentItem(GetItemTypeDefaultSkinName(itemType), itemType, first.Level);

      return true;
    }


    /// <summary>
    /// Returns a fixed skin name that is not in RegistredSkins, so random picks never produce it.
    /// </summary>
    public static string GetDiceRangerSkinName()
    {
      return "_ranger_dice";
    }

    #endregion

    #endregion
  }
}
