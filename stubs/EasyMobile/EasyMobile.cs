// Stand-in for the EasyMobile asset's namespace. GameEngine.StageView.cs imports it but uses none of its types, so only the
// namespace is given.
namespace EasyMobile
{
    internal static class NamespaceMarker { }
}
