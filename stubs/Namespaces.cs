// Stand-in for two namespaces that three game files import and never use (PathologicalGames, Utils).
// A namespace only reaches another assembly through a type in it, hence the empty internal markers.
namespace PathologicalGames { internal static class NamespaceMarker { } }
namespace Utils { internal static class NamespaceMarker { } }
