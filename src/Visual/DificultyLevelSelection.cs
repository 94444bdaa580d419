/*
 * Shows a panel of three difficulty buttons, filled from the first three entries of a
 * difficulty-levels context. Each button gets a progress label, a glow when it is next, and a lock
 * plus disabled state when unavailable. Its click handler hides the panel and then opens episode
 * selection for Easy, Normal or Hard. The handlers are rebuilt on every Show, and clicking the
 * panel while it is visible hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RallaLia.DiceBreaker.Visual
{
    public class DificultyLevelSelection : AnimableVisualElement, IPointerClickHandler
    {
        public Button SelectDificultyLevel1Button;
        public Button SelectDificultyLevel2Button;
        public Button SelectDificultyLevel3Button;

        public Text DificultyLevel1ProgressLabel;
        public Image DificultyLevel1Lock;
        public GameObject DificultyLevel1Glow;
        public Text DificultyLevel2ProgressLabel;
        public Image DificultyLevel2Lock;
        public GameObject DificultyLevel2Glow;
        public Text DificultyLevel3ProgressLabel;
        public Image DificultyLevel3Lock;
        public GameObject DificultyLevel3Glow;
        
        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }

        public void Show(Core.DificultyLevelsContext dificultyLevelsCtx, System.Action callback = null)
        {
            // EpisodesOnLevel must hold at least three entries. Indices 0, 1 and 2 map to Easy,
            // Normal and Hard in that order.
            Core.EpisodesContainer episode = dificultyLevelsCtx.EpisodesOnLevel[0];
            DificultyLevel1ProgressLabel.text = Singleton<GameManager>.Instance.GetEpisodeProgressLabelString(episode.Progresses);
            bool isAvailable = episode.IsAvailable;
            DificultyLevel1Glow.SetActive(episode.IsNext);
            DificultyLevel1Lock.gameObject.SetActive(!isAvailable);
            SelectDificultyLevel1Button.interactable = isAvailable;
            // Clearing listeners first stops repeated Show calls from stacking handlers, which
            // would otherwise navigate several times per click.
            SelectDificultyLevel1Button.onClick.RemoveAllListeners();
            SelectDificultyLevel1Button.onClick.AddListener(() => 
                {
                    // Navigation waits until the hide transition finishes, and the click sound
                    // plays then rather than at the press.
                    Hide(() =>
                    {
                        SoundManager.PlayButtonClick();
                        Singleton<ScreensManager>.Instance.NavigateTo(typeof(Screens.EpisodeSelectionScreen), new Core.EpisodesContext(Core.DificultyLevel.Easy));
                    });
                }
            );

            episode = dificultyLevelsCtx.EpisodesOnLevel[1];
            DificultyLevel2ProgressLabel.text = Singleton<GameManager>.Instance.GetEpisodeProgressLabelString(episode.Progresses);
            isAvailable = episode.IsAvailable;
            DificultyLevel2Glow.SetActive(episode.IsNext);
            DificultyLevel2Lock.gameObject.SetActive(!isAvailable);
            SelectDificultyLevel2Button.interactable = isAvailable;
            SelectDificultyLevel2Button.onClick.RemoveAllListeners();
            SelectDificultyLevel2Button.onClick.AddListener(() =>
                {
                    Hide(() =>
                    {
                        SoundManager.PlayButtonClick();
                        Singleton<ScreensManager>.Instance.NavigateTo(typeof(Screens.EpisodeSelectionScreen), new Core.EpisodesContext(Core.DificultyLevel.Normal));
                    });
                }
            );

            episode = dificultyLevelsCtx.EpisodesOnLevel[2];
            DificultyLevel3ProgressLabel.text = Singleton<GameManager>.Instance.GetEpisodeProgressLabelString(episode.Progresses);
            isAvailable = episode.IsAvailable;
            DificultyLevel3Glow.SetActive(episode.IsNext);
            DificultyLevel3Lock.gameObject.SetActive(!isAvailable);
            SelectDificultyLevel3Button.interactable = isAvailable;
            SelectDificultyLevel3Button.onClick.RemoveAllListeners();
            SelectDificultyLevel3Button.onClick.AddListener(() => 
                {
                    Hide(() =>
                    {
                        SoundManager.PlayButtonClick();
                        Singleton<ScreensManager>.Instance.NavigateTo(typeof(Screens.EpisodeSelectionScreen), new Core.EpisodesContext(Core.DificultyLevel.Hard));
                    });
                }
            );

            // The base Show runs last, after all three buttons are configured.
            base.Show(callback);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks on the panel during a transition are ignored.
            if (State == TransitionState.Visible)
            {
                Hide();
            }
        }
    }
}
