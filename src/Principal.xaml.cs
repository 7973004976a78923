/*
 * Main menu page that keeps the Auth result and the Departamentos, Municipios and DbVmEncPlan
 * lists handed in by its creator, and passes parts of them to the page each button pushes onto the
 * navigation stack. Most handlers only build the target page from that state. The reminders button
 * first checks the stored parameters for a configured calendar. The ping button sends a location
 * with the battery level. The exit button ends the process on Android or iOS.
 */
using Plugin.Calendars.Abstractions;
using System;
using System.Collections.Generic;
using ELROLIN.Data;
using ELROLIN.Models;
using ELROLIN.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELROLIN
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Principal : ContentPage
    {
        /// <summary>
        /// These starting instances are replaced in the constructor by the caller's objects, and
        /// the same list references are then handed to later pages, so a change any of them makes
        /// to a list shows up here too.
        /// </summary>
        Auth xauth = new Auth();
        List<Departamentos> mDepto = new List<Departamentos>();
        List<Municipios> mMuni = new List<Municipios>();
        List<DbVmEncPlan> mPlanis = new List<DbVmEncPlan>();
        /// <summary>
        /// Arguments are stored as given, with no copy and no null check; a null resultado makes
        /// every handler that reads xauth throw.
        /// </summary>
        public Principal (Auth resultado, List<Departamentos> Dep, List<Municipios> Muni, List<DbVmEncPlan> Planis)
		{
			InitializeComponent ();
            xauth = resultado;
            mDepto = Dep;
            mMuni = Muni;
            mPlanis = Planis;
		}
        private async void BtnDash_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Dashboard(xauth.Id));
        }
        private async void BtnPlani_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PlaniEnc(xauth, mDepto, mMuni, mPlanis));
        }
        private async void BtnPros_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ProsEnc(xauth));
        }
        private async void BtnBusq_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new BusquedaMedico(xauth,mDepto, mMuni));
        }
        private async void BtnTransf_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new TransferenciasDet(xauth));
        }
        private async void BtnCuota_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Cuota(xauth.Id, xauth));
        }
        private async void BtnDiario_Clicked(object sender, EventArgs e)
        {
            // Unlike Dashboard, which gets the Id value itself, ControlVisitas receives the Id
            // converted to a string.
            await Navigation.PushAsync(new ControlVisitas(xauth.Id.ToString()));
        }
        private async void BtnRecordatorio_Clicked(object sender, EventArgs e)
        {
            // A null result and a CalendarId of "0" both count as no calendar, giving the same
            // alert. Only any other id opens Recordatorios.
            Parametros mParams = App.ParamDB.GetParamsDB();
            if(mParams != null)
            {
                if (mParams.CalendarId == "0")
                {
                    await DisplayAlert("RECORDATORIOS!", "No existe un calendario configurado.", "Aceptar");
                }
                else
                {
                    await Navigation.PushAsync(new Recordatorios(xauth));
                }
            }
            else
            {
                await DisplayAlert("RECORDATORIOS!", "No existe un calendario configurado.", "Aceptar");
            }
            
        }
        /// <summary>
        /// Holds the ToString() text of the last geolocation-related exception caught in
        /// BtnPing_Clicked.
        /// </summary>
        string bolson;
        private async void BtnPing_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Read once before any location work; Xamarin.Essentials reports it from 0.0 to
                // 1.0.
                double battery_level = Battery.ChargeLevel;
                Metodos xmet = new Metodos();
                // With internet access a fresh Medium-accuracy fix is requested and the ping is
                // flagged "N". Otherwise the last known location is used and flagged "Y".
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                    if (location != null)
                    {
                        // double.ToString() follows the current culture, so a latitude of 14.6 is
                        // sent as "14,6" where the comma is the decimal separator.
                        await xmet.Ping(xauth.Id, location.Latitude.ToString(), location.Longitude.ToString(), "N", battery_level);
                    }
                    else
                    {
                        await DisplayAlert("Geolocalización", "No es posible determinar su localización", "Aceptar");
                        // Returning here skips both the vibration and the success alert.
                        return;
                    }
                }
                else
                {
                    var last = await Geolocation.GetLastKnownLocationAsync();
                    if (last != null)
                    {
                        await xmet.Ping(xauth.Id, last.Latitude.ToString(), last.Longitude.ToString(), "Y", battery_level);
                    }
                    else
                    {
                        await DisplayAlert("Geolocalización", "No es posible determinar su localización", "Aceptar");
                        return;
                    }
                }

                // Reached only when Ping finished without throwing.
                Vibration.Vibrate(TimeSpan.FromSeconds(.5));

                await DisplayAlert("PING!", "Enviado exitosamente", "Aceptar");
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // These specific Xamarin.Essentials exceptions must be caught before the general
                // Exception clause. Not-supported and not-enabled get the same message.
                await DisplayAlert("Geolocalización", "Valide que el GPS del dispositivo este activo", "Aceptar");
                bolson = fnsEx.ToString();
            }
            catch (FeatureNotEnabledException fneEx)
            {
                await DisplayAlert("Geolocalización", "Valide que el GPS del dispositivo este activo", "Aceptar");
                bolson = fneEx.ToString();
            }
            catch (PermissionException pEx)
            {
                await DisplayAlert("Geolocalización", "Configure el GPS del disposivtivo", "Aceptar");
                bolson = pEx.ToString();
            }
            catch (Exception dp)
            {
                // Any other failure, including one thrown by Ping, shows the full exception text.
                await DisplayAlert("Error!", dp.ToString(), "Aceptar");
            }
        }

        private async void BtnConf_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Configuracion(xauth.UserLogin, xauth.ClaveLogin, xauth.Tipo));
        }

        private void BtnSalir_Clicked(object sender, EventArgs e)
        {
            // On any platform other than Android or iOS the button does nothing.
            if (Device.RuntimePlatform == Device.Android)
            {
                DependencyService.Get<IAndroidMethods>().CloseApp();
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
        }

        private async void BtnActividad_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Actividad(xauth));
        }

        private async void BtnReportes_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Reportes(xauth));
        }
    }
}
