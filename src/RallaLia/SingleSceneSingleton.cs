namespace RallaLia
{
    /// <summary>
    /// The one instance of a manager that belongs to a single scene. It dies with its scene: once
    /// the scene is unloaded Instance is null, and the next load gives the new scene's instance.
    /// </summary>
    public abstract class SingleSceneSingleton<T> : Singleton<T> where T : UnityEngine.MonoBehaviour
    {
    }
}
