/*
 * Lists the episodes of one difficulty in a carousel and preselects one of them. The difficulty
 * arrives as an EpisodesContext, and the same context is handed back from OnNavigateFrom. Awake
 * sets which navigation bar buttons are visible for this screen.
 */
using UnityEngine;
using UnityEngine.UI;

using RallaLia.DiceBreaker.Visual;
using RallaLia.DiceBreaker.Core;

namespace RallaLia.DiceBreaker.Screens
{ 
    public class EpisodeSelectionScreen : GameScreen
    {
        private NavigationBar _navigationBar;

        public GameObject EpisodeElementConatinerPrefab;
        public ItemsCarusel ItemsCaruselContent;

        private EpisodesContext _episodesContext;

        public override bool AddMeToNavigationHistory { get { return true; } }

        public void Awake()
        {
            _navigationBar = FindObjectOfType<NavigationBar>();
            if (_navigationBar)
            {
                _navigationBar.ShowBoxesButton.gameObject.SetActive(false);
                _navigationBar.ShowFusionButton.gameObject.SetActive(false);

                _navigationBar.ShowPlayerProfileButton.gameObject.SetActive(true);
                _navigationBar.ShowSettingsButton.gameObject.SetActive(true);
                _navigationBar.ShowShopButton.gameObject.SetActive(true);

                _navigationBar.GoBackButton.gameObject.SetActive(true);
            }
        }

        public override void OnNavigateTo(object context)
        {
            base.OnNavigateTo(context);
            SoundManager.Instance.PlayMusic(MusicClips.INTRO);

            _episodesContext = context as EpisodesContext;

            // The context must be an EpisodesContext; any other value leaves the field null and
            // this line throws.
            var episodes = GameManager.Instance.GetEpisodes(_episodesContext.Dificulty);

            var lastActiveEpisodeIndex = 0;
            for (int i = 0; i < episodes.Length; i++)
            { 
                var container = GameObject.Instantiate(EpisodeElementConatinerPrefab);
                container.transform.SetParent(ItemsCaruselContent.transform, false);

                var element = container.GetComponentInChildren<EpisodeElement>();
                element.Initialize(episodes[i]);

                // Keeps the highest available index, not the one before the first gap:
                // availability true, true, false, true gives 3; with none available it stays 0.
                if (episodes[i].IsAvailable)
                {
                    lastActiveEpisodeIndex = i;
                }
            }

            // The carousel is initialized only after all containers are parented under it, and the
            // selection is set after that.
            ItemsCaruselContent.InitializeItems();
            ItemsCaruselContent.SelectedIndex = lastActiveEpisodeIndex;
        }

        public override object OnNavigateFrom()
        {
            return _episodesContext;
        }
    }
}
