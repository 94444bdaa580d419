/*
 * The kinds of transition: a fade to black or white, or a curtain.
 */
namespace RallaLia.DiceBreaker
{
    public enum TransitionType
    {
        FadeBlack,
        FadeWhite,
        CurtainHorizontal,
        CurtainVertical,
    }
}
