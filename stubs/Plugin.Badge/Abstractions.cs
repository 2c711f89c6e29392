// Stands in for the Plugin.Badge.Abstractions namespace, which NegativePage imports without
// calling anything in it.
namespace Plugin.Badge.Abstractions
{
    /// <summary>
    /// Keeps the namespace; no member of it is called.
    /// </summary>
    internal static class TabBadge
    {
    }
}
