// Stand-in for Acr.UserDialogs (not served): the members the app calls. The action sheet is shown
// by the platform as Xamarin.Forms' own action sheet, and the chosen option's action runs; a toast
// is printed as "toast: <message>".
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action)
        {
            Text = text;
            Action = action;
        }

        public string Text { get; }
        public Action Action { get; }
    }

    public class ActionSheetConfig
    {
        public string Title { get; private set; }
        public ActionSheetOption Cancel { get; private set; }
        public List<ActionSheetOption> Options { get; } = new List<ActionSheetOption>();

        public ActionSheetConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public ActionSheetConfig SetCancel(string text = null, Action action = null, string icon = null)
        {
            Cancel = new ActionSheetOption(text ?? "Cancel", action);
            return this;
        }

        /// <summary>
        /// The icon is dropped here, whereas the library can show it beside the option.
        /// </summary>
        public ActionSheetConfig Add(string text, Action action = null, string icon = null)
        {
            Options.Add(new ActionSheetOption(text, action));
            return this;
        }
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; }
        public System.Drawing.Color? BackgroundColor { get; set; }
    }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public async void ActionSheet(ActionSheetConfig config)
        {
            var options = config.Options.Concat(new[] { config.Cancel }).Where(option => option != null).ToList();
            var chosen = await Application.Current.MainPage.DisplayActionSheet(config.Title, config.Cancel?.Text, null,
                config.Options.Select(option => option.Text).ToArray());
            options.FirstOrDefault(option => option.Text == chosen)?.Action?.Invoke();
        }

        /// <summary>
        /// The background colour is ignored here, whereas the library tints the toast with it.
        /// </summary>
        public void Toast(ToastConfig config) => Console.WriteLine($"toast: {config.Message}");
    }
}
