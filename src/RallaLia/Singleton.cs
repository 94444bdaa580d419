using UnityEngine;

namespace RallaLia
{
    /// <summary>
    /// The one live instance of a manager, looked up the first time it is asked for and again once
    /// it is destroyed. The core scene's managers stay loaded for the whole game.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                // A destroyed instance equals null, so a new one is looked up.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }
    }
}
