// Stands in for the phone: what 004 MainActivity and Forms.Init do to start the app, and what Android's
// renderers and dialogs do with the user's taps and typing. Each command is a user's action on what the
// screen shows; after it the host lets the app settle and prints the screen. No app logic lives here.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    public sealed class Phone : IDisposable
    {
        private static readonly BindablePropertyKey isFocusedKey = (BindablePropertyKey)typeof(VisualElement)
            .GetField("IsFocusedPropertyKey", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
        private static readonly TimeSpan quiet = TimeSpan.FromMilliseconds(300);
        private static readonly TimeSpan longest = TimeSpan.FromSeconds(30);
        private static readonly System.Net.Http.HttpClient browser = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        private readonly object sync = new object();
        private readonly ConcurrentQueue<string> reports = new ConcurrentQueue<string>();
        private readonly List<object> dialogs = new List<object>();
        private readonly Dictionary<PromptArguments, string> promptTexts = new Dictionary<PromptArguments, string>();
        private readonly ConditionalWeakTable<WebView, string> loaded = new ConditionalWeakTable<WebView, string>();
        private readonly List<string> passed = new List<string>();
        private UiThread ui;
        private Application app;
        private bool mainAppeared;
        private Page shown;
        private Page belowShown;
        private string shownText;
        private bool shownIsNew;

        /// <summary>
        /// The phone running now; the DependencyService stand-ins report through it.
        /// </summary>
        public static Phone Current { get; private set; }

        public string DataFolder { get; }

        /// <summary>
        /// What the screen showed after the last command.
        /// </summary>
        public string Screen { get; private set; }

        /// <summary>
        /// What the start printed: the pages shown while the app started, then the screen.
        /// </summary>
        public string StartText { get; private set; }

        private Phone(string dataFolder)
        {
            DataFolder = dataFolder;
        }

        /// <summary>
        /// Starts the app as MainActivity.OnCreate does, lets it settle and returns the phone.
        /// </summary>
        public static Phone Start(string apiUrl, string dataFolder)
        {
            Current?.Dispose();
            dataFolder = Path.GetFullPath(dataFolder ?? Path.Combine(Path.GetTempPath(), "lorredex-phone"));
            Directory.CreateDirectory(dataFolder);
            var phone = new Phone(dataFolder);
            Current = phone;

            // The settings come first: the services read them when first used.
            if (!string.IsNullOrEmpty(apiUrl))
                AppHead.SetApi(apiUrl.TrimEnd('/'));
            Xamarin.Essentials.HostBridge.DataFolder = dataFolder;
            Xamarin.Essentials.HostBridge.Reported += phone.Report;
            HttpWatch.Start();

            phone.ui = new UiThread();
            phone.ui.Crashed += e =>
            {
                phone.Report("crash " + e.GetType().Name + ": " + e.Message);
                Console.Error.WriteLine(e);
            };
            phone.StartText = phone.Settled(() =>
            {
                phone.ui.Invoke(() =>
                {
                    Device.PlatformServices = new PhonePlatformServices(phone.ui, dataFolder, phone.Report);
                    Device.Info = new PhoneDeviceInfo();
                    Device.SetIdiom(TargetIdiom.Phone);
                    Device.SetFlags(new List<string>());
                    DependencyService.Register<ISystemResourcesProvider, PhoneSystemResources>();
                    AppHead.Register(phone);
                    MessagingCenter.Subscribe<Page, AlertArguments>(phone, Page.AlertSignalName, (page, args) => phone.Open(args));
                    MessagingCenter.Subscribe<Page, ActionSheetArguments>(phone, Page.ActionSheetSignalName, (page, args) => phone.Open(args));
                    MessagingCenter.Subscribe<Page, PromptArguments>(phone, Page.PromptSignalName, (page, args) => phone.Open(args));

                    // LoadApplication, then the activity's first OnStart.
                    phone.app = AppHead.CreateApp();
                    phone.app.SendStart();
                });
                return null;
            });
            return phone;
        }

        public void Report(string line) => reports.Enqueue(line);

        // Android's dialogs open on the main thread, over whatever is shown.
        private void Open(object dialog)
        {
            if (ui.IsCurrent)
                dialogs.Add(dialog);
            else
                ui.Post(() => dialogs.Add(dialog));
        }

        /// <summary>
        /// Does one command line and returns what the phone printed: a remark, what the phone
        /// reported, the pages passed through and the screen.
        /// </summary>
        public string Run(string line)
        {
            lock (sync)
                return Settled(() => Execute(line?.Trim() ?? ""));
        }

        private string Settled(Func<string> action)
        {
            shownText = null;
            shownIsNew = false;
            var idleWorkers = ActiveWorkers();
            string remark;
            try
            {
                remark = action();
            }
            catch (Exception e)
            {
                // A command that throws is printed as a crash remark and the phone keeps running,
                // whereas on Android an exception left unhandled on the main thread ends the app's
                // process.
                remark = "crash " + e.GetType().Name + ": " + e.Message;
                Console.Error.WriteLine(e);
            }
            // What the app shows after it went quiet (an alert opened when a reply came) settles too. The
            // screen is read in the pass that finds nothing new, so a late alert still prints the page below it.
            string screen = null;
            bool readIfUnchanged()
            {
                if (RenderPass())
                    return false;
                screen = ScreenText();
                return true;
            }
            var settled = Settle(idleWorkers);
            while (!ui.Invoke(readIfUnchanged) && settled)
                settled = Settle(idleWorkers);
            Screen = screen ?? ui.Invoke(ScreenText);
            var text = new StringBuilder();
            if (!string.IsNullOrEmpty(remark))
                text.Append(remark).Append('\n');
            while (reports.TryDequeue(out var report))
                text.Append(report).Append('\n');
            foreach (var page in passed)
                text.Append(page);
            passed.Clear();
            text.Append(Screen);
            return text.ToString();
        }

        private string Execute(string line)
        {
            var space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "":
                case "show":
                    return null;
                case "tap":
                    return ui.Invoke(() => Tap(rest));
                case "type":
                    return ui.Invoke(() => Type(rest));
                case "pick":
                    return ui.Invoke(() => Pick(rest));
                case "answer":
                    return ui.Invoke(() => Answer(rest));
                case "web":
                    return ui.Invoke(() => Web(rest));
                case "scroll":
                    return ui.Invoke(() => Scroll(rest));
                case "scan":
                    return Scan(rest);
                case "measure":
                    return ui.Invoke(() => Measure(rest));
                case "file":
                    if (!File.Exists(rest))
                        return "no file " + rest;
                    Xamarin.Essentials.HostBridge.NextPickedFile = Path.GetFullPath(rest);
                    return "the next file picked is " + Path.GetFullPath(rest);
                case "back":
                    return ui.Invoke(Back);
                case "link":
                    return ui.Invoke(() => Link(rest));
                case "action":
                    return ui.Invoke(() =>
                    {
                        // The launcher brings the app back, then hands it the action.
                        Comeback();
                        Xamarin.Essentials.HostBridge.RaiseAppAction(rest);
                        return (string)null;
                    });
                default:
                    return "unknown command: " + line + " (tap, type, pick, answer, web, scroll, scan, measure, file, back, link, action, show, quit)";
            }
        }

        // The user leaves the app and comes back to it (OnPause/OnStop, then OnRestart/OnStart).
        private void Comeback()
        {
            app.SendSleep();
            app.SendResume();
        }

        // Pool threads busy with work now.
        private static int ActiveWorkers()
        {
            ThreadPool.GetMaxThreads(out var most, out _);
            ThreadPool.GetAvailableThreads(out var free, out _);
            return most - free;
        }

        /// <summary>
        /// Waits until the main thread has nothing to do, no HTTP request is in flight, no work waits
        /// for a pool thread or runs on one beyond those busy before the command, and nothing changed
        /// for a short while, doing the renderers' part (appearing pages, loading web views) whenever
        /// it is idle; false when it is still busy after the longest wait.
        /// </summary>
        private bool Settle(int idleWorkers)
        {
            var clock = Stopwatch.StartNew();
            TimeSpan? quietSince = null;
            long seen = -1;
            var again = true;
            while (clock.Elapsed < longest)
            {
                var busy = ui.HasWork(quiet);
                if (!busy && (ui.Executed != seen || again))
                {
                    again = ui.Invoke(RenderPass);
                    busy |= again;
                    seen = ui.Executed;
                }
                busy |= HttpWatch.InFlight > 0 || ThreadPool.PendingWorkItemCount > 0 || ActiveWorkers() > idleWorkers;
                if (busy)
                    quietSince = null;
                else if (quietSince == null)
                    quietSince = clock.Elapsed;
                else if (clock.Elapsed - quietSince >= quiet)
                    return true;
                Thread.Sleep(10);
            }
            return false;
        }

        private Page ShownPage(bool withPopups = true)
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (withPopups && popups.Count > 0)
                return popups[popups.Count - 1];
            Page page = app?.MainPage;
            if (page == null)
                return null;
            var modals = page.Navigation.ModalStack;
            if (modals.Count > 0)
                page = modals[modals.Count - 1];
            while (page is IPageContainer<Page> container && container.CurrentPage != null && container.CurrentPage != page)
                page = container.CurrentPage;
            return page;
        }

        /// <summary>
        /// The renderers' part: the shown page is attached (its pending alerts go out) and appears,
        /// the one it replaced disappears, and a web view loads the page its Source names.
        /// </summary>
        private bool RenderPass()
        {
            var changed = false;
            var main = app?.MainPage;
            if (main == null)
                return false;
            main.IsPlatformEnabled = true;
            if (!mainAppeared)
            {
                mainAppeared = true;
                main.SendAppearing();
                changed = true;
            }
            var below = ShownPage(withPopups: false);
            if (below != belowShown)
            {
                belowShown?.SendDisappearing();
                belowShown = below;
                if (below != null)
                {
                    below.IsPlatformEnabled = true;
                    below.SendAppearing();
                }
                changed = true;
            }
            var page = ShownPage();
            if (page != shown)
            {
                if (shownText != null)
                    passed.Add(shownText);
                shownText = null;
                shownIsNew = true;
                shown = page;
                if (page != null)
                    page.IsPlatformEnabled = true;
                changed = true;
            }
            if (page != null)
            {
                foreach (var node in new Screen(page).Nodes)
                {
                    if (node.Element is WebView web && web.Source is UrlWebViewSource source && !string.IsNullOrEmpty(source.Url))
                    {
                        if (!loaded.TryGetValue(web, out var url) || url != source.Url)
                        {
                            Navigate(web, source.Url);
                            changed = true;
                        }
                    }
                }
                // A page shown during this command that goes again, or that a dialog covers, is
                // printed as it was last seen.
                if (shownIsNew && !changed)
                {
                    if (dialogs.Count > 0)
                    {
                        passed.Add(shownText ?? PageText(page));
                        shownText = null;
                        shownIsNew = false;
                    }
                    else
                        shownText = PageText(page);
                }
            }
            return changed;
        }

        // As Android's WebViewClient: Navigating (the app may cancel), then the page loads (an http(s)
        // page is fetched, its text and links shown), Source follows it, and Navigated.
        private bool Navigate(WebView web, string url)
        {
            loaded.AddOrUpdate(web, url);
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
            web.SendNavigating(navigating);
            if (navigating.Cancel)
                return false;
            var result = WebNavigationResult.Success;
            if (Uri.TryCreate(url, UriKind.Absolute, out var address) && (address.Scheme == Uri.UriSchemeHttp || address.Scheme == Uri.UriSchemeHttps))
            {
                List<(string Text, string Link)> lines;
                try
                {
                    // The page is fetched synchronously on the main thread. Only HTML is turned
                    // into lines of text and links, and any other content type shows as its media
                    // type alone. Android's WebView instead renders and lays out whatever it
                    // loads.
                    using var reply = browser.GetAsync(address).GetAwaiter().GetResult();
                    var type = reply.Content.Headers.ContentType?.MediaType;
                    lines = type == null || type == "text/html" ? PhoneHost.Screen.WebPageLines(address, reply.Content.ReadAsStringAsync().GetAwaiter().GetResult()) : new List<(string, string)> { ("(" + type + ")", null) };
                    if (!reply.IsSuccessStatusCode)
                        result = WebNavigationResult.Failure;
                }
                catch (Exception e) when (e is System.Net.Http.HttpRequestException || e is TaskCanceledException)
                {
                    lines = new List<(string, string)> { ("(not loaded: " + e.Message + ")", null) };
                    result = e is TaskCanceledException ? WebNavigationResult.Timeout : WebNavigationResult.Failure;
                }
                PhoneHost.Screen.WebPages.AddOrUpdate(web, Tuple.Create(url, lines));
            }
            var source = new UrlWebViewSource { Url = url };
            ((IElementController)web).SetValueFromRenderer(WebView.SourceProperty, source);
            web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, result));
            return true;
        }

        private string ScreenText()
        {
            var text = new StringBuilder();
            var dialog = dialogs.LastOrDefault();
            switch (dialog)
            {
                case AlertArguments alert:
                    text.Append("# alert\n");
                    AppendLine(text, alert.Title);
                    AppendLine(text, alert.Message);
                    text.Append(string.Join(" ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => "[" + b + "]"))).Append('\n');
                    return text.ToString();
                case ActionSheetArguments sheet:
                    text.Append("# action sheet\n");
                    AppendLine(text, sheet.Title);
                    foreach (var button in new[] { sheet.Destruction }.Concat(sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Cancel }).Where(b => b != null))
                        text.Append('[').Append(button).Append("]\n");
                    return text.ToString();
                case PromptArguments prompt:
                    text.Append("# prompt\n");
                    AppendLine(text, prompt.Title);
                    AppendLine(text, prompt.Message);
                    text.Append('<').Append(prompt.Placeholder ?? "text").Append(": ").Append(PromptText(prompt)).Append(">\n");
                    text.Append(string.Join(" ", new[] { prompt.Accept, prompt.Cancel }.Where(b => b != null).Select(b => "[" + b + "]"))).Append('\n');
                    return text.ToString();
            }
            return PageText(ShownPage());
        }

        private string PageText(Page page)
        {
            var text = new StringBuilder();
            if (page == null)
                return "# (no page)\n";
            text.Append("# ").Append(page.GetType().Name);
            if (!string.IsNullOrEmpty(page.Title))
                text.Append(" \"").Append(page.Title).Append('"');
            if (page.IsBusy)
                text.Append(" (busy)");
            text.Append('\n');
            foreach (var item in page.ToolbarItems)
                text.Append("[").Append(item.Text ?? PhoneHost.Screen.ImageName(item.IconImageSource)).Append("]\n");
            text.Append(new Screen(page).Text);
            return text.ToString();
        }

        private static void AppendLine(StringBuilder text, string line)
        {
            if (!string.IsNullOrEmpty(line))
                text.Append(line).Append('\n');
        }

        private string PromptText(PromptArguments prompt) => promptTexts.TryGetValue(prompt, out var value) ? value : prompt.InitialValue;

        private List<Node> ShownNodes()
        {
            var page = ShownPage();
            if (page == null)
                return new List<Node>();
            var nodes = page.ToolbarItems.Select(item => new Node { Element = item, Interactive = true, Texts = { item.Text }, Names = { item.AutomationId } }).ToList();
            nodes.AddRange(new Screen(page).Nodes);
            return nodes;
        }

        private static bool Same(string a, string b) => a != null && b != null && string.Equals(PhoneHost.Screen.Normalise(a), PhoneHost.Screen.Normalise(b), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The first shown element whose text is the given one, else the first whose name is, each
        /// first among the preferred ones; "TEXT #N" is the N-th element that shows TEXT or is named so
        /// (a button on each item of a list).
        /// </summary>
        private static Node Find(IEnumerable<Node> nodes, string text, Func<Node, bool> filter = null, Func<Node, bool> preferred = null)
        {
            var candidates = nodes.Where(n => filter == null || filter(n)).ToList();
            Node First(IEnumerable<Node> among) => among.FirstOrDefault(n => n.Texts.Any(t => Same(t, text))) ?? among.FirstOrDefault(n => n.Names.Any(t => Same(t, text)));
            var node = (preferred == null ? null : First(candidates.Where(preferred))) ?? First(candidates);
            var numbered = System.Text.RegularExpressions.Regex.Match(text, @"^(.*\S)\s+#(\d+)$");
            if (node == null && numbered.Success)
            {
                var label = numbered.Groups[1].Value;
                var matches = candidates.Where(n => n.Texts.Any(t => Same(t, label)) || n.Names.Any(t => Same(t, label))).ToList();
                var index = int.Parse(numbered.Groups[2].Value) - 1;
                node = index >= 0 && index < matches.Count ? matches[index] : null;
            }
            return node;
        }

        private string DialogOpen() => dialogs.Count > 0 ? "a dialog is open: answer it (or back)" : null;

        private string Tap(string text)
        {
            if (DialogOpen() is string open)
                return open;
            // A tap goes to the first match that takes taps, else to the first match.
            var node = Find(ShownNodes(), text, preferred: n => TapTarget(n) is object target && !TakesTyping(target));
            if (node == null)
                return "nothing on screen shows \"" + text + "\"";
            switch (TapTarget(node))
            {
                case Span span:
                    foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                        tap.SendTapped(node.SpanLabel);
                    return null;
                case ToolbarItem toolbarItem:
                    ((IMenuItemController)toolbarItem).Activate();
                    return null;
                case WebLink link:
                    return Navigate(link.View, link.Url) ? null : "the app stopped the navigation to " + link.Url;
                case View { IsEnabled: false } control when control is Button || control is ImageButton || control is CheckBox
                    || control is RadioButton || control is Switch || PhoneHost.Screen.HasTap(control):
                    return "\"" + text + "\" is disabled";
                case Button button:
                    button.SendPressed();
                    button.SendReleased();
                    button.SendClicked();
                    return null;
                case ImageButton imageButton:
                    imageButton.SendPressed();
                    imageButton.SendReleased();
                    imageButton.SendClicked();
                    return null;
                case CheckBox checkBox:
                    ((IElementController)checkBox).SetValueFromRenderer(CheckBox.IsCheckedProperty, !checkBox.IsChecked);
                    return null;
                case RadioButton radio:
                    ((IElementController)radio).SetValueFromRenderer(RadioButton.IsCheckedProperty, true);
                    return null;
                case Switch toggle:
                    ((IElementController)toggle).SetValueFromRenderer(Switch.IsToggledProperty, !toggle.IsToggled);
                    return null;
                case View view when PhoneHost.Screen.HasTap(view):
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.SendTapped(view);
                    return null;
                case ItemTap itemTap:
                    return Select(itemTap.Owner, itemTap.Item);
                case Cell cell when cell.Parent is ListView list:
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    if (list.IsGroupingEnabled)
                    {
                        var place = cells.GetGroupAndIndexOfItem(cell.BindingContext);
                        list.NotifyRowTapped(place.Item1, place.Item2, cell);
                    }
                    else
                    {
                        list.NotifyRowTapped(cells.GetGlobalIndexOfItem(cell.BindingContext), cell);
                    }
                    return null;
                case Element child when child.Parent is SelectableItemsView items && items.SelectionMode != SelectionMode.None:
                    return Select(items, child.BindingContext);
                case object typed when TakesTyping(typed):
                    return "\"" + text + "\" takes typing or picking, not taps (type / pick)";
            }
            return "\"" + text + "\" does not take taps";
        }

        private static bool TakesTyping(object element) => element is InputView or Picker or DatePicker or TimePicker;

        // What a tap on the node lands on: its element or the nearest one around it that takes taps,
        // typing or picking; null when none does.
        private static object TapTarget(Node node)
        {
            if (node.Element is Span || node.Element is ToolbarItem || node.Element is WebLink)
                return node.Element;
            object element = node.Element;
            // A view that lets taps through (InputTransparent) hands them to the button beneath it in its cell.
            if (element is View { InputTransparent: true } through && through.Parent is Layout<View> holder
                && holder.Children.TakeWhile(c => c != through).LastOrDefault(c => c is Button) is Button beneath)
                element = beneath;
            for (; element != null && !(element is Page); element = (element as Element)?.Parent)
            {
                switch (element)
                {
                    case Button _:
                    case ImageButton _:
                    case CheckBox _:
                    case RadioButton _:
                    case Switch _:
                    case View view when PhoneHost.Screen.HasTap(view):
                    case ItemTap _:
                    case Cell cell when cell.Parent is ListView:
                    case Element child when child.Parent is SelectableItemsView items && items.SelectionMode != SelectionMode.None:
                    case object typed when TakesTyping(typed):
                        return element;
                }
            }
            return null;
        }

        private static string Select(ItemsView owner, object item)
        {
            if (owner is SelectableItemsView items)
            {
                if (items.SelectionMode == SelectionMode.Single)
                    items.SelectedItem = item;
                else if (items.SelectionMode == SelectionMode.Multiple)
                {
                    var selected = items.SelectedItems.ToList();
                    if (!selected.Remove(item))
                        selected.Add(item);
                    items.SelectedItems = selected;
                }
                else
                    return "the list does not select items";
            }
            else if (owner is CarouselView carousel)
            {
                carousel.CurrentItem = item;
            }
            return null;
        }

        // As a renderer does when the user edits a view: it takes focus, the value is set, it loses focus.
        private static void Edit(VisualElement view, BindableProperty property, object value)
        {
            ((IElementController)view).SetValueFromRenderer(isFocusedKey, true);
            ((IElementController)view).SetValueFromRenderer(property, value);
            ((IElementController)view).SetValueFromRenderer(isFocusedKey, false);
        }

        // Splits "FIELD VALUE" at each space from the right until FIELD names something.
        private static IEnumerable<(string field, string value)> Splits(string rest)
        {
            var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            for (var i = words.Length; i >= 1; i--)
                yield return (string.Join(" ", words.Take(i)), string.Join(" ", words.Skip(i)));
        }

        private string Type(string rest)
        {
            if (dialogs.LastOrDefault() is PromptArguments prompt)
            {
                var value = rest;
                if (prompt.Placeholder != null && rest.StartsWith(prompt.Placeholder + " ", StringComparison.OrdinalIgnoreCase))
                    value = rest.Substring(prompt.Placeholder.Length + 1);
                if (prompt.MaxLength >= 0 && value.Length > prompt.MaxLength)
                    value = value.Substring(0, prompt.MaxLength);
                promptTexts[prompt] = value;
                return null;
            }
            if (DialogOpen() is string open)
                return open;
            var nodes = ShownNodes();
            foreach (var (field, value) in Splits(rest))
            {
                var node = Find(nodes, field, n => n.Element is InputView || n.Element is EntryCell);
                if (node == null)
                    continue;
                switch (node.Element)
                {
                    case EntryCell cell:
                        cell.Text = value;
                        cell.SendCompleted();
                        return null;
                    case InputView input:
                        if (!input.IsEnabled || input.IsReadOnly)
                            return "\"" + field + "\" is read only";
                        var text = value;
                        if (input.MaxLength >= 0 && text.Length > input.MaxLength)
                            text = text.Substring(0, input.MaxLength);
                        Edit(input, InputView.TextProperty, text);
                        // The whole text is set at once, and then Entry's Completed or SearchBar's
                        // search always follows. On Android the text changes key by key, raising
                        // TextChanged for each key, and Completed or the search comes only when
                        // the user presses the keyboard's action key.
                        switch (input)
                        {
                            case Entry entry:
                                entry.SendCompleted();
                                break;
                            case Editor editor:
                                editor.SendCompleted();
                                break;
                            case SearchBar search:
                                ((ISearchBarController)search).OnSearchButtonPressed();
                                break;
                        }
                        return null;
                }
            }
            return "no field on screen is called \"" + rest.Split(' ')[0] + "...\"";
        }

        private string Pick(string rest)
        {
            if (DialogOpen() is string open)
                return open;
            var nodes = ShownNodes();
            foreach (var (field, value) in Splits(rest))
            {
                var node = Find(nodes, field, n => n.Element is Picker || n.Element is DatePicker || n.Element is TimePicker);
                if (node == null)
                    continue;
                var view = (VisualElement)node.Element;
                if (!view.IsEnabled)
                    return "\"" + field + "\" is disabled";
                switch (view)
                {
                    case Picker picker:
                        var index = picker.Items.ToList().FindIndex(i => Same(i, value));
                        if (index < 0)
                            return "\"" + field + "\" has no item \"" + value + "\"; it has: " + string.Join(", ", picker.Items);
                        Edit(picker, Picker.SelectedIndexProperty, index);
                        return null;
                    case DatePicker datePicker:
                        if (!DateTime.TryParse(value, out var date))
                            return "not a date: " + value;
                        Edit(datePicker, DatePicker.DateProperty, date.Date);
                        return null;
                    case TimePicker timePicker:
                        if (!TimeSpan.TryParse(value, out var time))
                            return "not a time: " + value;
                        Edit(timePicker, TimePicker.TimeProperty, time);
                        return null;
                }
            }
            return "no picker on screen is called \"" + rest + "\"";
        }

        private string Answer(string button)
        {
            var dialog = dialogs.LastOrDefault();
            switch (dialog)
            {
                case AlertArguments alert:
                    if (Same(alert.Accept, button))
                        Close(dialog, () => alert.SetResult(true));
                    else if (Same(alert.Cancel, button))
                        Close(dialog, () => alert.SetResult(false));
                    else
                        return "the alert has no button \"" + button + "\"";
                    return null;
                case ActionSheetArguments sheet:
                    var chosen = new[] { sheet.Destruction, sheet.Cancel }.Concat(sheet.Buttons ?? Enumerable.Empty<string>()).FirstOrDefault(b => Same(b, button));
                    if (chosen == null)
                        return "the action sheet has no button \"" + button + "\"";
                    Close(dialog, () => sheet.SetResult(chosen));
                    return null;
                case PromptArguments prompt:
                    var value = PromptText(prompt) ?? "";
                    if (Same(prompt.Accept, button))
                        Close(dialog, () => prompt.SetResult(value));
                    else if (Same(prompt.Cancel, button))
                        Close(dialog, () => prompt.SetResult(null));
                    else
                        return "the prompt has no button \"" + button + "\"";
                    return null;
            }
            return "no dialog is open";
        }

        private void Close(object dialog, Action result)
        {
            dialogs.Remove(dialog);
            if (dialog is PromptArguments prompt)
                promptTexts.Remove(prompt);
            result();
        }

        private string Web(string url)
        {
            if (DialogOpen() is string open)
                return open;
            var web = ShownNodes().Select(n => n.Element).OfType<WebView>().FirstOrDefault();
            if (web == null)
                return "no web view on screen";
            return Navigate(web, url) ? null : "the app stopped the navigation to " + url;
        }

        // The finger takes the scroll view that shows TEXT to its end, and the renderer reports the position.
        private string Scroll(string text)
        {
            if (DialogOpen() is string open)
                return open;
            var node = Find(ShownNodes(), text);
            if (node == null)
                return "nothing on screen shows \"" + text + "\"";
            var element = node.SpanLabel ?? node.Element as Element ?? (node.Element as ItemTap)?.Owner;
            while (element != null && !(element is ScrollView))
                element = element.Parent;
            if (!(element is ScrollView scroll))
                return "\"" + text + "\" is in no scroll view";
            // The scroll view jumps to its end in one step, and only that final position is
            // reported, after one step back when it is already there. A finger on Android moves
            // the view through many positions, and its renderer reports each one as the view
            // scrolls.
            var x = scroll.Orientation == ScrollOrientation.Vertical ? scroll.ScrollX : Math.Max(0, scroll.ContentSize.Width - scroll.Width);
            var y = scroll.Orientation == ScrollOrientation.Horizontal ? scroll.ScrollY : Math.Max(0, scroll.ContentSize.Height - scroll.Height);
            // At its end already, the finger pulls it back a step first, so that it moves.
            if (scroll.ScrollX == x && scroll.ScrollY == y)
                ((IScrollViewController)scroll).SetScrolledPosition(Math.Max(0, x - 1), Math.Max(0, y - 1));
            ((IScrollViewController)scroll).SetScrolledPosition(x, y);
            return null;
        }

        private string Scan(string text)
        {
            var scanner = ui.Invoke(() => dialogs.Count > 0 ? null : ShownNodes().Select(n => n.Element).OfType<ZXing.Net.Mobile.Forms.ZXingScannerView>().FirstOrDefault());
            if (scanner == null)
                return "no scanner on screen";
            if (!scanner.IsScanning || !scanner.IsAnalyzing)
                return "the scanner is not scanning";
            // The camera reports a reading from its own thread.
            Task.Run(() => scanner.RaiseScanResult(new ZXing.Result(text, null, null, ZXing.BarcodeFormat.QR_CODE))).GetAwaiter().GetResult();
            return null;
        }

        // As a measuring renderer does (004's ARMeasurementRenderer finishes the view): the camera reports
        // the size on the view, WIDTH DEPTH HEIGHT as the page shows them, and the view finishes.
        private string Measure(string size)
        {
            if (DialogOpen() is string open)
                return open;
            var view = ShownNodes().Select(n => n.Element).OfType<Lorredex.Consumer.Mobile.View.Controls.AugmentedReality.ARMeasurementView>().FirstOrDefault();
            if (view == null)
                return "no AR camera on screen";
            var numbers = size.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(n => float.TryParse(n, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value) ? value : (float?)null).ToList();
            if (numbers.Count != 3 || numbers.Contains(null))
                return "measure takes three numbers: WIDTH DEPTH HEIGHT";
            view.ObjectWidth = numbers[0].Value;
            view.ObjectDepth = numbers[1].Value;
            view.ObjectHeight = numbers[2].Value;
            view.Finish();
            return null;
        }

        // MainActivity.OnBackPressed: the top popup first, then Android's own handling (the top
        // modal page, else MainPage), else the app closes.
        private string Back()
        {
            var dialog = dialogs.LastOrDefault();
            switch (dialog)
            {
                case AlertArguments alert:
                    Close(dialog, () => alert.SetResult(false));
                    return null;
                case ActionSheetArguments sheet:
                    Close(dialog, () => sheet.SetResult(sheet.Cancel));
                    return null;
                case PromptArguments prompt:
                    Close(dialog, () => prompt.SetResult(null));
                    return null;
            }
            string remark = null;
            Rg.Plugins.Popup.Popup.SendBackPressed(() =>
            {
                var main = app.MainPage;
                var modals = main.Navigation.ModalStack;
                if (modals.Count > 0)
                {
                    if (!modals[modals.Count - 1].SendBackButtonPressed())
                        main.Navigation.PopModalAsync();
                    return;
                }
                // At the root this only adds a remark and the app goes on running, whereas
                // Android's own back handling would finish the activity and leave the app.
                if (!main.SendBackButtonPressed())
                    remark = "back: nothing is left to go back to; the phone would leave the app";
            });
            return remark;
        }

        // MainActivity.OnNewIntent with a postaappin://urldata?... link: the query goes to the app, as at OnCreate.
        private string Link(string link)
        {
            if (!Uri.TryCreate(link, UriKind.Absolute, out var uri))
                return "not a link: " + link;
            var query = new Dictionary<string, string>();
            foreach (var pair in uri.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var equals = pair.IndexOf('=');
                var key = Uri.UnescapeDataString(equals < 0 ? pair : pair.Substring(0, equals));
                var value = equals < 0 ? "" : Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' '));
                query.Add(key, value);
            }
            if (query.Count == 0)
                return null;
            Comeback();
            AppHead.HandleAppLink(query);
            return null;
        }

        public void Dispose()
        {
            if (Current == this)
                Current = null;
            Xamarin.Essentials.HostBridge.Reported -= Report;
            try
            {
                ui?.Invoke(() =>
                {
                    // The app's process ends: its popups go with it.
                    while (PopupNavigation.Instance.PopupStack.Count > 0)
                        PopupNavigation.Instance.PopAsync(false);
                    MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
                    MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
                    MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
                });
            }
            finally
            {
                ui?.Dispose();
            }
        }
    }
}
