// Stands in for the Rg.Plugins.Popup.Extensions namespace, which two pages import without
// calling anything in it.
namespace Rg.Plugins.Popup.Extensions
{
    /// <summary>
    /// Keeps the namespace; no member of it is called.
    /// </summary>
    internal static class NavigationExtension
    {
    }
}
