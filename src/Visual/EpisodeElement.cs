/*
 * Displays one episode tile from an episode context: cover, number, name, progress, lock and glow.
 * On click, an available episode's id is saved under LAST_SELECTED_EPISODE in PlayerPrefs and the
 * battle selection screen opens for that episode. For a locked episode or a null context, the
 * click only plays the sound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Visual
{
    public class EpisodeElement : MonoBehaviour
    {
        public Image CoverImage;
        public Text EpisodeNumberLabel;
        public Text EpisodeNameLabel;
        public Text EpisodeProgressLabel;
        public GameObject Glow;
        public GameObject Lock;

        public Core.EpisodeContext EpisodeCtx;

        public void Initialize(Core.EpisodeContext ctx)
        {
            EpisodeCtx = ctx;
            // The click listener is wired even for a null context. The visuals are then left
            // untouched, and clicks only play the sound.
            GetComponent<Button>().onClick.AddListener(OnClick);
            if (EpisodeCtx != null)
            {
                CoverImage.sprite = Singleton<GameManager>.Instance.GetEpisodeCoverSprite(EpisodeCtx.Episode);
                EpisodeNumberLabel.text = Singleton<GameManager>.Instance.GetEpisodeNumberString(EpisodeCtx.Episode);
                EpisodeNameLabel.text = Singleton<GameManager>.Instance.GetEpisodeNameString(EpisodeCtx.Episode);
                EpisodeProgressLabel.text = Singleton<GameManager>.Instance.GetEpisodeProgressString(EpisodeCtx.Progresses);
                Lock.SetActive(!EpisodeCtx.IsAvailable);
                Glow.SetActive(EpisodeCtx.IsNext);
            }
        }

        public void OnClick()
        {
            SoundManager.PlayButtonClick();
            // Both checks are needed because the context may be null and the Button is never made
            // non-interactable here.
            if (EpisodeCtx != null && EpisodeCtx.IsAvailable)
            {
                PlayerPrefs.SetString("LAST_SELECTED_EPISODE", EpisodeCtx.Episode.Id);
                Singleton<ScreensManager>.Instance.NavigateTo(typeof(Screens.BattleSelectionScreen), new Core.BattleSelectionScreenContext(EpisodeCtx.Episode));
            }
        }
    }
}
