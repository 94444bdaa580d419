namespace RallaLia.DiceBreaker
{
    /// <summary>
    /// What a character chose to do in its turn.
    /// </summary>
    public enum BattleAction
    {
        Attack,
        Defend,
        Shop
    }
}
