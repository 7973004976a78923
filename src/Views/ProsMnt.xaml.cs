/*
 * Backs a page that records a new sales prospect together with a photo whose file path is given to
 * the constructor. When the accept button is clicked, the handler checks the required fields,
 * reads the device location and battery level, and posts a prospect record as JSON to the API. It
 * then stores the photo as a media record tied to the visitor and returns to the root page. The
 * visitor and the photo path are kept in fields by the constructor for the click handler to use.
 */
namespace ELROLIN.Views
{
    using Plugin.Fingerprint;
    using System;
    using System.Net.Http;
    using System.Text;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using ELROLIN.Data;
    using ELROLIN.Models;
    using Plugin.Calendars;
    using Plugin.Calendars.Abstractions;
    using Newtonsoft.Json;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProsMnt : ContentPage
    {
        private string bolson;
        string sPath;
        public ProsMnt(Auth Visitador, string xPath)
        {
            InitializeComponent();
            iVisitador = Visitador;
            image.Source = xPath;
            sPath = xPath;
            
        }
        /// <summary>
        /// This initializer runs before the constructor body, so the Auth passed to the constructor
        /// replaces this default instance.
        /// </summary>
        Auth iVisitador = new Auth();

        private async void BtnAceptar_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtProspecto.Text))
            {
                await DisplayAlert("INCOMPLETO!", "Debe ingresar un nombre/identificador al nuevo prospecto", "Aceptar");
                return;
            }
            // A SelectedIndex of -1 means no prospect type has been chosen yet.
            if(CmbTipo.SelectedIndex == -1)
            {
                await DisplayAlert("INCOMPLETO!", "Debe seleccionar un tipo de prospecto", "Aceptar");
                return;
            }
            if(string.IsNullOrEmpty(TxtObs.Text))
            {
                await DisplayAlert("INCOMPLETO!", "El prospecto debe contar con observaciones.", "Aceptar");
                return;
            }

            try
            {
                // The button stays disabled while the location lookup and uploads run, so the same
                // prospect cannot be sent twice.
                WaitIndicator.IsRunning = true;
                BtnAceptar.IsEnabled = false;
                var request = new GeolocationRequest(GeolocationAccuracy.Medium);
                // This can return null instead of throwing; the else branch handles that case.
                var location = await Geolocation.GetLocationAsync(request);
                var dLevel = Battery.ChargeLevel;

                if (location != null)
                {
                    string tipo = "M";
                    // Only index 1 maps to "F"; index 0 and any other selection keep "M".
                    if (CmbTipo.SelectedIndex == 1) { tipo = "F"; }
                    var iPro = new VmProspecto
                    {
                        CodPais = "1",
                        CodEmp = "1",
                        CodProspecto = 0,
                        CodVisitador = iVisitador.Id,
                        Prospecto = txtProspecto.Text,
                        Direccion = TxtDir.Text,
                        Telefonos = TxtTel.Text,
                        Tipo = tipo,
                        Transaccion = "ELROLIN",
                        Observaciones = TxtObs.Text,
                        Latitud = location.Latitude.ToString(),
                        Longitud = location.Longitude.ToString(),
                        Bateria = dLevel
                    };

                    using (var client = new HttpClient())
                    {
                        client.BaseAddress = new Uri(Cnt.LoginUrl);
                        // EnsureSuccessStatusCode throws on a non-success status. The general
                        // catch then shows the error, the media insert is skipped and the page
                        // stays open.
                        var url = "api/VmProspecto";
                        (await client.PostAsync(string.Format(url), new StringContent(JsonConvert.SerializeObject(iPro), Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
                    }

                    var iMedia = new Media();
                    iMedia.CodPais = iPro.CodPais;
                    iMedia.CodEmp = iPro.CodEmp;
                    // The visitor Id is used both as the client code and as the correlative of the
                    // media record.
                    iMedia.CodCliente = iVisitador.Id;
                    iMedia.Correlativo = iVisitador.Id;
                    iMedia.Tbl = "ELROLIN_PROSPECTOS";
                    iMedia.TpMedia = "JPG";
                    iMedia.CodMedia = 0;
                    // The name is the visitor Id followed by yyyyMMddHHmm and ".jpg". Two photos
                    // from the same visitor in the same minute therefore get the same name.
                    iMedia.Nombre = iVisitador.Id + DateTime.Now.ToString("yyyy") + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd") + DateTime.Now.ToString("HH") + DateTime.Now.ToString("mm") + ".jpg";
                    iMedia.Audt = "ELROLIN - " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

                    var metodos = new Metodos();
                    await metodos.InsertMedia(iMedia, sPath);

                    await Navigation.PopToRootAsync();
                }
                else
                {
                    // If no location is found, nothing is posted and the page still returns to the
                    // root.
                    BtnAceptar.IsEnabled = true;
                    await DisplayAlert("Geolocalización", "No es posible determinar su localización", "Aceptar");
                    await Navigation.PopToRootAsync();

                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // FeatureNotSupportedException and FeatureNotEnabledException both show the same
                // GPS message.
                await DisplayAlert("Geolocalización", "Valide que el GPS del dispositivo este activo", "Aceptar");
                bolson = fnsEx.ToString();
            }
            catch (FeatureNotEnabledException fneEx)
            {
                // Handle not enabled on device exception
                await DisplayAlert("Geolocalización", "Valide que el GPS del dispositivo este activo", "Aceptar");
                bolson = fneEx.ToString();
            }
            catch (PermissionException pEx)
            {
                // Handle permission exception
                await DisplayAlert("Geolocalización", "Configure el GPS del disposivtivo", "Aceptar");
                bolson = pEx.ToString();
            }
            catch (Exception ex)
            {
                // Network and HTTP failures end up here, and the full exception text is shown.
                await DisplayAlert("Error", ex.ToString(), "Aceptar");
            }
            finally
            {
                // This also runs after a successful PopToRootAsync. Returns from the validation
                // checks happen before the try block, so they skip it.
                BtnAceptar.IsEnabled = true;
                WaitIndicator.IsRunning = false;
            }
        }

    }
}
