/*
 * Looks up a string by key, optionally with extra arguments.
 */
namespace Selnerex.Mobile.Core.Services
{
    public interface IResourceContainerService
    {
        string GetString(string key);

        string GetString(string key, params object[] args);
    }
}
