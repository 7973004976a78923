/*
 * Shows the user's plans in a picker and sends a report request for the chosen one. The
 * constructor stores the user and starts loading the picker; a selection sets the plan used by the
 * button, and the button posts one request and returns to the root page.
 */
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
            // Init is async void, so the constructor returns before the picker is filled, and load
            // failures appear only as Init's alert.
            Init();
        }
        private async void Init()
        {
            try
            {
                CmbPlani.ItemsSource = await met.GetEncVal(usr.Id.ToString());
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.ToString(), "Aceptar");
            }
        }
        private void CmbPlani_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            // The cast throws InvalidCastException if an item is not a DbVmEncPlan.
            enc = (DbVmEncPlan)picker.SelectedItem;
        }
        private async void BtSolicitar_Clicked(object sender, EventArgs e)
        {
            // An index of -1 means no plan is chosen, so enc would still hold its empty default.
            if (CmbPlani.SelectedIndex == -1)
            {
                await DisplayAlert("REPORTES", "Debe elegir una planificación para continuar.", "Aceptar");
                return;
            }
            try
            {
                // The same request object is reused on each click; every field is overwritten
                // before posting.
                sol.CodCobrador = usr.Id.ToString();
                sol.Parametros = enc.Correlativo.ToString();
                sol.Esatus = "SO";
                sol.Tipo = "V";
                sol.CodSolicitud = 0;
                await met.PostSolicitudes(sol);
                await DisplayAlert("REPORTES", "Solicitud enviada correctamente, el reporte llegará a su correo electrónico en breve.", "Aceptar");
                // Navigation happens only after a successful post; on failure the page stays and
                // shows the exception text.
                await Navigation.PopToRootAsync();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.ToString(), "Aceptar");
            }
        }
    }
}
