/*
 * A fireball duel. The player spends ammo by tapping, and each tap launches a fireball upward from
 * the tapped x position. SimulateAttackCoroutine runs every frame: it refills ammo over time up to
 * 4 and emits opponent fireballs at random positions along a line after a randomised delay. Both
 * pools are created in GetConfiguration, after the BattleManager initialises, and each fireball is
 * given a reference back to this component so it can raise OnFireballHitOpponent or
 * OnFireballHitPlayer. Show and Hide swap the battle background for this mode's own background.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using RallaLia.DiceBreaker.Visual;
using System;

namespace RallaLia.DiceBreaker.Encounter {
	public class FireballsAttack : MonoBehaviour, IPointerDownHandler {
		private static int MAX_POINTERS_COUNT = 1;

		/// <summary>
		/// These callbacks default to empty delegates so that fireballs can invoke them without a
		/// null check.
		/// </summary>
		public System.Action OnFireballHitOpponent = () => { };
		public System.Action OnFireballHitPlayer = () => { };

		[Header("Prefab")]
		public GameObject PlayerFireballPrefab;
		public GameObject OpponentFireballPrefab;

		[Header("Audio")]
		public AudioClip CLIP_FIREBALL;

		private ObjectPool<Fireball> _playerFireballsPool;
		private ObjectPool<Fireball> _opponentFireballsPool;

		[Header("Background")]
		public Vector3 MinPosition;
		public Vector3 MaxPosition;
		public GameObject Background;

		[Header("Ammo")]
		public FireballAmmo Ammo;

		[Header("Parameters")]
		public float PlayerEmissionPositionY = -7f;
		public float OpponentReloadTime = 0.5f;
		public float OpponentReloadTimeVariation = 0.1f;
		public float PlayerReloadTime = 0.4f;

		public void Awake() {
			SingleSceneSingleton<BattleManager>.Instance.InvokeAfterInitialization(GetConfiguration);
		}
		private void GetConfiguration() {
			OpponentReloadTime = Singleton<GameManager>.Instance.GetFireballsAttack_OpponentReloadTime(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
			OpponentReloadTimeVariation = Singleton<GameManager>.Instance.GetFireballsAttack_OpponentReloadTimeVariation(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
			PlayerReloadTime = Singleton<GameManager>.Instance.GetFireballsAttack_PlayerReloadTime(SingleSceneSingleton<BattleManager>.Instance.Dificulty);

			// There are two pools of 100 each. Pools are built after difficulty is read, so taps
			// or simulation before BattleManager initialisation would find them unset.
			_playerFireballsPool = new ObjectPool<Fireball>(PlayerFireballPrefab, 100, (Fireball fireball) => {
				fireball.ParentAttack = this;
			});
			_opponentFireballsPool = new ObjectPool<Fireball>(OpponentFireballPrefab, 100, (Fireball fireball) => {
				fireball.ParentAttack = this;
			});
		}

		public void OnPointerDown(PointerEventData eventData) {
			// Only pointer ids below 1 fire. In Unity's event system, this covers the first touch
			// and the mouse buttons.
			if (Ammo.Value > 0 && eventData.pointerId < MAX_POINTERS_COUNT) {
				Ammo.Value--;
				EmitPlayerFireball(eventData.pointerCurrentRaycast.worldPosition);
			}
		}

		public IEnumerator SimulateAttackCoroutine() {
			float opponentDelay = 0f;
			float playerDelay = 0f;
			while (true) {

				// Reload time accumulates only while ammo is below 4. The inner while loop can add
				// several rounds in one long frame: with a 0.4 reload time and a 1.0 s frame, it
				// adds 2 and carries 0.2 forward.
				if (Ammo.Value < 4) {
					playerDelay += Time.deltaTime;
					while (playerDelay >= PlayerReloadTime) {
						playerDelay -= PlayerReloadTime;
						Ammo.Value++;
					}
				}

				// opponentDelay starts at 0, so the first frame emits immediately. After that,
				// each delay is OpponentReloadTime plus a random fraction of the variation: for
				// example, 0.5 + 0.1 × 0.3 = 0.53 s.
				opponentDelay -= Time.deltaTime;
				if (opponentDelay <= 0f) {
					EmitOpponentFireball();
					opponentDelay = OpponentReloadTime + OpponentReloadTimeVariation * UnityEngine.Random.value;
				}
				yield return null;
			}
		}

		private void EmitOpponentFireball() {
			Fireball fireball = _opponentFireballsPool.GetInstance();
			// A random point on the segment between MinPosition and MaxPosition.
			fireball.gameObject.transform.position = Vector3.Lerp(MinPosition, MaxPosition, UnityEngine.Random.value);
			fireball.gameObject.SetActive(true);
			Singleton<SoundManager>.Instance.PlaySFX(CLIP_FIREBALL);

		}
		private void EmitPlayerFireball(Vector3 position) {

			Fireball fireball = _playerFireballsPool.GetInstance();
			Vector3 pos = position;
			// The tapped position's x and z are kept, but y is forced to the fixed launch row.
			pos.y = PlayerEmissionPositionY;
			fireball.gameObject.transform.position = pos;
			fireball.gameObject.SetActive(true);
			Singleton<SoundManager>.Instance.PlaySFX(CLIP_FIREBALL);
		}

		public void Show() {
			Ammo.gameObject.SetActive(true);
			gameObject.SetActive(true);
			Background.SetActive(true);
			SingleSceneSingleton<BattleManager>.Instance.BattleBackground.Hide();
		}

		public void Hide() {
			Ammo.gameObject.SetActive(false);
			// Live fireballs are recalled before the component is deactivated, so none remain
			// active in the scene after Hide.
			ReturnAllFireballs();
			gameObject.SetActive(false);
			Background.SetActive(false);
			SingleSceneSingleton<BattleManager>.Instance.BattleBackground.Show();
		}

		public void ReturnAllFireballs() {
			_playerFireballsPool.ReturnAllInstances();
			_opponentFireballsPool.ReturnAllInstances();
		}
	}
}
