using UnityEngine;

namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// One of the two frames a comic screen shows its images in; it shakes through ShakeScript.
    /// </summary>
    public class ComicFrame : Visual.AnimableVisualElement
    {
        public SpriteRenderer SpriteRenderer;
        public ShakeIt ShakeScript;

        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }
    }
}
