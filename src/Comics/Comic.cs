using UnityEngine;

namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// A comic or tutorial prefab: its frames, in the order the script shows them, and its script
    /// in each language.
    /// </summary>
    public class Comic : MonoBehaviour
    {
        public Sprite[] Frames;

        public TextAsset ScriptEN;
        public TextAsset ScriptPL;

        /// <summary>
        /// The comic plays its own music (MusicClips.INTRO) instead of the screen's two clips.
        /// </summary>
        public bool CustomMusic;
    }
}
