// Stand-in for MiniJSON's namespace. GameEngine.Result.cs imports it but calls nothing of it (no Json.Serialize/Deserialize
// anywhere in src/), so only the namespace is given.
namespace MiniJSON
{
    internal static class NamespaceMarker { }
}
