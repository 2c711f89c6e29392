using Xamarin.CommunityToolkit.Helpers;

namespace Xamarin.CommunityToolkit.Initializer
{
    /// <summary>
    /// We need to preserve <see cref="XCT.Init"/> in Debug builds which is happening through this class.
    /// </summary>
    internal sealed class XCTInitCaller
    {
        public void CallInit()
        {
            #pragma warning disable 0618 // type or member is obsolete
            XCT.Init();
            #pragma warning restore 0618 // type or membe ris obsolete
        }
    }
}
