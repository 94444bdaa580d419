/*
 * Checks battle widgets in isolation or inside a battle scene: taps on HitTarget through
 * AutoAttackManager with and without auto-attack, hits changing life and cumulated damage and
 * sending life messages, and the die picker marking rerolls. Each test starts from
 * TestGame.StartInCore's state with its own data folder, which Dispose deletes after resetting the
 * engine. Listeners added to the message system are removed by the test that added them.
 */
using System;
using System.IO;
using RallaLia.DiceBreaker;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Encounter;
using RallaLia.DiceBreaker.Visual;
using SimpleMessageSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BattleWidgetsTests : IDisposable
{
    private readonly string _folder = TestGame.NewDataFolder();
    private readonly Vector2 _tap = new Vector2(540f, 960f);

    /// <summary>
    /// The game as the splash screen leaves it, with the example's scenes and the standard
    /// opponent.
    /// </summary>
    public BattleWidgetsTests()
    {
        TestGame.StartInCore();
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(_folder, true);
    }

    private static HitTarget NewTarget(Action<Vector2> onHit)
    {
        // A bare target with only its hit callback; it responds to taps only after a manager
        // enables it.
        var target = new GameObject("Target").AddComponent<HitTarget>();
        target.OnHit = onHit;
        return target;
    }

    [Fact]
    public void WithoutAutoAttackOnlyTheEnabledTargetTakesThePlayersTaps()
    {
        var manager = new GameObject("AutoAttack").AddComponent<AutoAttackManager>();
        int hits = 0;
        HitTarget target = NewTarget(p => hits++);

        // The tap before enabling does not count, so only the second tap hits, giving 1.
        Engine.PointerDown(target.gameObject, _tap);
        manager.EnableTarget(target);
        Engine.PointerDown(target.gameObject, _tap);
        Engine.Run(1f);
        Assert.True(target.IsEnabled);
        Assert.Equal(1, hits);

        manager.DisableTarget(target);
        // Once disabled, the target ignores the tap and the count stays at 1.
        Engine.PointerDown(target.gameObject, _tap);
        Assert.False(target.IsEnabled);
        Assert.Equal(1, hits);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WithAutoAttackTheManagerTapsTheEnabledTargetsAtASteadyPaceAndIgnoresThePlayer()
    {
        // The auto-attack variable is set before the manager is created.
        GameManager.Instance.Variables.SetBool("autoattack", true);
        var manager = new GameObject("AutoAttack").AddComponent<AutoAttackManager>();
        int hits = 0;
        HitTarget target = NewTarget(p => hits++);
        // A hit on the hidden target adds 100, so any tap reaching it would show at once in the
        // count.
        HitTarget hidden = NewTarget(p => hits += 100);
        hidden.gameObject.SetActive(false);

        manager.EnableTarget(target);
        manager.EnableTarget(hidden);
        // Under auto-attack the player's own tap is ignored, so the count stays 0.
        Engine.PointerDown(target.gameObject, _tap);
        Assert.Equal(0, hits);

        // One tap every HitInterval, shared in turn by the enabled targets; a hidden one is skipped.
        Engine.Run(3f);
        // Taps go in turn to the two enabled targets and the hidden one's turns are skipped, so
        // the visible one gets half: with HitInterval 0.1, 3 s gives 30 taps and 15 hits, with ±1
        // allowed for timing.
        int expected = (int)(3f / manager.HitInterval / 2f);
        Assert.InRange(hits, expected - 1, expected + 1);

        manager.DisableTarget(target);
        manager.DisableTarget(hidden);
        int before = hits;
        Engine.Run(1f);
        // With both targets disabled, a further second adds no hits.
        Assert.Equal(before, hits);
        Assert.False(target.IsEnabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HitsLowerTheHitSidesLifeThroughItsTurnDataAndFeedTheSpecialAttack()
    {
        Episode episode = GameManager.Instance.GetEpisodes(DificultyLevel.Easy)[0].Episode;
        ScreensManager.Instance.NavigateTo(typeof(RallaLia.DiceBreaker.Screens.BattleScreen), new BattleContext(episode.Battles[0], DificultyLevel.Easy));
        BattleManager battle = BattleManager.Instance;
        // No critical hit and no defence, so every hit deals its side's damage.
        battle.PlayerTurnData.Statistics.CriticalDamageChance = battle.OpponentTurnData.Statistics.CriticalDamageChance = 0f;
        battle.PlayerTurnData.Statistics.DefenseChance = battle.OpponentTurnData.Statistics.DefenseChance = 0f;
        // Starting values are kept so each single hit can be checked exactly.
        float playerLife = battle.PlayerTurnData.Life, opponentLife = battle.OpponentTurnData.Life;
        float playerDamage = battle.PlayerTurnData.Statistics.Damage, opponentDamage = battle.OpponentTurnData.Statistics.Damage;
        OpponentDefense defense = battle.OpponentBehaviour.Defense;

        int opponentMessages = 0, playerMessages = 0;
        uint opponentListner = SMS.AddListner(m => opponentMessages++, MessageType.OpponentLifesNumberChanged);
        uint playerListner = SMS.AddListner(m => playerMessages++, MessageType.PlayerLifesNumberChanged);

        // The player's tap on the opponent, as the defense phase enables its target.
        AutoAttackManager.Instance.EnableTarget(defense.Target);
        Engine.PointerDown(defense.Target.gameObject, _tap);
        // One player hit takes exactly the player's damage off the opponent and adds it to the
        // player's cumulated damage: 100 − 10 leaves 90, with 10 cumulated.
        Assert.Equal(opponentLife - playerDamage, battle.OpponentTurnData.Life);
        Assert.Equal(playerDamage, battle.PlayerTurnData.CumulateDamage);
        Assert.Equal(1, opponentMessages);
        Assert.True(BattleFxManager.Instance.NormalHit.isPlaying);

        // The opponent's first hit on the player, as its attack phase lands them on the avatar.
        battle.PlayerBehaviour.Show();
        OpponentAttack attack = battle.OpponentBehaviour.Attack;
        // The attack coroutine is stepped at 30 frames a second, for at most 100 frames, until the
        // player's life first changes, then stopped so that only one hit lands.
        attack.StartCoroutine(attack.SimulateOpponentAttck());
        for (int i = 0; i < 100 && battle.PlayerTurnData.Life == playerLife; i++)
        {
            Engine.Step(1f / 30f);
        }
        attack.Stop();
        Assert.Equal(playerLife - opponentDamage, battle.PlayerTurnData.Life);
        // Taking damage leaves the player's cumulated damage as it was.
        Assert.Equal(playerDamage, battle.PlayerTurnData.CumulateDamage);
        Assert.Equal(1, playerMessages);
        Assert.Empty(Engine.Exceptions);
        SMS.RemoveListner(opponentListner);
        SMS.RemoveListner(playerListner);
    }

    [Fact]
    public void TappingADieAndPickingAValueMarksItForAReroll()
    {
        // Only the battle scene is loaded, with no navigation, so the picker and the die's click
        // are wired by hand below.
        SceneManager.LoadScene(typeof(RallaLia.DiceBreaker.Screens.BattleScreen).Name, LoadSceneMode.Additive);
        Engine.Step(0.1f);
        DiceThrowResults results = BattleManager.Instance.PlayerDiceThrowResults;
        DiceWidget widget = results.DiceWidgets[0];
        DiceDesiredValue picker = BattleManager.Instance.DiceDesiredValue;
        GameObject pickerObject = picker.gameObject;
        DiceRoll selected = null;
        picker.OnSelected += r => selected = r;
        widget.OnClick = r => picker.Show(r);

        // The first die rolls Two and the other five roll One; a desired value equal to the rolled
        // value means no reroll.
        var roll = new DiceRoll { Value = DiceValue.Two, DesiredValue = DiceValue.Two };
        var others = new DiceRoll { Value = DiceValue.One, DesiredValue = DiceValue.One };
        results.Show(new[] { roll, others, others, others, others, others });
        Engine.Step(0.1f);
        Assert.False(widget.RerollMark.activeSelf);

        Engine.Click(widget.gameObject);
        Assert.True(pickerObject.activeSelf);
        // The value buttons are indexed by DiceValue, so casting picks the Five button.
        Engine.Click(picker.ValueButtons[(int)DiceValue.Five].gameObject);
        Engine.Step(0.1f);
        Assert.Same(roll, selected);
        Assert.Equal(DiceValue.Five, roll.DesiredValue);
        Assert.False(pickerObject.activeSelf);
        Assert.True(widget.RerollMark.activeSelf);
        // The marked die shows its desired face as text.
        Assert.Equal("5", widget.DesiredValueText.text);
        // The throw shown before the attack counts the marked die with the face chosen for it.
        BattleManager.Instance.DiceThrowResults.Show(new[] { roll, others, others, others, others, others });
        // For the marked die, DiceThrowResults shows the chosen face instead of the rolled one.
        Assert.Equal(DiceValue.Five, BattleManager.Instance.DiceThrowResults.Dices[0].Value);

        // Picking the rolled value again unmarks the die.
        Engine.Click(widget.gameObject);
        // Picking Two again, the rolled face, clears the mark.
        Engine.Click(picker.ValueButtons[(int)DiceValue.Two].gameObject);
        Engine.Step(0.1f);
        Assert.False(widget.RerollMark.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}
