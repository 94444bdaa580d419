using System;
using UnityEngine;

namespace RallaLia.DiceBreaker
{
    public static class SendEmailHelpers
    {
        /// <summary>
        /// Opens the mail application with a new message through a mailto: address.
        /// </summary>
        public static void SendEmail(string to, string subject, string body)
        {
            Application.OpenURL("mailto:" + to + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
        }
    }
}
