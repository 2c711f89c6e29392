/*
 * Resolves AppPages keys to page types registered through Configure and builds new page instances
 * by reflection in GetPage. Each page then goes to one of three places: the Detail stack of a
 * MasterDetailPage root, the whole Application.Current.MainPage, or the Rg popup stack. The
 * _pagesByKey map is the only shared state, and it is locked for registration, lookups and the
 * reverse lookup behind CurrentPageKey. Configure must run for a key before any navigation to it,
 * or GetPage throws ArgumentException. Back presses on a few list and flash pages are turned into
 * messenger messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Services;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using Selnerex.Mobile.Views;
using Selnerex.Mobile.Views.FlashPages;
using Selnerex.Mobile.Views.View3d;

using Rg.Plugins.Popup.Services;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace Selnerex.Mobile.Services
{
	public class NavigationService : INavigationService
	{
		/// <summary>
		/// Maps each page key to the page type to construct; filled by Configure and read under
		/// lock by GetPage, CurrentPageKey and HasNotPagesByKey.
		/// </summary>
		readonly Dictionary<AppPages, Type> _pagesByKey = new Dictionary<AppPages, Type>();

		/// <summary>
		/// Pops the top Detail page with animation; does nothing when the root is not a
		/// MasterDetailPage, and any exception from the pop is swallowed.
		/// </summary>
		public async Task PopAsync()
		{
			try
			{
				var master = Application.Current.MainPage as MasterDetailPage;
				if (master != null)
				{
					await master.Detail.Navigation.PopAsync(true);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns the Detail stack to its root page without animation, with the same silent
		/// handling as PopAsync.
		/// </summary>
		public async Task PopAsyncToRoot()
		{
			try
			{
				var master = Application.Current.MainPage as MasterDetailPage;
				if (master != null)
				{
					await master.Detail.Navigation.PopToRootAsync(false);
				}
			}
			catch
			{
			}
		}

		public void GoToMainPage()
		{
			// Signed in: the hub connects with the new token (Connect returns at once when connected).
			Task.Run(((App)Application.Current).Connect);
			// The page swap is queued on the main thread while Connect runs on a pool thread, so
			// the method returns before either finishes.
			MainThread.BeginInvokeOnMainThread(() =>
		   {
			   // Customers start on their home page (CostumerMainPage) as the detail of a fresh MainPage.
			   if (Settings.IsCustomer)
			   {
				   Selnerex.Mobile.Core.Services.Context.NavigationService.SetDetailPage(AppPages.CostumerMainPage, null);
			   }
			   else
			   {
				   Application.Current.MainPage = new MainPage();
			   }
		   });

		}

		/// <summary>
		/// Returns true when the root is not a MasterDetailPage or the top Detail page needs no
		/// special handling. Returns false after sending a go-back message for list and flash
		/// pages, and also when an exception is caught.
		/// </summary>
		public bool HandleOnBackPressed()
		{

			try
			{
				var master = Application.Current.MainPage as MasterDetailPage;

				if (master == null)
				{
					return true;
				}

				// Last() reads the page on top of the Detail stack; each check below sends its own
				// message name.
				if (master.Detail.Navigation.NavigationStack.Last() is ActivityList)
				{
					Context.MessengerService.Send("ActivityListGoBack", "ActivityListGoBack");


					return false;
				}

				if (master.Detail.Navigation.NavigationStack.Last() is PlannedAssetPartListPage)
				{
					Context.MessengerService.Send("PartListGoBack", "PartListGoBack");

					return false;
				}

				if (master.Detail.Navigation.NavigationStack.Last() is PartListPage)
				{
					Context.MessengerService.Send("PartListPageGoBack", "PartListPageGoBack");

					return false;
				}

				if (master.Detail.Navigation.NavigationStack.Last() is View3dPartListPage)
				{
					Context.MessengerService.Send("View3dPartListPageGoBack", "View3dPartListPageGoBack");

					return false;
				}


				// Every flash send page gets the same "GoBackInFlash" message.
				if (master.Detail.Navigation.NavigationStack.Last() is SendRerAFlashPage || master.Detail.Navigation.NavigationStack.Last() is SendRerFlashPage || master.Detail.Navigation.NavigationStack.Last() is SendFcFlashPage || master.Detail.Navigation.NavigationStack.Last() is SendSimpleFlashPage || master.Detail.Navigation.NavigationStack.Last() is SendRerFlashPage)
				{
					var lastPage = master.Detail.Navigation.NavigationStack.Last();

					Context.MessengerService.Send("page", "GoBackInFlash");

					return false;
				}



				return true;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}

			return false;

		}

		/// <summary>
		/// Gives the name of the key whose registered type equals the top Detail page's type. It is
		/// null when the root is not a MasterDetailPage, the stack is empty or the type was never
		/// configured.
		/// </summary>
		public string CurrentPageKey
		{
			get
			{
				lock (_pagesByKey)
				{
					if (!(Application.Current.MainPage is MasterDetailPage))
					{
						return null;
					}
					var mainPage = ((MasterDetailPage)Application.Current.MainPage).Detail;
					var currentPage = mainPage.Navigation.NavigationStack.LastOrDefault();

					if (currentPage is null)
					{
						return null;
					}

					var pageType = currentPage.GetType();

					if (!_pagesByKey.ContainsValue(pageType))
					{
						return null;
					}

					// If several keys share one type, the first pair in the dictionary's
					// enumeration wins.
					var pageKey = _pagesByKey.First(p => p.Value == pageType).Key;
					return pageKey.ToString();
				}
			}
		}

		/// <summary>
		/// Skips the push when the requested page is already on top, unless loop is set. For
		/// example, with CostumerMainPage on top, NavigateTo(AppPages.CostumerMainPage) returns at
		/// once, while loop: true pushes a second instance.
		/// </summary>
		public async Task NavigateTo(AppPages pageKey, bool loop = false, bool animated = true)
		{
			if (this.CurrentPageKey == pageKey.ToString() && !loop)
			{
				return;
			}
			await this.NavigateToWithParam(pageKey, null, animated);
		}

		/// <summary>
		/// True while no page has been configured.
		/// </summary>
		public bool HasNotPagesByKey()
		{
			lock (_pagesByKey) return !_pagesByKey.Any();
		}

		/// <summary>
		/// Pushes onto the Detail stack, so the root must be a MasterDetailPage; the page is built
		/// first, so a missing key or constructor throws before anything is pushed.
		/// </summary>
		public async Task NavigateToWithParam(AppPages pageKey, object parameter = null, bool animated = true)
		{
			var navigationPage = Application.Current.MainPage as MasterDetailPage;
			Page page = GetPage(pageKey, parameter);

			await navigationPage.Detail.Navigation.PushAsync(page, animated);


		}

		Page GetPage(AppPages pageKey, object parameter)
		{
			lock (_pagesByKey)
			{
				if (_pagesByKey.ContainsKey(pageKey))
				{
					var type = _pagesByKey[pageKey];
					ConstructorInfo constructor;
					object[] parameters;
					// With no parameter, the declared constructor that takes no arguments is used.
					if (parameter == null)
					{
						constructor = type
							.GetTypeInfo()
							.DeclaredConstructors
							.FirstOrDefault(c => !c.GetParameters().Any());
						parameters = new object[]
						{
					};
					}
					else
					{
						// With a parameter, the constructor must take exactly one argument whose
						// type equals the parameter's runtime type. For example, a string matches
						// ctor(string) but not ctor(object).
						constructor = type
							.GetTypeInfo()
							.DeclaredConstructors
							.FirstOrDefault(
								c =>
								{
									var p = c.GetParameters();
									return p.Count() == 1
													   && p[0].ParameterType == parameter.GetType();
								});
						parameters = new[]
						{
							parameter
						};
					}

					if (constructor == null)
					{
						throw new InvalidOperationException(
							"No suitable constructor found for page " + pageKey);
					}

					// The "as" cast yields null if the registered type is not a Page.
					var page = constructor.Invoke(parameters) as Page;
					return page;
				}

				throw new ArgumentException(
					string.Format("No such page: {0}. Did you forget to call NavigationService.Configure?", pageKey),
					nameof(pageKey));
			}
		}

		/// <summary>
		/// Calls Settings.LogOut and replaces the whole root with a LoginPage on the main thread,
		/// discarding the current stacks.
		/// </summary>
		public void GoToLoginPage()
		{
			MainThread.BeginInvokeOnMainThread(() =>
									 {
										 Settings.LogOut();
										 Application.Current.MainPage = new LoginPage();
									 });
		}

		/// <summary>
		/// On Android it waits 100 ms before building the page; the configured type must derive
		/// from PopupPage or the cast throws InvalidCastException.
		/// </summary>
		public async Task OpenModal(AppPages pageKey, object args = null)
		{
			if (Device.RuntimePlatform == Device.Android)
			{
				await Task.Delay(100);
			}

			Page page = GetPage(pageKey, args);
			await PopupNavigation.Instance.PushAsync((Rg.Plugins.Popup.Pages.PopupPage)page);
		}

		/// <summary>
		/// Pops only when a popup is open, so calling it with none open does nothing.
		/// </summary>
		public async Task CloseModal()
		{
			if(PopupNavigation.Instance.PopupStack.Any())
				await PopupNavigation.Instance.PopAsync();
		}

		/// <summary>
		/// Wraps the page in a new NavigationPage as root; NavigateToWithParam still needs a
		/// MasterDetailPage root to push.
		/// </summary>
		public void SetMainPage(AppPages pageKey, object args = null)
		{
			MainThread.BeginInvokeOnMainThread(() =>
									 {
										 Application.Current.MainPage = new NavigationPage(GetPage(pageKey, args));
									 });
		}

		/// <summary>
		/// Makes a fresh MainPage whose Detail is a NavigationPage holding the requested page, then
		/// sets it as root. Unlike the other Set methods it runs on the calling thread, and if
		/// building fails the exception is swallowed and the root stays unchanged.
		/// </summary>
		public void SetDetailPage(AppPages pageKey, object args = null)
		{
			try
			{
				var mainpage = new MainPage();

				mainpage.Detail = new NavigationPage(GetPage(pageKey, args));

				Application.Current.MainPage = mainpage;

			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Sets the page itself as root, with no NavigationPage around it.
		/// </summary>
		public void SetMainPageNotNavigable(AppPages pageKey, object args = null)
		{
			MainThread.BeginInvokeOnMainThread(() =>
				{
					Application.Current.MainPage = GetPage(pageKey, args);
				});
		}

		/// <summary>
		/// Registering a key again replaces its type rather than throwing.
		/// </summary>
		public void Configure(AppPages pageKey, Type pageType)
		{
			lock (_pagesByKey)
			{
				if (_pagesByKey.ContainsKey(pageKey))
				{
					_pagesByKey[pageKey] = pageType;
				}
				else
				{
					_pagesByKey.Add(pageKey, pageType);
				}
			}
		}
	}
}
