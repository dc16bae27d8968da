// Stand-in for the match-3 engine's namespace: the game's scripts import it, the stand-in's types live in the global namespace.
namespace Yurowm.GameCore { }
