using UnityEngine;

namespace RallaLia.DiceBreaker
{
    /// <summary>
    /// The graphics quality: each level renders at a share of the screen resolution. SCALE is that
    /// share (design pixels to render pixels) and DPI the render pixels per inch, 0 when the
    /// device does not tell its DPI.
    /// </summary>
    public class QualityManager : Singleton<QualityManager>
    {
        private const string QUALITY_KEY = "quality";

        public static float SCALE = 1f;
        public static float DPI;

        /// <summary>
        /// Resolution scale of each quality level, lowest first.
        /// </summary>
        public float[] ResolutionScales = { 0.5f, 0.75f, 1f };

        public int Quality;

        public int MinQuality
        {
            get
            {
                return 0;
            }
        }

        public int MaxQuality
        {
            get
            {
                return ResolutionScales.Length - 1;
            }
        }

        /// <summary>
        /// Reads the saved level (the best one at first start) and applies it.
        /// </summary>
        public void LoadSettings()
        {
            Quality = Mathf.Clamp(PlayerPrefs.GetInt(QUALITY_KEY, MaxQuality), MinQuality, MaxQuality);
            ApplySettings();
        }

        public void SaveSettings()
        {
            PlayerPrefs.SetInt(QUALITY_KEY, Quality);
        }

        public void ApplySettings()
        {
            SCALE = ResolutionScales[Quality];
            DPI = Screen.dpi * SCALE;
        }
    }
}
