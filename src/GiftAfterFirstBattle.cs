/*
 * Shows a yes/no dialog with the gift icon on start. Either answer puts an add_potion dice in the
 * player's bag, sets the gift flag, saves, and unloads this gift scene. Yes opens the second
 * tutorial, whose end callback sets its flag and navigates back; no sets the flag and saves at
 * once.
 */
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RallaLia.DiceBreaker
{
	public class GiftAfterFirstBattle : MonoBehaviour
	{
		/// <summary>
		/// Used both as the saved flag name and as the name of the scene unloaded after the dialog.
		/// </summary>
		public const string GIFT_NAME = "gift01";
		public GameObject GiftIconPrefab;

		void Start()
		{
			Singleton<MessageManager>.Instance.ShowDialogBoxWithIcon(
				LocalizationManager.GetLocalizedString("message_first_gift_content"),
				LocalizationManager.GetLocalizedString("message_first_gift_title"),
				DialogBox.Buttons.YesNo,
				GiftIconPrefab,
				(bool tutorialAccepted) => 
				{
					Singleton<GameManager>.Instance.GetPlayer().PlaceEquipmentItemInBag(EquipmentItem.CreateDiceOfType(ItemType.add_potion));
					Singleton<GameManager>.Instance.Variables.SetBool(GIFT_NAME, true);
					Singleton<GameManager>.Instance.SaveGame();

					SceneManager.UnloadScene(GIFT_NAME);

					if (tutorialAccepted)
					{
						Singleton<ScreensManager>.Instance.NavigateTo(typeof(RallaLia.DiceBreaker.Screens.TutorialScreen),
							new TutorialContext()
							{
								TutorialId = "tutorial_2",
								AfterTutorialCallback = () =>
								{
									Singleton<GameManager>.Instance.Variables.SetBool("tutorial_2", true);
									Singleton<ScreensManager>.Instance.NavigateBack();
								}

							});

						return;
					}
					else
					{
						Singleton<GameManager>.Instance.Variables.SetBool("tutorial_2", true);
						Singleton<GameManager>.Instance.SaveGame();
					}

				}
			);
		}
	}
}
