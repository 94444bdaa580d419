using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// The shopkeeper, speaking lines in a speech bubble. Id names the shopkeeper in the
    /// localization keys of its own lines ("shopkeeper_&lt;Id&gt;_intro", "shopkeeper_&lt;Id&gt;_on_buy").
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class ShopKeeperController : MonoBehaviour
    {
        private static readonly int SAY_HASH = Animator.StringToHash("Say");
        private static readonly int SAY_WITH_EMPHASIS_HASH = Animator.StringToHash("SayWithEmphasis");

        public string Id;
        public Text SpeechText;

        public void Say(string text)
        {
            Say(text, SAY_HASH);
        }

        /// <summary>
        /// Says the line with the emphatic animation, as on a purchase.
        /// </summary>
        public void SayWithEmphasis(string text)
        {
            Say(text, SAY_WITH_EMPHASIS_HASH);
        }

        private void Say(string text, int animationHash)
        {
            SpeechText.text = text;
            GetComponent<Animator>().SetTrigger(animationHash);
        }
    }
}
