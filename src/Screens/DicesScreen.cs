/*
 * Presents a set of equipment items one at a time, each in its own animated slot. OnNavigateTo
 * takes the items from the context, builds one slot per item holding that item's model, and shows
 * the first. Each Next click hides the current slot and shows the following one, and after the
 * last item it moves on to BoxesScreen. Items and slot animators are read with the same index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

 
  namespace RallaLia.DiceBreaker.Screens
{
    public class DicesScreen : GameScreen
    {
        private const string FINDER_ACHIEVEMENT_ID = "ACHIEVEMENT_ID_PLACEHOLDER";

        public GameObject DicePresenterSlotPrefab;
        public List<Animator> _slotsAnimators = new List<Animator>();
        private Core.EquipmentItem[] _dices;
        private int _currentIndex = 0;

        /// <summary>
        /// Trigger hashes are computed once and reused for every SetTrigger call.
        /// </summary>
        private static int SHOW_HASH = Animator.StringToHash("Show");
        private static int HIDE_HASH = Animator.StringToHash("Hide");

        public Button NextButton;
        public Text DiceLevel;
        public Text DiceDescription;
 
        public override bool AddMeToNavigationHistory { get { return false; } }

        public void Awake()
        {
            NextButton.onClick.AddListener(OnNextButtonClick);
        }

        private void OnNextButtonClick()
        {
            SoundManager.PlayButtonClick();
            _slotsAnimators[_currentIndex].SetTrigger(HIDE_HASH);
            _currentIndex++;

            // Example with three items: the third click raises the index to 3, which equals the
            // slot count, so the screen navigates away instead of showing a slot.
            if (_currentIndex < _slotsAnimators.Count) 
            {
                ShowDice();
            }
            else
            {
                ScreensManager.Instance.NavigateTo(typeof(BoxesScreen));
            }
        }

        public override void OnNavigateTo(object context)
        {
            base.OnNavigateTo(context);
            SoundManager.Instance.PlayMusic(MusicClips.INTRO);

            // The context must be an EquipmentItem array with at least one item, because ShowDice
            // reads index 0 right after the loop.
            _dices = context as Core.EquipmentItem[];
            for (int i = 0; i < _dices.Length; i++)
            {
                var slot = GameObject.Instantiate(DicePresenterSlotPrefab);
                var model = GameObject.Instantiate( GameManager.Instance.GetItemModel(_dices[i]));
                // Passing false keeps the model's local position, rotation and scale relative to
                // the slot instead of preserving its world placement.
                model.transform.SetParent(slot.transform, false);
                _slotsAnimators.Add(slot.GetComponent<Animator>());
            }

            _currentIndex = 0;
            ShowDice();
        }

        private void ShowDice()
        {
            _slotsAnimators[_currentIndex].SetTrigger(SHOW_HASH);
            DiceLevel.text = _dices[_currentIndex].GetItemLevelString();
            DiceDescription.text = _dices[_currentIndex].GetItemDescriptionString();

            // Only items of type skin report the achievement, and only when a social user is
            // signed in; the result callback ignores success.
            if (_dices[_currentIndex].Type == Core.ItemType.skin && Social.localUser.authenticated)
            {
                Social.ReportProgress(FINDER_ACHIEVEMENT_ID, 100.0, (bool success) => { });
            }
        }
    }
}
