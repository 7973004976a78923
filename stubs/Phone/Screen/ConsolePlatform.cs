// Stand-in of the phone's screen and touch: prints the page on top of the navigation stack and takes
// typed commands, one a line: NAME taps a button, image or toolbar item; NAME = value types text or
// sets a date (dd/MM/yyyy), time (HH:mm) or switch (on/off); NAME N picks choice N of a picker or taps
// row N of a list; back pops; show prints again; an open question is answered with one of its buttons.
// After a command it waits for the page to settle (queued work done, async handlers and HTTP calls
// finished) before printing. An exception that escapes a handler ends the run, as on the phone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microcharts.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Phone
{
    public class ConsolePlatform
    {
        readonly TextWriter output;
        readonly UiContext context = new UiContext();
        TaskCompletionSource<bool> question;
        string questionAccept, questionCancel;

        public ConsolePlatform(TextWriter output)
        {
            this.output = output;
            HttpCalls.Watch();
        }

        public static ConsolePlatform Current { get; private set; }
        public bool Closed { get; private set; }
        /// <summary>The alerts shown since the last command.</summary>
        public List<string> Alerts { get; } = new List<string>();
        public Page Page => Application.Current?.MainPage is NavigationPage nav ? nav.CurrentPage : Application.Current?.MainPage;

        public void Close() => Closed = true;

        public string Start(Func<Application> createApp)
        {
            Current = this;
            Closed = false;
            Device.RuntimePlatform = Device.Android;
            Page.AlertHandler = ShowAlert;
            return Run("(start)", () => createApp());
        }

        /// <summary>Reads commands until the input ends or the app closes.</summary>
        public void Run(TextReader input)
        {
            string line;
            while (!Closed && (line = input.ReadLine()) != null)
            {
                try { if (line.Trim().Length > 0) Do(line.Trim()); }
                catch (CommandException ex) { output.Write("? " + ex.Message + "\n"); }
            }
        }

        public string Do(string command) => Run(command, () => Execute(command));

        string Run(string command, Action action)
        {
            Alerts.Clear();
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                action();
                context.Settle(() => question != null);
            }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
            var screen = Closed ? "(the app closed)\n" : Render();
            output.Write("> " + command + "\n" + screen);
            return screen;
        }

        Task<bool> ShowAlert(Page page, string title, string message, string accept, string cancel)
        {
            Alerts.Add(title + ": " + message + " [" + (accept == null ? cancel : accept + "/" + cancel) + "]");
            // An alert with only a cancel button completes at once here and is only listed in
            // Alerts, whereas on a phone the DisplayAlert task waits until the user dismisses it.
            if (accept == null) return Task.FromResult(false);
            questionAccept = accept;
            questionCancel = cancel;
            question = new TaskCompletionSource<bool>();
            return question.Task;
        }

        void Execute(string command)
        {
            if (question != null)
            {
                var answer = command.Equals(questionAccept, StringComparison.OrdinalIgnoreCase);
                if (!answer && !command.Equals(questionCancel, StringComparison.OrdinalIgnoreCase))
                    throw new CommandException("Answer " + questionAccept + " or " + questionCancel);
                var q = question;
                question = null;
                q.SetResult(answer);
                return;
            }
            var nav = Application.Current.MainPage as NavigationPage;
            if (command == "back") { nav?.PopAsync(); return; }
            if (command == "show") return;
            var set = System.Text.RegularExpressions.Regex.Match(command, @"^(\S+)\s*=\s*(.*)$");
            var pick = System.Text.RegularExpressions.Regex.Match(command, @"^(\S+)\s+(\d+)$");
            var name = set.Success ? set.Groups[1].Value : pick.Success ? pick.Groups[1].Value : command;
            var target = Find(name) ?? throw new CommandException("No '" + name + "' on this page");
            if (set.Success) SetValue(target, set.Groups[2].Value.Trim());
            else if (pick.Success) Pick(target, int.Parse(pick.Groups[2].Value));
            else Tap(target);
        }

        static void SetValue(object target, string value)
        {
            switch (target)
            {
                case InputView input: input.Text = value; break;
                case DatePicker date when DateTime.TryParseExact(value, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d): date.Date = d; break;
                case TimePicker time when TimeSpan.TryParseExact(value, @"hh\:mm", CultureInfo.InvariantCulture, out var t): time.Time = t; break;
                case Switch sw: sw.IsToggled = value == "on"; break;
                case SwitchCell cell when cell.IsEnabled: cell.On = value == "on"; break;
                case SwitchCell _: throw new CommandException("That switch is disabled");
                default: throw new CommandException("Can't set that to '" + value + "'");
            }
        }

        static void Pick(object target, int index)
        {
            var rows = target is ListView list ? Rows(list) : null;
            if (target is Picker picker) picker.SelectedIndex = index;
            else if (rows != null && index < rows.Count) ((ListView)target).SendItemTapped(rows[index]);
            else throw new CommandException("Nothing to pick there");
        }

        static void Tap(object target)
        {
            switch (target)
            {
                case Button button: button.SendClicked(); break;
                case ToolbarItem item: item.Activate(); break;
                case View view when view.GestureRecognizers.Count > 0: view.GestureRecognizers.ToList().ForEach(g => g.SendTapped(view)); break;
                default: throw new CommandException("Nothing to tap");
            }
        }

        static string NameOf(object element)
        {
            var icon = Path.GetFileNameWithoutExtension((element as ToolbarItem)?.IconImageSource?.File);
            return (element as Element)?.StyleId ?? (element as Button)?.Text ?? (element as ToolbarItem)?.Text
                ?? (string.IsNullOrEmpty(icon) ? element.GetType().Name : icon);
        }

        object Find(string name) => Walk(Page).Concat(Page.ToolbarItems).FirstOrDefault(e => NameOf(e) == name);

        static IEnumerable<object> Walk(object element)
        {
            if (element is VisualElement v && !v.IsVisible) yield break;
            yield return element;
            if (element is Element e)
                foreach (var child in e.LogicalChildren.SelectMany(Walk)) yield return child;
        }

        static IList Rows(ListView list) => list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();

        public string Render()
        {
            var page = Page;
            var sb = new StringBuilder("== " + page.Title + " ==\n");
            foreach (var element in Walk(page)) Describe(element, sb);
            foreach (var item in page.ToolbarItems) sb.Append("[" + NameOf(item) + "] (toolbar)\n");
            foreach (var alert in Alerts) sb.Append("ALERT " + alert + "\n");
            return sb.ToString();
        }

        static void Describe(object element, StringBuilder sb)
        {
            var named = (element as Element)?.StyleId != null;
            var name = NameOf(element);
            switch (element)
            {
                case Label label when named || !string.IsNullOrEmpty(label.Text):
                    sb.Append(named ? name + ": " + label.Text + "\n" : label.Text + "\n"); break;
                case InputView input: sb.Append(name + " = " + input.Text + "\n"); break;
                case Button button: sb.Append("[" + name + "] " + button.Text + (button.IsEnabled ? "" : " (disabled)") + "\n"); break;
                case Image image when named || image.GestureRecognizers.Count > 0: sb.Append("[" + name + "] image " + image.Source + "\n"); break;
                case ActivityIndicator busy when busy.IsRunning: sb.Append(name + ": working...\n"); break;
                case Switch sw: sb.Append(name + " = " + (sw.IsToggled ? "on" : "off") + "\n"); break;
                case SwitchCell cell: sb.Append(name + " = " + (cell.On ? "on" : "off") + " " + cell.Text + (cell.IsEnabled ? "" : " (disabled)") + "\n"); break;
                case DatePicker date: sb.Append(name + " = " + date.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + "\n"); break;
                case TimePicker time: sb.Append(name + " = " + time.Time.ToString(@"hh\:mm") + "\n"); break;
                case Picker picker:
                    sb.Append(name + " (" + picker.Title + ") = " + (picker.SelectedIndex < 0 ? "" : picker.Items[picker.SelectedIndex]) + "\n");
                    for (int i = 0; i < picker.Items.Count; i++) sb.Append("  " + i + ") " + picker.Items[i] + "\n");
                    break;
                case ListView list:
                    var rows = Rows(list);
                    sb.Append(name + ": " + rows.Count + " row(s)\n");
                    for (int i = 0; i < rows.Count; i++) sb.Append("  " + i + ") " + RowText(list, rows[i]) + "\n");
                    break;
                case ChartView chart:
                    sb.Append(name + " chart:" + string.Concat((chart.Chart?.Entries ?? Enumerable.Empty<Microcharts.Entry>())
                        .Select(e => " " + e.Label + "=" + e.Value.ToString(CultureInfo.InvariantCulture) + " (" + e.Color + ")")) + "\n");
                    break;
                case Map map:
                    sb.Append(name + " map " + map.MapType + (map.VisibleRegion == null ? "" : " centred on " + Format(map.VisibleRegion.Center)) + "\n");
                    foreach (var pin in map.Pins) sb.Append("  pin " + pin.Label + " @ " + Format(pin.Position) + " " + pin.Address + "\n");
                    break;
            }
        }

        static string Format(Position p) => p.Latitude.ToString(CultureInfo.InvariantCulture) + "," + p.Longitude.ToString(CultureInfo.InvariantCulture);

        static string RowText(ListView list, object item)
        {
            if (list.ItemTemplate == null) return item?.ToString();
            var cell = (Element)list.ItemTemplate.CreateContent();
            cell.BindingContext = item;
            return string.Join(" | ", Walk(cell).OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t)));
        }
    }

    /// <summary>A command the screen can't carry out (no such control, nothing to tap); the run goes on.</summary>
    public class CommandException : Exception
    {
        public CommandException(string message) : base(message) { }
    }
}
