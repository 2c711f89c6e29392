/*
 * Declares the single void method GetApplicationFunction, which returns nothing to its caller.
 */
namespace Selnerex.Mobile.Core.Helpers
{
    public interface IApplicationFunctionHelper
    {
        void GetApplicationFunction();
    }
}
