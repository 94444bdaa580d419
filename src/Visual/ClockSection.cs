using UnityEngine;

namespace RallaLia.DiceBreaker.Visual
{
	/// <summary>
	/// One arc of the judgment clock, drawn by its renderer's shader from the values below (angles
	/// in degrees, as in HitSectionData); they are handed over every frame.
	/// </summary>
	[RequireComponent(typeof(MeshRenderer))]
	public class ClockSection : MonoBehaviour, PoolObjectInstance<ClockSection>
	{
		private static int
			POSITION_ID = Shader.PropertyToID("_Position"),
			WIDTH_ID = Shader.PropertyToID("_Width"),
			BONUS_WIDTH_ID = Shader.PropertyToID("_BonusWidth"),
			BONUS_AT_END_ID = Shader.PropertyToID("_BonusAtEnd"),
			RADIUS_ID = Shader.PropertyToID("_Radius"),
			COMPLEXITY_ID = Shader.PropertyToID("_Complexity"),
			ALPHA_ID = Shader.PropertyToID("_Alpha");

		public float Position;
		public float Width;
		public float BonusWidth;
		public bool BonusAtEnd;
		public float Radius;
		public float Complexity;
		public float Alpha;

		private Renderer _renderer;
		private MaterialPropertyBlock _properties = new MaterialPropertyBlock();

		public ObjectPool<ClockSection> Pool { get; set; }

		public void Awake()
		{
			_renderer = GetComponent<Renderer>();
		}

		public void LateUpdate()
		{
			_properties.SetFloat(POSITION_ID, Position);
			_properties.SetFloat(WIDTH_ID, Width);
			_properties.SetFloat(BONUS_WIDTH_ID, BonusWidth);
			_properties.SetFloat(BONUS_AT_END_ID, BonusAtEnd ? 1f : 0f);
			_properties.SetFloat(RADIUS_ID, Radius);
			_properties.SetFloat(COMPLEXITY_ID, Complexity);
			_properties.SetFloat(ALPHA_ID, Alpha);
			_renderer.SetPropertyBlock(_properties);
		}

		/// <summary>
		/// A reused section starts unseen, until the clock lerps it in.
		/// </summary>
		public void Cleanup()
		{
			Alpha = 0f;
			Width = 0f;
			BonusWidth = 0f;
		}
	}
}
