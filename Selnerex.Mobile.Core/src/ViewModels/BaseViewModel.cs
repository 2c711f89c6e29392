/*
 * Supplies a base view model whose busy, loading and message properties raise PropertyChanged only
 * when their value changes. Errors and information each have a text and a visibility flag.
 * ExecuteAsync wraps background work: it clears both messages, refuses to start while IsBusy is
 * true, runs the work, and shows the success or error message depending on whether the result is
 * null. Subclasses can override InitializeAsync to receive navigation data.
 */
using Selnerex.Mobile.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class BaseViewModel : FileProcessExtension, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        bool _isBusy;
        /// <summary>
        /// Keeps ExecuteAsync from running overlapping operations.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set { Set<bool>(ref _isBusy, value); }
        }

        bool _loadingVisibility;
        public bool LoadingVisibility
        {
            get { return _loadingVisibility; }
            set { Set<bool>(ref _loadingVisibility, value); }
        }

        bool _messageVisibility;
        public bool MessageVisibility
        {
            get { return _messageVisibility; }
            set { Set<bool>(ref _messageVisibility, value); }
        }

        string _userMessage;
        public string UserMessage
        {
            get { return _userMessage; }
            set { Set<string>(ref _userMessage, value); }
        }

        bool _informationMessageVisibility;
        public bool InformationMessageVisibility
        {
            get { return _informationMessageVisibility; }
            set { Set<bool>(ref _informationMessageVisibility, value); }
        }

        string _informationMessage;
        public string InformationMessage
        {
            get { return _informationMessage; }
            set { Set<string>(ref _informationMessage, value); }
        }

        /// <summary>
        /// Returns null when a run is already in progress, when the process returns null, or when
        /// it throws, since the catch leaves processResult at its default.
        /// </summary>
        public static async Task<T> ExecuteAsync<T>(BaseViewModel viewModel, Func<Task<T>> process, string successMessage = "", string errorMessage = "") where T : class
        {
            var processResult = default(T);
            // This runs before the busy check, so a rejected call still clears the messages of the
            // run in progress.
            viewModel.CleanMessages();

            if (viewModel.IsBusy)
                return default(T);

            viewModel.IsBusy = true;

            try
            {
                processResult = await Task.Run(process);
            }
            catch (Exception)
            {
            }
            finally
            {
                // This is in finally so IsBusy resets even after a throw; otherwise every later
                // call would return null at once.
                viewModel.IsBusy = false;
            }

            // With the default empty errorMessage, a failed run only hides the error banner.
            if (processResult != null)
                viewModel.SetInformationMessage(successMessage);
            else
                viewModel.SetErrorMessage(errorMessage);

            return processResult;
        }

        public void CleanMessages()
        {
            UserMessage = string.Empty;
            MessageVisibility = false;
            InformationMessage = string.Empty;
            InformationMessageVisibility = false;
        }

        public void SetErrorMessage(string message)
        {
            // An empty or null message hides the banner instead of showing a blank one, and
            // SetInformationMessage does the same.
            if (string.IsNullOrEmpty(message))
            {
                UserMessage = string.Empty;
                MessageVisibility = false;
                return;
            }

            UserMessage = message;
            MessageVisibility = true;
        }

        public void SetInformationMessage(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                InformationMessage = string.Empty;
                InformationMessageVisibility = false;
                return;
            }

            InformationMessage = message;
            InformationMessageVisibility = true;
        }

        public virtual Task InitializeAsync(object navigationData)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Lets a caller pass a change callback while CallerMemberName still supplies the property
        /// name.
        /// </summary>
        protected bool Set<T>(ref T backingStore, T value, Action changed, [CallerMemberName] string propertyName = "")
        {
            return Set(ref backingStore, value, propertyName, changed);
        }

        protected bool Set<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action OnValueChange = null)
        {
            // For example, setting IsBusy to true while it is already true returns false here, and
            // neither the callback nor PropertyChanged runs.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // The callback runs after the field is stored and before PropertyChanged, so both see
            // the new value.
            OnValueChange?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
