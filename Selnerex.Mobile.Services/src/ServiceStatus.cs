/*
 * Names four service outcome values, Ok through Error, numbered zero to three.
 */
namespace Selnerex.Mobile.Services
{
    public enum ServiceStatus
    {
        Ok = 0,
        NotFound = 1,
        BadRequest = 2,
        Error = 3
    }
}
