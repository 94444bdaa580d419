// Namespaces that the game's files import without using a type of theirs.
namespace RallaLia.Audio { }
namespace RallaLia.DiceBreaker.Battle.Decoyer { }
namespace RallaLia.DiceBreaker.Battle.Event { }
namespace RallaLia.DiceBreaker.Character { }
namespace RallaLia.DiceBreaker.DiceRealm { }
namespace RallaLia.DiceBreaker.Encounter.Reward { }
namespace RallaLia.DiceBreaker.Persistence { }
