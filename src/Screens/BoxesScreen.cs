namespace RallaLia.DiceBreaker.Screens {
using System.Collections.Generic;
using Core;
using Visual;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A screen for opening and viewing dice boxes
/// </summary>
public class BoxesScreen : GameScreen
{
    private NavigationBar _navigationBar;
    private readonly List<DiceBox> _boxes = new List<DiceBox>();
    
    /// <summary>
    /// The button for opening the box
    /// </summary>
    public Button OpenButton;

    /// <summary>
    /// A prefab for the small dice box - for carusel instantiation
    /// </summary>
    public GameObject SmallBoxPrefab;

    /// <summary>
    /// A prefab for the large dice box - for carusel instantiation
    /// </summary>
    public GameObject LargeBoxPrefab;

    /// <summary>
    /// A prefab for the mega box - for carusel instantiation
    /// </summary>
    public GameObject MegaBoxPrefab;

    /// <summary>
    /// A prefab for the carusel slot which holds the dice box
    /// </summary>
    public GameObject DiceBoxCaruselSlotPrefab;

    /// <summary>
    /// Carusel for to holding dice boxes instances
    /// </summary>
    public ItemsCarusel BoxesCarusel; 
    

    /// <summary>
    /// Gets a value indicating whether this <see cref="RallaLia.DiceBreaker.Screens.BoxesScreen"/> should be kept in the
    /// navigation history
    /// </summary>
    public override bool AddMeToNavigationHistory { get { return false; } }

    /// <summary>
    /// Called before the first frame update
    /// </summary>
    public void Start ()
    {
        // The navigation bar may be absent, so its buttons are set up only when one is found.
        _navigationBar = FindObjectOfType<NavigationBar>();
        
        if (_navigationBar)
        {
            _navigationBar.ShowBoxesButton.gameObject.SetActive(false);
            _navigationBar.ShowFusionButton.gameObject.SetActive(true);
            _navigationBar.ShowPlayerProfileButton.gameObject.SetActive(true);
            _navigationBar.ShowSettingsButton.gameObject.SetActive(false);
            _navigationBar.ShowShopButton.gameObject.SetActive(false);
            _navigationBar.GoBackButton.gameObject.SetActive(true);

            _navigationBar.ShowPlayerProfileButtonNotification.SetActive(false);
        }
        
        OpenButton.onClick.AddListener(OnOpenButtonClick);
    }

    /// <summary>
    /// Handles the open button click
    /// </summary>
    private void OnOpenButtonClick()
    {
		SoundManager.PlayOpenBoxSound ();

        // Carousel index and list index match because the box views were added in the same order
        // as the player's box list.
        DiceBox diceBox = _boxes[BoxesCarusel.SelectedIndex];
        Player player = GameManager.Instance.GetPlayer();

        // The bag-full check comes before OpenBox, so a full bag leaves the box unopened and
        // unchanged.
        if (!player.CanOpenBox(BoxesCarusel.SelectedIndex))
        {
            MessageManager.Instance.ShowDialogBox(LocalizationManager.GetLocalizedString("message_bag_is_full_content"),
                LocalizationManager.GetLocalizedString("message_bag_is_full_title"),
                DialogBox.Buttons.OkOnly,
                null);
            return;
        }

		
        // Each returned item is placed in the slot with the same index, so the box prefab needs at
        // least as many slots as a box yields items.
        EquipmentItem[] diceInstances = player.OpenBox(BoxesCarusel.SelectedIndex);
      
        for (int i = 0; i < diceInstances.Length; i++)
        {
            GameObject itemModel = GameManager.Instance.GetItemModel(diceInstances[i]);
            GameObject diceInstance = Instantiate(itemModel);
            diceInstance.transform.SetParent(diceBox.Slots[i], false);
        }

        // Listeners are removed before the opening animation so a second tap cannot open another
        // box.
        OpenButton.onClick.RemoveAllListeners();

        // Saving happens before the animation ends, so the opened box and new items persist even
        // if the screen is left early.
        GameManager.Instance.SaveGame();
        diceBox.Open(() => { ScreensManager.Instance.NavigateTo(typeof(DicesScreen), diceInstances); });
    }
    
    /// <summary>
    /// Navigates to this screen
    /// The <see cref="context"/> parameter is never used
    /// </summary>
    /// <param name="context">Screen context, there is no context needed for this screen so this parameter is always null</param>
    public override void OnNavigateTo(object context)
    {
        SoundManager.Instance.PlayMusic(MusicClips.INTRO);
        
        List<DiceBoxSize> boxes = GameManager.Instance.GetPlayer().Boxes;

        // With no boxes the open button is hidden and the dialog sends the player to the profile
        // screen; the base navigation is skipped.
        if (boxes.Count == 0)
        {
            OpenButton.gameObject.SetActive(false);

            MessageManager.Instance.ShowDialogBox(
                LocalizationManager.GetLocalizedString("message_no_boxes_content"),
                LocalizationManager.GetLocalizedString("message_no_boxes_title"),
                DialogBox.Buttons.OkOnly,
                (_) => { ScreensManager.Instance.NavigateTo(typeof(PlayerProfileScreen), null); });
            
            return;
        }

        for (int i = 0; i < boxes.Count; i++)
        {
            GameObject itemSlot = Instantiate(DiceBoxCaruselSlotPrefab);
            itemSlot.transform.SetParent(BoxesCarusel.transform, false);
            
            // Any size other than Mega or Large gets the small box prefab.
            GameObject boxObject = Instantiate(boxes[i] == DiceBoxSize.Mega ? MegaBoxPrefab : (boxes[i] == DiceBoxSize.Large ? LargeBoxPrefab : SmallBoxPrefab));
            DiceBox diceBox = boxObject.GetComponent<DiceBox>();
            diceBox.transform.SetParent(itemSlot.transform.GetChild(0), false);

            _boxes.Add(diceBox);
        }
        
        // The carousel is initialised only after all slots exist, so it sees every box.
        BoxesCarusel.InitializeItems();
        base.OnNavigateTo(context);
    }
}
}
