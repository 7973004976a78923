/*
 * Lets the user turn a picked date and time range into a reminder. The constructor fills the time
 * pickers with defaults. The add button combines the dates and times and creates an event with one
 * alert in the device calendar whose id is stored in the app's parameters. It then saves a
 * matching record through Metodos.InsertReminder and returns to the previous page. Terr, taken
 * from the Auth passed in, is stamped on every saved record.
 */
using System;
using Xamarin.Forms;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Plugin.Media;

using ELROLIN.Data;
using ELROLIN.Models;

namespace ELROLIN.Views
{
    public partial class Recordatorios : ContentPage
    {
        string Terr;

        public Recordatorios(Auth gAuth)
        {
            InitializeComponent();
            Init();

            // The id is kept as text because that is how it is stored in the reminder record's
            // CodTerritorio.
            Terr = gAuth.Id.ToString();
        }

        private void Init()
        {
            TpInicio.Time = DateTime.Now.TimeOfDay;
            // Near midnight this can wrap: at 23:30 the end time becomes 00:30, which is earlier
            // than the start on the same date. The add handler corrects that case.
            TpFin.Time = DateTime.Now.AddHours(1).TimeOfDay;
        }

        private async void BtnAgregar_Clicked(object sender, EventArgs e)
        {
            TimeSpan tipo = default(TimeSpan);
            // An index of -1 means no reminder time was chosen, so nothing is saved.
            if (CmbTipo.SelectedIndex < 0)
            {
                await DisplayAlert("RECORDATORIOS!", "Es necesario que elija una tiempo valido para su recordatorio", "Aceptar");
            }
            else
            {
                try
                {
                    var Inicio = DpInicio.Date + TpInicio.Time;
                    var Fin = DpFin.Date + TpFin.Time;
                    if (Fin < Inicio)
                    {
                        // For example, a start of 10:00 and an end of 09:00 become 10:00 to 11:00.
                        Fin = Inicio.AddHours(1);
                    }

                    string sTipo = string.Empty;
                    // Index 0 gives 15 minutes and index 1 gives one day. Any other index leaves
                    // tipo at zero and the label empty.
                    if (CmbTipo.SelectedIndex == 0)
                    {
                        tipo = TimeSpan.FromMinutes(15);
                        sTipo = "15 MINUTOS ANTES";
                    }
                    else if (CmbTipo.SelectedIndex == 1)
                    {
                        tipo = TimeSpan.FromDays(1);
                        sTipo = "1 DÍA ANTES";
                    }

                    Parametros inParams = App.ParamDB.GetParamsDB();
                    //FIRST we need to find calendar on the device
                    var deviceCalendar = await CrossCalendars.Current.GetCalendarByIdAsync(inParams.CalendarId);

                    //THEN we add new event to that calendar
                    await CrossCalendars.Current.AddOrUpdateEventAsync(deviceCalendar, new CalendarEvent
                    {
                        Name = TxtDescripcion.Text,
                        Start = Inicio,
                        End = Fin,
                        Reminders = new System.Collections.Generic.List<CalendarEventReminder>
                        {
                            new CalendarEventReminder
                            {
                                Method = CalendarReminderMethod.Alert,
                                TimeBefore = tipo
                            }
                        }
                    });

                    Reminders reminder = new Reminders()
                    {
                        CodTerritorio = Terr,
                        Descripcion = TxtDescripcion.Text,
                        Inicio = Inicio.ToString("dd/MM/yyyy HH:mm:ss"),
                        Fin = Fin.ToString("dd/MM/yyyy HH:mm:ss"),
                        Usr = inParams.UserName,
                        Recordatorio = sTipo
                    };

                    Metodos metodo = new Metodos();
                    await metodo.InsertReminder(reminder);

                    await DisplayAlert("RECORDATORIOS!", "El recordatorio fue agregado al calendario del dispositivo", "Aceptar");
                    await Navigation.PopAsync();
                }
                catch
                {
                    // A failure in the lookup, the event creation or the insert lands here. If the
                    // insert fails, the event already written to the calendar stays there.
                    await DisplayAlert("ERROR!", "No es posible agregar el recordatorio en estos momentos", "Aceptar");
                }
            }
        }
    }
}
