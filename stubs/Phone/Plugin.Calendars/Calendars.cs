// Stand-in of Plugin.Calendars: an in-memory device calendar. Adding a calendar gives it an
// ExternalID; events are kept per calendar. Like the device's calendar provider, each call
// completes later, not at once.
using System;
using System.Collections.Generic;
using System.Linq;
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
        int nextId;
        public List<Calendar> Calendars { get; } = new List<Calendar>();
        public Dictionary<string, List<CalendarEvent>> Events { get; } = new Dictionary<string, List<CalendarEvent>>();

        public async Task AddOrUpdateCalendarAsync(Calendar calendar)
        {
            await Task.Yield();
            if (calendar.ExternalID == null)
            {
                calendar.ExternalID = (++nextId).ToString();
                Calendars.Add(calendar);
                Events[calendar.ExternalID] = new List<CalendarEvent>();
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
            Events.Remove(calendar.ExternalID);
            return Calendars.Remove(calendar);
        }

        public async Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent)
        {
            await Task.Yield();
            if (calendar == null || !Events.TryGetValue(calendar.ExternalID, out var events))
                throw new ArgumentException("No such calendar on the device", nameof(calendar));
            calendarEvent.ExternalID = calendar.ExternalID + "-" + (events.Count + 1);
            events.Add(calendarEvent);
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
