/*
 * Keeps inactive copies of a prefab in a free stack and tracks handed-out copies in a used list,
 * creating more when the stack is empty. Each copy gets a Pool reference back to this pool and,
 * once, the onCreate call. Returning a copy runs its Cleanup, deactivates it and puts it back on
 * the stack. GetInstance leaves the copy inactive, so the caller activates it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RallaLia
{
    /// <summary>
    /// Copies of a prefab made up front and handed out inactive; the pool grows when it runs out.
    /// </summary>
    public class ObjectPool<T> where T : Component, PoolObjectInstance<T>
    {
        private GameObject _prefab;
        private Action<T> _onCreate;
        private Transform _parent;
        private Stack<T> _free = new Stack<T>();
        private List<T> _used = new List<T>();

        public ObjectPool(GameObject prefab, int initialSize, Action<T> onCreate = null, Transform parent = null)
        {
            _prefab = prefab;
            _onCreate = onCreate;
            _parent = parent;
            for (int i = 0; i < initialSize; i++)
            {
                _free.Push(Create());
            }
        }

        private T Create()
        {
            GameObject copy = UnityEngine.Object.Instantiate(_prefab);
            if (_parent != null)
            {
                // With worldPositionStays false, the copy keeps the prefab's local position,
                // rotation and scale under the parent.
                copy.transform.SetParent(_parent, false);
            }
            copy.SetActive(false);
            // The prefab must carry a T component; the result is used without a check.
            T instance = copy.GetComponent<T>();
            instance.Pool = this;
            // Runs once per created instance, not on every GetInstance.
            if (_onCreate != null)
            {
                _onCreate(instance);
            }
            return instance;
        }

        public T GetInstance()
        {
            T instance = _free.Count > 0 ? _free.Pop() : Create();
            _used.Add(instance);
            return instance;
        }

        public void ReturnInstance(T instance)
        {
            // Only copies handed out by this pool are taken back, so returning the same copy a
            // second time does nothing.
            if (_used.Remove(instance))
            {
                instance.Cleanup();
                instance.gameObject.SetActive(false);
                _free.Push(instance);
            }
        }

        public void ReturnAllInstances()
        {
            // Walks backwards because each return removes its entry from _used.
            for (int i = _used.Count - 1; i >= 0; i--)
            {
                ReturnInstance(_used[i]);
            }
        }
    }
}
