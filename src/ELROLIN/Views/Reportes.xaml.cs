using System;
using ELROLIN.Models;
using ELROLIN.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELROLIN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Reportes : ContentPage
    {
        Auth usr = new Auth();
        Metodos met = new Metodos();
        Solicitudes sol = new Solicitudes();
        DbVmEncPlan enc = new DbVmEncPlan();
        public Reportes(Auth usuario)
        {
            InitializeComponent();
            usr = usuario;
            Init();
        }
        private async void Init()
        {
            CmbPlani.ItemsSource = await met.GetEncVal(usr.Id.ToString());
        }
        private void CmbPlani_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            enc = ((DbVmEncPlan)picker.SelectedItem);
        }
        private async void BtSolicitar_Clicked(object sender, EventArgs e)
        {
            sol.CodCobrador = usr.Id.ToString();
            sol.Parametros = enc.Correlativo.ToString();
            sol.Esatus = "SO";
            sol.Tipo = "V";
            sol.CodSolicitud = 0;
            await met.PostSolicitudes(sol);
            await DisplayAlert("REPORTES", "Solicitud enviada correctamente, el reporte llegará a su correo electrónico en breve.", "Aceptar");
            await Navigation.PopToRootAsync();
        }
    }
}
