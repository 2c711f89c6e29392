/*
 * Wraps Acr.UserDialogs for alerts, confirmations, two-second toasts, text prompts and a loading
 * indicator; the indicator is the only state kept between calls.
 */
using System;
using System.Threading.Tasks;

using Acr.UserDialogs;

using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Resources;


namespace Selnerex.Mobile.Services
{
	public class Toast : IToast
	{
		/// <summary>
		/// The alert is not awaited, so this returns before the user closes it.
		/// </summary>
		public void ShowDialog(string title, string description)
		{
			UserDialogs.Instance.AlertAsync(description, title, "Ok");
		}

		private IProgressDialog loadingDialog;

		/// <summary>
		/// Each show replaces the stored dialog without hiding the earlier one; a hide before any
		/// show does nothing.
		/// </summary>
		public void Loading(bool show)
		{
			// Show keeps the loading indicator so that hide dismisses the same one.
			if (show)
			{
				loadingDialog = UserDialogs.Instance.Loading(AppResources.Loading_);
				loadingDialog.Show();
			}
			else
				loadingDialog?.Hide();
		}

		public async Task<bool> ShowConfirmDialog(string title, string message)
		{
			return await UserDialogs.Instance.ConfirmAsync(
				new ConfirmConfig() { Message = message, Title = title, CancelText = AppResources.Cancel, OkText = "Ok" });
		}

		public void ShowToast(string description)
		{
			UserDialogs.Instance.Toast(
				  description,
				  TimeSpan.FromMilliseconds(2000));
		}

		public async Task<string> ShowPrompt(string title, string message, string placeholder)
		{
			// Yields null when the prompt result is null, otherwise its Value.
			return (await UserDialogs.Instance.PromptAsync(message, title, "OK", AppResources.Cancel, placeholder))?.Value;
		}
	}
}
