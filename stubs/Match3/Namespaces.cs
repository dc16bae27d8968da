// Stand-in for the match-3 engine's namespaces: the game's scripts import them, the stand-in's types live in the global namespace.
namespace Yurowm.GameCore { }
namespace GameCore { }
namespace Solsalor.GameCore { }
