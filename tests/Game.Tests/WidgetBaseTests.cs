/*
 * Tests for visual widgets, run against a simulated Engine that advances time with Step and Run,
 * sends taps with PointerDown and collects thrown errors in Exceptions. Each test builds
 * GameObjects, lets a short frame pass so the components finish starting up, then drives them and
 * checks state, active flags and callback order. The Engine is reset before every test, so no
 * objects or errors carry over between tests.
 */
using System.Collections.Generic;
using RallaLia;
using RallaLia.DiceBreaker.Encounter;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class WidgetBaseTests
    {
        /// <summary>
        /// The override to true is what makes the element begin in the Hidden state with its
        /// GameObject inactive.
        /// </summary>
        private class Panel : AnimableVisualElement
        {
            public override bool StartAsDeactivated { get { return true; } }
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test.
        /// </summary>
        public WidgetBaseTests()
        {
            Engine.Reset();
        }

        [Fact]
        public void AnimableElementStartsHiddenAndShowsAndHidesWithCallbacks()
        {
            var panel = new GameObject("panel").AddComponent<Panel>();
            Engine.Step(0.02f);
            Assert.Equal(AnimableVisualElement.TransitionState.Hidden, panel.State);
            Assert.False(panel.gameObject.activeSelf);

            var calls = new List<string>();
            panel.Show(() => calls.Add("shown"));
            Assert.Equal(AnimableVisualElement.TransitionState.Showing, panel.State);
            // A second Show while still Showing does not restart the transition; its callback is
            // queued and runs after the first.
            panel.Show(() => calls.Add("shown again"));
            Engine.Run(1f);
            Assert.Equal(AnimableVisualElement.TransitionState.Visible, panel.State);
            Assert.Equal(new[] { "shown", "shown again" }, calls);

            // A Show while hiding drops the pending hide callback.
            panel.Hide(() => calls.Add("hidden"));
            panel.Show();
            Engine.Run(1f);
            Assert.Equal(AnimableVisualElement.TransitionState.Visible, panel.State);
            // The hide callback from the interrupted hide was dropped, so once this hide finishes
            // the list gains only one "hidden".
            panel.Hide(() => calls.Add("hidden"));
            Engine.Run(1f);
            Assert.Equal(AnimableVisualElement.TransitionState.Hidden, panel.State);
            Assert.False(panel.gameObject.activeSelf);
            Assert.Equal(new[] { "shown", "shown again", "hidden" }, calls);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void BattleInfoShowsItsMessageThenHidesAndCallsBack()
        {
            var go = new GameObject("info", typeof(Animator));
            var info = go.AddComponent<BattleInfo>();
            info.Message = new GameObject("text").AddComponent<Text>();
            info.KOSprite = new GameObject("ko").AddComponent<SpriteRenderer>();
            Engine.Step(0.02f);
            Assert.False(go.activeSelf);

            bool done = false;
            info.ShowMessage("FIGHT", () => done = true);
            Assert.True(go.activeSelf);
            Assert.Equal("FIGHT", info.Message.text);
            // A plain message keeps the KO sprite off.
            Assert.False(info.KOSprite.enabled);
            // Half a second is not long enough for the show-and-hide cycle. The callback has run
            // by 1.5 seconds in total.
            Engine.Run(0.5f);
            Assert.False(done);
            Engine.Run(1f);
            Assert.True(done);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void HitTargetReportsTapsOnlyWhenEnabledForThePlayer()
        {
            var go = new GameObject("target");
            var target = go.AddComponent<HitTarget>();
            var hits = new List<Vector2>();
            target.OnHit = p => hits.Add(p);

            // Awake leaves it disabled, with its collider off.
            Engine.PointerDown(go, new Vector2(1, 1));
            Assert.False(target.IsEnabled);

            target.Enable(false);
            Engine.PointerDown(go, new Vector2(2, 3));
            // Only the first pointer counts.
            Engine.PointerDown(go, new Vector2(4, 4), 1);
            // Passing true does not make taps count here, because the tap at (5,5) never reaches
            // hits.
            target.Enable(true);
            Engine.PointerDown(go, new Vector2(5, 5));
            target.Disable(false);
            Engine.PointerDown(go, new Vector2(6, 6));

            // The only tap recorded is the one made after Enable(false), using the first pointer.
            Assert.Equal(new[] { new Vector2(2, 3) }, hits);
        }

        [Fact]
        public void PooledEffectsAreHandedOutInactiveAndCleanedOnReturn()
        {
            var prefab = Engine.CreatePrefab("effect", g =>
            {
                g.AddComponent<Animator>();
                g.AddComponent<LevelUpEffect>();
            });
            var pool = new ObjectPool<LevelUpEffect>(prefab, 1);
            var first = pool.GetInstance();
            Assert.False(first.gameObject.activeSelf);
            first.gameObject.SetActive(true);
            // The first instance is still out, so the pool hands back a different object rather
            // than the same one.
            var second = pool.GetInstance();
            Assert.NotSame(first, second);

            first.ReturnToPool();
            Assert.False(first.gameObject.activeSelf);
            // ReturnToPool deactivates the instance, and the next request reuses it.
            Assert.Same(first, pool.GetInstance());
        }
    }
}
