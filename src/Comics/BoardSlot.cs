using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// The board a tutorial shows its images on.
    /// </summary>
    public class BoardSlot : Visual.AnimableVisualElement
    {
        public Image Image;

        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }
    }
}
