/*
 * Shows one doctor's details on a planning page, fills its lists from the web service and the
 * Metodos helper, and opens the pages that act on that doctor. The constructor stores the doctor,
 * the territory auth and the planning correlative, then calls Init, which fills the labels, starts
 * GetHistorico and GetParrilla without awaiting them, and awaits three helper lists. The button
 * handlers build a VmDetPlan from the same doctor and correlative before they navigate. The
 * continue button first looks up an open "C" session for this identifier and only creates one,
 * with the device location, when none exists.
 */
using System;
using System.Collections.Generic;
using ELROLIN.Data;
using ELROLIN.Models;
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Essentials;
using System.Linq;

namespace ELROLIN.Views
{
    public partial class PlaniCam : Xamarin.Forms.ContentPage
    {
        string variable;
        /// <summary>
        /// Holds the planning correlative as text. It must be numeric, because the handlers turn it
        /// into an int with Convert.ToInt32.
        /// </summary>
        string plani;
        Medico iMedico = new Models.Medico();
        Auth cterr = new Models.Auth();
        Metodos mnt = new Metodos();
        /// <summary>
        /// Init is async void and is called without await, so the page can appear before its lists
        /// have loaded.
        /// </summary>
        public PlaniCam(Medico cMedico, Auth territory, string correl)
        {
            InitializeComponent();
            plani = correl;
            cterr = territory;
            iMedico = cMedico;
            Init();
        }
        async void Init()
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
            // Only the Monday to Saturday flags are read, and only the value "S" counts. A hyphen
            // is added only once the string already holds a day, so Martes and Jueves set to "S"
            // give "Ma-Ju".
            string Diasrecibe = String.Empty;
            if (iMedico.Lunes == "S")
            { Diasrecibe = "Lu"; }
            if (iMedico.Martes == "S" && String.IsNullOrEmpty(Diasrecibe))
            { Diasrecibe = Diasrecibe + "Ma"; }
            else if (iMedico.Martes == "S" && !String.IsNullOrEmpty(Diasrecibe))
            { Diasrecibe = Diasrecibe + "-Ma"; }
            if (iMedico.Miercoles == "S" && String.IsNullOrEmpty(Diasrecibe))
            { Diasrecibe = Diasrecibe + "Mi"; }
            else if (iMedico.Miercoles == "S" && !String.IsNullOrEmpty(Diasrecibe))
            { Diasrecibe = Diasrecibe + "-Mi"; }
            if (iMedico.Jueves == "S" && String.IsNullOrEmpty(Diasrecibe))
            { Diasrecibe = Diasrecibe + "Ju"; }
            else if (iMedico.Jueves == "S" && !String.IsNullOrEmpty(Diasrecibe))
            { Diasrecibe = Diasrecibe + "-Ju"; }
            if (iMedico.Viernes == "S" && String.IsNullOrEmpty(Diasrecibe))
            { Diasrecibe = Diasrecibe + "Vi"; }
            else if (iMedico.Viernes == "S" && !String.IsNullOrEmpty(Diasrecibe))
            { Diasrecibe = Diasrecibe + "-Vi"; }
            if (iMedico.Sabado == "S" && String.IsNullOrEmpty(Diasrecibe))
            { Diasrecibe = Diasrecibe + "Sa"; }
            else if (iMedico.Sabado == "S" && !String.IsNullOrEmpty(Diasrecibe))
            { Diasrecibe = Diasrecibe + "-Sa"; }
            LblRecibe.Text = Diasrecibe;
            // Both calls are async void and run alongside the awaits below. Their failures are
            // shown as alerts inside each method and never reach this try block.
            GetHistorico(iMedico.NombreMedico, iMedico.CodMedico);
            GetParrilla(iMedico.CodMedico);
            try
            {
                // The three loads run one after another. If one throws, the lists after it stay
                // unset and a single alert shows the exception text.
                PersonalList.ItemsSource = await mnt.GetComPersonal(iMedico.CodMedico.ToString(), "O");
                SolList.ItemsSource = await mnt.GetSolicitudes(cterr.Id.ToString(), plani, iMedico.CodMedico.ToString());
                TareasList.ItemsSource = await mnt.GetTareasVisita(cterr.Id.ToString(), iMedico.CodMedico.ToString());
            }
            catch (Exception ex)
            { await DisplayAlert("Error", ex.ToString(), "Aceptar"); }
        }

        async void GetHistorico(string Medico, int Codigo)
        {
            List<VmHistorico> LstHistorico = new List<VmHistorico>();
            try
            {
                using (var client = new HttpClient())
                {
                    // A new client is made and disposed on each call. A doctor code of 1234 gives
                    // the path "/api/VmHistorico/1234" under Cnt.LoginUrl.
                    client.BaseAddress = new Uri(Cnt.LoginUrl);
                    string controller = "/api/VmHistorico/" + Codigo.ToString();
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage response = await client.GetAsync(string.Format(controller));
                    // On a non-success status the grid is left unchanged and only a generic alert
                    // is shown.
                    if (response.IsSuccessStatusCode)
                    {
                        // The read task is not awaited. Reading .Result on the next line blocks
                        // until the body is in.
                        var content = response.Content.ReadAsStringAsync();
                        LstHistorico = JsonConvert.DeserializeObject<List<VmHistorico>>(content.Result);
                        HistoricoList.ItemsSource = LstHistorico;
                    }
                    else
                    { await DisplayAlert("CARGA INVALIDA", "No es posible cargar la información de la planificación", "Aceptar"); }
                }
            }
            catch (Exception ex)
            { await DisplayAlert("Error", ex.ToString(), "Aceptar"); }
        }

        /// <summary>
        /// Fetches the promotion grid for the doctor's code. It fills the specialty label and the
        /// grid list after the try block, so the grid is still assigned when the request fails.
        /// </summary>
        async void GetParrilla(int Codigo)
        {
            List<ParrillaPromo> Promo = new List<ParrillaPromo>();
            try
            {
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(Cnt.LoginUrl);
                    string controller = "/api/ParrillaPromo/" + Codigo.ToString();
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage response = await client.GetAsync(string.Format(controller));
                    if (response.IsSuccessStatusCode)
                    {
                        var content = response.Content.ReadAsStringAsync();
                        Promo = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ParrillaPromo>>(content.Result);
                    }
                    else
                    { await DisplayAlert("CARGA INVALIDA", "No es posible cargar la información de la planificación", "Aceptar"); }
                }
            }
            catch (Exception ex)
            { await DisplayAlert("Error", ex.ToString(), "Aceptar"); }
            // Only the first element sets the label, because the loop breaks after one pass. With
            // no rows the label keeps its previous text.
            if (Promo.Count > 0)
            {
                foreach (var x in Promo)
                {
                    lblEspecialidad.Text = "Especialidad: " + x.Especialidad;
                    break;
                }
            }
            // Rows are sorted so the highest Orden comes first, so Orden values 3, 1, 2 are shown
            // as 3, 2, 1. After a failed request this assigns an empty list.
            ParrillaList.ItemsSource = Promo.OrderByDescending(x => x.Orden).ToList();
        }

        async void BtnContinuar_Clicked(object sender, System.EventArgs e)
        {
            // The same fields are copied here and in BtnRepro_Clicked. Dia comes from CodDia, not
            // from the receiving days shown on the page.
            VmDetPlan info = new VmDetPlan
            {
                CodMedico = iMedico.CodMedico,
                Correlativo = Convert.ToInt32(plani),
                Dia = iMedico.CodDia.ToString(),
                Direccion = iMedico.Direccion,
                Medico = iMedico.NombreMedico,
                Telefono = iMedico.TelefonoMedico,
                TelSecretaria = iMedico.TelefonoSecretaria,
            };
            try
            {
                // The result splits three ways. A session for this doctor resumes straight into
                // PlaniMnt. A session for another doctor only shows its code and does not
                // navigate. No session at all starts a new one below.
                Sesiones sesion = await mnt.GetSesiones(cterr.Id.ToString(), "C");
                if (sesion.CodEntidad != null)
                {
                    if (sesion.CodEntidad == info.CodMedico.ToString())
                    { await Navigation.PushAsync(new PlaniMnt(info, cterr)); }
                    else
                    { await DisplayAlert("Check IN", "Cuenta con una proceso de visita pendiente de finalizar. código médico (" + sesion.CodEntidad + ") ", "OK"); }
                }
                else
                {
                    // Medium accuracy is requested. A denied permission is caught below as
                    // PermissionException with the GPS message, and a null result stops here
                    // without creating a session.
                    Location loc = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                    if (loc == null)
                    { await DisplayAlert("Geolocalización", "No es posible determinar su localización", "Aceptar"); return; }
                    // Tipo "C" matches the lookup above, so the next tap finds this session and
                    // resumes it. The coordinates are stored as strings formatted with the current
                    // culture.
                    Sesiones nSesion = new Sesiones
                    {
                        Correlativo = Convert.ToInt32(plani),
                        Identificador = cterr.Id.ToString(),
                        CodEntidad = info.CodMedico.ToString(),
                        Longitud = loc.Longitude.ToString(),
                        Latitud = loc.Latitude.ToString(),
                        Tipo = "C"
                    };
                    // The post is awaited before navigating, so the maintenance page opens only
                    // once the session is saved. If the post throws, the page does not open and
                    // the error is shown as an alert.
                    await mnt.PostSesion(nSesion);
                    await Navigation.PushAsync(new PlaniMnt(info, cterr));
                }
            }
            catch (PermissionException)
            { await DisplayAlert("Geolocalización", "Configure el GPS del disposivtivo", "Aceptar"); }
            catch (Exception ex)
            { await DisplayAlert("Error", ex.ToString(), "Aceptar"); }
        }

        async void BtnHist_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new HistCompras(cterr, iMedico.CodMedico));
        }

        async void BtnMod_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new MedicEdit(iMedico, cterr, "Planificacion"));
        }

        private async void BtnRepro_Clicked(object sender, EventArgs e)
        {
            VmDetPlan info = new VmDetPlan
            {
                CodMedico = iMedico.CodMedico,
                Correlativo = Convert.ToInt32(plani),
                Dia = iMedico.CodDia.ToString(),
                Direccion = iMedico.Direccion,
                Medico = iMedico.NombreMedico,
                Telefono = iMedico.TelefonoMedico,
                TelSecretaria = iMedico.TelefonoSecretaria,
            };
            // Opens rescheduling with the same visit data, without the session check or the
            // location step.
            await Navigation.PushAsync(new ReprogramarVisita(info, cterr));
        }
    }
}
