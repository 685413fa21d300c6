// Stand-in for the phone platform (no Xamarin.Forms platform runs on this machine): what Forms.Init
// and a phone's renderers do, in one process with a text screen. It gives Xamarin.Forms its
// platform services and a main thread with timers, renders HybridWebView (WebRenderer.cs), shows
// action sheets, and after each command prints the shown page: labels, entries, buttons, pickers,
// check boxes, things that take taps, lists and web views. Commands:
//   type NAME TEXT, tap TEXT-or-NAME, check NAME, pick NAME ITEM, web NAME ACTION, choose TEXT,
//   pull NAME, tab TITLE, back, wait SECONDS, show, quit
// An entry's NAME is its x:Name or its hint. Disabled or hidden elements take no taps. `wait` moves
// the app's timers on by that many seconds at once.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GMobileLibrary.XamarinForms.Controls;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    public static class Host
    {
        private static readonly Dictionary<HybridWebView, WebRenderer> renderers = new Dictionary<HybridWebView, WebRenderer>();
        private static Transcript transcript;
        private static MainLoop loop;
        private static Page shown;
        private static ActionSheetArguments sheet;
        private static int actions;

        /// <summary>
        /// What Forms.Init does on a phone; once a process.
        /// </summary>
        public static void Init()
        {
            transcript = new Transcript(Console.Out);
            Console.SetOut(transcript);
            loop = new MainLoop(Refresh);
            Device.PlatformServices = new PlatformServices(loop);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(loop, Page.ActionSheetSignalName, (page, arguments) => sheet = arguments);
            DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        /// <summary>
        /// Starts the app as a phone does when it is opened; returns what was printed.
        /// </summary>
        public static string Start(Func<Application> createApp)
        {
            loop.Clear();
            loop.Invoke(() =>
            {
                renderers.Clear();
                shown = null;
                sheet = null;
                return createApp();
            });
            return Finish();
        }

        /// <summary>
        /// Runs one command as the user, then prints the screen; returns all that was printed since
        /// the last command.
        /// </summary>
        public static string Do(string command)
        {
            Console.WriteLine("> " + command);
            var parts = command.Trim().Split(' ', 2);
            var rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            if (parts[0] == "wait")
            {
                Wait(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)));
            }
            else
            {
                loop.Invoke(() =>
                {
                    Execute(parts[0], rest);
                    return true;
                });
            }
            return Finish();
        }

        /// <summary>
        /// Takes commands until "quit" or the end of the input.
        /// </summary>
        public static void RunConsole(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length > 0)
                {
                    Do(line);
                }
            }
        }

        private static string Finish()
        {
            Settle();
            Console.Write(loop.Invoke(Screen));
            return transcript.Take();
        }

        /// <summary>
        /// Waits until the main thread, the network and the web pages' actions are quiet.
        /// </summary>
        private static void Settle()
        {
            var quiet = Stopwatch.StartNew();
            var limit = Stopwatch.StartNew();
            while (limit.Elapsed < TimeSpan.FromSeconds(30))
            {
                if (loop.Busy || HttpWatch.InFlight > 0 || actions > 0 || loop.Invoke(Refreshing))
                {
                    quiet.Restart();
                }
                else if (quiet.ElapsedMilliseconds >= 100)
                {
                    return;
                }
                Thread.Sleep(5);
            }
        }

        private static void Wait(TimeSpan span)
        {
            var end = loop.Now + span;
            // Time jumps here: each due timer fires as soon as the clock is moved to it, with no
            // real waiting, whereas on a phone timers fire as real time passes.
            while (loop.NextDue is TimeSpan due && due <= end)
            {
                if (due > loop.Now)
                {
                    loop.Skip(due - loop.Now);
                }
                Settle();
            }
            if (end > loop.Now)
            {
                loop.Skip(end - loop.Now);
            }
        }

        private static bool Refreshing() => Tree(shown).OfType<ListView>().Any(list => list.IsRefreshing);

        /// <summary>
        /// After each piece of main-thread work: renders the web views of the shown page and tells
        /// pages that they appear or disappear.
        /// </summary>
        private static void Refresh()
        {
            var main = Application.Current?.MainPage;
            if (main == null)
            {
                return;
            }
            main.IsPlatformEnabled = true;
            var page = main.Navigation.ModalStack.LastOrDefault() ?? main;
            while (page is IPageContainer<Page> container)
            {
                page = container.CurrentPage;
            }
            foreach (var view in Tree(page).OfType<HybridWebView>().Where(view => !renderers.ContainsKey(view)).ToList())
            {
                renderers[view] = new WebRenderer(view, loop);
            }
            if (page != shown)
            {
                shown?.SendDisappearing();
                shown = page;
                page.IsPlatformEnabled = true;
                page.SendAppearing();
            }
        }

        private static IEnumerable<Element> Tree(Element element)
        {
            if (element == null)
            {
                yield break;
            }
            yield return element;
            var children = ((IElementController)element).LogicalChildren.AsEnumerable();
            if (element is SfPopupLayout popup && popup.PopupContent != null)
            {
                children = children.Append(popup.PopupContent);
            }
            foreach (var child in children.SelectMany(Tree))
            {
                yield return child;
            }
        }

        /// <summary>
        /// The elements the user can see: an open popup covers its page.
        /// </summary>
        private static IEnumerable<Element> Visible() => Visible(OpenPopup()?.PopupContent ?? (Element)shown);

        private static SfPopupLayout OpenPopup() => Tree(shown).OfType<SfPopupLayout>().FirstOrDefault(layout => layout.PopupContent != null);

        private static IEnumerable<Element> Visible(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return Enumerable.Empty<Element>();
            }
            return new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Visible));
        }

        private static bool Enabled(Element element) =>
            element == null || (!(element is VisualElement visual) || visual.IsEnabled) && Enabled(element.Parent);

        private static TapGestureRecognizer Tap(IGestureRecognizers element) => element.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

        private static string NameOf(Element element)
        {
            switch (element)
            {
                case Entry entry:
                    return entry.StyleId ?? (entry.Parent as Syncfusion.XForms.TextInputLayout.SfTextInputLayout)?.Hint ?? entry.Placeholder;
                case Label label:
                    return element.StyleId ?? label.Text;
                case Image image:
                    return element.StyleId ?? (image.Source as FileImageSource)?.File;
                default:
                    return element.StyleId ?? Tree(element).Skip(1).Select(child => child.StyleId).FirstOrDefault(id => id != null);
            }
        }

        private static T Find<T>(string name) where T : Element =>
            Visible().OfType<T>().FirstOrDefault(element => string.Equals(NameOf(element)?.Trim(), name, StringComparison.OrdinalIgnoreCase));

        private static void Execute(string verb, string rest)
        {
            var parts = rest.Split(' ', 2);
            var name = parts[0];
            var value = parts.Length > 1 ? parts[1] : string.Empty;
            switch (verb)
            {
                case "type" when Find<Entry>(name) is Entry entry && Enabled(entry):
                    // The whole text is set in one go, so TextChanged fires once per command,
                    // whereas typing on a phone changes the text key by key. MaxLength is applied
                    // by cutting the text.
                    entry.Text = entry.MaxLength >= 0 && value.Length > entry.MaxLength ? value.Substring(0, entry.MaxLength) : value;
                    break;
                case "tap":
                    TapOn(rest);
                    break;
                case "check" when Find<CheckBox>(name) is CheckBox box && Enabled(box):
                    box.IsChecked = !box.IsChecked;
                    break;
                case "pick" when Find<Picker>(name) is Picker picker && picker.Items.Contains(value):
                    picker.SelectedIndex = picker.Items.IndexOf(value);
                    break;
                case "web" when Find<HybridWebView>(name) is HybridWebView web:
                    Interlocked.Increment(ref actions);
                    Task.Run(() =>
                    {
                        try { web.InvokeAction(value); }
                        catch (Exception e) { Console.WriteLine($"error: {e.GetType().Name}: {e.Message}"); }
                        finally { Interlocked.Decrement(ref actions); }
                    });
                    break;
                case "choose" when sheet != null && sheet.Buttons.Append(sheet.Cancel).Contains(rest):
                    sheet.SetResult(rest);
                    sheet = null;
                    break;
                case "pull" when Find<ListView>(name) is ListView list && list.IsPullToRefreshEnabled:
                    list.SendRefreshing();
                    break;
                case "tab" when Application.Current.MainPage is TabbedPage tabs && tabs.Children.FirstOrDefault(child => child.Title == rest) is Page tab:
                    tabs.CurrentPage = tab;
                    break;
                case "back":
                    Back();
                    break;
                case "show":
                    break;
                default:
                    Console.WriteLine($"can't {verb} {rest} here");
                    break;
            }
        }

        private static void TapOn(string name)
        {
            foreach (var element in Visible())
            {
                if (element is Button button && string.Equals(button.Text, name, StringComparison.OrdinalIgnoreCase))
                {
                    // Only Clicked is raised here; a real tap also raises Pressed and Released.
                    if (Enabled(button)) ((IButtonController)button).SendClicked();
                    else Console.WriteLine($"{name} is disabled");
                    return;
                }
                var span = (element as Label)?.FormattedText?.Spans.FirstOrDefault(s => Tap(s) != null && string.Equals(s.Text?.Trim(), name, StringComparison.OrdinalIgnoreCase));
                if (span != null || element is View view && Tap(view) != null && string.Equals(NameOf(view)?.Trim(), name, StringComparison.OrdinalIgnoreCase))
                {
                    // One Tapped is sent whatever NumberOfTapsRequired says, whereas a phone waits
                    // for that many taps.
                    if (Enabled(element)) Tap((IGestureRecognizers)span ?? (View)element).SendTapped((View)element);
                    else Console.WriteLine($"{name} is disabled");
                    return;
                }
            }
            Console.WriteLine($"nothing to tap named {name}");
        }

        private static void Back()
        {
            var main = Application.Current.MainPage;
            var popup = OpenPopup();
            if (sheet != null)
            {
                sheet.SetResult(sheet.Cancel);
                sheet = null;
            }
            else if (popup != null)
            {
                popup.Dismiss();
            }
            else if (main.Navigation.ModalStack.Count > 0)
            {
                main.Navigation.PopModalAsync();
            }
            else if (!main.SendBackButtonPressed())
            {
                Console.WriteLine("nothing to go back to");
            }
        }

        private static string Screen()
        {
            var text = new StringBuilder();
            var main = Application.Current.MainPage;
            var popup = main.Navigation.ModalStack.Count > 0 || OpenPopup() != null;
            text.AppendLine($"--- {shown?.GetType().Name}{(popup ? " (popup)" : string.Empty)} ---");
            if (main is TabbedPage tabs && main.Navigation.ModalStack.Count == 0)
            {
                text.AppendLine("tabs: " + string.Join(" ", tabs.Children.Select(tab => tab == tabs.CurrentPage ? $"[{tab.Title}]" : tab.Title)));
            }
            foreach (var element in Visible())
            {
                var line = Describe(element);
                if (line != null)
                {
                    text.AppendLine(Enabled(element) ? line : line + " (disabled)");
                }
            }
            if (sheet != null)
            {
                text.AppendLine($"action sheet {sheet.Title}: {string.Join(" | ", sheet.Buttons.Append(sheet.Cancel))}");
            }
            return text.ToString();
        }

        private static string Describe(Element element)
        {
            switch (element)
            {
                case Label label when label.FormattedText != null:
                    var taps = label.FormattedText.Spans.Where(span => Tap(span) != null).Select(span => $" [tap: {span.Text?.Trim()}]");
                    return "label: " + string.Concat(label.FormattedText.Spans.Select(span => span.Text)) + string.Concat(taps);
                case Label label when !string.IsNullOrWhiteSpace(label.Text):
                    return (Tap(label) != null ? "tap: " : "label: ") + label.Text;
                case Entry entry:
                    return $"entry {NameOf(entry)}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}";
                case Button button:
                    return "button: " + button.Text;
                case Picker picker:
                    return $"picker {NameOf(picker)}: {picker.Items.ElementAtOrDefault(picker.SelectedIndex)} of [{string.Join(", ", picker.Items)}]";
                case CheckBox box:
                    return $"check {NameOf(box)}: {(box.IsChecked ? "[x]" : "[ ]")}";
                case ListView list:
                    return $"list {NameOf(list)}:" + string.Concat(Rows(list).Select(row => "\n  row: " + row));
                case HybridWebView web:
                    return renderers.TryGetValue(web, out var renderer) ? renderer.ToString() : $"web {web.StyleId}: blank";
                case View view when !(view is Label) && Tap(view) != null:
                    var image = Tree(view).OfType<Image>().FirstOrDefault()?.Source;
                    return $"tap: {NameOf(view)}" + (image == null ? string.Empty : $" [{(image as FileImageSource)?.File ?? "photo"}]");
                default:
                    return null;
            }
        }

        private static IEnumerable<string> Rows(ListView list)
        {
            foreach (var item in list.ItemsSource ?? new object[0])
            {
                // A new cell is made from the template for every item each time the screen prints,
                // whereas a phone's list makes cells only for rows in view.
                var cell = (ViewCell)list.ItemTemplate.CreateContent();
                cell.BindingContext = item;
                yield return string.Join(" | ", Visible(cell.View).OfType<Label>().Select(label => label.Text).Where(text => !string.IsNullOrWhiteSpace(text)));
            }
        }
    }
}
