namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// The kind of a die. The names are used at run time: they build the localization keys
  /// ("description_of_" + name) and are the default skin names.
  /// </summary>
  public enum ItemType
  {
    blank,
    skin,

    add_potion,
    add_shield,
    add_special_attack,
    add_harmonizer,
    add_increase_damage,
    add_increase_defense,
    add_increase_critical_damage_chance,
    add_increase_attack_time,
    add_increase_bonus_chance,
    add_clock_hand_speed_modifire,
    add_clock_hand_direction_modifire,
    add_clock_hand_random_speed_modifire,
    add_decrease_hit_sections,
    add_decrease_damage,
    add_decrease_defense,
    enable_poisoning,

    stats_increase_damage,
    stats_increase_critical_damage_chance,
    stats_increase_defense_chance,
    stats_increase_attack_time,
    stats_increase_life,
    stats_increase_incomes,
    stats_increase_initiative
  }
}
