// Stands in for Android's Xamarin.Forms renderers on the reading side: walks what the phone shows (a page
// and its visible elements, list items realised from their templates) into lines of text, and keeps
// each shown element with the text it shows, so that commands can find it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    /// <summary>
    /// One shown element: the line it prints (or none) and the texts a command may name it by.
    /// </summary>
    internal sealed class Node
    {
        public object Element;
        public Label SpanLabel;
        public int Depth;
        public string Line;
        public bool Bullet;
        public bool Interactive;
        public List<string> Texts = new List<string>();
        public List<string> Names = new List<string>();
    }

    internal sealed class Screen
    {
        private static readonly MethodInfo nameOf = typeof(NameScope).GetMethod("NameOf", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> realised = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

        /// <summary>
        /// The page each web view loaded: its address, and its lines of text, a link's with where it goes.
        /// </summary>
        public static readonly ConditionalWeakTable<WebView, Tuple<string, List<(string Text, string Link)>>> WebPages = new ConditionalWeakTable<WebView, Tuple<string, List<(string Text, string Link)>>>();

        public readonly List<Node> Nodes = new List<Node>();

        public Screen(Page page)
        {
            Walk(page, 0, Nodes);
        }

        public string Text
        {
            get
            {
                var text = new StringBuilder();
                foreach (var node in Nodes)
                {
                    if (node.Line == null)
                        continue;
                    var indent = node.Bullet ? new string(' ', Math.Max(0, node.Depth - 1) * 2) + "- " : new string(' ', node.Depth * 2);
                    text.Append(indent).Append(node.Line.Replace("\n", "\n" + new string(' ', indent.Length))).Append('\n');
                }
                return text.ToString();
            }
        }

        public static string Normalise(string text) => text == null ? null : Regex.Replace(text, @"\s+", " ").Trim();

        /// <summary>
        /// The element's x:Name (from its XAML name scope), else its StyleId or AutomationId.
        /// </summary>
        public static IEnumerable<string> NamesOf(object element)
        {
            if (element is Element e)
            {
                for (Element scoped = e; scoped != null; scoped = scoped.Parent)
                {
                    if (NameScope.GetNameScope(scoped) is NameScope scope)
                    {
                        var name = nameOf?.Invoke(scope, new object[] { e }) as string;
                        if (name != null)
                        {
                            yield return name;
                            break;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(e.StyleId))
                    yield return e.StyleId;
                if (!string.IsNullOrEmpty(e.AutomationId))
                    yield return e.AutomationId;
            }
        }

        private static string NameOf(object element) => NamesOf(element).FirstOrDefault();

        public static bool IsShown(VisualElement element)
            => element.IsVisible && element.Opacity > 0 && element.HeightRequest != 0 && element.WidthRequest != 0;

        public static bool HasTap(object element)
            => element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        private static string Transform(string text, TextTransform transform)
        {
            if (text == null)
                return null;
            switch (transform)
            {
                case TextTransform.Uppercase: return text.ToUpperInvariant();
                case TextTransform.Lowercase: return text.ToLowerInvariant();
                default: return text;
            }
        }

        public static string LabelText(Label label)
        {
            string text;
            if (label.FormattedText != null)
                text = string.Concat(label.FormattedText.Spans.Select(s => Transform(s.Text, s.TextTransform)));
            else
                text = label.Text;
            // HTML text keeps only line breaks, at each br tag and closing p tag, and drops every
            // other tag, where Android's label renderer formats the markup itself.
            if (label.TextType == TextType.Html && text != null)
                text = System.Net.WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(text, @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", ""));
            return Transform(text, label.TextTransform);
        }

        public static string ImageName(ImageSource source)
        {
            string name;
            switch (source)
            {
                case null: return null;
                case FileImageSource file: name = file.File; break;
                case UriImageSource uri: name = uri.Uri?.OriginalString; break;
                case FontImageSource font: return font.Glyph;
                default:
                    var named = source.GetType().GetProperty("File") ?? source.GetType().GetProperty("Uri") ?? source.GetType().GetProperty("Source");
                    var value = named?.GetValue(source);
                    name = (value as Uri)?.OriginalString ?? value?.ToString() ?? source.GetType().Name;
                    break;
            }
            // An embedded resource by its file name: resource://Assembly.folder.name.svg gives name.svg.
            if (name != null && name.StartsWith("resource://", StringComparison.OrdinalIgnoreCase))
            {
                var parts = name.TrimEnd('/').Split('.');
                if (parts.Length >= 2)
                    name = parts[parts.Length - 2] + "." + parts[parts.Length - 1];
            }
            return name;
        }

        public static string WebUrl(WebView web)
        {
            switch (web.Source)
            {
                case UrlWebViewSource url: return url.Url;
                case HtmlWebViewSource html:
                    // A page given as HTML shows its text.
                    var text = Normalise(System.Net.WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html.Html ?? "", @"<(script|style)[^>]*>.*?</\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase), "<[^>]*>", " ")));
                    // A page given as HTML shows as its bare text, cut at 300 characters, where
                    // Android's WebView draws the page.
                    return "(html) " + (text.Length > 300 ? text.Substring(0, 300) + "..." : text);
                default: return null;
            }
        }

        /// <summary>
        /// A loaded HTML page as the phone shows it: its text a line a block, each link on a line of its own.
        /// </summary>
        public static List<(string Text, string Link)> WebPageLines(Uri url, string html)
        {
            html = Regex.Replace(html, @"<(head|script|style)\b[^>]*>.*?</\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<a\b[^>]*?href\s*=\s*[""']([^""']*)[""'][^>]*>(.*?)</a>", m => "\n\u0001" + m.Groups[1].Value + "\u0001" + m.Groups[2].Value + "\n", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<(br|/?(p|div|h\d|li|tr|table|ul|ol|form))\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            var lines = new List<(string, string)>();
            foreach (var parts in html.Split('\n').Select(l => l.Split('\u0001')))
            {
                var text = Normalise(System.Net.WebUtility.HtmlDecode(Regex.Replace(parts[parts.Length - 1], "<[^>]*>", " ")));
                if (text.Length > 0)
                    lines.Add((text, parts.Length == 3 ? new Uri(url, System.Net.WebUtility.HtmlDecode(parts[1])).AbsoluteUri : null));
            }
            return lines;
        }

        public static string PickerChoice(Picker picker)
            => picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : null;

        private static string RadioText(RadioButton radio)
        {
            if (radio.Content is View content)
            {
                var inner = new List<Node>();
                Walk(content, 0, inner);
                return string.Join(" ", inner.SelectMany(n => n.Texts.Take(1)));
            }
            return Transform(radio.Content?.ToString(), radio.TextTransform);
        }

        private static Node Add(List<Node> nodes, object element, int depth, string line, bool interactive, params string[] texts)
        {
            var node = new Node { Element = element, Depth = depth, Line = line, Interactive = interactive };
            node.Names.AddRange(NamesOf(element));
            foreach (var text in texts)
                if (!string.IsNullOrWhiteSpace(text))
                    node.Texts.Add(Normalise(text));
            nodes.Add(node);
            return node;
        }

        private static IEnumerable<Element> Children(Element element)
        {
            var children = ((IElementController)element).LogicalChildren;
            if (element is Grid)
                return children.OrderBy(c => c is BindableObject b ? Grid.GetRow(b) : 0).ThenBy(c => c is BindableObject b ? Grid.GetColumn(b) : 0);
            return children;
        }

        public static void Walk(Element element, int depth, List<Node> nodes)
        {
            if (element is VisualElement visual && !IsShown(visual))
                return;
            var name = NameOf(element);
            switch (element)
            {
                // A page other than a ContentPage, such as a NavigationPage or TabbedPage, gives
                // no lines here, where Android's renderers would show the page it holds.
                case Page page when !(element is ContentPage):
                    return;
                case Label label:
                    {
                        var text = LabelText(label);
                        var tappableSpans = label.FormattedText?.Spans.Where(s => s.GestureRecognizers.OfType<TapGestureRecognizer>().Any()).ToList();
                        if (string.IsNullOrWhiteSpace(text))
                            return;
                        var line = text;
                        if (HasTap(label))
                            line = "[" + text + "]";
                        else if (tappableSpans?.Count > 0)
                            line = string.Concat(label.FormattedText.Spans.Select(s => tappableSpans.Contains(s) ? "[" + Transform(s.Text, s.TextTransform) + "]" : Transform(s.Text, s.TextTransform)));
                        Add(nodes, label, depth, line, HasTap(label) || tappableSpans?.Count > 0, text);
                        foreach (var span in tappableSpans ?? new List<Span>())
                            nodes.Add(new Node { Element = span, SpanLabel = label, Depth = depth, Interactive = true, Texts = { Normalise(span.Text) } });
                        return;
                    }
                case Button button:
                    {
                        var text = Transform(button.Text, button.TextTransform);
                        var shown = string.IsNullOrWhiteSpace(text) ? "img " + ImageName(button.ImageSource) : text;
                        Add(nodes, button, depth, "[" + shown + "]" + (button.IsEnabled ? "" : " (disabled)"), true, text);
                        return;
                    }
                case ImageButton imageButton:
                    Add(nodes, imageButton, depth, "[img " + ImageName(imageButton.Source) + "]" + (imageButton.IsEnabled ? "" : " (disabled)"), true);
                    return;
                case Entry entry:
                    {
                        var text = entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text;
                        Add(nodes, entry, depth, "<" + (entry.Placeholder ?? name ?? "entry") + ": " + text + ">" + (entry.IsEnabled && !entry.IsReadOnly ? "" : " (read only)"), true, entry.Placeholder ?? name ?? "entry");
                        return;
                    }
                case Editor editor:
                    Add(nodes, editor, depth, "<" + (editor.Placeholder ?? name ?? "editor") + ": " + editor.Text + ">", true, editor.Placeholder ?? name ?? "editor");
                    return;
                case SearchBar search:
                    Add(nodes, search, depth, "<" + (search.Placeholder ?? name ?? "search") + ": " + search.Text + ">", true, search.Placeholder ?? name ?? "search");
                    return;
                case Picker picker:
                    {
                        var choice = PickerChoice(picker);
                        Add(nodes, picker, depth, "<" + (picker.Title ?? name ?? "picker") + ": " + choice + " v>", true, picker.Title ?? name ?? "picker", choice);
                        return;
                    }
                case DatePicker datePicker:
                    Add(nodes, datePicker, depth, "<" + (name ?? "date") + ": " + datePicker.Date.ToString(string.IsNullOrEmpty(datePicker.Format) ? "d" : datePicker.Format) + " v>", true, name ?? "date");
                    return;
                case TimePicker timePicker:
                    Add(nodes, timePicker, depth, "<" + (name ?? "time") + ": " + DateTime.Today.Add(timePicker.Time).ToString(string.IsNullOrEmpty(timePicker.Format) ? "t" : timePicker.Format) + " v>", true, name ?? "time");
                    return;
                case Switch toggle:
                    Add(nodes, toggle, depth, "<switch " + (name ?? "") + ": " + (toggle.IsToggled ? "on" : "off") + ">", true);
                    return;
                case CheckBox checkBox:
                    Add(nodes, checkBox, depth, (checkBox.IsChecked ? "[x] " : "[ ] ") + (name ?? "checkbox"), true, name ?? "checkbox");
                    return;
                case RadioButton radio:
                    {
                        var text = RadioText(radio);
                        Add(nodes, radio, depth, (radio.IsChecked ? "(o) " : "( ) ") + text, true, text);
                        return;
                    }
                case WebView web:
                    Add(nodes, web, depth, "web " + WebUrl(web), true);
                    // A web view loads nothing here: lines appear below it only when WebPages
                    // holds a page recorded for its current address, where Android's WebView loads
                    // and draws the page itself.
                    if (WebPages.TryGetValue(web, out var loaded) && loaded.Item1 == WebUrl(web))
                        foreach (var (text, link) in loaded.Item2)
                            Add(nodes, link == null ? (object)web : new WebLink(web, link), depth + 1, link == null ? text : "[" + text + "]", link != null, text);
                    return;
                case Image image:
                    {
                        var source = ImageName(image.Source);
                        if (HasTap(image))
                            Add(nodes, image, depth, "[img " + source + "]", true, source);
                        else if (source != null)
                            Add(nodes, image, depth, "(img " + source + ")", false, source);
                        return;
                    }
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        Add(nodes, indicator, depth, "(busy)", false);
                    return;
                case ListView list:
                    WalkListView(list, depth, nodes);
                    return;
                case ItemsView items:
                    WalkItemsView(items, depth, nodes);
                    return;
            }

            if (element.GetType().Name == "ZXingScannerView")
            {
                Add(nodes, element, depth, "(scanner)", true);
                return;
            }

            if (element is Lorredex.Consumer.Mobile.View.Controls.AugmentedReality.ARMeasurementView)
            {
                Add(nodes, element, depth, "(AR camera)", true);
                return;
            }

            // The two sides of a ToggleButton, the selected one marked as its colours show it.
            if (element is Lorredex.Consumer.Mobile.View.Controls.Form.ToggleButton toggleButton)
            {
                WalkMarking(element, depth, nodes, n => n.Element is Button b && b.Text == (toggleButton.State ? toggleButton.Label1 : toggleButton.Label2), " (selected)");
                return;
            }

            // An EditText whose frame is drawn red marks its field invalid.
            if (element is Lorredex.Consumer.Mobile.View.Controls.Form.EditText editText && editText.Content is Frame frame && frame.BorderColor == Color.FromHex("#BF0000"))
            {
                WalkMarking(element, depth, nodes, n => n.Element is Entry, " (invalid)");
                return;
            }

            if (HasTap(element))
            {
                WalkTappable(element, depth, nodes, name, Children(element));
                return;
            }

            foreach (var child in Children(element).ToList())
                Walk(child, depth, nodes);
        }

        // The element's contents as Walk shows them, the lines of those that match marked.
        private static void WalkMarking(Element element, int depth, List<Node> nodes, Func<Node, bool> marked, string mark)
        {
            var start = nodes.Count;
            foreach (var child in Children(element).ToList())
                Walk(child, depth, nodes);
            foreach (var node in nodes.Skip(start).Where(marked))
                node.Line += mark;
        }

        /// <summary>
        /// A view that takes taps: one line with the texts inside it, or, when it holds controls of its
        /// own, a line for it and its contents below it.
        /// </summary>
        private static void WalkTappable(object element, int depth, List<Node> nodes, string name, IEnumerable<Element> children, bool bullet = false)
        {
            var inner = new List<Node>();
            foreach (var child in children.ToList())
                Walk(child, bullet ? depth : depth + 1, inner);
            var texts = inner.Where(n => n.Line != null && !n.Line.StartsWith("(img")).Select(n => n.Texts.FirstOrDefault()).Where(t => t != null).ToList();
            var images = inner.Where(n => n.Line != null && n.Line.StartsWith("(img")).Select(n => n.Line.Substring(1, n.Line.Length - 2)).ToList();
            var summary = texts.Count > 0 ? string.Join(" | ", texts) : images.Count > 0 ? string.Join(" ", images) : name ?? "tap";
            var node = Add(nodes, element, depth, "[" + summary + "]", true, summary);
            node.Bullet = bullet;
            if (inner.Any(n => n.Interactive))
            {
                node.Line = "[" + (name ?? "tap") + "]";
                // Its one text is shown by the control inside, which alone answers to it.
                if (texts.Count == 1)
                    node.Texts.Clear();
                if (bullet)
                {
                    node.Line = null;
                    var first = inner.FirstOrDefault(n => n.Line != null);
                    if (first != null)
                        first.Bullet = true;
                }
            }
            else
            {
                // The texts inside are this view's; the one it shows as its own answers only through it.
                foreach (var n in inner)
                {
                    n.Line = null;
                    n.Texts.Remove(summary);
                }
            }
            nodes.AddRange(inner);
        }

        private static void WalkItem(Element content, object tapTarget, int depth, List<Node> nodes, bool selectable)
        {
            if (content == null)
                return;
            if (selectable)
            {
                WalkTappable(tapTarget, depth + 1, nodes, null, new[] { content }, bullet: true);
                return;
            }
            var inner = new List<Node>();
            Walk(content, depth + 1, inner);
            var first = inner.FirstOrDefault(n => n.Line != null);
            if (first != null)
                first.Bullet = true;
            nodes.AddRange(inner);
        }

        private static void WalkHeader(Element owner, object header, int depth, List<Node> nodes)
        {
            if (header is Element element)
                Walk(element, depth, nodes);
            else if (header != null && !string.IsNullOrWhiteSpace(header.ToString()))
                Add(nodes, owner, depth, header.ToString(), false, header.ToString());
        }

        private static void WalkListView(ListView list, int depth, List<Node> nodes)
        {
            var controller = (IListViewController)list;
            WalkHeader(list, controller.HeaderElement, depth, nodes);
            // Every cell of the list is walked, where Android builds only the rows that fit on the
            // screen, so a long list shows all its items here.
            var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                var groups = (IReadOnlyList<Cell>)templated;
                for (var g = 0; g < groups.Count; g++)
                {
                    WalkCell(list, groups[g], depth, nodes, false);
                    var group = (IReadOnlyList<Cell>)templated.GetGroup(g);
                    for (var i = 0; i < group.Count; i++)
                        WalkCell(list, group[i], depth, nodes, true);
                }
            }
            else
            {
                var cells = (IReadOnlyList<Cell>)templated;
                for (var i = 0; i < cells.Count; i++)
                    WalkCell(list, cells[i], depth, nodes, true);
            }
            WalkHeader(list, controller.FooterElement, depth, nodes);
        }

        private static void WalkCell(ListView list, Cell cell, int depth, List<Node> nodes, bool selectable)
        {
            switch (cell)
            {
                case ViewCell viewCell:
                    WalkItem(viewCell.View, cell, depth, nodes, selectable);
                    return;
                case TextCell textCell:
                    {
                        var text = string.IsNullOrEmpty(textCell.Detail) ? textCell.Text : textCell.Text + " | " + textCell.Detail;
                        var node = Add(nodes, cell, depth + 1, selectable ? "[" + text + "]" : text, selectable, textCell.Text, textCell.Detail, text);
                        node.Bullet = true;
                        return;
                    }
                case SwitchCell switchCell:
                    Add(nodes, cell, depth + 1, "<switch " + switchCell.Text + ": " + (switchCell.On ? "on" : "off") + ">", true, switchCell.Text).Bullet = true;
                    return;
                case EntryCell entryCell:
                    Add(nodes, cell, depth + 1, "<" + (entryCell.Label ?? entryCell.Placeholder) + ": " + entryCell.Text + ">", true, entryCell.Label, entryCell.Placeholder).Bullet = true;
                    return;
            }
        }

        private static View Realise(ItemsView owner, Dictionary<object, View> cache, object item, DataTemplate template)
        {
            if (item != null && cache.TryGetValue(item, out var view))
                return view;
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, owner);
            if (template == null)
            {
                view = new Label { Text = item?.ToString() };
            }
            else
            {
                var content = template.CreateContent();
                view = content as View ?? (content as ViewCell)?.View;
            }
            if (view == null)
                return null;
            owner.AddLogicalChild(view);
            view.BindingContext = item;
            if (item != null)
                cache[item] = view;
            return view;
        }

        private static void WalkItemsView(ItemsView items, int depth, List<Node> nodes)
        {
            var cache = realised.GetOrCreateValue(items);
            var seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
            var structured = items as StructuredItemsView;
            var selectable = items is SelectableItemsView selectableView && selectableView.SelectionMode != SelectionMode.None;
            var groupable = items as GroupableItemsView;
            var grouped = groupable?.IsGrouped == true;
            // A header, footer or empty view given as data shows through its template.
            object shown(object value, DataTemplate template) => template != null && value != null ? Realise(items, cache, value, template) : value;

            if (structured != null)
                WalkHeader(items, shown(structured.Header, structured.HeaderTemplate), depth, nodes);

            // Every item of the source is realised from its template and walked, not only those
            // scrolled into view as on Android, so the whole collection shows at once.
            var list = (items.ItemsSource ?? Enumerable.Empty<object>()).Cast<object>().ToList();
            if (list.Count == 0)
            {
                WalkHeader(items, shown(items.EmptyView, items.EmptyViewTemplate), depth, nodes);
                if (items.EmptyView != null)
                    seen.Add(items.EmptyView);
            }
            foreach (var entry in list)
            {
                if (grouped && entry is IEnumerable group && !(entry is string))
                {
                    if (groupable.GroupHeaderTemplate != null)
                    {
                        var header = Realise(items, cache, entry, groupable.GroupHeaderTemplate);
                        seen.Add(entry);
                        if (header != null)
                            Walk(header, depth, nodes);
                    }
                    foreach (var item in group)
                    {
                        seen.Add(item);
                        WalkItem(Realise(items, cache, item, items.ItemTemplate), new ItemTap(items, item), depth, nodes, selectable);
                    }
                    continue;
                }
                seen.Add(entry);
                WalkItem(Realise(items, cache, entry, items.ItemTemplate), new ItemTap(items, entry), depth, nodes, selectable);
            }

            if (structured != null)
                WalkHeader(items, shown(structured.Footer, structured.FooterTemplate), depth, nodes);
            if (structured?.Header != null)
                seen.Add(structured.Header);
            if (structured?.Footer != null)
                seen.Add(structured.Footer);

            foreach (var stale in cache.Keys.Where(k => !seen.Contains(k)).ToList())
            {
                items.RemoveLogicalChild(cache[stale]);
                cache.Remove(stale);
            }
        }
    }

    /// <summary>
    /// A link on the page a web view shows, as a tap follows it.
    /// </summary>
    internal sealed class WebLink
    {
        public readonly WebView View;
        public readonly string Url;

        public WebLink(WebView view, string url)
        {
            View = view;
            Url = url;
        }
    }

    /// <summary>
    /// An item of a CollectionView or CarouselView, as a tap selects it.
    /// </summary>
    internal sealed class ItemTap
    {
        public readonly ItemsView Owner;
        public readonly object Item;

        public ItemTap(ItemsView owner, object item)
        {
            Owner = owner;
            Item = item;
        }
    }
}
