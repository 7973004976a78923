// Stand-in of Plugin.Calendars: an in-memory device calendar. Adding a calendar gives it an
// ExternalID; events are kept per calendar.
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

        public Task AddOrUpdateCalendarAsync(Calendar calendar)
        {
            if (calendar.ExternalID == null)
            {
                calendar.ExternalID = (++nextId).ToString();
                Calendars.Add(calendar);
                Events[calendar.ExternalID] = new List<CalendarEvent>();
            }
            return Task.CompletedTask;
        }

        public Task<Calendar> GetCalendarByIdAsync(string externalId)
            => Task.FromResult(Calendars.FirstOrDefault(c => c.ExternalID == externalId));

        public Task<bool> DeleteCalendarAsync(Calendar calendar)
        {
            if (calendar == null) throw new ArgumentNullException(nameof(calendar));
            Events.Remove(calendar.ExternalID);
            return Task.FromResult(Calendars.Remove(calendar));
        }

        public Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent)
        {
            if (calendar == null || !Events.TryGetValue(calendar.ExternalID, out var events))
                throw new ArgumentException("No such calendar on the device", nameof(calendar));
            calendarEvent.ExternalID = calendar.ExternalID + "-" + (events.Count + 1);
            events.Add(calendarEvent);
            return Task.CompletedTask;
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
