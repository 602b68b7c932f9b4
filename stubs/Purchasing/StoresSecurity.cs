// Stand-in for the top-level namespaces `Stores` and `Security`, which Assets/Scripts/GameEngine.cs and GameEngine.3.cs
// import (beside Unity IAP's using lines) but use none of; only the namespaces are given.
namespace Stores
{
    internal static class NamespaceMarker { }
}

namespace Security
{
    internal static class NamespaceMarker { }
}
