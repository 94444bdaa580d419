/*
 * Tests the battle rules: shop items with their prices and limits, modifiers and how long they
 * last, judgment-clock reshaping, poison, dice redraws and attack time, battle-summary rewards,
 * and the standard AI's purchases. xUnit creates a new instance for each fact. The constructor
 * therefore starts the game fresh every time, and Dispose resets the engine and deletes that
 * fact's data folder. Every side is built by Side with the same fixed statistics, so expected
 * numbers are written in terms of them. Count measures how many messages of one type an action
 * sends.
 */
using System;
using RallaLia.DiceBreaker;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Encounter;
using SimpleMessageSystem;
using UnityEngine;
using Xunit;

public class BattleRulesTests : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor body, so this folder is obtained before
    /// TestGame.Start runs. Dispose later deletes it recursively, with everything inside it.
    /// </summary>
    private readonly string _folder = TestGame.NewDataFolder();

    public BattleRulesTests()
    {
        TestGame.Start();
    }

    public void Dispose()
    {
        // The engine is reset before the folder is deleted, so no state from this fact carries
        // into the next one.
        Engine.Reset();
        System.IO.Directory.Delete(_folder, true);
    }

    private static GameManager Game { get { return GameManager.Instance; } }

    /// <summary>
    /// Every side starts with Life 100, Damage 10, DefenseChance 0.2, CriticalDamageChance 0.1,
    /// AttackTime 5 and PotionDelay 2. Figures in the asserts such as 10f + value, 0.2f or 96f are
    /// built from these. Dice may be empty (Side(false)) and may contain a null entry, as the
    /// potion fact shows.
    /// </summary>
    private static CharacterTurnData Side(bool isPlayer, params EquipmentItem[] dice)
    {
        var statistics = new CharacterStatistics { Life = 100f, Damage = 10f, DefenseChance = 0.2f, CriticalDamageChance = 0.1f, AttackTime = 5f, PotionDelay = 2f };
        return new CharacterTurnData(statistics, dice, isPlayer);
    }

    private static EquipmentItem Die(ItemType type, ItemLevel level)
    {
        return new EquipmentItem("default", type, level);
    }

    /// <summary>
    /// Counts only messages of this type that are delivered while the action runs. The listener is
    /// removed afterwards so it cannot count anything later.
    /// </summary>
    private static int Count(MessageType type, Action action)
    {
        int count = 0;
        uint id = SMS.AddListner(m => count++, type);
        action();
        SMS.RemoveListner(id);
        return count;
    }

    [Fact]
    public void StockItem_PriceRisesPerBuy_LimitByDieLevel_DiamondsMustCoverPrice()
    {
        // The side's dice are a null slot plus a level-3 potion die. The purchase limit is
        // expected to be read from the potion shop data at index Lv3.
        var self = Side(true, null, Die(ItemType.add_potion, ItemLevel.Lv3));
        var other = Side(false);
        var potion = new PotionItem();
        potion.Initialize();
        int limit = potion.GetLimit(self);
        Assert.Equal(Game.GetPotionShopItemData().Limits[(sbyte)ItemLevel.Lv3], limit);
        Assert.True(potion.IsAvailable(self, other));
        // The same side is not offered a ShieldItem, since its only die is a potion die.
        Assert.False(new ShieldItem().IsAvailable(self, other));

        // The i-th purchase (counting from zero) costs i + 1. For example, when i is 0 the price
        // is 1: holding 0 diamonds refuses the purchase, holding 11 allows it, and buying leaves
        // 10. This shows OnBuy subtracts exactly the price.
        for (int i = 0; i < limit; i++)
        {
            Assert.Equal(i + 1, potion.GetPrice(self));
            self.Diamonds = potion.GetPrice(self) - 1;
            Assert.False(potion.CanBuy(self, other));
            self.Diamonds += 11;
            Assert.True(potion.CanBuy(self, other));
            potion.OnBuy(self, other, null);
            Assert.Equal(10, self.Diamonds);
        }
        // After limit purchases, the potion count and the bought-item count both equal the limit,
        // and CanBuy is refused while the side still holds 10 diamonds.
        Assert.Equal(limit, self.NumberOfPotions);
        Assert.Equal(limit, self.NumberOfBoughtItemsOfType(ItemType.add_potion));
        Assert.False(potion.CanBuy(self, other));
    }

    [Fact]
    public void ModifireItems_BoostTheBuyer_NuisanceTheOther_OneAtATime()
    {
        // The opponent holds the level-1 nuisance die and the player holds the level-4 boost die.
        // Each side starts with 5 diamonds.
        var opponent = Side(false, Die(ItemType.add_decrease_defense, ItemLevel.Lv1));
        var player = Side(true, Die(ItemType.add_increase_defense, ItemLevel.Lv4));
        opponent.Diamonds = player.Diamonds = 5;

        var nuisance = new DecreaseDefenseItem();
        Assert.Null(nuisance.ShopItemName);
        Assert.False(nuisance.IsAvailable(player, opponent));
        // A nuisance bought by the opponent lands on the player, not on the buyer. It has no shop
        // name and is not offered to the side that lacks its die.
        nuisance.OnBuy(opponent, player, null);
        Assert.True(player.HasModifireOfType<DecreaseDefenseModifire>());
        Assert.False(opponent.HasModifireOfType<DecreaseDefenseModifire>());
        // A second copy of the same nuisance is refused while the first one is active.
        Assert.False(nuisance.CanBuy(opponent, player));

        var boost = new IncreaseDefenseChanceItem();
        Assert.True(boost.CanBuy(player, opponent));
        // The first boost costs 1 (5 diamonds become 4) and the next would cost 2. That second
        // purchase is refused even though 4 diamonds would cover it, so only one boost of this
        // kind can be active at a time.
        boost.OnBuy(player, opponent, null);
        Assert.Equal(4, player.Diamonds);
        Assert.Equal(2, boost.GetPrice(player));
        Assert.False(boost.CanBuy(player, opponent));
        // The base defense chance of 0.2 is halved to 0.1 by the nuisance, then the level-4 boost
        // value is added on top.
        Assert.Equal(0.2f * 0.5f + Game.GetIncreaseDefenseChanceModifireValue(ItemLevel.Lv4), player.Statistics.DefenseChance, 4);
    }

    [Fact]
    public void ABoostBoughtInAShopRound_LastsThroughTheRoundsAfterIt()
    {
        var player = Side(true, Die(ItemType.add_increase_damage, ItemLevel.Lv1));
        player.Diamonds = 1;
        player.Action = BattleAction.Shop;
        new IncreaseDamageItem().OnBuy(player, Side(false), null);
        int rounds = Game.GetIncreaseDamageModifireDuration(ItemLevel.Lv1);
        Assert.Equal(1, rounds);
        // The end of the shop round does not use up the boost's one-round duration, so the boost
        // still applies during the following attack round.
        player.OnTurnEnd();
        player.Action = BattleAction.Attack;
        Assert.Equal(10f + Game.GetIncreaseDamageModifireValue(ItemLevel.Lv1), player.Statistics.Damage, 4);
        player.OnTurnEnd();
        // Ending the attack round expires the boost, and Damage returns to the base value of 10.
        Assert.Equal(10f, player.Statistics.Damage, 4);
    }

    /// <summary>
    /// A boost adds its level's value, a nuisance takes a share; both last their rounds. (The other
    /// modifiers' rules are met in the shop, clock and dice tests.)
    /// </summary>
    [Fact]
    public void StatisticsModifires_LastTheirRoundsThenExpire()
    {
        const ItemLevel level = ItemLevel.Lv3;
        // Each case pairs a modifier, the statistic it changes and the value expected while it
        // lasts. The level-3 boost adds its value to the base 0.1. The damage nuisance takes 10
        // down to 7.
        var cases = new Tuple<Modifire, Func<CharacterStatistics, float>, float>[]
        {
            Tuple.Create<Modifire, Func<CharacterStatistics, float>, float>(new IncreaseCriticalDamageChanceModifire(level), s => s.CriticalDamageChance, 0.1f + Game.GetIncreaseCriticalDamageChanceModifireValue(level)),
            Tuple.Create<Modifire, Func<CharacterStatistics, float>, float>(new DecreaseDamageModifire(), s => s.Damage, 7f),
        };
        foreach (var c in cases)
        {
            var side = Side(true);
            float before = c.Item2(side.Statistics);
            int rounds = c.Item1.Duration;
            Assert.True(rounds >= 1);
            side.AddModifireAndApply(c.Item1);
            // The statistic holds the modified value for each of the Duration rounds. After that
            // many OnTurnEnd calls, it returns to its starting value and the modifier list is
            // empty.
            for (int round = 0; round < rounds; round++)
            {
                Assert.Equal(c.Item3, c.Item2(side.Statistics), 4);
                side.OnTurnEnd();
            }
            Assert.Equal(before, c.Item2(side.Statistics), 4);
            Assert.Empty(side.Modifires);
        }
    }

    [Fact]
    public void Modifires_OneOfAKind_RoundRaisesLastUntilRoundEnd()
    {
        var side = Side(false);
        // Only one modifier of a kind is allowed: a second damage boost is refused even at a
        // different level, and the level-6 value stays in place.
        Assert.True(side.AddModifire(new IncreaseDamageModifire(ItemLevel.Lv6)));
        Assert.False(side.AddModifire(new IncreaseDamageModifire(ItemLevel.Lv1)));
        Assert.Equal(10f + Game.GetIncreaseDamageModifireValue(ItemLevel.Lv6), side.Statistics.Damage, 4);
        // A direct change to a statistic lasts only until the end of the round. OnTurnEnd puts
        // DefenseChance back to 0.2 and sends exactly one ModifiresListChanged message.
        side.Statistics.DefenseChance += 0.5f;
        Assert.Equal(1, Count(MessageType.ModifiresListChanged, side.OnTurnEnd));
        Assert.Equal(0.2f, side.Statistics.DefenseChance, 4);
    }

    [Fact]
    public void ClockModifires_ReshapeThePlayersTests()
    {
        // Each clock starts with three sections of width 20 and bonus 0.1, and a hand speed of
        // 0.5.
        Func<JudgmentClockData> create = () => new JudgmentClockData
        {
            Speed = 0.5f,
            Sections = new[] { new HitSectionData { Width = 20f, BonusPercentWidth = 0.1f }, new HitSectionData { Width = 20f, BonusPercentWidth = 0.1f }, new HitSectionData { Width = 20f, BonusPercentWidth = 0.1f } }
        };
        var plain = create();
        plain.RandomizeSectionsPositions();
        // The unmodified layout places section i inside its own third of 360, keeping 30 away from
        // each edge. Section 0 lies in 30..90, section 1 in 150..210 and section 2 in 270..330.
        for (int i = 0; i < 3; i++)
        {
            Assert.InRange(plain.Sections[i].Position, 120f * i + 30f, 120f * i + 90f);
        }

        var data = create();
        data.RandomizeSectionsPositions();
        // All five clock modifiers are applied to a single clock, and the asserts below check
        // their combined effect.
        foreach (Modifire m in new Modifire[] { new JudgmentClockHandSpeedModifire(), new JudgmentClockHandDirectionModifire(), new JudgmentClockHandRandomSpeedModifire(), new DecreaseHitSectionsModifire(), new IncreaseBonusHitSectionsModifire(ItemLevel.Lv2) })
        {
            ((IJudgmentClockDataModifire)m).ApplyOnJudgmentClockData(data);
        }
        Assert.True(data.HasModifires);
        // After all the modifiers, the hand speed goes from 0.5 to 0.75.
        Assert.Equal(0.75f, data.Speed, 4);
        // The section positions now run in descending order.
        Assert.True(data.Sections[0].Position > data.Sections[1].Position && data.Sections[1].Position > data.Sections[2].Position);
        // The last section's width shrinks from 20 to 12, and its bonus width grows by the level-2
        // value.
        Assert.Equal(12f, data.Sections[2].Width, 4);
        Assert.Equal(0.1f + Game.GetIncreaseBonusHitSectionsModifireValue(ItemLevel.Lv2), data.Sections[2].BonusPercentWidth, 4);
        // The hand now starts at 360 and ends at 0. It strictly decreases across 0.01 steps of
        // progress, so it runs backwards.
        Assert.Equal(360f, data.CalculatePosition(0f), 3);
        Assert.Equal(0f, data.CalculatePosition(1f), 3);
        for (float p = 0.01f; p <= 1f; p += 0.01f)
        {
            Assert.True(data.CalculatePosition(p) < data.CalculatePosition(p - 0.01f));
        }
    }

    [Fact]
    public void Poison_HurtsWhenBoughtAndEachRound_NeverStacks_HarmonizerBlocksANewOne()
    {
        // The player holds a level-2 poison die and the opponent holds a level-1 harmonizer die.
        // Each side starts with 10 diamonds.
        var player = Side(true, Die(ItemType.enable_poisoning, ItemLevel.Lv2));
        var opponent = Side(false, Die(ItemType.add_harmonizer, ItemLevel.Lv1));
        player.Diamonds = opponent.Diamonds = 10;
        var poison = new PoisonItem();
        poison.Initialize();

        // Buying poison sends exactly one NotifyOnModifire message.
        int notified = Count(MessageType.NotifyOnModifire, () => poison.OnBuy(player, opponent, null));
        Assert.Equal(1, notified);
        Assert.False(poison.CanBuy(player, opponent));
        // A second poison, even at level 6, is refused while one is active.
        Assert.False(opponent.AddModifire(new PoisonModifire(ItemLevel.Lv6, false)));
        // The purchase costs the opponent 4 life at once, so Life goes from 100 to 96.
        Assert.Equal(96f, opponent.Life, 3);
        int rounds = opponent.Modifires[0].Duration;
        for (int round = 0; round < rounds; round++)
        {
            opponent.OnTurnEnd();
        }
        // Each of the poison's rounds costs 4 life more. For example, a Duration of 3 would leave
        // 96 - 12 = 84.
        float life = 96f - rounds * 4f;
        Assert.Equal(life, opponent.Life, 3);
        Assert.False(opponent.HasModifireOfType<PoisonModifire>());
        // Once the poison has expired, another round end costs nothing.
        opponent.OnTurnEnd();
        Assert.Equal(life, opponent.Life, 3);

        // This level-1 poison, created with true, causes no loss when it is added.
        Assert.True(opponent.AddModifire(new PoisonModifire(ItemLevel.Lv1, true)));
        Assert.Equal(life, opponent.Life, 3);
        new HarmonizerItem().OnBuy(opponent, player, null);
        Assert.True(opponent.HasModifireOfType<HarmonizerModifire>() && opponent.HasModifireOfType<PoisonModifire>());
        // With the harmonizer and the poison both active, the next round end costs 2 life.
        opponent.OnTurnEnd();
        Assert.Equal(life - 2f, opponent.Life, 3);
        // After that, another poison is refused and the player cannot buy one either.
        Assert.False(opponent.AddModifire(new PoisonModifire(ItemLevel.Lv1, false)));
        Assert.False(poison.CanBuy(player, opponent));
    }

    [Fact]
    public void Dice_RedrawLimitFromTheOnes_AttackTimeFromPipsAndModifires()
    {
        var side = Side(true);
        // A fresh roll produces DICES_COUNT dice, each with Value equal to DesiredValue.
        side.RollDices();
        DiceRoll[] dice = side.DiceThrowResults;
        Assert.Equal(DiceBreakerRules.DICES_COUNT, dice.Length);
        Assert.All(dice, d => Assert.Equal(d.Value, d.DesiredValue));

        foreach (DiceRoll d in dice)
        {
            d.Value = d.DesiredValue = DiceValue.Three;
        }
        // With no dice showing One, a single redraw is still allowed. With three dice showing One,
        // three redraws are allowed.
        Assert.Equal(1, DiceBreakerRules.MaxDicesToRedraw(dice));
        for (int i = 0; i < 3; i++)
        {
            dice[i].Value = dice[i].DesiredValue = DiceValue.One;
        }
        Assert.Equal(3, DiceBreakerRules.MaxDicesToRedraw(dice));
        // The predicted attack time is 62, written as 50 plus the pips of three ones and three
        // threes.
        Assert.Equal(50f + 3 * 1 + 3 * 3, side.GetPredictedAttackTime(), 3);

        // Raising one die's DesiredValue from One to Six adds 5, making 67, so the prediction
        // reads DesiredValue rather than Value.
        dice[0].DesiredValue = DiceValue.Six;
        Assert.Equal(67f, side.GetPredictedAttackTime(), 3);
        side.AddModifireAndApply(new IncreaseAttackTimeModifire(ItemLevel.Lv1));
        // The total attack time is 6.7, a tenth of the predicted 67, plus the level-1 modifier
        // value.
        Assert.Equal(6.7f + Game.GetIncreaseAttackTimeModifireValue(ItemLevel.Lv1), side.GetTotalAttackTime(), 3);
    }

    [Fact]
    public void Summary_RewardFromTheLoggedBattle()
    {
        var summary = new BattleSummary();
        summary.LogPlayerAttackAction(6f);
        summary.LogOpponentAttackAction(4f);
        summary.LogPlayerNormalHit();
        summary.LogPlayerCriticalHit();
        summary.LogPlayerSuperCriticalHit();
        summary.LogPlayerDefeatedHit();
        summary.LogPlayerGetPantsu();
        summary.LogOpponentNormalHit();
        summary.LogOpponentCriticalHit();
        summary.LogOpponentSuperCriticalHit();
        summary.LogOpponentDefeatedHit();
        summary.LogOpponentGetPantsu();
        summary.LogOpponentDefenseAction();
        // After one of each logged event, the player's reward is 13 cash and the opponent's is 6.
        Assert.Equal(8 + 5, summary.GetCash(true));
        Assert.Equal(6, summary.GetCash(false));

        var player = Side(true);
        int cash = GameManager.Instance.GetPlayer().Cash;
        // The first call happens with Income left unset.
        player.TryAddBonusCash();
        player.Statistics.Income = 1f;
        Assert.Equal(1, Count(MessageType.CashChanged, player.TryAddBonusCash));
        // After Income is set to 1, the second call sends one CashChanged message. The total of
        // both calls raises the saved player's cash by exactly 5.
        Assert.Equal(cash + 5, GameManager.Instance.GetPlayer().Cash);
        // The same summary yields 31 experience for the player and 15 for the opponent.
        Assert.Equal(31L, summary.GetExperience(true));
        Assert.Equal(15L, summary.GetExperience(false));
    }

    [Fact]
    public void StandardAi_BuysABoostForItselfOnce()
    {
        var opponent = Side(false, Die(ItemType.add_increase_damage, ItemLevel.Lv2));
        var player = Side(true);
        player.Action = BattleAction.Defend;
        opponent.Diamonds = 10;

        // Facing a defending player and holding a level-2 damage-boost die and 10 diamonds, the AI
        // chooses Attack and spends 1 diamond on its own boost. It puts nothing on the player.
        new StandardAi().OnActionSelection(opponent, player);

        Assert.Equal(BattleAction.Attack, opponent.Action);
        Assert.Equal(9, opponent.Diamonds);
        Assert.Equal(10f + Game.GetIncreaseDamageModifireValue(ItemLevel.Lv2), opponent.Statistics.Damage, 4);
        Assert.Empty(player.Modifires);

        // An AI holding a clock-speed die instead puts exactly one clock-hand-speed modifier on
        // the player, whose list was empty before.
        var nuisance = Side(false, Die(ItemType.add_clock_hand_speed_modifire, ItemLevel.Lv1));
        nuisance.Diamonds = 10;
        new StandardAi().OnActionSelection(nuisance, player);
        Assert.IsType<JudgmentClockHandSpeedModifire>(Assert.Single(player.Modifires));
    }
}
