/*
 * Decides a computer-controlled fighter's turn. OnActionSelection picks Attack or Defend from both
 * sides' life, the fighter's Attitude and some randomness, and buys shop items before setting the
 * action. The items are built once, on the first purchase, from the equipment of the self passed
 * in at that time. They are split into lists used when the other side attacks or defends, with
 * potion and shield also kept apart for defensive buying. During defense, DuringTheDefense checks
 * every 0.1 seconds whether to use a potion or a shield through the BattleManager singleton.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RallaLia.DiceBreaker.Core
{
    public class StandardAi : ICharacterAi
    {
        /// <summary>
        /// Seconds between checks in DuringTheDefense.
        /// </summary>
        private const float AI_INTERVAL = 0.1f;
        private const float CHANCE_TO_FORCE_ATTACK = 0.2f;
        private const float CHANCE_TO_IGNORE_PREFERE_DEFENSIVE_ITEM = 0.1f;
        /// <summary>
        /// Upper bound on purchase attempts per BuyItems call; failed attempts count too.
        /// </summary>
        private const int MAX_ITEMS_TO_BUY = 3;

        private List<BattleShopItem> _availableItems;
        private List<BattleShopItem> _playerAttackItems;
        private List<BattleShopItem> _playerDefenseItems;
        /// <summary>
        /// Set only in InitializeAvailableItems when the equipment has that item type; null means
        /// the fighter cannot buy it.
        /// </summary>
        private PotionItem _potionItem;
        private ShieldItem _shieldItem;

        /// <summary>
        /// Time left until the next check in DuringTheDefense, reduced by Time.deltaTime each
        /// frame.
        /// </summary>
        private float _delay = 0;

        public StandardAi()
        {
        }

        /// <summary>
        /// The branches are tried in order, and the first match decides. Before the first purchase
        /// _potionItem is still null, so the first call always takes OffensiveAndAttack, which also
        /// builds the item lists.
        /// </summary>
        public void OnActionSelection(CharacterTurnData self, CharacterTurnData other)
        {
            // Positive when self has the larger share of its life left; for example, 0.3 against
            // 0.7 gives -0.4.
            var deltaLife = self.LifeNormalized - other.LifeNormalized;

            if (_potionItem == null)
            {
                OffensiveAndAttack(self, other);
                return;
            }

            // Defensive play is considered only when the other side has chosen Attack.
            if (other.Action != BattleAction.Attack)
            {
                OffensiveAndAttack(self, other);
                return;
            }

            if (Random.value < CHANCE_TO_FORCE_ATTACK)
            {
                OffensiveAndAttack(self, other);
                return;
            }

            // Attacks whenever the estimated damage of one attack phase covers the other's
            // remaining life.
            if (CanKillOther(self, other))
            {
                OffensiveAndAttack(self, other);
                return;
            }

            // Low-life branch. With Attitude 0.4 it applies below 0.3 of life; an enemy under
            // max(0.08, 0.05) = 0.08 is then attacked, and otherwise the fighter buys defensively.
            if (self.LifeNormalized < (1f - self.Statistics.Attitude) / 2f)
            {
                if (other.LifeNormalized < Mathf.Max(self.Statistics.Attitude / 5f, 0.05f))
                {
                    OffensiveAndAttack(self, other);
                    return;
                }

                if (deltaLife > 1f - self.Statistics.Attitude)
                {
                    DefensiveAndAttck(self, other);
                    return;
                }

                DefensiveAndDefend(self, other);
                return;
            }

            // Example with Attitude 0.4: self at 0.5 is not in the low-life branch. Against an
            // enemy at 0.95 the delta is -0.45, below -0.4, so with a potion item equipped the
            // fighter defends.
            if (deltaLife < -self.Statistics.Attitude && self.GetLevelOfItemType(ItemType.add_potion) != ItemLevel.None)
            {
                DefensiveAndDefend(self, other);
                return;
            }

            OffensiveAndAttack(self, other);
        }

        private bool CanKillOther(CharacterTurnData self, CharacterTurnData other)
        {
            // Adds 3 seconds to AttackTime, multiplies by the attack rate taken from the mean of
            // the min and max delay, then by Damage. Example: AttackTime 5 and delays of 0.5 and
            // 1.5 give 8 s at 1 attack per second, so 8 attacks; with Damage 10 that is 80, enough
            // for 80 life or less.
            float cycleTime = self.Statistics.AttackTime + 3f;
            float cyclesPerSecond = 1f / ((self.Statistics.AttackMinDelay + self.Statistics.AttackMaxDelay) * 0.5f);
            float cycleCount = cycleTime * cyclesPerSecond;
            float finalDamage = self.Statistics.Damage * cycleCount;
            return other.Life <= finalDamage;
        }

        /// <summary>
        /// The three helpers differ only in whether buying prefers defensive items and which action
        /// is set; buying always comes first.
        /// </summary>
        private void DefensiveAndDefend(CharacterTurnData self, CharacterTurnData other)
        {
            BuyItems(self, other, true);
            self.Action = BattleAction.Defend;
        }

        private void DefensiveAndAttck(CharacterTurnData self, CharacterTurnData other)
        {
            BuyItems(self, other, true);
            self.Action = BattleAction.Attack;
        }

        private void OffensiveAndAttack(CharacterTurnData self, CharacterTurnData other)
        {
            BuyItems(self, other, false);
            self.Action = BattleAction.Attack;
        }

        private void BuyItems(CharacterTurnData self, CharacterTurnData other, bool prefereDefensive)
        {
            // The item lists are built on the first call, from the equipment of that call's self.
            if (_availableItems == null)
            {
                InitializeAvailableItems(self);
            }

            BattleShopItem item = DetermineDesiredItem(self, other, prefereDefensive);
            for (int i = 0; i < MAX_ITEMS_TO_BUY; i++)
            {
                if (item == null)
                {
                    break;
                }
                if (item.CanBuy(self, other))
                {
                    item.OnBuy(self, other, null);
                }
                // The desired item is chosen again after every attempt, bought or not, so the same
                // item may be picked several times; a null choice ends the loop early.
                item = DetermineDesiredItem(self, other, prefereDefensive);
            }
        }

        /// <summary>
        /// With prefereDefensive, there is a 0.9 chance (Random.value above 0.1) of asking for a
        /// potion while fewer than 3 are held, or else a shield while fewer than 3 are held.
        /// Otherwise it returns a random item from the list that matches the other side's action,
        /// or null if that list is empty.
        /// </summary>
        private BattleShopItem DetermineDesiredItem(CharacterTurnData self, CharacterTurnData other, bool prefereDefensive)
        {
            if (prefereDefensive)
            {
                if (_potionItem != null || _shieldItem != null)
                {
                    if (Random.value > CHANCE_TO_IGNORE_PREFERE_DEFENSIVE_ITEM)
                    {
                        if (self.NumberOfPotions < 3 && _potionItem != null)
                        {
                            return _potionItem;
                        }
                        if (self.NumberOfShields < 3 && _shieldItem != null)
                        {
                            return _shieldItem;
                        }
                    }
                }
            }
            if (other.Action == BattleAction.Defend)
            {
                // Random.Range with ints excludes the upper bound, so every index of the list can
                // come out.
                return _playerDefenseItems.Count > 0 ? _playerDefenseItems[Random.Range(0, _playerDefenseItems.Count)] : null;
            }
            else
            {
                return _playerAttackItems.Count > 0 ? _playerAttackItems[Random.Range(0, _playerAttackItems.Count)] : null;
            }
        }

        /// <summary>
        /// Each equipment entry adds at most one item object, and types with an empty case add
        /// nothing. The lists share the same objects, and Initialize is called once per object
        /// after all are added.
        /// </summary>
        private void InitializeAvailableItems(CharacterTurnData self)
        {
            _availableItems = new List<BattleShopItem>(6);
            _playerAttackItems = new List<BattleShopItem>(6);
            _playerDefenseItems = new List<BattleShopItem>(6);
            for (int i = 0; i < self.Equipment.Length; i++)
            {
                switch (self.Equipment[i].Type)
                {
                    case ItemType.add_potion:
                        _potionItem = new PotionItem();
                        _availableItems.Add(_potionItem);
                        _playerAttackItems.Add(_potionItem);
                        break;
                    case ItemType.add_shield:
                        _shieldItem = new ShieldItem();
                        _availableItems.Add(_shieldItem);
                        _playerAttackItems.Add(_shieldItem);
                        break;
                    case ItemType.add_special_attack:
                        break;
                    case ItemType.add_harmonizer:
                        break;
                    case ItemType.add_increase_damage:
                        var increaseDamageItem = new IncreaseDamageItem();
                        _availableItems.Add(increaseDamageItem);
                        _playerAttackItems.Add(increaseDamageItem);
                        _playerDefenseItems.Add(increaseDamageItem);
                        break;
                    case ItemType.add_increase_defense:
                        var increaseDefenseChanceItem = new IncreaseDefenseChanceItem();
                        _availableItems.Add(increaseDefenseChanceItem);
                        _playerAttackItems.Add(increaseDefenseChanceItem);
                        break;
                    case ItemType.add_increase_critical_damage_chance:
                        var increaseCriticalDamageChanceItem = new IncreaseCriticalDamageChanceItem();
                        _availableItems.Add(increaseCriticalDamageChanceItem);
                        _playerAttackItems.Add(increaseCriticalDamageChanceItem);
                        _playerDefenseItems.Add(increaseCriticalDamageChanceItem);
                        break;
                    case ItemType.add_increase_attack_time:
                        var increaseAttackTimeItem = new IncreaseAttackTimeItem();
                        _availableItems.Add(increaseAttackTimeItem);
                        _playerAttackItems.Add(increaseAttackTimeItem);
                        _playerDefenseItems.Add(increaseAttackTimeItem);
                        break;
                    case ItemType.add_increase_bonus_chance:
                        break;
                    case ItemType.add_clock_hand_speed_modifire:
                        var clockHandSpeedModifireItem = new ClockHandSpeedModifireItem();
                        _availableItems.Add(clockHandSpeedModifireItem);
                        _playerAttackItems.Add(clockHandSpeedModifireItem);
                        _playerDefenseItems.Add(clockHandSpeedModifireItem);
                        break;
                    case ItemType.add_clock_hand_direction_modifire:
                        var clockHandDirectionModifireItem = new ClockHandDirectionModifireItem();
                        _availableItems.Add(clockHandDirectionModifireItem);
                        _playerAttackItems.Add(clockHandDirectionModifireItem);
                        _playerDefenseItems.Add(clockHandDirectionModifireItem);
                        break;
                    case ItemType.add_clock_hand_random_speed_modifire:
                        var clockHandRandomSpeedModifireItem = new ClockHandRandomSpeedModifireItem();
                        _availableItems.Add(clockHandRandomSpeedModifireItem);
                        _playerAttackItems.Add(clockHandRandomSpeedModifireItem);
                        _playerDefenseItems.Add(clockHandRandomSpeedModifireItem);
                        break;
                    case ItemType.add_decrease_hit_sections:
                        var decreaseHitSectionsItem = new DecreaseHitSectionsItem();
                        _availableItems.Add(decreaseHitSectionsItem);
                        _playerAttackItems.Add(decreaseHitSectionsItem);
                        _playerDefenseItems.Add(decreaseHitSectionsItem);
                        break;
                    case ItemType.add_decrease_damage:
                        var decreaseDamageItem = new DecreaseDamageItem();
                        _availableItems.Add(decreaseDamageItem);
                        _playerAttackItems.Add(decreaseDamageItem);
                        break;
                    case ItemType.add_decrease_defense:
                        var decreaseDefenseItem = new DecreaseDefenseItem();
                        _availableItems.Add(decreaseDefenseItem);
                        _playerAttackItems.Add(decreaseDefenseItem);
                        _playerDefenseItems.Add(decreaseDefenseItem);
                        break;
                    case ItemType.enable_poisoning:
                        break;
                }
            }

            for (int i = 0; i < _availableItems.Count; i++)
            {
                _availableItems[i].Initialize();
            }
        }

        public void DuringTheAttack(CharacterTurnData self, CharacterTurnData other, float timeLeft)
        {
        }

        public void DuringTheDefense(CharacterTurnData self, CharacterTurnData other, float timeLeft)
        {
            if (_delay > 0)
            {
                _delay -= Time.deltaTime;
                return;
            }
            // Resets the timer, so the checks below run at most once per 0.1 s of frame time.
            _delay = AI_INTERVAL;

            var life = self.LifeNormalized;

            // Example: a PotionHealingAmount of 0.3 gives a threshold of 0.7 × 0.6 = 0.42 of life.
            // No potion is used while a HarmonizerModifire is on self.
            if (self.NumberOfPotions > 0 && self.LifeToHeal < 1f && life < (1f - self.Statistics.PotionHealingAmount) * 0.6f && self.HasModifireOfType<HarmonizerModifire>() == false)
            {
                SingleSceneSingleton<BattleManager>.Instance.ActivatePotionOnOpponent();
            }
            // Used only while more than 0.5 s of the defense remain and no shield is active; a
            // potion and a shield can both be used in the same check.
            if (self.NumberOfShields > 0 && self.ShieldIsActive == false && timeLeft > 0.5f && self.HasModifireOfType<HarmonizerModifire>() == false)
            {
                SingleSceneSingleton<BattleManager>.Instance.ActivateShieldOnOpponent();
            }
        }
    }
}
