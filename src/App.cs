using System;
using System.IO;
using ELROLIN.Data;
using Xamarin.Forms;

namespace ELROLIN
{
    public class App : Application
    {
        /// <summary>The parameters database, on the file that Configuracion deletes.</summary>
        public static ParamsDB ParamDB => new ParamsDB(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Cnt.DbName));

        public App()
        {
            MainPage = new NavigationPage(new Login());
        }
    }
}
