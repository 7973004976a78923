using System;
using System.IO;
using System.Linq;
using Api;
using ELROLIN.Data;
using Microsoft.AspNetCore.Builder;
using Phone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ELROLIN.Tests
{
    /// <summary>
    /// One run of the app as the start joins it: the API stand-in in-process on a free loopback port,
    /// Cnt.LoginUrl pointed at it, a home folder of its own, and the app on the console platform.
    /// </summary>
    public sealed class AppRun : IDisposable
    {
        /// <summary>
        /// Environment variables are process-wide, so each run clears these first; a setting left
        /// by an earlier run would otherwise carry over. This is also why test parallelization is
        /// off.
        /// </summary>
        static readonly string[] DeviceSettings = { "DEVICE_OFFLINE", "DEVICE_GPS", "DEVICE_BATTERY", "DEVICE_FINGERPRINT", "DEVICE_CAMERA_PHOTO" };
        readonly WebApplication api;
        /// <summary>
        /// A Guid in the name gives each run its own folder, so runs never share files.
        /// </summary>
        readonly string home = Path.Combine(Path.GetTempPath(), "elrolin-test-" + Guid.NewGuid().ToString("N"));

        public Store Store { get; } = Store.Load();
        public ConsolePlatform Phone { get; } = new ConsolePlatform(TextWriter.Null);
        public string Screen { get; private set; }
        public string Photo => Path.Combine(home, "photo.jpg");

        public AppRun()
        {
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            // Nine bytes; the planned-visit check-out expects a stored photo of exactly this
            // length.
            File.WriteAllBytes(Photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 0xFF, 0xD9 });
            Environment.SetEnvironmentVariable("HOME", home);
            foreach (var setting in DeviceSettings) Environment.SetEnvironmentVariable(setting, null);
            // Port 0 lets the system pick a free port. The real address can only be read from Urls
            // after StartAsync, so the order matters.
            api = ApiServer.Create("http://127.0.0.1:0", Store);
            api.StartAsync().Wait();
            Cnt.LoginUrl = api.Urls.First();
            Screen = Host.Program.Start(Phone);
        }

        /// <summary>Starts the app again on the same phone, as after closing it.</summary>
        public string Restart() => Screen = Host.Program.Start(Phone);

        /// <summary>
        /// Takes the name without the DEVICE_ prefix; a null value removes the setting.
        /// </summary>
        public static void Device(string setting, string value) => Environment.SetEnvironmentVariable("DEVICE_" + setting, value);

        /// <summary>Types the commands one by one and returns the last screen.</summary>
        public string Do(params string[] commands)
        {
            foreach (var command in commands) Screen = Phone.Do(command);
            return Screen;
        }

        /// <summary>Types the commands while the API can't be reached, as with no coverage, and returns the last screen.</summary>
        public string DoUnreachable(params string[] commands)
        {
            var url = Cnt.LoginUrl;
            // Nothing listens on loopback port 1, so calls fail with "Connection refused". The
            // finally block restores the URL, so later commands reach the API again.
            Cnt.LoginUrl = "http://127.0.0.1:1";
            try { return Do(commands); }
            finally { Cnt.LoginUrl = url; }
        }

        public string Login(string user = "jperez", string password = "1234") => Do("TxtUsuario = " + user, "TxtClave = " + password, "BtnIngreso");

        public void Dispose()
        {
            api.StopAsync().Wait();
            // A folder still in use is left behind rather than failing the test.
            try { Directory.Delete(home, true); } catch (IOException) { }
        }
    }
}
