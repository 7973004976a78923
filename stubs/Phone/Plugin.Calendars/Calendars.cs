// Stand-in of Plugin.Calendars: the device calendar, kept in one file (DeviceCalendars.json) in
// the app's documents folder beside ELROLIN.db3, read at each call and written at each change, so
// it lasts from one start to the next as on a phone. Adding a calendar gives it an ExternalID;
// events are kept per calendar. Like the device's calendar provider, each call completes later,
// not at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Plugin.Calendars.Abstractions;

namespace Plugin.Calendars.Abstractions
{
    public enum CalendarReminderMethod { Default, Alert, Email, Sms }

    public class Calendar
    {
        public string Name { get; set; }
        public string Color { get; set; }
        public string ExternalID { get; set; }
    }

    public class CalendarEventReminder
    {
        public CalendarReminderMethod Method { get; set; }
        public TimeSpan TimeBefore { get; set; }
    }

    public class CalendarEvent
    {
        public string Name { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public IList<CalendarEventReminder> Reminders { get; set; }
        public string ExternalID { get; set; }
    }

    public class DeviceCalendars
    {
        /// <summary>What the device holds, as saved in its file.</summary>
        public class Store
        {
            public int NextId { get; set; }
            public List<Calendar> Calendars { get; set; } = new List<Calendar>();
            public Dictionary<string, List<CalendarEvent>> Events { get; set; } = new Dictionary<string, List<CalendarEvent>>();
        }

        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "DeviceCalendars.json");

        static Store Load() => File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

        static void Save(Store store) => File.WriteAllText(FilePath, JsonSerializer.Serialize(store));

        public List<Calendar> Calendars => Load().Calendars;
        public Dictionary<string, List<CalendarEvent>> Events => Load().Events;

        public async Task AddOrUpdateCalendarAsync(Calendar calendar)
        {
            await Task.Yield();
            if (calendar.ExternalID == null)
            {
                var store = Load();
                calendar.ExternalID = (++store.NextId).ToString();
                store.Calendars.Add(calendar);
                store.Events[calendar.ExternalID] = new List<CalendarEvent>();
                Save(store);
            }
        }

        public async Task<Calendar> GetCalendarByIdAsync(string externalId)
        {
            await Task.Yield();
            return Calendars.FirstOrDefault(c => c.ExternalID == externalId);
        }

        public async Task<bool> DeleteCalendarAsync(Calendar calendar)
        {
            if (calendar == null) throw new ArgumentNullException(nameof(calendar));
            await Task.Yield();
            var store = Load();
            store.Events.Remove(calendar.ExternalID);
            var removed = store.Calendars.RemoveAll(c => c.ExternalID == calendar.ExternalID) > 0;
            Save(store);
            return removed;
        }

        public async Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent)
        {
            await Task.Yield();
            var store = Load();
            if (calendar == null || !store.Events.TryGetValue(calendar.ExternalID, out var events))
                throw new ArgumentException("No such calendar on the device", nameof(calendar));
            calendarEvent.ExternalID = calendar.ExternalID + "-" + (events.Count + 1);
            events.Add(calendarEvent);
            Save(store);
        }
    }
}

namespace Plugin.Calendars
{
    public static class CrossCalendars
    {
        public static DeviceCalendars Current { get; } = new DeviceCalendars();
    }
}
