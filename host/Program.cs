// The start: does for the app what the Android head project does, on the console platform.
using System;
using ELROLIN;
using ELROLIN.Data;
using Phone;
using Xamarin.Forms;

namespace Host
{
    public class AndroidMethods : IAndroidMethods
    {
        public void CloseApp() => ConsolePlatform.Current.Close();
    }

    public static class Program
    {
        public static int Main()
        {
            Cnt.LoginUrl = Environment.GetEnvironmentVariable("ELROLIN_API_URL") ?? "http://127.0.0.1:8107";
            var platform = new ConsolePlatform(Console.Out);
            try
            {
                Start(platform);
                platform.Run(Console.In);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                return 1;
            }
        }

        /// <summary>Registers the platform's services and runs the app on the platform.</summary>
        public static string Start(ConsolePlatform platform)
        {
            DependencyService.Register<IAndroidMethods, AndroidMethods>();
            return platform.Start(() => new App());
        }
    }
}
