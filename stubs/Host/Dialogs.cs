// Stands in for: the platform's alert, confirm, action-sheet and prompt dialogs (what Xamarin.Forms' Android
// platform shows for Page.DisplayAlert/DisplayActionSheet/DisplayPromptAsync), kept waiting for `answer`.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Selnerex.Mobile.Host
{
    /// <summary>
    /// The dialogs on screen, oldest first. Each has a title line, its buttons, and what answering with a button does.
    /// </summary>
    public static partial class Dialogs
    {
        static readonly object Subscriber = new object();
        static readonly List<Dialog> Pending = new List<Dialog>();

        /// <summary>
        /// A dialog waiting for an answer: Answer returns false for a button it doesn't have.
        /// </summary>
        public sealed class Dialog
        {
            public string Text;
            public string[] Buttons;
            public Func<string, bool> Answer;
        }

        /// <summary>
        /// Listens for the messages Page raises for its dialogs, as the Android platform does (none is open yet).
        /// </summary>
        internal static void Subscribe()
        {
            lock (Pending)
            {
                Pending.Clear();
            }
            MessagingCenter.Unsubscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(Subscriber, Page.PromptSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, OnAlert);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, OnActionSheet);
            MessagingCenter.Subscribe<Page, PromptArguments>(Subscriber, Page.PromptSignalName, OnPrompt);
        }

        static void OnAlert(Page page, AlertArguments args)
        {
            var buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToArray();
            Add("alert", args.Title, args.Message, buttons, answer =>
            {
                args.SetResult(Same(answer, args.Accept));
                return true;
            });
        }

        static void OnActionSheet(Page page, ActionSheetArguments args)
        {
            var buttons = (args.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { args.Destruction, args.Cancel }).Where(b => b != null).ToArray();
            Add("action sheet", args.Title, null, buttons, answer =>
            {
                args.SetResult(buttons.First(b => Same(b, answer)));
                return true;
            });
        }

        /// <summary>
        /// A prompt: `answer TEXT` types TEXT and presses OK; answering with the cancel button cancels.
        /// </summary>
        static void OnPrompt(Page page, PromptArguments args)
        {
            Add("prompt", args.Title, args.Message, new[] { args.Accept, args.Cancel }, answer =>
            {
                args.SetResult(Same(answer, args.Cancel) ? null : Same(answer, args.Accept) ? args.InitialValue ?? "" : answer);
                return true;
            }, true);
        }

        /// <summary>
        /// Puts a dialog on screen. answer is called with the button text (with any text for a prompt).
        /// </summary>
        public static void Add(string kind, string title, string message, string[] buttons, Func<string, bool> answer, bool anyText = false)
        {
            var text = kind + (string.IsNullOrEmpty(title) ? "" : " \"" + title + "\"") + (string.IsNullOrEmpty(message) ? "" : ": " + message);
            lock (Pending)
            {
                Pending.Add(new Dialog
                {
                    Text = text + " " + string.Join(" ", buttons.Select(b => "[" + b + "]")) + (anyText ? " (or answer with text)" : ""),
                    Buttons = anyText ? null : buttons,
                    Answer = answer,
                });
            }
        }

        /// <summary>
        /// Answers the top dialog with its button TEXT.
        /// </summary>
        internal static string Answer(string text)
        {
            Dialog top;
            lock (Pending)
            {
                top = Pending.LastOrDefault();
            }
            if (top == null)
            {
                var result = "no dialog to answer";
                AnswerOther(text, ref result);
                return result;
            }
            if (top.Buttons != null && !top.Buttons.Any(b => Same(b, text)))
            {
                return "the dialog has no button '" + text + "'";
            }
            lock (Pending)
            {
                Pending.Remove(top);
            }
            top.Answer(text);
            return null;
        }

        internal static List<string> Texts()
        {
            var texts = new List<string>();
            AddOtherTexts(texts);
            lock (Pending)
            {
                texts.AddRange(Pending.Select(d => d.Text));
            }
            return texts;
        }

        /// <summary>
        /// Dialogs the package stand-ins keep (Acr.UserDialogs).
        /// </summary>
        static partial void AddOtherTexts(List<string> texts);

        static partial void AnswerOther(string text, ref string result);

        static bool Same(string a, string b)
        {
            return a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
