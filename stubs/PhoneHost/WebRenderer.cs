// Part of the phone-platform stand-in (see Host.cs): the renderer of HybridWebView. It loads the
// page over HTTP (the system proxy applies), tells the view how the load went, fills its
// EvaluateJavascript and keeps each script given to it. As on a phone, changing the view's page
// off the main thread fails. No script runs: the screen lists the invokeCSharpAction('...') calls
// that the page offers, and `web NAME ACTION` makes one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GMobileLibrary.XamarinForms.Controls;
using Xamarin.Forms;

namespace PhoneHost
{
    internal sealed class WebRenderer
    {
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        private static readonly Regex action = new Regex(@"invokeCSharpAction\('([^']*)'\)");
        private static readonly Regex heading = new Regex(@"<(title|h1|h2|h3)>(.*?)</\1>", RegexOptions.Singleline);

        private readonly HybridWebView view;
        private readonly List<string> scripts = new List<string>();
        private string address;
        private string html;
        private string state = "blank";
        private int loads;

        public WebRenderer(HybridWebView view, MainLoop loop)
        {
            this.view = view;
            // The script is only recorded and never runs, and the task always completes at once
            // with an empty string, whereas a real web view runs the script and gives back its
            // result.
            view.EvaluateJavascript = script =>
            {
                lock (scripts) scripts.Add(script);
                return Task.FromResult(string.Empty);
            };
            view.PropertyChanged += (sender, e) =>
            {
                if ((e.PropertyName == HybridWebView.UriProperty.PropertyName || e.PropertyName == WebView.SourceProperty.PropertyName)
                    && System.Threading.Thread.CurrentThread != loop.Thread)
                {
                    throw new InvalidOperationException("A web view was changed off the main thread.");
                }
                if (e.PropertyName == HybridWebView.UriProperty.PropertyName)
                {
                    loop.Enqueue(() => Load(view.Uri));
                }
                else if (e.PropertyName == WebView.SourceProperty.PropertyName)
                {
                    loop.Enqueue(() => Show(view.Source));
                }
            };
            ((IWebViewController)view).ReloadRequested += (sender, e) => loop.Enqueue(() => Load(view.Uri));
            Load(view.Uri);
        }

        private IEnumerable<string> Offers => html == null ? new string[0] : action.Matches(html).Select(m => m.Groups[1].Value).Distinct();

        public override string ToString()
        {
            var title = html == null ? null : heading.Match(html).Groups[2].Value;
            var text = $"web {view.StyleId}: {address} \"{title}\" {state}";
            lock (scripts)
            {
                return text + $"\n  offers: {string.Join(", ", Offers)}\n  scripts: {string.Join(" ", scripts)}";
            }
        }

        private async void Load(string url)
        {
            if (url == null)
            {
                return;
            }
            var load = ++loads;
            address = url;
            state = "loading";
            string page = null;
            WebNavigationResult result;
            try
            {
                var response = await http.GetAsync(url);
                page = await response.Content.ReadAsStringAsync();
                result = response.IsSuccessStatusCode ? WebNavigationResult.Success : WebNavigationResult.Failure;
            }
            catch (TaskCanceledException)
            {
                result = WebNavigationResult.Timeout;
            }
            catch (HttpRequestException)
            {
                result = WebNavigationResult.Failure;
            }
            if (load == loads)
            {
                html = page;
                Finish(new UrlWebViewSource { Url = url }, result);
            }
        }

        private void Show(WebViewSource source)
        {
            if (source is HtmlWebViewSource page)
            {
                loads++;
                address = "(html)";
                html = page.Html;
                Finish(source, WebNavigationResult.Success);
            }
            else if (source is UrlWebViewSource url)
            {
                Load(url.Url);
            }
        }

        /// <summary>
        /// Only Navigated is sent here, with no Navigating event before it, unlike a real web view,
        /// which raises Navigating first and lets a handler cancel the load.
        /// </summary>
        private void Finish(WebViewSource source, WebNavigationResult result)
        {
            state = result == WebNavigationResult.Success ? "loaded" : "failed";
            ((IWebViewController)view).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, address, result));
        }
    }
}
