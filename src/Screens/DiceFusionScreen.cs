namespace RallaLia.DiceBreaker.Screens {
using System.Collections;
using Core;
using Visual;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A screen for managing dices fusion and all else what's related to that
/// </summary>
public class DiceFusionScreen : GameScreen
{
    private NavigationBar _navigationBar;

    private bool _fusing;

    /// <summary>
    /// Mighty equipment bag
    /// </summary>
    public EquipmentBag Bag;

    /// <summary>
    /// Fusion slot for the first item
    /// </summary>
    public GameObject FusionSlotFirst;

    /// <summary>
    /// Fusion slot for the second item
    /// </summary>
    public GameObject FusionSlotSecond;

    /// <summary>
    /// Fuse button for starting fusion process
    /// </summary>
    public Button FuseButton;
    
    /// <summary>
    /// The dice fusion effect <see cref="Animator"/>. Dice fusion animation is an animation which occurs when
    /// user is trying to merge the dices. This animation will give the info that the item's fusion is not possible or
    /// that fusion has been successfully completed
    /// </summary>
    public Animator DiceFusionEffectAnimator;

    /// <summary>
    /// Hash for the dice fusion effect animation
    /// </summary>
    private static readonly int DICE_FUSION_HASH = Animator.StringToHash("DiceFusion");
    
    /// <summary>
    /// Gets a value indicating whether this <see cref="RallaLia.DiceBreaker.Screens.DiceFusionScreen"/> should be kept in the
    /// navigation history
    /// </summary>
    public override bool AddMeToNavigationHistory { get { return false; } }

    /// <summary>
    /// A method called at the beginning of the first frame rendering
    /// </summary>
    public void Start ()
    {
        _navigationBar = FindObjectOfType<NavigationBar>();
        
        if (_navigationBar)
        {
            _navigationBar.ShowBoxesButton.gameObject.SetActive(true);
            _navigationBar.ShowFusionButton.gameObject.SetActive(false);
            _navigationBar.ShowPlayerProfileButton.gameObject.SetActive(true);
            _navigationBar.ShowSettingsButton.gameObject.SetActive(false);
            _navigationBar.ShowShopButton.gameObject.SetActive(false);
            _navigationBar.GoBackButton.gameObject.SetActive(true);

            _navigationBar.ShowPlayerProfileButtonNotification.SetActive(false);
        }
        
        FuseButton.onClick.AddListener(TryFuseItems);
    }

    /// <summary>
    /// Method called on fuse button click, execution of the fusion process
    /// </summary>
    private void TryFuseItems()
    {
        // A second tap while a fusion is under way fuses nothing more.
        if (_fusing)
        {
            return;
        }

        DraggableItem firsItem = FusionSlotFirst.GetComponentInChildren<DraggableItem>();
        DraggableItem secondItem = FusionSlotSecond.GetComponentInChildren<DraggableItem>();

        // Fusion needs an item in both slots; otherwise only the fail sound plays.
        if (firsItem && secondItem)
        {
            StartCoroutine(FuseItems(firsItem, secondItem));
        }
        else
        {
            SoundManager.PlayCantFuseButtonClick();
        }
    }

    /// <summary>
    /// Item fusion process, checks whether the items could be merged and creates the item in the fusion slot
    /// </summary>
    /// <param name="firsItem"></param>
    /// <param name="secondItem"></param>
    /// <returns></returns>
    private IEnumerator FuseItems(DraggableItem firsItem, DraggableItem secondItem)
    {
        EquipmentItem mergedItem;

        if (!EquipmentItem.MergeItems(firsItem.Item, secondItem.Item, out mergedItem))
        {
            SoundManager.PlayCantFuseButtonClick();
            yield break;
        }

        _fusing = true;
        SoundManager.PlayFuseButtonClick();
        AnimatorHelper.PlayFromBegining(DiceFusionEffectAnimator, DICE_FUSION_HASH);

        // The short wait lets the fusion effect start before the slot items disappear.
        yield return new WaitForSeconds(0.1f);

        // This achievement needs two Epic items fused into a Divine one.
        if (mergedItem.Level == ItemLevel.Lv6 
            && firsItem.Item.Level == ItemLevel.Lv5 
            && secondItem.Item.Level == ItemLevel.Lv5 
            && Social.localUser.authenticated)
        {
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_FUSION", 100.0f, (success) => {});
        }
        
        // The merged item goes into the first empty bag slot before the sources are destroyed.
        Bag[Bag.GetFirstEmptySlotIndex()] = mergedItem;
        firsItem.DestroyItem();
        secondItem.DestroyItem();

        // Other views are told the items changed, then the game is saved with the new item.
        SimpleMessageSystem.SMS.SendMessage(SimpleMessageSystem.MessageType.EquipmentItemsReorganized);

        GameManager.Instance.SaveGame();
        _fusing = false;
    }

  
    /// <summary>
    /// Navigates the player to the dice fusion screen and runs the necessary methods
    /// </summary>
    /// <param name="context">Screen context. There is no context needed, so this parameter will always be null</param>
    public override void OnNavigateTo(object context)
    {
        base.OnNavigateTo(context);
        SoundManager.Instance.PlayMusic(MusicClips.INTRO);
        Bag.InitializeItems();
    }

    /// <summary>
    /// Method which is being called when the player will leave the dice fusion screen. Basically it just clears the
    /// bag from the potential items held by the fusion slots. 
    /// </summary>
    /// <returns></returns>
    public override object OnNavigateFrom()
    {
        // Items left in the fusion slots return to the bag so leaving the screen does not lose
        // them.
        ReturnItemsToBag();
        SimpleMessageSystem.SMS.SendMessage(SimpleMessageSystem.MessageType.EquipmentItemsReorganized);

        return null;
    }

    /// <summary>
    /// Returns the items from the fusion slots to the bag
    /// </summary>
    private void ReturnItemsToBag()
    {
        DraggableItem firsItem = FusionSlotFirst.GetComponentInChildren<DraggableItem>();

        if (firsItem)
        {
            firsItem.MoveTo(Bag.GetFirstEmptySlot());
        }

        DraggableItem secondItem = FusionSlotSecond.GetComponentInChildren<DraggableItem>();

        if (secondItem)
        {
            secondItem.MoveTo(Bag.GetFirstEmptySlot());
        }

        SimpleMessageSystem.SMS.SendMessage(SimpleMessageSystem.MessageType.EquipmentItemsReorganized);
        GameManager.Instance.SaveGame();
    }
}
}
