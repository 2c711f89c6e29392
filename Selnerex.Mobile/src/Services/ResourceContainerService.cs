/*
 * Looks up localized strings in the AppResources resource set of the assembly holding MainPage,
 * always in the device's installed UI culture as read at construction.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;

using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Views;

namespace Selnerex.Mobile.Services
{
	public class ResourceContainerService : IResourceContainerService
	{
		CultureInfo _cultureInfo;
		ResourceManager _resourceManager;
		const string NAME = "Selnerex.Mobile.Resources.AppResources";

		public ResourceContainerService()
		{
			_cultureInfo = CultureInfo.InstalledUICulture;

			_resourceManager = new ResourceManager(NAME, typeof(MainPage).GetTypeInfo().Assembly);
		}

		public string GetString(string key)
		{
			return _resourceManager.GetString(key, _cultureInfo);
		}

		/// <summary>
		/// Formats the looked-up string with args; a missing key gives null, and string.Format then
		/// throws.
		/// </summary>
		public string GetString(string key, params object[] args)
		{
			return string.Format(GetString(key), args);
		}
	}
}
