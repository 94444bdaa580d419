namespace RallaLia
{
    /// <summary>
    /// A component that an ObjectPool hands out; Cleanup runs when it goes back to the pool.
    /// </summary>
    public interface PoolObjectInstance<T> where T : UnityEngine.Component, PoolObjectInstance<T>
    {
        ObjectPool<T> Pool { get; set; }

        void Cleanup();
    }
}
