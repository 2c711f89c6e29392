// Stands in for Acr.UserDialogs: alerts, confirms and prompts wait, as on a phone, until they are
// answered. The one on screen is UserDialogs.Pending, which the host shows and answers; the
// loading indicator is UserDialogs.IsLoading and the last toast UserDialogs.LastToast.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    /// <summary>
    /// The dialogs the app opens.
    /// </summary>
    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null);
        Task<bool> ConfirmAsync(ConfirmConfig config);
        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "");
        IProgressDialog Loading(string title = null);
        IDisposable Toast(string title, TimeSpan? dismissTimer = null);
    }

    /// <summary>
    /// The loading indicator.
    /// </summary>
    public interface IProgressDialog
    {
        void Show();
        void Hide();
    }

    /// <summary>
    /// What a confirm shows.
    /// </summary>
    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
    }

    /// <summary>
    /// How a prompt was closed and the text it held.
    /// </summary>
    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }
        public string Text { get; }
        public string Value => Text;
    }

    /// <summary>
    /// An alert, confirm or prompt on screen, waiting for its answer.
    /// </summary>
    public class PendingDialog
    {
        private readonly Action<string, string> _answer;

        internal PendingDialog(string kind, string title, string message, string[] buttons, string placeholder, Action<string, string> answer)
        {
            Kind = kind;
            Title = title;
            Message = message;
            Buttons = buttons;
            Placeholder = placeholder;
            _answer = answer;
        }

        /// <summary>"alert", "confirm" or "prompt".</summary>
        public string Kind { get; }
        public string Title { get; }
        public string Message { get; }
        /// <summary>The buttons' texts, OK first.</summary>
        public string[] Buttons { get; }
        /// <summary>The prompt's placeholder (null for the others).</summary>
        public string Placeholder { get; }

        /// <summary>
        /// Presses the button with this text (case ignored), after typing value into a prompt.
        /// False when the dialog has no such button.
        /// </summary>
        public bool Answer(string buttonText, string value = null)
        {
            var button = Buttons.FirstOrDefault(b => string.Equals(b, buttonText, StringComparison.OrdinalIgnoreCase));
            if (button == null)
                return false;
            UserDialogs.Close(this);
            _answer(button, value ?? "");
            return true;
        }
    }

    /// <summary>
    /// The dialogs, and what of them is on screen.
    /// </summary>
    public class UserDialogs : IUserDialogs, IProgressDialog
    {
        private static readonly List<PendingDialog> Open = new List<PendingDialog>();

        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        /// <summary>The dialog on screen (the oldest still open), or null.</summary>
        public static PendingDialog Pending
        {
            get { lock (Open) return Open.FirstOrDefault(); }
        }

        /// <summary>Whether the loading indicator is shown, and its text.</summary>
        public static bool IsLoading { get; private set; }
        public static string LoadingTitle { get; private set; }

        /// <summary>The last toast shown.</summary>
        public static string LastToast { get; private set; }

        /// <summary>How many toasts were shown (a repeat of the same text counts again).</summary>
        public static int ToastCount { get; private set; }

        internal static void Close(PendingDialog dialog)
        {
            lock (Open) Open.Remove(dialog);
        }

        private static Task<T> Add<T>(string kind, string title, string message, string[] buttons, string placeholder, Func<string, string, T> result)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            var dialog = new PendingDialog(kind, title, message, buttons, placeholder, (button, value) => done.SetResult(result(button, value)));
            lock (Open) Open.Add(dialog);
            return done.Task;
        }

        public Task AlertAsync(string message, string title = null, string okText = null)
        {
            return Add("alert", title, message, new[] { okText ?? "Ok" }, null, (button, value) => true);
        }

        public Task<bool> ConfirmAsync(ConfirmConfig config)
        {
            return Add("confirm", config.Title, config.Message, new[] { config.OkText, config.CancelText }, null,
                (button, value) => button == config.OkText);
        }

        public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "")
        {
            okText = okText ?? "Ok";
            return Add("prompt", title, message, new[] { okText, cancelText ?? "Cancel" }, placeholder,
                (button, value) => new PromptResult(button == okText, value));
        }

        /// <summary>
        /// Shows the loading indicator with this text; there is one indicator, so Hide on any
        /// of them hides it.
        /// </summary>
        public IProgressDialog Loading(string title = null)
        {
            LoadingTitle = title;
            IsLoading = true;
            return this;
        }

        void IProgressDialog.Show()
        {
            IsLoading = true;
        }

        void IProgressDialog.Hide()
        {
            IsLoading = false;
        }

        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            LastToast = title;
            ToastCount++;
            return new ToastHandle(title);
        }

        /// <summary>
        /// Disposing it takes the toast away, if it is still the last one.
        /// </summary>
        private class ToastHandle : IDisposable
        {
            private readonly string _title;

            public ToastHandle(string title)
            {
                _title = title;
            }

            public void Dispose()
            {
                if (LastToast == _title)
                    LastToast = null;
            }
        }
    }
}
