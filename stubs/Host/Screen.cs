// Stands in for: the phone's screen and the person using it (what the renderers draw, and the taps, typing,
// dialog answers and device buttons that reach the app through them), as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Selnerex.Mobile.Host
{
    /// <summary>
    /// The text screen: Execute runs one typed command (README, "Trying it by hand") and returns the screen
    /// printed after it.
    /// </summary>
    public sealed partial class Screen
    {
        static readonly ConditionalWeakTable<BindableObject, Dictionary<object, View>> Realised = new ConditionalWeakTable<BindableObject, Dictionary<object, View>>();
        static readonly ConditionalWeakTable<BindableObject, object> RealisedFrom = new ConditionalWeakTable<BindableObject, object>();
        static readonly ConditionalWeakTable<INotifyCollectionChanged, object> Watched = new ConditionalWeakTable<INotifyCollectionChanged, object>();
        static List<Page> _shown = new List<Page>();

        /// <summary>
        /// The page on top now (what `show` prints).
        /// </summary>
        public Page Top => HostPlatform.Run(() => TopPage(new List<Page>()));

        /// <summary>
        /// Set by `quit`.
        /// </summary>
        public bool Closed { get; private set; }

        /// <summary>
        /// One line of the screen: text, and what a tap, typing or picking does there.
        /// </summary>
        sealed class Node
        {
            public string Text;
            public string Line;
            public Element Element;
            public Action Tap;
            public Action<string> Type;
            public Action<int> Pick;
            public int Count;

            public bool Plain => Tap == null && Type == null && Pick == null;
        }

        /// <summary>
        /// Runs one command and returns the screen after it (null for a blank or # comment line).
        /// </summary>
        public string Execute(string command)
        {
            command = (command ?? "").Trim();
            if (command.Length == 0 || command.StartsWith("#", StringComparison.Ordinal))
            {
                return null;
            }
            var space = command.IndexOf(' ');
            var verb = (space < 0 ? command : command.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            string note = null;
            var quiet = TimeSpan.FromMilliseconds(150);
            var timeout = TimeSpan.FromSeconds(10);
            try
            {
                switch (verb)
                {
                    case "show":
                        break;
                    case "menu":
                        note = HostPlatform.Run(OpenMenu);
                        break;
                    case "tap":
                        note = HostPlatform.Run(() => Tap(rest));
                        break;
                    case "type":
                        note = HostPlatform.Run(() => Type(rest));
                        break;
                    case "pick":
                        note = HostPlatform.Run(() => Pick(rest));
                        break;
                    case "answer":
                        note = HostPlatform.Run(() => Dialogs.Answer(rest));
                        break;
                    case "camera":
                        note = Camera(rest);
                        break;
                    case "back":
                        HostPlatform.Run(Back);
                        break;
                    case "offline":
                    case "online":
                        note = HostPlatform.SetNetwork(verb == "online");
                        break;
                    case "push":
                        note = HostPlatform.Run(() => Push(rest));
                        break;
                    case "sleep":
                        HostPlatform.Run(() => Application.Current?.SendSleep());
                        break;
                    case "resume":
                        HostPlatform.Run(() => Application.Current?.SendResume());
                        break;
                    case "open":
                        note = HostPlatform.Run(() => Open(rest));
                        break;
                    case "touch":
                        note = HostPlatform.Run(() => HostPlatform.Touch(TopPage(new List<Page>()), rest));
                        break;
                    case "web":
                        note = HostPlatform.Run(() => HostPlatform.PostFromWebView(ShownPages(), rest));
                        break;
                    case "wait":
                        quiet = TimeSpan.FromMilliseconds(500);
                        timeout = TimeSpan.FromSeconds(60);
                        if (double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(seconds));
                        }
                        break;
                    case "quit":
                        Closed = true;
                        return "bye";
                    default:
                        note = "unknown command '" + verb + "': show, menu, tap, type, pick, answer, camera, back, offline, online, push, sleep, resume, open, web, wait, quit";
                        break;
                }
            }
            catch (Exception e)
            {
                note = "failed: " + e;
            }
            if (!Settle(quiet, timeout))
            {
                note = (note == null ? "" : note + "\n") + "(still busy after " + timeout.TotalSeconds + " s)";
            }
            var screen = HostPlatform.Run(Render);
            return note == null ? screen : "! " + note + "\n" + screen;
        }

        /// <summary>
        /// Waits until the app is idle for the quiet period (main thread, HTTP, thread pool), or the timeout.
        /// </summary>
        public bool Settle(TimeSpan quiet, TimeSpan timeout)
        {
            var clock = Stopwatch.StartNew();
            var since = TimeSpan.Zero;
            while (clock.Elapsed < timeout)
            {
                if (!HostPlatform.IsQuiet(quiet))
                {
                    since = clock.Elapsed;
                }
                else if (clock.Elapsed - since >= quiet)
                {
                    return true;
                }
                Thread.Sleep(10);
            }
            return false;
        }

        /// <summary>
        /// The pages a phone shows now: the top modal page (else the main page) with the pages it shows
        /// (flyout and detail, the current page of a navigation or tabbed page), then the open popups.
        /// </summary>
        static List<Page> ShownPages()
        {
            var pages = new List<Page>();
            var main = Application.Current?.MainPage;
            if (main == null)
            {
                return pages;
            }
            var modal = main.Navigation.ModalStack;
            Chain(modal.Count > 0 ? modal[modal.Count - 1] : main, pages);
            foreach (var popup in HostPlatform.Popups())
            {
                Chain(popup, pages);
            }
            return pages;
        }

        static void Chain(Page page, List<Page> pages)
        {
            if (page == null)
            {
                return;
            }
            pages.Add(page);
            if (page is FlyoutPage flyout)
            {
                Chain(flyout.Flyout, pages);
                Chain(flyout.Detail, pages);
            }
            else if (page is IPageContainer<Page> container)
            {
                Chain(container.CurrentPage, pages);
            }
        }

        /// <summary>
        /// What the renderers do as pages come and go: Appearing/Disappearing, and the layout to the screen size.
        /// Runs on the main thread whenever its queue runs empty.
        /// </summary>
        internal static void SyncShownPages()
        {
            var now = ShownPages();
            var gone = _shown.Where(p => !now.Contains(p)).Reverse().ToList();
            var come = now.Where(p => !_shown.Contains(p)).ToList();
            _shown = now;
            foreach (var page in gone)
            {
                page.SendDisappearing();
            }
            foreach (var page in come)
            {
                Enable(page);
                page.SendAppearing();
            }
            var size = Device.Info.ScaledScreenSize;
            // A flyout page's renderer gives its detail and its menu their place: the screen.
            foreach (var flyout in now.OfType<IFlyoutPageController>().Where(f => f.DetailBounds.Size != size))
            {
                flyout.DetailBounds = flyout.FlyoutBounds = new Rectangle(Point.Zero, size);
                ((Page)flyout).ForceLayout();
            }
            foreach (var page in now.Where(p => p.Parent is Application || p.Parent == null || HostPlatform.Popups().Contains(p)))
            {
                if (page.Bounds.Size != size)
                {
                    page.Layout(new Rectangle(Point.Zero, size));
                }
            }
            // A page pushed into a laid-out container (a navigation page) gets its place there, as its renderer's.
            foreach (var page in come.Where(p => p.Width < 0 && p.Parent is Page parent && parent.Width >= 0))
            {
                ((Page)page.Parent).ForceLayout();
            }
        }

        /// <summary>
        /// What a renderer does for each element it draws: marks it platform-enabled (a page then shows the
        /// dialogs it raised before).
        /// </summary>
        static void Enable(Element element)
        {
            if (element is VisualElement visual && !visual.IsPlatformEnabled)
            {
                visual.IsPlatformEnabled = true;
            }
            if (element is WebView web)
            {
                HostPlatform.AttachWebView(web);
            }
            foreach (var child in element.LogicalChildren.ToList())
            {
                Enable(child);
            }
        }

        /// <summary>
        /// The page on top: the last popup, else the top modal page, else the main page; into a flyout page's
        /// menu when it is open, else its detail, and into the current page of navigation and tabbed pages.
        /// </summary>
        static Page TopPage(List<Page> path)
        {
            var popups = HostPlatform.Popups();
            Page page = popups.LastOrDefault();
            if (page == null)
            {
                var main = Application.Current?.MainPage;
                if (main == null)
                {
                    return null;
                }
                var modal = main.Navigation.ModalStack;
                page = modal.Count > 0 ? modal[modal.Count - 1] : main;
            }
            while (true)
            {
                path.Add(page);
                if (page is FlyoutPage flyout)
                {
                    page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                }
                else if (page is IPageContainer<Page> container && container.CurrentPage != null)
                {
                    page = container.CurrentPage;
                }
                else
                {
                    return page;
                }
            }
        }

        /// <summary>
        /// The screen as lines: the title line, the navigation bar's toolbar items and title view, the tabs, the page's elements
        /// and the dialogs waiting for an answer.
        /// </summary>
        List<Node> Nodes(out string title)
        {
            var nodes = new List<Node>();
            var path = new List<Page>();
            var page = TopPage(path);
            if (page == null)
            {
                title = "== (no page)";
                return nodes;
            }
            var stack = path.OfType<NavigationPage>().LastOrDefault()?.Navigation.NavigationStack;
            var where = stack != null && stack.Count > 1 ? "  (" + string.Join(" > ", stack.Select(p => p.GetType().Name)) + ")" : "";
            var menu = path.OfType<FlyoutPage>().Any(f => f.IsPresented) ? "menu: " : "";
            var popup = HostPlatform.Popups().Count > 0 ? "popup: " : "";
            title = "== " + popup + menu + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\"")
                + (path.Any(p => p.IsBusy) ? " (busy)" : "") + where;
            foreach (var tabs in path.OfType<MultiPage<Page>>())
            {
                var children = tabs.Children.ToList();
                var line = "tabs: " + string.Join(" ", children.Select(c => c == tabs.CurrentPage ? "[" + c.Title + "]*" : "[" + c.Title + "]"));
                nodes.Add(new Node { Line = line, Text = "tabs", Element = tabs, Count = children.Count, Pick = i => tabs.CurrentPage = children[i] });
                for (var i = 0; i < children.Count; i++)
                {
                    var child = children[i];
                    nodes.Add(new Node { Text = child.Title, Element = child, Tap = () => tabs.CurrentPage = child });
                }
            }
            foreach (var item in path.AsEnumerable().Reverse().SelectMany(p => p.ToolbarItems).Distinct())
            {
                var controller = (IMenuItemController)item;
                nodes.Add(new Node { Text = item.Text ?? ImageName(item.IconImageSource), Line = "[" + (item.Text ?? ImageName(item.IconImageSource)) + "] (toolbar)", Element = item, Tap = controller.Activate });
            }
            foreach (var titleView in path.Select(NavigationPage.GetTitleView).OfType<View>())
            {
                Walk(titleView, nodes, 1);
            }
            Walk(page, nodes, 1);
            foreach (var overlay in HostPlatform.Overlays())
            {
                nodes.Add(new Node { Text = overlay, Line = overlay });
            }
            foreach (var dialog in Dialogs.Texts())
            {
                nodes.Add(new Node { Text = dialog, Line = dialog });
            }
            return nodes;
        }

        string Render()
        {
            var nodes = Nodes(out var title);
            var text = new StringBuilder(title).Append('\n');
            foreach (var node in nodes)
            {
                if ((node.Line == null && node.Tap != null && node.Element is Page) || node.Line?.Length == 0)
                {
                    continue;
                }
                text.Append("  ").Append(node.Line ?? (node.Tap != null ? "[" + node.Text + "]" + Disabled(node.Element) : node.Text)).Append('\n');
            }
            while (HostPlatform.Events.TryDequeue(out var line))
            {
                text.Append("! ").Append(line).Append('\n');
            }
            return text.ToString().TrimEnd('\n');
        }

        static string Disabled(Element element)
        {
            return element is VisualElement v && !v.IsEnabled ? " (disabled)" : "";
        }

        void Walk(Element element, List<Node> nodes, int depth)
        {
            // Only IsVisible hides an element here. An element that is scrolled out of view, has
            // zero size, is fully transparent or is covered by another is still listed and can be
            // tapped, which a phone would not allow. InputTransparent is not checked either, so a
            // view that passes touches through on a phone still takes taps here.
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            if (element is VisualElement drawn && !drawn.IsPlatformEnabled)
            {
                drawn.IsPlatformEnabled = true;
            }
            var tap = element is View view && !(element is Button) && !(element is ImageButton) ? TapOf(view) : null;
            if (tap == null)
            {
                WalkElement(element, nodes, depth);
                return;
            }
            var inner = new List<Node>();
            WalkElement(element, inner, depth);
            nodes.Add(new Node { Text = string.Join(" ", inner.Where(n => n.Plain && n.Line == null).Select(n => n.Text)), Element = element, Tap = tap });
            nodes.AddRange(inner.Where(n => !n.Plain || n.Line != null));
        }

        /// <summary>
        /// What tapping the view does through its gestures and touch effects, or null if it takes no taps.
        /// </summary>
        static Action TapOf(View view)
        {
            var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            if (taps.Any(t => t.NumberOfTapsRequired <= 1))
            {
                // One tap: a recognizer waiting for a double tap does not fire.
                taps.RemoveAll(t => t.NumberOfTapsRequired > 1);
            }
            Action touch = null;
            HostPlatform.TouchOf(view, ref touch);
            // A view whose recognizers all ask for two or more taps keeps them in the list, and
            // one tap command fires them all, where a phone needs that many taps.
            if (taps.Count == 0)
            {
                return touch;
            }
            return () =>
            {
                foreach (var gesture in taps)
                {
                    gesture.SendTapped(view);
                }
                touch?.Invoke();
            };
        }

        void WalkElement(Element element, List<Node> nodes, int depth)
        {
            void Add(string text, Action tap = null)
            {
                if (!string.IsNullOrWhiteSpace(text) || tap != null)
                {
                    nodes.Add(new Node { Text = text?.Trim() ?? "", Element = element, Tap = tap });
                }
            }
            switch (element)
            {
                case Label label:
                    Add(label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text);
                    return;
                case Button button:
                    Add(button.Text ?? ImageName(button.ImageSource), () =>
                    {
                        if (button.IsEnabled)
                        {
                            // Only SendClicked is called, for the button's Clicked and Command. A
                            // finger on a phone also raises Pressed and Released around it.
                            button.SendClicked();
                        }
                    });
                    return;
                case ImageButton imageButton:
                    Add(ImageName(imageButton.Source), () =>
                    {
                        if (imageButton.IsEnabled)
                        {
                            imageButton.SendClicked();
                        }
                    });
                    return;
                case Entry _:
                case Editor _:
                case SearchBar _:
                    var input = (InputView)element;
                    var placeholder = (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder ?? (input as SearchBar)?.Placeholder;
                    var value = input.Text ?? "";
                    if (input is Entry entry && entry.IsPassword)
                    {
                        value = new string('*', value.Length);
                    }
                    nodes.Add(new Node
                    {
                        Text = placeholder ?? Name(element) ?? element.GetType().Name,
                        Line = "<" + (placeholder ?? Name(element) ?? element.GetType().Name) + ": " + value + ">" + Disabled(element),
                        Element = element,
                        Type = text => TypeInto(input, text),
                    });
                    return;
                case Picker picker:
                    var options = picker.Items.ToList();
                    // Picking sets SelectedIndex straight away, with no choice dialog in between
                    // as on a phone.
                    nodes.Add(new Node
                    {
                        Text = picker.Title ?? Name(element),
                        Line = "{" + (picker.Title ?? Name(element) ?? "Picker") + ": " + (picker.SelectedIndex >= 0 && picker.SelectedIndex < options.Count ? options[picker.SelectedIndex] : "") + "}"
                            + string.Concat(options.Take(30).Select((s, i) => "\n      " + i + ". " + s)) + (options.Count > 30 ? "\n      ... " + (options.Count - 30) + " more" : ""),
                        Element = element,
                        Count = options.Count,
                        Pick = i => picker.SelectedIndex = i,
                    });
                    return;
                case DatePicker datePicker:
                    // The typed text is parsed with the invariant culture and set as the date at
                    // once, where a phone asks for the date in a dialog.
                    nodes.Add(new Node { Text = Name(element), Line = "<date " + (Name(element) ?? "") + ": " + datePicker.Date.ToString(datePicker.Format ?? "d", CultureInfo.CurrentCulture) + ">", Element = element, Type = text => datePicker.Date = DateTime.Parse(text, CultureInfo.InvariantCulture) });
                    return;
                case TimePicker timePicker:
                    nodes.Add(new Node { Text = Name(element), Line = "<time " + (Name(element) ?? "") + ": " + timePicker.Time + ">", Element = element, Type = text => timePicker.Time = TimeSpan.Parse(text, CultureInfo.InvariantCulture) });
                    return;
                case Switch toggle:
                    nodes.Add(new Node { Text = Name(element) ?? "switch", Line = "[switch " + (toggle.IsToggled ? "on" : "off") + "] " + Name(element), Element = element, Tap = () => toggle.IsToggled = !toggle.IsToggled });
                    return;
                case CheckBox check:
                    nodes.Add(new Node { Text = Name(element) ?? "check", Line = "[" + (check.IsChecked ? "x" : " ") + "] " + Name(element), Element = element, Tap = () => check.IsChecked = !check.IsChecked });
                    return;
                case RadioButton radio:
                    nodes.Add(new Node { Text = radio.Content?.ToString(), Line = "(" + (radio.IsChecked ? "o" : " ") + ") " + radio.Content, Element = element, Tap = () => radio.IsChecked = true });
                    return;
                case Slider slider:
                    nodes.Add(new Node { Text = Name(element) ?? "slider", Line = "<slider " + Name(element) + ": " + slider.Value + ">", Element = element, Type = text =>
                    {
                        // A finger drags the thumb there.
                        ((ISliderController)slider).SendDragStarted();
                        // The thumb jumps to the typed value in one step, so ValueChanged fires
                        // once rather than for each point a real drag passes through.
                        slider.Value = double.Parse(text, CultureInfo.InvariantCulture);
                        ((ISliderController)slider).SendDragCompleted();
                    } });
                    return;
                case Stepper stepper:
                    // The typed value is set in one step, where a phone's stepper moves only by
                    // Increment for each press of its buttons.
                    nodes.Add(new Node { Text = Name(element), Line = "<stepper " + Name(element) + ": " + stepper.Value + ">", Element = element, Type = text => stepper.Value = double.Parse(text, CultureInfo.InvariantCulture) });
                    return;
                case View colourPicker when colourPicker.GetType().GetProperty("PickedColor") is System.Reflection.PropertyInfo picked:
                    // A colour picker's spectrum: typing a colour (#RRGGBB) touches it there.
                    nodes.Add(new Node { Text = Name(element), Line = "<colour " + Name(element) + ": " + ((Color)picked.GetValue(element)).ToHex() + ">", Element = element, Type = text => picked.SetValue(element, Color.FromHex(text)) });
                    return;
                case View range when range.GetType().GetMethod("Drag", new[] { typeof(float), typeof(float) }) is System.Reflection.MethodInfo drag:
                    // A range slider: typing "LOWER UPPER" drags its two thumbs there.
                    var bounds = new[] { "LowerValue", "UpperValue" }.Select(p => Convert.ToString(range.GetType().GetProperty(p)?.GetValue(range), CultureInfo.InvariantCulture));
                    nodes.Add(new Node { Text = Name(element), Line = "<range " + Name(element) + ": " + string.Join(" ", bounds) + ">", Element = element, Type = text =>
                        drag.Invoke(range, text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(v => (object)float.Parse(v, CultureInfo.InvariantCulture)).ToArray()) });
                    return;
                case BoxView box when box.WidthRequest >= 20 && box.HeightRequest >= 20:
                    // A colour swatch (a line or bar stays unshown).
                    Add("(colour " + (box.Color != Color.Default ? box.Color : box.BackgroundColor).ToHex() + ")");
                    return;
                case ActivityIndicator indicator:
                    Add(indicator.IsRunning ? "(loading)" : null);
                    return;
                case ProgressBar progress:
                    Add("(progress " + Math.Round(progress.Progress * 100) + "%)");
                    return;
                case ZXing.Net.Mobile.Forms.ZXingBarcodeImageView barcode:
                    Add("(QR " + barcode.BarcodeValue + ")");
                    return;
                case Image image:
                    Add(ImageName(image.Source) is string name ? "(" + name + ")" : null);
                    return;
                case WebView web:
                    HostPlatform.AttachWebView(web);
                    Add("(web " + ((web.Source as UrlWebViewSource)?.Url ?? "html") + ")");
                    return;
                case RefreshView refresh:
                    if (refresh.IsRefreshing)
                    {
                        Add("(refreshing)");
                    }
                    break;
                case ListView list:
                    WalkListView(list, nodes, depth);
                    return;
                case ItemsView items:
                    WalkItems(items, items.ItemsSource, items.ItemTemplate, nodes, depth);
                    return;
                case Layout layout when BindableLayout.GetItemsSource(layout) != null:
                    WalkBindable(layout, nodes, depth);
                    return;
            }
            foreach (var child in element.LogicalChildren.ToList())
            {
                Walk(child, nodes, depth);
            }
            if (element is View unknown && !(unknown is Layout) && element.LogicalChildren.Count == 0 && element.GetType().Namespace?.StartsWith("Xamarin.Forms", StringComparison.Ordinal) != true)
            {
                // An image drawn by a control of the app's own shows its picture's name.
                var picture = element.GetType().GetProperty("Source")?.GetValue(element) as ImageSource;
                Add("(" + (string.IsNullOrEmpty(ImageName(picture)) ? element.GetType().Name : ImageName(picture)) + ")");
            }
        }

        void WalkListView(ListView list, List<Node> nodes, int depth)
        {
            if (list.Header is View header)
            {
                Walk(header, nodes, depth);
            }
            var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            var rows = new List<(Cell Cell, Action Tap)>();
            if (list.IsGroupingEnabled)
            {
                for (var g = 0; g < templated.Count; g++)
                {
                    var group = templated.GetGroup(g);
                    for (var i = 0; i < group.Count; i++)
                    {
                        var (gi, ii, cell) = (g, i, group[i]);
                        rows.Add((cell, () => list.NotifyRowTapped(gi, ii, cell)));
                    }
                }
            }
            else
            {
                for (var i = 0; i < templated.Count; i++)
                {
                    var (ii, cell) = (i, templated[i]);
                    rows.Add((cell, () => list.NotifyRowTapped(ii, cell)));
                }
            }
            AddList(list, rows.Select(r => ((Element)r.Cell, r.Tap)).ToList(), nodes, depth);
            if (list.Footer is View footer)
            {
                Walk(footer, nodes, depth);
            }
        }

        void WalkItems(View view, IEnumerable source, DataTemplate template, List<Node> nodes, int depth)
        {
            var structured = view as StructuredItemsView;
            if (structured?.Header is View header)
            {
                Walk(header, nodes, depth);
            }
            var grouped = (view as GroupableItemsView)?.IsGrouped == true;
            var items = new List<object>();
            foreach (var item in source ?? Array.Empty<object>())
            {
                if (grouped && item is IEnumerable group)
                {
                    items.AddRange(group.Cast<object>());
                }
                else
                {
                    items.Add(item);
                }
            }
            var cache = Realised.GetValue(view, _ => new Dictionary<object, View>());
            // A new items source gets new rows, as a new adapter binds them afresh.
            var reuse = !RealisedFrom.TryGetValue(view, out var from) || ReferenceEquals(from, source);
            RealisedFrom.AddOrUpdate(view, source);
            if (source is INotifyCollectionChanged changing && !Watched.TryGetValue(changing, out _))
            {
                // A list draws a replaced item anew even when the same object is put back in its place.
                Watched.Add(changing, null);
                changing.CollectionChanged += (s, e) =>
                {
                    foreach (var old in e.Action == NotifyCollectionChangedAction.Replace ? e.OldItems.Cast<object>() : Enumerable.Empty<object>())
                    {
                        if (old != null && cache.Remove(old, out var row))
                        {
                            (view as ItemsView)?.RemoveLogicalChild(row);
                        }
                    }
                };
            }
            var fresh = new Dictionary<object, View>();
            var rows = new List<(Element, Action)>();
            foreach (var item in items)
            {
                if (item == null || !reuse || !cache.TryGetValue(item, out var row))
                {
                    // Every item of the source gets a view and is listed, where a phone's list
                    // makes views only for the rows in view and rebinds them as it scrolls.
                    row = Realise(view, template, item);
                }
                if (item != null)
                {
                    fresh[item] = row;
                }
                rows.Add((row, () => SelectItem(view, row, item)));
            }
            foreach (var old in cache.Where(p => !fresh.ContainsKey(p.Key)))
            {
                (view as ItemsView)?.RemoveLogicalChild(old.Value);
            }
            cache.Clear();
            foreach (var pair in fresh)
            {
                cache[pair.Key] = pair.Value;
            }
            if (items.Count == 0 && view is ItemsView itemsView && itemsView.EmptyView != null)
            {
                if (itemsView.EmptyView is View empty)
                {
                    Walk(empty, nodes, depth);
                }
                else
                {
                    nodes.Add(new Node { Text = itemsView.EmptyView.ToString() });
                }
            }
            AddList(view, rows, nodes, depth);
            if (structured?.Footer is View footer)
            {
                Walk(footer, nodes, depth);
            }
        }

        /// <summary>
        /// Creates an item's view from its template (or a label with the item's text), bound to the item.
        /// </summary>
        static View Realise(View list, DataTemplate template, object item)
        {
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, list);
            }
            var content = template?.CreateContent();
            var view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            if (list is ItemsView itemsView)
            {
                itemsView.AddLogicalChild(view);
            }
            else
            {
                view.Parent = list;
            }
            return view;
        }

        /// <summary>
        /// A tap on an item: its own gestures if it has them, else selection as the list's selection mode allows.
        /// </summary>
        static void SelectItem(View list, View row, object item)
        {
            var tap = TapOf(row) ?? (Overlay(row) is View cover ? TapOf(cover) : null);
            if (tap != null)
            {
                tap();
                return;
            }
            if (list is SelectableItemsView selectable)
            {
                if (selectable.SelectionMode == SelectionMode.Single)
                {
                    selectable.SelectedItem = item;
                }
                else if (selectable.SelectionMode == SelectionMode.Multiple)
                {
                    var selected = selectable.SelectedItems.ToList();
                    if (!selected.Remove(item))
                    {
                        selected.Add(item);
                    }
                    selectable.UpdateSelectedItems(selected);
                }
            }
        }

        /// <summary>
        /// A text-less tap area laid in a grid over earlier cells that show text: a touch on the item's text lands
        /// on it (null: none).
        /// </summary>
        static View Overlay(Element root)
        {
            bool Shows(Element e) => e is Label || e.LogicalChildren.Any(Shows);
            bool Overlaps(View a, View b) => Grid.GetRow(a) < Grid.GetRow(b) + Grid.GetRowSpan(b) && Grid.GetRow(b) < Grid.GetRow(a) + Grid.GetRowSpan(a)
                && Grid.GetColumn(a) < Grid.GetColumn(b) + Grid.GetColumnSpan(b) && Grid.GetColumn(b) < Grid.GetColumn(a) + Grid.GetColumnSpan(a);
            if (root is Grid grid)
            {
                var children = grid.Children.ToList();
                var cover = children.Where((c, i) => c.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && !Shows(c)
                    && children.Take(i).Any(s => Shows(s) && Overlaps(s, c))).FirstOrDefault();
                if (cover != null)
                {
                    return cover;
                }
            }
            return root.LogicalChildren.Select(Overlay).FirstOrDefault(v => v != null);
        }

        void WalkBindable(Layout layout, List<Node> nodes, int depth)
        {
            var rows = layout.Children.OfType<View>().Where(v => v.IsVisible).Select(v => ((Element)v, TapOf(v))).ToList();
            AddList(layout, rows, nodes, depth);
        }

        /// <summary>
        /// A list: its name line, then each item numbered with what its view shows. The item's own tappable
        /// elements and fields can be tapped and typed into by their text, as elsewhere, or as "N. TEXT" in item N.
        /// </summary>
        void AddList(Element list, List<(Element Row, Action Tap)> rows, List<Node> nodes, int depth)
        {
            nodes.Add(new Node { Text = Name(list) ?? "list", Line = "list " + (Name(list) ?? list.GetType().Name) + " (" + rows.Count + ")" + (rows.Count == 0 ? ": empty" : ":"), Element = list, Count = rows.Count, Pick = i => rows[i].Tap?.Invoke() });
            for (var i = 0; i < rows.Count; i++)
            {
                var inner = new List<Node>();
                var row = rows[i].Row;
                if (row is Cell cell)
                {
                    WalkCell(cell, inner, depth + 1);
                }
                else
                {
                    WalkElement(row, inner, depth + 1);
                }
                var text = string.Join(" | ", inner.Where(n => n.Plain && n.Line == null && n.Text.Length > 0).Select(n => n.Text));
                var shown = inner.Select(n => n.Line == null ? (n.Tap != null ? "[" + n.Text + "]" : n.Text) : n.Line.Split('\n')[0].Trim()).Where(t => t.Length > 0);
                nodes.Add(new Node { Text = text, Line = "  " + i + ". " + string.Join(" | ", shown), Element = row, Tap = rows[i].Tap });
                foreach (var node in inner.Where(n => !n.Plain))
                {
                    node.Line = "";
                    nodes.Add(node);
                }
                foreach (var node in inner.Where(n => !n.Plain && !string.IsNullOrEmpty(n.Text)).ToList())
                {
                    nodes.Add(new Node { Text = i + ". " + node.Text, Line = "", Element = node.Element, Tap = node.Tap, Type = node.Type, Pick = node.Pick, Count = node.Count });
                }
            }
        }

        void WalkCell(Cell cell, List<Node> nodes, int depth)
        {
            switch (cell)
            {
                case ViewCell viewCell when viewCell.View != null:
                    Walk(viewCell.View, nodes, depth);
                    break;
                case TextCell text:
                    nodes.Add(new Node { Text = text.Text + (string.IsNullOrEmpty(text.Detail) ? "" : " | " + text.Detail) });
                    break;
                case SwitchCell toggle:
                    nodes.Add(new Node { Text = toggle.Text, Line = "[switch " + (toggle.On ? "on" : "off") + "] " + toggle.Text, Element = cell, Tap = () => toggle.On = !toggle.On });
                    break;
                case EntryCell entry:
                    nodes.Add(new Node { Text = entry.Label ?? entry.Placeholder, Line = "<" + (entry.Label ?? entry.Placeholder) + ": " + entry.Text + ">", Element = cell, Type = t => entry.Text = t });
                    break;
            }
        }

        static void TypeInto(InputView input, string text)
        {
            input.SetValue(VisualElement.IsFocusedPropertyKey, true);
            // The whole text arrives in one assignment, so TextChanged fires once rather than once
            // for each key, and no keyboard is shown.
            input.Text = text;
            input.SetValue(VisualElement.IsFocusedPropertyKey, false);
            if (input is SearchBar search)
            {
                // The search is always sent after typing, where a phone sends it only when the
                // search key is pressed.
                search.OnSearchButtonPressed();
            }
            else if (input is Entry entry)
            {
                // The keyboard's return key ends the typing (Completed, ReturnCommand).
                entry.SendCompleted();
            }
        }

        static string Name(Element element)
        {
            return element.AutomationId ?? element.StyleId;
        }

        static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case FontImageSource font:
                    return "icon " + font.Glyph;
                case null:
                    return null;
                default:
                    return source.GetType().Name;
            }
        }

        static bool Same(string a, string b)
        {
            return a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The node meant by TEXT: shown text first, then AutomationId or x:Name, then text containing it.
        /// </summary>
        static Node Find(List<Node> nodes, string text, Func<Node, bool> can)
        {
            var candidates = nodes.Where(can).ToList();
            return candidates.FirstOrDefault(n => Same(n.Text, text))
                ?? candidates.FirstOrDefault(n => n.Element != null && (Same(n.Element.AutomationId, text) || Same(n.Element.StyleId, text)))
                ?? candidates.FirstOrDefault(n => n.Text != null && n.Text.IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);
        }

        string OpenMenu()
        {
            var flyout = new List<Page>();
            TopPage(flyout);
            var page = flyout.OfType<FlyoutPage>().LastOrDefault();
            if (page == null)
            {
                return "no menu on this page";
            }
            page.IsPresented = true;
            return null;
        }

        string Tap(string text)
        {
            var node = Find(Nodes(out _), text, n => n.Tap != null);
            if (node == null)
            {
                return "nothing to tap showing '" + text + "'";
            }
            if (node.Element is VisualElement visual && !visual.IsEnabled)
            {
                return "'" + text + "' is disabled";
            }
            node.Tap();
            return null;
        }

        /// <summary>
        /// type FIELD TEXT: the longest start of the words that names a field is FIELD, the rest is the text.
        /// </summary>
        string Type(string rest)
        {
            var nodes = Nodes(out _);
            var words = rest.Split(' ');
            for (var n = words.Length; n >= 1; n--)
            {
                var field = string.Join(" ", words.Take(n)).Trim('"');
                var node = Find(nodes, field, x => x.Type != null);
                if (node != null && (Same(node.Text, field) || Same(node.Element?.AutomationId, field) || Same(node.Element?.StyleId, field) || n == 1))
                {
                    node.Type(string.Join(" ", words.Skip(n)).Trim('"'));
                    return null;
                }
            }
            return "no field '" + words[0] + "'";
        }

        /// <summary>
        /// pick LIST N: item N of the list, picker or tabs named LIST (x:Name, AutomationId, title; - for the only one).
        /// </summary>
        string Pick(string rest)
        {
            var space = rest.LastIndexOf(' ');
            if (space < 0 || !int.TryParse(rest.Substring(space + 1), out var index))
            {
                return "pick LIST N";
            }
            var name = rest.Substring(0, space).Trim();
            var lists = Nodes(out _).Where(n => n.Pick != null).ToList();
            // NAME#K: the K-th of the lists that NAME names (several may share a title).
            var hash = name.LastIndexOf('#');
            var nth = hash > 0 && int.TryParse(name.Substring(hash + 1), out var k) && k > 0 ? k : 1;
            name = nth > 1 || name.EndsWith("#1", StringComparison.Ordinal) ? name.Substring(0, hash) : name;
            var node = name == "-" ? (lists.Count == 1 ? lists[0] : null)
                : nth > 1 ? lists.Where(n => Same(n.Text, name) || Same(n.Element?.AutomationId, name) || Same(n.Element?.StyleId, name)).Skip(nth - 1).FirstOrDefault()
                : Find(lists, name, n => true);
            if (node == null)
            {
                return name == "-" ? lists.Count + " lists on the screen: name one (" + string.Join(", ", lists.Select(l => l.Text)) + ")" : "no list '" + name + "'";
            }
            if (index < 0 || index >= node.Count)
            {
                return node.Text + " has " + node.Count + " items";
            }
            node.Pick(index);
            return null;
        }

        /// <summary>
        /// back: what MainActivity.OnBackPressed does (the app's part when the app is in the build).
        /// </summary>
        static void Back()
        {
            var done = false;
            HostPlatform.OnBackPressed(ref done);
            if (!done)
            {
                HostPlatform.BaseOnBackPressed();
            }
        }

        static string Camera(string file)
        {
            var path = System.IO.Path.GetFullPath(file.Trim('"'));
            if (!System.IO.File.Exists(path))
            {
                return "no file " + path;
            }
            HostPlatform.NextPhoto = path;
            return null;
        }

        static string Push(string rest)
        {
            var extras = new Dictionary<string, string>();
            foreach (var pair in rest.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                var equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    extras[pair.Substring(0, equals)] = pair.Substring(equals + 1);
                }
            }
            string result = "the app isn't in the build: nothing takes the notification";
            HostPlatform.OnPushNotificationOpened(extras, ref result);
            return result;
        }

        static string Open(string key)
        {
            string result = "the app isn't in the build: nothing to open";
            HostPlatform.Open(key.Trim(), ref result);
            return result;
        }
    }
}
