/*
 * The four states of a transition, between fully covered and fully uncovered.
 */
namespace RallaLia.DiceBreaker
{
    public enum TransitionPhase
    {
        Covered,
        Uncovering,
        Uncovered,
        Covering,
    }
}
