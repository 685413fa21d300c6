using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GMobileLibrary.XamarinForms.Controls
{
    /// <summary>
    /// A web view whose page can call back into the app. The platform's renderer loads Uri, fills
    /// EvaluateJavascript, and hands each invokeCSharpAction(data) of the page to InvokeAction.
    /// </summary>
    public class HybridWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(HybridWebView));
        public static readonly BindableProperty EvaluateJavascriptProperty = BindableProperty.Create(nameof(EvaluateJavascript), typeof(Func<string, Task<string>>), typeof(HybridWebView), defaultBindingMode: BindingMode.OneWayToSource);

        private Action<string> action;

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public Func<string, Task<string>> EvaluateJavascript
        {
            get => (Func<string, Task<string>>)GetValue(EvaluateJavascriptProperty);
            set => SetValue(EvaluateJavascriptProperty, value);
        }

        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        public void InvokeAction(string data)
        {
            action?.Invoke(data);
        }
    }
}
