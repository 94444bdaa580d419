/*
 * Animates one shop carousel slot every frame from its Position. Update sets the slot's rotation
 * and the fade and scale of its level badge. LateUpdate then turns the badge to face the camera.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Visual
{
    public class BattleShopItemSlot : BaseCaruselItemSlot<Core.BattleShopItem>
    {
        public Camera ReferenceCamera;
        public SpriteRenderer ItemSlotLevel;
        public SpriteRenderer ItemIcon;
        public SpriteRenderer ItemIconEffect;
        private Transform _itemSlotLevelTransform;

        public override void Awake()
        {
            base.Awake();
            // Falls back to the main camera when none is assigned in the inspector.
            ReferenceCamera = ReferenceCamera != null ? ReferenceCamera : Camera.main;
            _itemSlotLevelTransform = ItemSlotLevel.transform;
        }

        public void Update()
        {
            // Position 0 is the centre. At Position 1 the slot turns 90 degrees, alpha drops to
            // 0.5 and the badge scale to 0.7.
            transform.localRotation = Quaternion.Euler(0f, Position * 90f, 0f);
            var alphaFactor = 1f - (Mathf.Abs(Position) * 0.5f);
            var scaleFactor = 1f - (Mathf.Abs(Position) * 0.3f);
            ItemSlotLevel.color = new Color(1f, 1f, 1f, alphaFactor);
            ItemIcon.color = new Color(1f, 1f, 1f, alphaFactor);
            _itemSlotLevelTransform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
        }

        public void LateUpdate()
        {
            // This runs after Update, so facing the camera overrides the rotation the badge
            // inherits from the slot. The badge looks along the camera's forward direction with
            // the camera's up.
            var fwdVector = _itemSlotLevelTransform.position + ReferenceCamera.transform.rotation * Vector3.forward;
            var upVector = ReferenceCamera.transform.rotation * Vector3.up;
            _itemSlotLevelTransform.LookAt(fwdVector, upVector);
        }
    }
}
