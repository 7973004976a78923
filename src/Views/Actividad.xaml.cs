using System;
using ELROLIN.Data;
using ELROLIN.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELROLIN.Views
{
    public partial class Actividad : ContentPage
    {
        Auth usr = new Auth();
        Metodos met = new Metodos();
        Actividades act = new Actividades();
        public Actividad(Auth usuario)
        {
            InitializeComponent();
            usr = usuario;
            Init();
        }

        private async void Init ()
        {
            CmbActividad.ItemsSource = await met.GetActividades();
        }

        private void CmbActividad_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            act = (Actividades)picker.SelectedItem;
        }

        private async void BtnGuardar_Clicked(object sender, EventArgs e)
        {
            Location lcn = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));

            double bateria = Battery.ChargeLevel;
            ActividadesPlani Guardar = new ActividadesPlani
            {
                Act = act,
                CodVisitador = usr.Id.ToString(),
                Correlativo = 0,
                Longitud = lcn.Longitude.ToString(),
                Latitud = lcn.Latitude.ToString(),
                Bateria = bateria
            };

            await met.PostActiPlani(Guardar);
            await Navigation.PopToRootAsync();
        }
    }
}
