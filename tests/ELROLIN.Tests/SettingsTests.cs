/*
 * Drives the app through an AppRun harness that taps named controls and sets switches, then checks
 * the returned screen text, the saved parameter record, the params file and the device calendars.
 * The fingerprint tests log in, save credentials, restart, then check fingerprint login. The
 * settings test checks what each switch stores and what turning the main switch off removes.
 * Device replies are set with AppRun.Device before the action that reads them.
 */
using System;
using System.IO;
using System.Linq;
using Plugin.Calendars;
using Xunit;

namespace ELROLIN.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// The params database file lives in MyDocuments under Data.Cnt.DbName, and its absence
        /// shows the saved settings were deleted.
        /// </summary>
        static string ParamsFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Data.Cnt.DbName);

        [Fact]
        public void Fingerprint_login_with_saved_credentials_shows_the_menu()
        {
            using var run = new AppRun();
            run.Login();
            // SwPrincipal = on saves the logged-in credentials, and BtnSalir closes the phone, so
            // Restart begins a session that can log in by fingerprint.
            run.Do("BtnConf", "SwPrincipal = on", "back", "BtnSalir");
            Assert.True(run.Phone.Closed);
            run.Restart();
            AppRun.Device("FINGERPRINT", "ok");
            Assert.Contains("== MENÚ ==", run.Do("FingerPrint"));
        }

        [Fact]
        public void Fingerprint_mistakes_nothing_saved_no_reader_refused_finger()
        {
            using var run = new AppRun();
            AppRun.Device("FINGERPRINT", "ok");
            Assert.Contains("ALERT ACTIVE:", run.Do("FingerPrint"));
            run.Login();
            run.Do("BtnConf", "SwPrincipal = on", "back", "BtnSalir");
            run.Restart();
            // A null reply gives the VALIDE alert, while a "fail" reply leaves the login button
            // shown.
            AppRun.Device("FINGERPRINT", null);
            Assert.Contains("ALERT VALIDE:", run.Do("FingerPrint"));
            AppRun.Device("FINGERPRINT", "fail");
            Assert.Contains("[BtnIngreso]", run.Do("FingerPrint"));
        }

        [Fact]
        public void Configuracion_saves_credentials_fingerprint_and_calendar_then_off_deletes_them()
        {
            using var run = new AppRun();
            AppRun.Device("FINGERPRINT", "ok");
            run.Login();
            var screen = run.Do("BtnConf");
            // The fingerprint switch stays disabled until the main switch is on.
            Assert.Contains("SwHuella = off Activar Huella (disabled)", screen);
            run.Do("SwPrincipal = on", "SwHuella = on", "SwCalendario = on");
            var saved = App.ParamDB.GetParamsDB();
            Assert.Equal(("jperez", "1234", "A"), (saved.UserName, saved.UserPass, saved.HuellaPermit));
            var calendar = CrossCalendars.Current.Calendars.Single(c => c.ExternalID == saved.CalendarId);
            Assert.Equal("ELROLIN - jperez", calendar.Name);

            screen = run.Do("back", "BtnConf");
            Assert.Contains("SwHuella = on", screen);
            Assert.Contains("SwCalendario = on", screen);
            run.Do("SwHuella = off");
            // HuellaPermit holds "A" while fingerprint is on and "I" after it is turned off.
            Assert.Equal("I", App.ParamDB.GetParamsDB().HuellaPermit);

            run.Do("SwPrincipal = off");
            Assert.False(File.Exists(ParamsFile));
            Assert.Null(App.ParamDB.GetParamsDB());
            Assert.DoesNotContain(CrossCalendars.Current.Calendars, c => c.ExternalID == calendar.ExternalID);
            screen = run.Do("back", "BtnConf");
            Assert.Contains("SwPrincipal = off", screen);
            Assert.Contains("SwCalendario = off Activar Calendario (disabled)", screen);
            // Turning the main switch off also removes a calendar made in the same visit, so no
            // calendars remain.
            run.Do("SwPrincipal = on", "SwCalendario = on", "SwPrincipal = off");
            Assert.Empty(CrossCalendars.Current.Calendars);
        }
    }
}
