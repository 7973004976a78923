/*
 * Drives each menu option of a logged-in jperez and checks the screen it shows and the records the
 * API stores. Figures come from the seeded store, and some tests change that store between steps
 * because the API reads it again on the next request. Device settings are switched between steps
 * to cover no position, defaults and an unreachable API.
 */
using System;
using System.Linq;
using Plugin.Calendars;
using Xunit;

namespace ELROLIN.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// This is the dd/MM/yyyy text that the date-picker commands take.
        /// </summary>
        static string Day(DateTime date) => date.ToString("dd/MM/yyyy");

        [Fact]
        public void Transferencias_lists_invoices_with_total_and_clients()
        {
            using var run = new AppRun();
            run.Login();
            var first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            var screen = run.Do("BtnTransf", "DPde = " + Day(first), "DPa = " + Day(DateTime.Today), "BtnCargar");
            // Four rows but a count of 3, so CANTIDAD is not the row count.
            Assert.Contains("TransList: 4 row(s)", screen);
            Assert.Contains("LblTotal: TOTAL: 8,980.75", screen);
            Assert.Contains("LblCantidad: CANTIDAD: 3", screen);
            // Starting a month earlier adds 2 rows, 4,850.00 (13,830.75 - 8,980.75) and one to the
            // count.
            screen = run.Do("DPde = " + Day(first.AddMonths(-1)), "BtnCargar");
            Assert.Contains("TransList: 6 row(s)", screen);
            Assert.Contains("LblTotal: TOTAL: 13,830.75", screen);
            Assert.Contains("LblCantidad: CANTIDAD: 4", screen);
            screen = run.Do("DPde = " + Day(first.AddYears(-3)), "DPa = " + Day(first.AddYears(-2)), "BtnCargar");
            Assert.Contains("No existen datos en este periodo de tiempo", screen);
        }

        [Fact]
        public void Cuota_shows_quota_sales_percentage_and_band_or_zeros()
        {
            using var run = new AppRun();
            run.Login();
            var screen = run.Do("BtnCuota");
            Assert.Contains("LblCUOTA: 20,000.00", screen);
            Assert.Contains("LblVENTA: 8,980.75", screen);
            // 8,980.75 / 20,000 is 44.9%, shown rounded as 45%.
            Assert.Contains("LblPORCENTAJE: 45%", screen);
            Assert.Contains("VENTAS=45 (#fffff000)", screen);
            var previous = DateTime.Today.AddMonths(-1);
            // CmbMes takes a zero-based index, so month 3 is item 2.
            screen = run.Do("TxtAnio = " + previous.Year, "CmbMes " + (previous.Month - 1), "BtnAceptar");
            Assert.Contains("LblPORCENTAJE: 27%", screen);
            // 45 and 27 get different colours on the VENTAS bar, and 40 below gets the same colour
            // as 27.
            Assert.Contains("VENTAS=27 (#ffff0000)", screen);
            var none = DateTime.Today.AddMonths(-5);
            screen = run.Do("TxtAnio = " + none.Year, "CmbMes " + (none.Month - 1), "BtnAceptar");
            // A month with no quota shows plain 0 with no percent sign.
            Assert.Contains("LblCUOTA: 0\n", screen);
            Assert.Contains("LblPORCENTAJE: 0\n", screen);
            Assert.Contains("CUOTA=0 (#00ffffff) VENTAS=0", screen);
            // Changing the store raises the quota the API returns next: 8,980.75 / 22,500 is
            // 39.9%, shown as 40.
            run.Store.Cuotas[0].CuotaIndividual = 22500;
            screen = run.Do("TxtAnio = " + DateTime.Today.Year, "CmbMes " + (DateTime.Today.Month - 1), "BtnAceptar");
            Assert.Contains("VENTAS=40 (#ffff0000)", screen);
            // With no sales, a month that has a quota shows 0% with the sign, unlike the no-quota
            // case.
            run.Store.Facturas.RemoveAll(f => f.MesesAtras == 0);
            Assert.Contains("LblPORCENTAJE: 0%", run.Do("BtnAceptar"));
        }

        [Fact]
        public void Recordatorio_adds_event_to_device_calendar_and_stores_reminder()
        {
            using var run = new AppRun();
            run.Login();
            Assert.Contains("No existe un calendario configurado.", run.Do("BtnRecordatorio"));
            // Turning on SwPrincipal alone is not enough; a reminder can be added only after
            // SwCalendario is on too.
            run.Do("BtnConf", "SwPrincipal = on");
            Assert.Contains("No existe un calendario configurado.", run.Do("back", "BtnRecordatorio"));
            run.Do("BtnConf", "SwCalendario = on", "back");
            var screen = run.Do("BtnRecordatorio", "TxtDescripcion = Congreso de pediatría", "DpInicio = 15/12/2026", "TpInicio = 09:00",
                "DpFin = 15/12/2026", "TpFin = 11:00", "BtnAgregar");
            Assert.Contains("Es necesario que elija una tiempo valido", screen);
            // Item 1 of CmbTipo gives a reminder one day before, as both the calendar event and
            // the stored text show.
            screen = run.Do("CmbTipo 1", "BtnAgregar");
            Assert.Contains("El recordatorio fue agregado al calendario del dispositivo", screen);
            Assert.Contains("== MENÚ ==", screen);
            // Events added to the device calendar are looked up under the calendar id saved in the
            // app's parameters.
            var calendarId = App.ParamDB.GetParamsDB().CalendarId;
            var added = CrossCalendars.Current.Events[calendarId].Single();
            Assert.Equal(("Congreso de pediatría", new DateTime(2026, 12, 15, 9, 0, 0), TimeSpan.FromDays(1)), (added.Name, added.Start, added.Reminders[0].TimeBefore));
            var reminder = run.Store.Recordatorios.Single();
            Assert.Equal(("101", "15/12/2026 09:00:00", "15/12/2026 11:00:00", "1 DÍA ANTES", "jperez"),
                (reminder.CodTerritorio, reminder.Inicio, reminder.Fin, reminder.Recordatorio, reminder.Usr));
        }

        [Fact]
        public void Ping_sends_position_and_battery_or_says_no_position()
        {
            using var run = new AppRun();
            AppRun.Device("GPS", "14.5,-90.25");
            AppRun.Device("BATTERY", "0.42");
            run.Login();
            Assert.Contains("PING!: Enviado exitosamente", run.Do("BtnPing"));
            var ping = run.Store.Pings.Single();
            // Latitude and longitude are stored as the text typed in the setting, and the battery
            // level as its number.
            Assert.Equal((101, "14.5", "-90.25", 0.42, "N"), (ping.CodTerritorio, ping.Latitud, ping.Longitud, ping.Bateria, ping.Actualizado));
            AppRun.Device("GPS", "none");
            var screen = run.Do("BtnPing");
            Assert.Contains("No es posible determinar su localización", screen);
            Assert.DoesNotContain("Enviado exitosamente", screen);
            AppRun.Device("GPS", null);
            // Neither a missing position nor an unreachable API adds a ping, so only the first one
            // is stored.
            Assert.DoesNotContain("Enviado exitosamente", run.DoUnreachable("BtnPing"));
            Assert.Single(run.Store.Pings);
        }

        [Fact]
        public void Actividad_is_stored_with_position_and_battery()
        {
            using var run = new AppRun();
            run.Login();
            // The activity list itself comes from the API, so the page fails before anything can
            // be chosen.
            Assert.Contains("Connection refused", run.DoUnreachable("BtnActividad"));
            var screen = run.Do("back", "BtnActividad");
            Assert.Contains("2) ENTREGA DE MUESTRAS", screen);
            Assert.Contains("Debe elegir una actividad para continuar.", run.Do("BtnGuardar"));
            AppRun.Device("GPS", "none");
            Assert.Contains("No es posible determinar su localización", run.Do("CmbActividad 1", "BtnGuardar"));
            AppRun.Device("GPS", null);
            Assert.Contains("Connection refused", run.DoUnreachable("BtnGuardar"));
            Assert.Empty(run.Store.ActividadesPlani);
            // Each failure above (no choice, no position, no API) stored nothing, and the same
            // page then saves on retry.
            Assert.Contains("== MENÚ ==", run.Do("BtnGuardar"));
            var activity = run.Store.ActividadesPlani.Single();
            // With GPS and BATTERY unset, the stub's defaults are stored. Item 1 of the list
            // stores activity code 2.
            Assert.Equal((2, "101", "14.6349", "-90.5069", 0.8), (activity.Act.CodActividad, activity.CodVisitador, activity.Latitud, activity.Longitud, activity.Bateria));
        }

        [Fact]
        public void Reportes_requests_the_plan_report_by_mail()
        {
            using var run = new AppRun();
            run.Login();
            Assert.Contains("Connection refused", run.DoUnreachable("BtnReportes"));
            Assert.Contains("Debe elegir una planificación para continuar.", run.Do("back", "BtnReportes", "BtSolicitar"));
            Assert.Contains("Connection refused", run.DoUnreachable("CmbPlani 1", "BtSolicitar"));
            Assert.Empty(run.Store.Solicitudes);
            var screen = run.Do("BtSolicitar");
            Assert.Contains("el reporte llegará a su correo electrónico en breve", screen);
            Assert.Contains("== MENÚ ==", screen);
            var request = run.Store.Solicitudes.Single();
            // Plan item 1 sends the plan number 5002 as Parametros (item 0 is 5001, as the
            // dashboard shows).
            Assert.Equal(("101", "5002", "V", "SO"), (request.CodCobrador, request.Parametros, request.Tipo, request.Esatus));
        }

        [Fact]
        public void Salir_closes_the_app()
        {
            using var run = new AppRun();
            run.Login();
            Assert.Contains("(the app closed)", run.Do("BtnSalir"));
            Assert.True(run.Phone.Closed);
        }
    }
}
