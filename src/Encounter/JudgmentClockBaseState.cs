/*
 * Builds judgment-clock data for derived states. CreateJudgmentClockData copies the given hit
 * sections and takes the hand speed from the battle manager. It then randomizes the section
 * positions and lets the player's active modifiers adjust the result. Because the sections are
 * cloned first, the later changes act on the copies rather than on the caller's section objects.
 */
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
    public abstract class JudgmentClockBaseState
    {
        protected static JudgmentClockData CreateJudgmentClockData(HitSectionData[] hitSections, JudgmentClockData.TestType type)
        {
            JudgmentClockData testData = new JudgmentClockData()
            {
                HasModifires = false,
                Sections = CloneSectionsArray(hitSections),
                Speed = SingleSceneSingleton<BattleManager>.Instance.JudgmentClockHandBaseSpeed,
                Type = type
            };
            // Positions are randomized before the modifiers run, so a modifier sees the randomized
            // layout and may override it.
            testData.RandomizeSectionsPositions();
            ApplyModifires(testData);
            return testData;
        }

        /// <summary>
        /// Returns a new array of the same length, where each element is a Clone of the matching
        /// input; an empty input gives an empty array.
        /// </summary>
        private static HitSectionData[] CloneSectionsArray(HitSectionData[] hitSections)
        {
            HitSectionData[] sections = new HitSectionData[hitSections.Length];
            for (int i = 0; i < hitSections.Length; i++)
            {
                sections[i] = (HitSectionData)hitSections[i].Clone();
            }
            return sections;
        }

        protected static void ApplyModifires(JudgmentClockData testData)
        {
            var modifires = SingleSceneSingleton<BattleManager>.Instance.PlayerTurnData.Modifires; 
            // Modifiers are visited in list order. Only those implementing
            // IJudgmentClockDataModifire touch the data; the others are skipped.
            for (int i = 0; i < modifires.Count; i++)
            {
                if (modifires[i] is IJudgmentClockDataModifire)
                {
                    (modifires[i] as IJudgmentClockDataModifire).ApplyOnJudgmentClockData(testData);
                }
            }
        }
    }
}
