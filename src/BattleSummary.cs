namespace RallaLia.DiceBreaker
{
    /// <summary>
    /// The log of one battle and the reward it yields for the summary screen. Experience: a point
    /// per second of attack and per hit of either side, a critical hit counting twice and a super
    /// critical five times (as their damage), and a point per defence and per bonus hit. Cash: the
    /// player's damaging hits counted the same way, and BONUS_CASH per bonus hit. A lost battle
    /// pays half.
    /// </summary>
    public class BattleSummary
    {
        private const int BONUS_CASH = 5;

        private float _experience;
        private int _cash;

        public void LogPlayerAttackAction(float attackTime)
        {
            _experience += attackTime;
        }

        public void LogOpponentAttackAction(float attackTime)
        {
            _experience += attackTime;
        }

        public void LogOpponentDefenseAction()
        {
            _experience++;
        }

        public void LogPlayerNormalHit()
        {
            LogPlayerHit(1);
        }

        public void LogPlayerCriticalHit()
        {
            LogPlayerHit(2);
        }

        public void LogPlayerSuperCriticalHit()
        {
            LogPlayerHit(5);
        }

        private void LogPlayerHit(int damage)
        {
            _experience += damage;
            _cash += damage;
        }

        public void LogPlayerDefeatedHit()
        {
            _experience++;
        }

        public void LogPlayerGetPantsu()
        {
            _experience++;
            _cash += BONUS_CASH;
        }

        public void LogOpponentNormalHit()
        {
            _experience++;
        }

        public void LogOpponentCriticalHit()
        {
            _experience += 2;
        }

        public void LogOpponentSuperCriticalHit()
        {
            _experience += 5;
        }

        public void LogOpponentDefeatedHit()
        {
            _experience++;
        }

        public void LogOpponentGetPantsu()
        {
            _experience++;
        }

        public int GetCash(bool playerWon)
        {
            return playerWon ? _cash : _cash / 2;
        }

        public long GetExperience(bool playerWon)
        {
            return (long)(playerWon ? _experience : _experience / 2f);
        }
    }
}
