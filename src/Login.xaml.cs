/*
 * Signs a user in either with a typed user name and password or with a fingerprint check that
 * unlocks credentials stored in the local parameter database. Both paths end in
 * metodos.AuthValidation. The user is accepted only when the returned Id is non-zero and Estatus
 * is "A". The user's planning records are then loaded, and Principal opens with them and with the
 * department and municipality lists loaded at construction. The activity indicator Activo marks
 * work in progress and is turned off on every path that leaves the user on this page.
 */
using System;
using System.Collections.Generic;
using ELROLIN.Data;
using ELROLIN.Models;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELROLIN
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        /// <summary>
        /// Filled by Init in the background; until that finishes these stay the empty lists created
        /// here, and those are what Principal receives.
        /// </summary>
        List<Departamentos> Depto = new List<Departamentos>();
        List<Municipios> Muni = new List<Municipios>();
        /// <summary>
        /// Overwritten with the result of GetEncVal for the signed-in user just before navigation.
        /// </summary>
        List<DbVmEncPlan> Planis = new List<DbVmEncPlan>();
        Metodos metodos = new Metodos();
        string bolson;
        /// <summary>
        /// Init is async void, so the constructor returns before the department and municipality
        /// lists have arrived.
        /// </summary>
        public Login()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Loads departments first, then municipalities, one awaited after the other.
        /// </summary>
        private async void Init()
        {
            Depto = await metodos.GetDepartamentos();
            Muni = await metodos.GetMunicipio();

        }

        /// <summary>
        /// Validates the typed credentials only when the device has Internet access; unlike the
        /// fingerprint handler, there is no offline call here.
        /// </summary>
        private async void BtnIngreso_Clicked(object sender, EventArgs e)
        {
            // Disabling the button blocks a second tap while the request is in flight. Each
            // failure branch re-enables it, while the success path leaves it disabled because the
            // page is then replaced or covered.
            Activo.IsRunning = true;
            BtnIngreso.IsEnabled = false;
            try
            {
                if (string.IsNullOrEmpty(TxtClave.Text) == true || string.IsNullOrEmpty(TxtUsuario.Text) == true)
                {
                    Activo.IsRunning = false;
                    BtnIngreso.IsEnabled = true;
                    await DisplayAlert("INGRESO", "Ingrese su usuario/contraseña", "Aceptar");
                }
                else
                {
                    Auth result = new Auth();
                    // Without Internet access no validation is attempted, and the user is told to
                    // check their data service.
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        // The third argument is "N" here, the same value the fingerprint path
                        // sends when online.
                        result = await metodos.AuthValidation(TxtUsuario.Text, TxtClave.Text, "N");
                        // An Id of 0 is treated as a failed match of user and password.
                        if (result.Id != 0)
                        {
                            if (result.Estatus == "A")
                            {
                                // Planning records are fetched by the user's Id converted to a
                                // string before navigating.
                                Planis = await metodos.GetEncVal(result.Id.ToString());
                                // Android replaces the application's root page with Principal, so
                                // Back does not return here; iOS presents it modally over this
                                // page; on any other platform no navigation happens.
                                if (Device.RuntimePlatform == Device.Android)
                                {
                                    Application.Current.MainPage = new NavigationPage(new Principal(result, Depto, Muni, Planis));
                                }
                                else
                                {
                                    if (Device.RuntimePlatform == Device.iOS)
                                    {
                                        await Navigation.PushModalAsync(new NavigationPage(new Principal(result, Depto, Muni, Planis)));
                                    }
                                }
                            }
                            else
                            {
                                Activo.IsRunning = false;
                                BtnIngreso.IsEnabled = true;
                                await DisplayAlert("INGRESO", "El usuario no se encuentra activo.", "Aceptar");
                            }
                        }
                        else
                        {
                            Activo.IsRunning = false;
                            BtnIngreso.IsEnabled = true;
                            await DisplayAlert("INGRESO", "El usuario/contraseña no coinciden", "Aceptar");
                        }
                    }
                    else
                    {
                        Activo.IsRunning = false;
                        BtnIngreso.IsEnabled = true;
                        await DisplayAlert("ERROR!", "Valide que cuenta con servicio de datos en su dispositivo.", "Aceptar");
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text is shown in the alert and also kept in bolson.
                Activo.IsRunning = false;
                BtnIngreso.IsEnabled = true;
                bolson = ex.ToString();
                await DisplayAlert("ERROR!", ex.ToString(), "Aceptar");
            }
        }


        //Manejo validacion huella
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Unlike the button handler, this path does not disable BtnIngreso while it runs.
            Activo.IsRunning = true;
            try
            {
                var isAvailable = await CrossFingerprint.Current.IsAvailableAsync(true);
                if (isAvailable)
                {
                    // Null means no credentials have been stored, so the user is sent to the
                    // settings menu to enable fingerprint sign-in.
                    Parametros inParams = App.ParamDB.GetParamsDB();
                    if (inParams != null)
                    {
                        AuthenticationRequestConfiguration conf = new AuthenticationRequestConfiguration("VALIDE SU HUELLA", "Para autorizar su acceso");
                        // The fingerprint only unlocks the stored UserName and UserPass;
                        // acceptance is still decided by AuthValidation below.
                        var authResult = await CrossFingerprint.Current.AuthenticateAsync(conf);


                        var authenticated = authResult.Authenticated;
                        if (authenticated)
                        {
                            var usuario = inParams.UserName;
                            var pass = inParams.UserPass;

                            Auth fpResult = new Auth();

                            // When online the flag "N" is sent, and when offline "Y" is sent
                            // instead, so this path still calls AuthValidation without Internet,
                            // whereas the button path does not.
                            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                            {
                                fpResult = await metodos.AuthValidation(usuario, pass, "N");
                            }
                            else
                            {
                                fpResult = await metodos.AuthValidation(usuario, pass, "Y");
                            }

                            // Same acceptance rule as the typed login: Id must be non-zero and
                            // Estatus must be "A".
                            if (fpResult.Id != 0)
                            {
                                if (fpResult.Estatus == "A")
                                {
                                    Planis = await metodos.GetEncVal(fpResult.Id.ToString());
                                    if (Device.RuntimePlatform == Device.Android)
                                    {
                                        Application.Current.MainPage = new NavigationPage(new Principal(fpResult, Depto, Muni, Planis));
                                    }
                                    else
                                    {
                                        if (Device.RuntimePlatform == Device.iOS)
                                        {
                                            await Navigation.PushModalAsync(new NavigationPage(new Principal(fpResult, Depto, Muni, Planis)));
                                        }
                                    }
                                }
                                else
                                {
                                    Activo.IsRunning = false;
                                    await DisplayAlert("INGRESO", "El usuario no se encuentra activo.", "Aceptar");
                                }
                            }
                            else
                            {
                                Activo.IsRunning = false;
                                await DisplayAlert("INGRESO", "La huella no coincide con las credenciales del usuario",
                                    "Aceptar");
                            }
                        }
                        else
                        {
                            // A failed or cancelled scan only stops the indicator, with no
                            // message.
                            Activo.IsRunning = false;
                        }
                    }
                    else
                    {
                        Activo.IsRunning = false;
                        await DisplayAlert("ACTIVE", "Ingrese a configuracion dentro del menú para activar el reconocimiento de huella",
                            "Aceptar");
                    }
                }
                else
                {
                    // Reached when IsAvailableAsync reports that fingerprint authentication cannot
                    // be used on this device.
                    Activo.IsRunning = false;
                    await DisplayAlert("VALIDE", "Actrive el screenlock del dispositivo y configure una huella",
                        "Aceptar");
                }
            }
            catch (Exception ex)
            {
                // Unlike the button handler, a generic message is shown here instead of the
                // exception text.
                Activo.IsRunning = false;
                bolson = ex.ToString();
                await DisplayAlert("ERROR!",
                    "Se encontro un inconveniente al validar sus credenciales, por favor" +
                    " intente nuevamente mas tarde", "Aceptar");
            }
        }
    }
}
