/*
 * Shows one doctor's record, passed in by the caller, and lets the user start a visit with that
 * doctor. Init fills the labels from the Medico object, then starts two separate web API loads:
 * the visit history and the promotion grid for the doctor's code. The continue button checks the
 * pending session of type "E" for the territory's Id. If the session is for this doctor, the page
 * opens the visit screen; if it is for another doctor, it shows an alert; if there is none, it
 * records a new session at the device's location first. Two other buttons open the purchase
 * history and edit pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using ELROLIN.Models;
using ELROLIN.Data;
using ELROLIN.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ELROLIN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class MedicCam : ContentPage
    {
        string variable;
        VmDetPlan info = new VmDetPlan();
        Medico iMedico = new Medico();
        /// <summary>
        /// Set from the constructor's territory argument. Its Id keys the session lookup and the
        /// new session, and the object is handed to every page this one pushes.
        /// </summary>
        Models.Auth cterr = new Models.Auth();
        string plani;
        ELROLIN.Data.Metodos mnt = new ELROLIN.Data.Metodos();

        /// <summary>
        /// InitializeComponent has to run before Init, because Init writes to the labels that it
        /// creates.
        /// </summary>
        public MedicCam(Medico cMedico, Models.Auth territory)
        {
            InitializeComponent();
            cterr = territory;
            iMedico = cMedico;
            Init();
        }

        void Init()
        {
            LblCodigo.Text = iMedico.CodMedico.ToString();
            LblMedico.Text = iMedico.NombreMedico;
            LblCumple.Text = iMedico.CumpleMedDia + "/" + iMedico.CumpleMedMes;
            LblEsp.Text = iMedico.Especialidad;
            LblSub.Text = iMedico.Subespecialidad;
            LblTel.Text = iMedico.TelefonoMedico;
            LblDirec.Text = iMedico.Direccion;
            LblDpto.Text = iMedico.Departamento;
            LblMuni.Text = iMedico.Municipio;
            LblSecre.Text = iMedico.NombreSecretaria;
            LblCuSec.Text = iMedico.CumpleSecDia + "/" + iMedico.CumpleSecMes;
            LblTelSec.Text = iMedico.TelefonoSecretaria;
            LblAtencion.Text = iMedico.Horario;

            // Joins the flagged days from Monday to Saturday with "-"; only a flag value of
            // exactly "S" counts. For example, Lunes "N", Martes "S" and Jueves "S" give "Ma-Ju".
            // If no day is flagged, the label is empty.
            string dias = string.Empty;
            if (iMedico.Lunes == "S")
            {
                dias = "Lu";
            }
            if (iMedico.Martes == "S" && string.IsNullOrEmpty(dias))
            {
                dias += "Ma";
            }
            else if (iMedico.Martes == "S" && !string.IsNullOrEmpty(dias))
            {
                dias += "-Ma";
            }
            if (iMedico.Miercoles == "S" && string.IsNullOrEmpty(dias))
            {
                dias += "Mi";
            }
            else if (iMedico.Miercoles == "S" && !string.IsNullOrEmpty(dias))
            {
                dias += "-Mi";
            }
            if (iMedico.Jueves == "S" && string.IsNullOrEmpty(dias))
            {
                dias += "Ju";
            }
            else if (iMedico.Jueves == "S" && !string.IsNullOrEmpty(dias))
            {
                dias += "-Ju";
            }
            if (iMedico.Viernes == "S" && string.IsNullOrEmpty(dias))
            {
                dias += "Vi";
            }
            else if (iMedico.Viernes == "S" && !string.IsNullOrEmpty(dias))
            {
                dias += "-Vi";
            }
            if (iMedico.Sabado == "S" && string.IsNullOrEmpty(dias))
            {
                dias += "Sa";
            }
            else if (iMedico.Sabado == "S" && !string.IsNullOrEmpty(dias))
            {
                dias += "-Sa";
            }
            LblRecibe.Text = dias;
            // Both loaders are async void, so Init returns before either finishes. The two lists
            // fill in whichever order their responses arrive.
            GetHistorico(iMedico.NombreMedico, iMedico.CodMedico);
            GetParrilla(iMedico.CodMedico);
        }

        async void GetHistorico(string Medico, int Codigo)
        {
            List<VmHistorico> List = new List<VmHistorico>();
            try
            {
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(Cnt.LoginUrl);
                    // The doctor code is added to the base address, so code 125 requests
                    // "/api/VmHistorico/125".
                    string endpoint = "/api/VmHistorico/" + Codigo.ToString();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var response = await client.GetAsync(String.Format(endpoint));
                    if (response.IsSuccessStatusCode)
                    {
                        // The body is read by blocking on .Result after the response has arrived.
                        // On a failed status, ItemsSource is left as it was and an alert is shown
                        // instead.
                        List = JsonConvert.DeserializeObject<List<VmHistorico>>(response.Content.ReadAsStringAsync().Result);
                        this.HistoricoList.ItemsSource = List;
                    }
                    else
                    {
                        await DisplayAlert("CARGA INVALIDA", "No es posible cargar la información de la planificación", "Aceptar");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Network and JSON errors land here and show the full exception text.
                await DisplayAlert("Error", ex.ToString(), "Aceptar");
            }
        }

        async void GetParrilla(int Codigo)
        {
            List<ParrillaPromo> Promo = new List<ParrillaPromo>();
            try
            {
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(Cnt.LoginUrl);
                    // The path has the same shape as the history request but points at the
                    // promotion grid for this doctor code.
                    string endpoint = "/api/ParrillaPromo/"+Codigo.ToString();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var response = await client.GetAsync(String.Format(endpoint));
                    if (response.IsSuccessStatusCode)
                    {
                        var content = response.Content.ReadAsStringAsync();
                        Promo = JsonConvert.DeserializeObject<List<ParrillaPromo>>(content.Result);
                    }
                    else
                    {
                        await DisplayAlert("CARGA INVALIDA", "No es posible cargar la información de la planificación", "Aceptar");
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.ToString(), "Aceptar");
            }
            // This runs even after a failed request or an exception. In that case Promo is still
            // the empty list, so the label keeps its text and the grid is emptied.
            if (Promo.Count > 0)
            {
                // Only the first item's Especialidad is used, because the loop breaks after one
                // pass.
                foreach (var item in Promo)
                {
                    this.lblEspecialidad.Text = "Especialidad: " + item.Especialidad;
                    break;
                }
            }
            // Shows the highest Orden first; for example, Orden 1, 3, 2 display as 3, 2, 1.
            ParrillaList.ItemsSource = Promo.OrderByDescending(x => x.Orden).ToList();
        }

        async void BtnContinuar_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A null CodEntidad means no session of type "E" is open for this territory Id.
                Models.Sesiones XSesion = await mnt.GetSesiones(cterr.Id.ToString(), "E");
                if (XSesion.CodEntidad != null)
                {
                    // The stored code is compared as a string against the label text, which Init
                    // set from CodMedico.ToString().
                    if (XSesion.CodEntidad == LblCodigo.Text)
                    {
                        await Navigation.PushAsync(new MedicMnt(cterr, LblCodigo.Text, LblMedico.Text));
                    }
                    else
                    {
                        await DisplayAlert("Check IN", string.Format("{0}{1}{2}", @"Cuenta con una proceso de visita pendiente de finalizar. código médico (", XSesion.CodEntidad,") "), "OK");
                    }

                }
                else
                {
                    // Uses medium accuracy. A null result stops here, before any session is posted
                    // or any page is opened.
                    Location location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                    if (location == null)
                    {
                        await DisplayAlert("Geolocalización", "No es posible determinar su localización", "Aceptar");
                        return;
                    }
                    // Correlativo is sent as 0. The coordinates are turned into strings with the
                    // current culture's formatting.
                    Sesiones nSesion = new Sesiones()
                    {

                        Correlativo = 0,
                        Identificador = cterr.Id.ToString(),
                        CodEntidad = LblCodigo.Text,
                        Longitud = location.Longitude.ToString(),
                        Latitud = location.Latitude.ToString(),
                        Tipo = "E"
                    };
                    // The session is posted before navigating, so a later tap finds the open
                    // session and takes the matching-code branch.
                    await mnt.PostSesion(nSesion);
                    await Navigation.PushAsync(new MedicMnt(cterr, LblCodigo.Text, LblMedico.Text));
                }
            }
            catch (PermissionException)
            {
                // Geolocation throws PermissionException when location permission is not granted,
                // so this catch is separate from the general error handler.
                await DisplayAlert("Geolocalización", "Configure el GPS del disposivtivo", "Aceptar");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.ToString(), "Aceptar");
            }
        }

        async void BtnHist_Clicked(object sender, EventArgs e)
        {
            // Opens the purchase history for this doctor's code under the same territory.
            await Navigation.PushAsync(new HistCompras(cterr, iMedico.CodMedico));
        }

        async void BtnMod_Clicked(object sender, EventArgs e)
        {
            // Passes the full Medico object and the literal "Extraordinario" to the edit page.
            await Navigation.PushAsync(new MedicEdit(iMedico, cterr, "Extraordinario"));

        }
        
    }
}
