/*
 * Builds, animates and clears the visible hit sections of the judgment clock. PrepareSections
 * turns each HitSectionData into a HitSection, which is the hit-testing record, plus a pooled
 * ClockSection, which is the visual. ShowSections grows both in from StartRadius to Radius over a
 * given duration. HideSections plays the same animation backwards, then returns the visuals to the
 * pool and empties both lists. HitSection checks an angle against a section's span, widened by a
 * fixed tolerance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RallaLia.DiceBreaker.Core;
using UnityEngine;

namespace RallaLia.DiceBreaker.Visual
{
	public class ClockSections : MonoBehaviour 
	{
		[SerializeField]
		private GameObject _sectionPrefab;
		private ObjectPool<ClockSection> _sectionsPool;
		/// <summary>
		/// Index i here and in _clockSections describes the same section, because both lists are
		/// appended together and cleared together.
		/// </summary>
		public List<HitSection> Sections = new List<HitSection>(20);
		private List<ClockSection> _clockSections = new List<ClockSection>(20);

		[Range(0.5f, 30.0f)]
		public float Complexity = 2.0f;

		[Range(1.0f, 10.0f)]
		public float Radius = 3.0f;

		[Range(1.0f, 10.0f)]
		public float StartRadius = 10.0f;

		public ClockSections() : base() {}

		public void Awake()
		{
			_sectionsPool = new ObjectPool<ClockSection>(_sectionPrefab, 20, null, transform);
		}

		public void PrepareSections(ref HitSectionData[] sections)
		{
			// Sections are appended, not replaced, so the lists hold only one test's sections if
			// HideSections ran after the previous test.
			for (int i = 0; i < sections.Length; i++) 
			{
				Sections.Add(new HitSection { Data = sections[i], Hit = false, BonusHit = false });
				var section = _sectionsPool.GetInstance();
				section.Complexity = Complexity;
				section.Position = sections[i].Position;
				section.BonusAtEnd = sections[i].BonusAtEnd;
				section.transform.SetParent(transform, false);
				_clockSections.Add(section);
				section.gameObject.SetActive(true);
			}
		}

		private void RestoreSections()
		{
		}

		public IEnumerator ShowSections(float duration)
		{
			// For example, duration 0.2 with 0.05 s frames gives progress of about 0.25, 0.5, 0.75
			// and 1.0 over four frames. Mathf.Lerp clamps any overshoot past 1, and a duration of
			// 0 skips the loop.
			for (float elapsedTime = 0.0f, lerp = 0.0f; elapsedTime < duration;)
			{
				elapsedTime += Time.deltaTime;
				lerp = elapsedTime / duration;
				for (int i = 0; i < Sections.Count; i++)
				{
					LerpSectionShow(i, lerp);
				}
				yield return null;
			}
		}

		public IEnumerator HideSections(float duration)
		{
			for (float elapsedTime = 0.0f, lerp = 0.0f; elapsedTime < duration;)
			{
				elapsedTime += Time.deltaTime;
				lerp = 1.0f - elapsedTime / duration;
				for (int i = 0; i < Sections.Count; i++)
				{
					LerpSectionShow(i, lerp);
				}
				yield return null;
			}
			ClearSections();
		}

		private void ClearSections()
		{
			for (int i = 0; i < _clockSections.Count; i++)
			{
				_clockSections[i].Pool.ReturnInstance(_clockSections[i]);
			}
			_clockSections.Clear();
			Sections.Clear();
		}

		/// <summary>
		/// At progress 0.5 with the default radii (10 to 3), the radius is 6.5. A section with
		/// Width 20 and BonusPercentWidth 0.25 gets width 10, bonus width 2.5 and alpha 0.5.
		/// </summary>
		private void LerpSectionShow(int i, float progress)
		{
			_clockSections[i].Radius = Mathf.Lerp(StartRadius, Radius, progress);
			_clockSections[i].Width = Mathf.Lerp(0.0f, Sections[i].Data.Width, progress);
			_clockSections[i].BonusWidth = Mathf.Lerp(0.0f, Sections[i].Data.BonusPercentWidth * Sections[i].Data.Width, progress);
			_clockSections[i].Alpha = Mathf.Lerp(0.0f, 1.0f, progress);
		}
	}

	public class HitSection
	{
		public const float MISS_ERROR = 0.6f;

		public HitSectionData Data;
		public bool Hit;
		public bool BonusHit;

		public HitSection() : base() {}

		public bool TestForHit(float angle)
		{
			// For example, Position 90 and Width 20 accept angles 79.4 through 100.6, bounds
			// included; Hit is stored as well as returned.
			float left = Data.Position - Data.Width * 0.5f - MISS_ERROR;
			float right = Data.Position + Data.Width * 0.5f + MISS_ERROR;
			Hit = left <= angle && angle <= right;
			return Hit;
		}

		public bool TestForBonusHit(float angle)
		{
			float left = 0.0f;
			float right = 0.0f;
			// With Position 90, Width 20 and BonusPercentWidth 0.25, the bonus span is 95.0 to
			// 100.6 at the end, or 79.4 to 85.0 at the start. The extra MISS_ERROR widens the span
			// inward.
			if (Data.BonusAtEnd)
			{
				right = Data.Position + Data.Width * 0.5f + MISS_ERROR;
				left = right - Data.BonusPercentWidth * Data.Width - MISS_ERROR;
			}
			else
			{
				left = Data.Position - Data.Width * 0.5f - MISS_ERROR;
				right = left + Data.BonusPercentWidth * Data.Width + MISS_ERROR;
			}

			// A BonusPercentWidth of 0 or less never yields a bonus hit, whatever the angle.
			BonusHit = Data.BonusPercentWidth > 0.0f && left <= angle && angle <= right;
			return BonusHit;
		}
	}
}
