using System;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;

namespace RallaLia.DiceBreaker
{
    /// <summary>
    /// Shows dialog boxes over the screens. Each call opens a box of its own, so a box opened while
    /// another is up (or from another's answer) stacks on top of it.
    /// </summary>
    public class MessageManager : Singleton<MessageManager>
    {
        public GameObject DialogBoxPrefab;

        public void ShowDialogBox(string content, string title, DialogBox.Buttons buttons, Action<bool> callback)
        {
            ShowDialogBoxWithIcon(content, title, buttons, null, callback);
        }

        public void ShowDialogBoxWithIcon(string content, string title, DialogBox.Buttons buttons, GameObject iconPrefab, Action<bool> callback)
        {
            DialogBox dialogBox = Instantiate(DialogBoxPrefab, transform).GetComponent<DialogBox>();
            dialogBox.Show(content, title, buttons, iconPrefab, callback);
        }
    }
}
