// Stand-in for the phone platform that shows the app: a main thread that runs the app's work in order,
// the pages a phone would show (the top modal page, else MainPage, through NavigationPage and
// FlyoutPage) sent Appearing and Disappearing as they come and go, alerts printed and answered,
// and each shown page printed as text. Input commands stand for a user's touches (see README).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    public class Host : SynchronizationContext, IDisposable
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly List<Timer> timers = new List<Timer>();
        readonly HashSet<Cell> appearedCells = new HashSet<Cell>();
        List<Page> shown = new List<Page>();
        Thread mainThread;
        bool disposed;

        public Host(TextWriter output)
        {
            Output = output;
        }

        public TextWriter Output { get; }
        public Application App { get; private set; }
        /// <summary>How the next two-button alerts are answered (true: accept); accept when empty.</summary>
        public Queue<bool> Answers { get; } = new Queue<bool>();
        /// <summary>Every alert shown, as "title: message".</summary>
        public List<string> Alerts { get; } = new List<string>();
        /// <summary>What the app's work threw on the main thread.</summary>
        public List<Exception> Errors { get; } = new List<Exception>();
        public bool IsMainThread => Thread.CurrentThread == mainThread;

        public override void Post(SendOrPostCallback d, object state)
        {
            if (!disposed)
                queue.Add(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(_ => { d(state); done.Set(); }, null);
                done.Wait();
            }
        }

        /// <summary>Does what Forms.Init does on a phone, creates the app and shows its MainPage.</summary>
        public void Start(Func<Application> createApp)
        {
            mainThread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            Device.PlatformServices = new PlatformServices(this);
            Device.Info = new PhoneDeviceInfo();
            // The idiom is fixed to Phone here. Xamarin.Forms on a device sets it from the
            // hardware, so this host never reports a tablet idiom.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, PropertiesDeserializer>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlert);
            Execute(() => App = createApp());
            Settle();
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Post(__ =>
            {
                if (!callback())
                    lock (timers)
                    {
                        timer.Dispose();
                        timers.Remove(timer);
                    }
            }, null), null, interval, interval);
            lock (timers)
                timers.Add(timer);
        }

        /// <summary>Runs the main thread's work until none has come for the quiet time.</summary>
        public void Settle(int quietMilliseconds = 700)
        {
            while (queue.TryTake(out var work, quietMilliseconds))
                Execute(work);
        }

        /// <summary>Runs the main thread's work for a while, as time passes on a phone.</summary>
        public void Pump(TimeSpan time)
        {
            var end = DateTime.UtcNow + time;
            for (var left = end - DateTime.UtcNow; left > TimeSpan.Zero; left = end - DateTime.UtcNow)
                if (queue.TryTake(out var work, left))
                    Execute(work);
        }

        void Execute(Action work)
        {
            Guard(work);
            ShowPages();
        }

        /// <summary>
        /// Each alert is answered at once from Answers, accepting when that queue is empty, rather
        /// than waiting for a touch as on a phone. The answer is also printed.
        /// </summary>
        void OnAlert(Page page, AlertArguments alert)
        {
            Alerts.Add(alert.Title + ": " + alert.Message);
            // A one-button alert has only its cancel button.
            var accepted = alert.Accept != null && (Answers.Count == 0 || Answers.Dequeue());
            Output.WriteLine($"ALERT {alert.Title}: {alert.Message} [{(alert.Accept == null ? "" : alert.Accept + " / ")}{alert.Cancel}] -> {(accepted ? alert.Accept : alert.Cancel)}");
            alert.SetResult(accepted);
        }

        /// <summary>
        /// Sends Disappearing to the pages no longer shown and Appearing to the ones newly shown, and
        /// Appearing to the list cells that came with them.
        /// </summary>
        void ShowPages()
        {
            for (var round = 0; round < 20; round++)
            {
                var now = Shown().ToList();
                var gone = shown.Except(now).Reverse().ToList();
                var come = now.Except(shown).ToList();
                // Every row of a shown ListView gets Appearing, however long the list. Each cell
                // gets it only once while this host lives and never gets Disappearing, whereas a
                // phone's ListView sends these as rows scroll into and out of view.
                var cells = Leaves(now).SelectMany(p => Descendants(p).OfType<ListView>()).SelectMany(Cells).Where(appearedCells.Add).ToList();
                if (gone.Count == 0 && come.Count == 0 && cells.Count == 0)
                    return;
                shown = now;
                foreach (var page in gone)
                    Guard(page.SendDisappearing);
                foreach (var page in come)
                {
                    page.IsPlatformEnabled = true;
                    if (!IsContainer(page))
                        Output.WriteLine($"APPEARING {page.GetType().Name} '{page.Title}'");
                    Guard(page.SendAppearing);
                }
                foreach (var cell in cells)
                    Guard(cell.SendAppearing);
            }
        }

        void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Errors.Add(e);
                Output.WriteLine("ERROR " + e);
            }
        }

        /// <summary>The top modal page, else MainPage, with the pages shown inside it.</summary>
        IEnumerable<Page> Shown()
        {
            var main = App?.MainPage;
            if (main == null)
                return Enumerable.Empty<Page>();
            var modals = main.Navigation.ModalStack;
            return Walk(modals.Count > 0 ? modals[modals.Count - 1] : main);
        }

        static IEnumerable<Page> Walk(Page page)
        {
            yield return page;
            // The Flyout of a FlyoutPage counts as shown together with its Detail, whatever
            // IsPresented says, while a phone shows that menu only while it is open.
            var inside = page is NavigationPage navigation ? new[] { navigation.CurrentPage }
                : page is FlyoutPage menu ? new[] { menu.Detail, menu.Flyout } : new Page[0];
            foreach (var child in inside.Where(c => c != null))
                foreach (var p in Walk(child))
                    yield return p;
        }

        static bool IsContainer(Page page) => page is NavigationPage || page is FlyoutPage;

        static IEnumerable<Page> Leaves(IEnumerable<Page> pages) => pages.Where(p => !IsContainer(p));

        /// <summary>The shown pages a user sees, the detail before the menu.</summary>
        public List<Page> Pages => Leaves(Shown()).ToList();

        static IEnumerable<Element> Descendants(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is VisualElement visual && !visual.IsVisible)
                    continue;
                yield return child;
                foreach (var inner in Descendants(child))
                    yield return inner;
            }
        }

        static IEnumerable<Cell> Cells(ListView list)
        {
            var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (var i = 0; i < rows.Count; i++)
                yield return rows[i];
        }

        static IEnumerable<Element> CellContent(Cell cell) =>
            cell is ViewCell viewCell && viewCell.View != null && viewCell.View.IsVisible ? new[] { viewCell.View }.Concat(Descendants(viewCell.View)) : Enumerable.Empty<Element>();

        static string NameOf(Page page, object element) =>
            page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).FirstOrDefault(f => ReferenceEquals(f.GetValue(page), element))?.Name;

        static string ItemText(ToolbarItem item) => !string.IsNullOrEmpty(item.Text) ? item.Text : (item.IconImageSource as FileImageSource)?.File;

        static bool Tappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static string ButtonText(Page page, Button button) =>
            !string.IsNullOrEmpty(button.Text) ? button.Text : NameOf(page, button) ?? (button.ImageSource as FileImageSource)?.File;

        /// <summary>The shown pages as text: what a user reads on the screen.</summary>
        public string Screen()
        {
            var lines = new List<string>();
            foreach (var page in Pages)
            {
                lines.Add($"== {page.GetType().Name} '{page.Title}'");
                if (page.ToolbarItems.Count > 0)
                    lines.Add("  toolbar: " + string.Join(" ", page.ToolbarItems.Select(t => $"({ItemText(t)})")));
                foreach (var element in Descendants(page))
                {
                    if (element is ListView list)
                        lines.AddRange(Cells(list).Select((cell, i) => $"  #{i + 1} " + string.Join(" | ", CellContent(cell).Select(e => Describe(page, e)).Where(t => t != null))
                            + (cell.ContextActions.Count > 0 ? " <" + string.Join(", ", cell.ContextActions.Select(a => a.Text)) + ">" : "")
                            + (ReferenceEquals(list.SelectedItem, cell.BindingContext) && cell.BindingContext != null ? " (selected)" : "")));
                    else if (Describe(page, element) is string text)
                        lines.Add("  " + text);
                }
            }
            return string.Join(Environment.NewLine, lines);
        }

        static string Describe(Page page, Element element)
        {
            switch (element)
            {
                case Label label:
                    return string.IsNullOrWhiteSpace(label.Text) ? null : Tappable(label) ? $"[{label.Text}]" : label.Text;
                case Button button:
                    var text = ButtonText(page, button);
                    return text == null ? null : $"({text}{(button.IsEnabled ? "" : ", disabled")})";
                case Entry entry:
                    return $"{{{NameOf(page, entry) ?? entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}}}";
                case DatePicker picker:
                    return $"{{{NameOf(page, picker)}: {picker.Date:MM/dd/yyyy}}}";
                case Picker picker:
                    return $"{{{NameOf(page, picker)}: {(picker.SelectedIndex < 0 ? "" : picker.Items[picker.SelectedIndex])}}} of " + string.Join(", ", picker.Items);
                case Image image when Tappable(image):
                    return $"[{NameOf(page, image)}]";
                case ActivityIndicator _:
                    return "(loading)";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Runs one input command, lets the app's work settle, and prints the screen:
        /// tap TEXT|NAME, type NAME TEXT, pick ITEM, date MM/dd/yyyy, row N [TEXT|NAME], swipe N ACTION, refresh,
        /// answer yes|no, wait SECONDS, show.
        /// </summary>
        public void Do(string command)
        {
            Output.WriteLine("> " + command);
            var words = command.Trim().Split(new[] { ' ' }, 2);
            var rest = words.Length > 1 ? words[1] : "";
            Execute(() => Command(words[0].ToLowerInvariant(), rest));
            Settle();
            Output.WriteLine(Screen());
        }

        void Command(string verb, string rest)
        {
            var parts = rest.Split(new[] { ' ' }, 2);
            switch (verb)
            {
                case "tap":
                    Tap(Find(rest));
                    break;
                case "type":
                    ((Entry)Find(parts[0])).Text = parts.Length > 1 ? parts[1] : "";
                    break;
                case "pick":
                    var choices = Pages.SelectMany(Descendants).OfType<Picker>().First();
                    choices.SelectedIndex = choices.Items.IndexOf(rest);
                    break;
                case "date":
                    Pages.SelectMany(Descendants).OfType<DatePicker>().First().Date = DateTime.ParseExact(rest, "MM/dd/yyyy", CultureInfo.InvariantCulture);
                    break;
                case "row":
                case "swipe":
                    var list = Pages.SelectMany(Descendants).OfType<ListView>().First();
                    var index = int.Parse(parts[0]) - 1;
                    var cell = Cells(list).ElementAt(index);
                    if (verb == "swipe")
                        ((IMenuItemController)cell.ContextActions.First(a => a.Text == parts[1])).Activate();
                    else if (parts.Length > 1)
                        Tap(CellContent(cell).OfType<View>().First(v => Matches(Pages[0], v, parts[1])));
                    else
                        ((IListViewController)list).NotifyRowTapped(index, cell);
                    break;
                case "refresh":
                    ((IListViewController)Pages.SelectMany(Descendants).OfType<ListView>().First(l => l.IsPullToRefreshEnabled)).SendRefreshing();
                    break;
                case "answer":
                    Answers.Enqueue(rest.Trim().ToLowerInvariant() == "yes");
                    break;
                case "wait":
                    Pump(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)));
                    break;
                case "show":
                    break;
                default:
                    throw new ArgumentException("Unknown command: " + verb);
            }
        }

        static bool Matches(Page page, Element element, string key)
        {
            switch (element)
            {
                case Button button: return ButtonText(page, button) == key;
                case Label label: return label.Text == key && Tappable(label);
                case Entry entry: return NameOf(page, entry) == key || entry.Placeholder == key;
                case View view: return Tappable(view) && NameOf(page, view) == key;
                default: return false;
            }
        }

        /// <summary>A shown control, toolbar item or list row that has that text or name.</summary>
        object Find(string key)
        {
            foreach (var page in Pages)
            {
                var found = (object)Descendants(page).FirstOrDefault(e => Matches(page, e, key)) ?? page.ToolbarItems.FirstOrDefault(t => ItemText(t) == key);
                if (found != null)
                    return found;
                foreach (var list in Descendants(page).OfType<ListView>())
                {
                    var cell = Cells(list).FirstOrDefault(c => CellContent(c).OfType<Label>().Any(l => l.Text == key));
                    if (cell != null)
                        return (Action)(() => ((IListViewController)list).NotifyRowTapped(Cells(list).ToList().IndexOf(cell), cell));
                }
            }
            throw new ArgumentException("Nothing shown has the text or name: " + key);
        }

        static void Tap(object target)
        {
            switch (target)
            {
                // Tapping a disabled button throws here, whereas on a phone a touch on it is
                // simply ignored.
                case Button button when !button.IsEnabled:
                    throw new InvalidOperationException((button.Text ?? "The button") + " is disabled.");
                case Button button:
                    var controller = (IButtonController)button;
                    controller.SendPressed();
                    controller.SendReleased();
                    controller.SendClicked();
                    break;
                case ToolbarItem item:
                    ((IMenuItemController)item).Activate();
                    break;
                case Action rowTap:
                    rowTap();
                    break;
                case View view:
                    foreach (var gesture in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                        gesture.SendTapped(view);
                    break;
            }
        }

        public void Dispose()
        {
            disposed = true;
            lock (timers)
            {
                timers.ForEach(t => t.Dispose());
                timers.Clear();
            }
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            SetSynchronizationContext(null);
        }
    }
}
