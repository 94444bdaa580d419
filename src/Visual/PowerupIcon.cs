using UnityEngine;

namespace RallaLia.DiceBreaker.Visual
{
	[RequireComponent(typeof(Animator))]
	public class PowerupIcon : VisualElement 
	{
		private static int
        	HIDE_HASH = Animator.StringToHash("Hide"),
        	SHOW_HASH = Animator.StringToHash("Show"),
        	NOTIFY_HASH = Animator.StringToHash("Notify");

        private Animator _animator;
		private bool _notifyLater;

		public PowerupIcon() : base () {}

		public override bool StartAsDeactivated 
		{
			get
			{
				return true;
			}
		}
		
		protected override void InitializeOnAwake () 
		{
			_animator = GetComponent<Animator>();
		}

		/// <summary>
		/// Is icon perfoming animations
		/// </summary>
		public bool Busy { get; private set; }

		/// <summary>
		/// Sets the visibility of the icon.
		/// </summary>
		/// <returns><c>true</c>, if visibility was changed <c>false</c> value otherwise.</returns>
		/// <param name="visible">Is icon should be visible?</param>
		public bool SetVisibility(bool visible)
		{
			// Returns false without changing anything while the parent is inactive, so no alert
			// sound is triggered.
			if (!gameObject.transform.parent.gameObject.activeSelf) {
				return false;
			}
			if (visible == gameObject.activeSelf) {
				return false;
			}
			if (visible) {
				transform.SetAsLastSibling();
				// The show animation starts in the Show callback, after the object is active and
				// the animator can play.
				Show(() => {
					if (!_animator.isInitialized) {
						_animator.Rebind();
					}
					Busy = true;
					StartCoroutine(AnimatorHelper.PlayFromBegining(_animator, SHOW_HASH, () => { Busy = false; }));
				});
			}
			else {
				if (!_animator.isInitialized) {
					_animator.Rebind();
				}
				Busy = true;
				// Hide is called only after the hide animation ends, so the icon stays visible
				// while it plays.
				StartCoroutine(AnimatorHelper.PlayFromBegining(_animator, HIDE_HASH, () => { Hide(); Busy = false; }));
			}
			return true;
		}

		/// <summary>
		/// Plays the notification animation.
		/// </summary>
		public void Notify()
		{
			// An inactive icon cannot run coroutines, so the notification is queued and played by
			// Update on activation.
			if (!gameObject.activeInHierarchy) {
				_notifyLater = true;
				return;
			}
			if (!_animator.isInitialized) {
				_animator.Rebind();
			}
			Busy = true;
			StartCoroutine(AnimatorHelper.PlayFromBegining(_animator, NOTIFY_HASH, () => { Busy = false; }));
		}

		/// <summary>
		/// Notify at game object activations.
		/// </summary>
		public void Update()
		{
			if (_notifyLater) {
				Notify();
				_notifyLater = false;
			}
		}
	}
}
