namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Plays the opponent: chooses its action (and shopping) each round, and acts during the
  /// attack phases with the time left.
  /// </summary>
  public interface ICharacterAi
  {
    void OnActionSelection(CharacterTurnData self, CharacterTurnData other);
    void DuringTheAttack(CharacterTurnData self, CharacterTurnData other, float timeLeft);
    void DuringTheDefense(CharacterTurnData self, CharacterTurnData other, float timeLeft);
  }
}
