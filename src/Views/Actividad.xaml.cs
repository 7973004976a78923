/*
 * Lets the user pick an activity from a list loaded through Metodos and then records it with the
 * device's location and battery level. The constructor stores the user and starts loading the
 * picker, the picker's selection handler keeps the chosen item in a field, and the save handler
 * reads that field to build and post an ActividadesPlani before returning to the root page.
 */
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
        /// <summary>
        /// Holds the last picked item; the save handler reads it after checking that the picker has
        /// a selection.
        /// </summary>
        Actividades act = new Actividades();
        public Actividad(Auth usuario)
        {
            InitializeComponent();
            usr = usuario;
            // Init is async void and is not awaited, so the picker fills after the constructor
            // returns and load errors appear only as an alert.
            Init();
        }

        private async void Init ()
        {
            try
            {
                CmbActividad.ItemsSource = await met.GetActividades();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.ToString(), "Aceptar");
            }
        }

        private void CmbActividad_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            act = (Actividades)picker.SelectedItem;
        }

        private async void BtnGuardar_Clicked(object sender, EventArgs e)
        {
            if (CmbActividad.SelectedIndex == -1)
            {
                await DisplayAlert("ACTIVIDADES", "Debe elegir una actividad para continuar.", "Aceptar");
                return;
            }
            try
            {
                // If the location is null, nothing is posted.
                Location location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                if (location == null)
                {
                    await DisplayAlert("Geolocalización", "No es posible determinar su localización", "Aceptar");
                    return;
                }

                // Xamarin.Essentials reports ChargeLevel as a fraction from 0.0 to 1.0, not a
                // percentage.
                double bateria = Battery.ChargeLevel;
                ActividadesPlani Guardar = new ActividadesPlani
                {
                    Act = act,
                    CodVisitador = usr.Id.ToString(),
                    Correlativo = 0,
                    Longitud = location.Longitude.ToString(),
                    Latitud = location.Latitude.ToString(),
                    Bateria = bateria
                };

                await met.PostActiPlani(Guardar);
                // The page closes only after the post succeeds; an exception keeps it open and
                // shows an alert.
                await Navigation.PopToRootAsync();
            }
            catch (PermissionException)
            {
                // Location permission errors get their own message, separate from all other
                // failures.
                await DisplayAlert("Geolocalización", "Configure el GPS del disposivtivo", "Aceptar");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.ToString(), "Aceptar");
            }
        }
    }
}
