/*
 * Drives one clickable battle entry in a list. SetStatus lays out the entry and picks which status
 * icon shows, and Awake wires the Button to OnClick. OnClick does nothing until SetStatus has
 * marked the entry available. When the battle has no before-cutscene id, a click opens the battle
 * screen directly. Otherwise it opens the comic screen with a cutscene context that carries the
 * battle context forward.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace RallaLia.DiceBreaker.Visual
{
    [RequireComponent(typeof(Button))]
    public class BattleElement : MonoBehaviour
    {
        private Button _button;
        public Text OpponentNameLabel;
        public Image StatusLock;
        public Image StatusDone;
        public Image StatusFail;
        public Image StatusNew;
        public GameObject BattleConnector;
        public GameObject IsNextNotifyParticles;
        /// <summary>
        /// Only SetStatus sets this. It is not serialized, so it starts false and clicks before
        /// SetStatus are ignored.
        /// </summary>
        [NonSerialized]
        public bool Available;

        public Core.BattleContext Battle;

        /// <summary>
        /// The next-battle flag is stored as the notify particles' active state, so it cannot drift
        /// from what is shown.
        /// </summary>
        public bool IsNextBattle
        {
            get { return IsNextNotifyParticles.activeSelf; }
            set { IsNextNotifyParticles.SetActive(value); }
        }

        private void OnClick()
        {
            if (!Available)
            {
                return;
            }

            SoundManager.PlayButtonClick();
            if (string.IsNullOrEmpty(Battle.Battle.BeforeCutsceneId))
            {
                Singleton<ScreensManager>.Instance.NavigateTo(typeof(RallaLia.DiceBreaker.Screens.BattleScreen), Battle);
            }
            else
            {
                var context = new Core.CutsceneContext()
                {
                    ContinueWidthBattleContext = Battle
                };
                Singleton<ScreensManager>.Instance.NavigateTo(typeof(RallaLia.DiceBreaker.Screens.ComicScreen), context);
            }
        }

        public void Awake()
        {
            _button = GetComponent<Button>();
            _button.onClick.AddListener(OnClick);
        }

        public void SetStatus(int index, bool available, Core.BattleStatus status)
        {
            Available = available;
            // The lock shows only when the entry is unavailable. The three status icons show only
            // when it is available, and at most one of them matches the status.
            StatusLock.gameObject.SetActive(!Available);
            StatusDone.gameObject.SetActive(Available && status == Core.BattleStatus.Done);
            StatusFail.gameObject.SetActive(Available && status == Core.BattleStatus.Fail);
            StatusNew.gameObject.SetActive(Available && status == Core.BattleStatus.None);
            // Index 0 has no connector. After that, index parity zigzags the layout: even indices
            // get 315 degrees and x = -200, odd ones get 225 degrees and x = 0 (index 3 gives 225
            // and x 0).
            BattleConnector.SetActive(index != 0);
            BattleConnector.transform.localRotation = Quaternion.Euler(0f, 0f, (index % 2 == 0 ? 315 : 225));
            transform.localPosition = new Vector3((index % 2 == 0 ? -200 : 0), 0f, 0f);
        }
    }
}
