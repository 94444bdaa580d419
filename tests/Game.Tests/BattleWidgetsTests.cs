using System;
using System.IO;
using RallaLia.DiceBreaker;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Encounter;
using RallaLia.DiceBreaker.Visual;
using SimpleMessageSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleWidgetsTests : IDisposable
{
    private readonly string _folder = TestGame.NewDataFolder();
    private readonly Vector2 _tap = new Vector2(540f, 960f);

    /// <summary>
    /// The core scene's managers as the splash screen leaves them.
    /// </summary>
    public BattleWidgetsTests()
    {
        TestGame.Start();
        var sound = new GameObject("SoundManager");
        sound.SetActive(false);
        TestBattle.Fill(sound.AddComponent<SoundManager>());
        sound.SetActive(true);
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(_folder, true);
    }

    private static HitTarget NewTarget(Action<Vector2> onHit)
    {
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

        Engine.PointerDown(target.gameObject, _tap);
        manager.EnableTarget(target);
        Engine.PointerDown(target.gameObject, _tap);
        Engine.Run(1f);
        Assert.True(target.IsEnabled);
        Assert.Equal(1, hits);

        manager.DisableTarget(target);
        Engine.PointerDown(target.gameObject, _tap);
        Assert.False(target.IsEnabled);
        Assert.Equal(1, hits);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WithAutoAttackTheManagerTapsTheEnabledTargetsAtASteadyPaceAndIgnoresThePlayer()
    {
        GameManager.Instance.Variables.SetBool("autoattack", true);
        var manager = new GameObject("AutoAttack").AddComponent<AutoAttackManager>();
        int hits = 0;
        HitTarget target = NewTarget(p => hits++);
        HitTarget hidden = NewTarget(p => hits += 100);
        hidden.gameObject.SetActive(false);

        manager.EnableTarget(target);
        manager.EnableTarget(hidden);
        Engine.PointerDown(target.gameObject, _tap);
        Assert.Equal(0, hits);

        // One tap every HitInterval, shared in turn by the enabled targets; a hidden one is skipped.
        Engine.Run(3f);
        int expected = (int)(3f / manager.HitInterval / 2f);
        Assert.InRange(hits, expected - 1, expected + 1);

        manager.DisableTarget(target);
        manager.DisableTarget(hidden);
        int before = hits;
        Engine.Run(1f);
        Assert.Equal(before, hits);
        Assert.False(target.IsEnabled);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// An attack whose hit handler the test can call, as its hit coroutine does.
    /// </summary>
    private class TappableAttack : OpponentAttack
    {
        public void Tap(Vector2 position)
        {
            OnHit(position);
        }
    }

    [Fact]
    public void HitsLowerTheHitSidesLifeThroughItsTurnDataAndFeedTheSpecialAttack()
    {
        TestBattle.Start<TappableAttack>();
        Episode episode = GameManager.Instance.GetEpisodes(DificultyLevel.Easy)[0].Episode;
        ScreensManager.Instance.NavigateTo(typeof(RallaLia.DiceBreaker.Screens.BattleScreen), new BattleContext(episode.Battles[0], DificultyLevel.Easy));
        BattleManager battle = BattleManager.Instance;
        // No critical hit and no defence, so every hit deals its side's damage.
        battle.PlayerTurnData.Statistics.CriticalDamageChance = battle.OpponentTurnData.Statistics.CriticalDamageChance = 0f;
        battle.PlayerTurnData.Statistics.DefenseChance = battle.OpponentTurnData.Statistics.DefenseChance = 0f;
        float playerLife = battle.PlayerTurnData.Life, opponentLife = battle.OpponentTurnData.Life;
        float playerDamage = battle.PlayerTurnData.Statistics.Damage, opponentDamage = battle.OpponentTurnData.Statistics.Damage;
        OpponentDefense defense = battle.OpponentBehaviour.Defense;

        int opponentMessages = 0, playerMessages = 0;
        uint opponentListner = SMS.AddListner(m => opponentMessages++, MessageType.OpponentLifesNumberChanged);
        uint playerListner = SMS.AddListner(m => playerMessages++, MessageType.PlayerLifesNumberChanged);

        // The player's tap on the opponent, as the defense phase enables its target.
        AutoAttackManager.Instance.EnableTarget(defense.Target);
        Engine.PointerDown(defense.Target.gameObject, _tap);
        Assert.Equal(opponentLife - playerDamage, battle.OpponentTurnData.Life);
        Assert.Equal(playerDamage, battle.PlayerTurnData.CumulateDamage);
        Assert.Equal(1, opponentMessages);
        Assert.True(BattleFxManager.Instance.NormalHit.isPlaying);

        ((TappableAttack)battle.OpponentBehaviour.Attack).Tap(_tap);
        Assert.Equal(playerLife - opponentDamage, battle.PlayerTurnData.Life);
        Assert.Equal(playerDamage, battle.PlayerTurnData.CumulateDamage);
        Assert.Equal(1, playerMessages);
        Assert.Empty(Engine.Exceptions);
        SMS.RemoveListner(opponentListner);
        SMS.RemoveListner(playerListner);
    }

    [Fact]
    public void TappingADieAndPickingAValueMarksItForAReroll()
    {
        var results = new GameObject("Results").AddComponent<DiceThrowResults>();
        var widget = new GameObject("Die").AddComponent<DiceWidget>();
        widget.Dice = new GameObject("Dice3d").AddComponent<Dice3d>();
        widget.Dice.DiceSlot = widget.Dice.transform;
        widget.RerollMark = new GameObject("Mark");
        widget.DesiredValueText = new GameObject("Desired").AddComponent<Text>();
        results.DiceWidgets = new[] { widget };

        var pickerObject = new GameObject("Picker");
        pickerObject.SetActive(false);
        var picker = pickerObject.AddComponent<DiceDesiredValue>();
        picker.ValueButtons = new Button[6];
        for (int i = 0; i < 6; i++)
        {
            picker.ValueButtons[i] = new GameObject("Value" + i).AddComponent<Button>();
            picker.ValueButtons[i].transform.SetParent(pickerObject.transform);
        }
        pickerObject.SetActive(true);
        Engine.Step(0.1f);
        DiceRoll selected = null;
        picker.OnSelected += r => selected = r;
        widget.OnClick = r => picker.Show(r);

        var roll = new DiceRoll { Value = DiceValue.Two, DesiredValue = DiceValue.Two };
        results.Show(new[] { roll });
        Engine.Step(0.1f);
        Assert.False(widget.RerollMark.activeSelf);

        Engine.Click(widget.gameObject);
        Assert.True(pickerObject.activeSelf);
        Engine.Click(picker.ValueButtons[(int)DiceValue.Five].gameObject);
        Engine.Step(0.1f);
        Assert.Same(roll, selected);
        Assert.Equal(DiceValue.Five, roll.DesiredValue);
        Assert.False(pickerObject.activeSelf);
        Assert.True(widget.RerollMark.activeSelf);
        Assert.Equal("5", widget.DesiredValueText.text);

        // Picking the rolled value again unmarks the die.
        Engine.Click(widget.gameObject);
        Engine.Click(picker.ValueButtons[(int)DiceValue.Two].gameObject);
        Engine.Step(0.1f);
        Assert.False(widget.RerollMark.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}
