// Stand-in for Unity UI's UnityEngine.EventSystems namespace. MapEditor.cs, Scripts/PopupManager.cs and
// GameEngine.StageFlow.cs import it but use none of its types, so only the namespace is given.
namespace UnityEngine.EventSystems
{
    internal static class NamespaceMarker { }
}
