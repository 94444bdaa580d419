using UnityEngine;

namespace RallaLia
{
    /// <summary>
    /// Shakes its object around the position it had on Awake, as far as Intensity says.
    /// </summary>
    public class ShakeIt : MonoBehaviour
    {
        public float Intensity;

        private Vector3 _origin;

        public void Awake()
        {
            _origin = transform.localPosition;
        }

        public void Update()
        {
            Vector2 offset = Random.insideUnitCircle * Intensity;
            transform.localPosition = _origin + (Vector3)offset;
        }
    }
}
