/*
 * Records an extraordinary visit to one medic. The accept handler checks the observation text and
 * visit-mode switches, reads the device location and battery level, posts the visit as JSON to
 * api/Extraordinarios, then registers a photo record through Metodos.InsertMedia and returns to
 * the root page. The photo path comes from BtnFoto_Clicked, which stores it in the sPath field, so
 * a photo must be taken first for InsertMedia to get a path; otherwise sPath is still null. The
 * Auth object passed in supplies the territory id used in both records.
 */
using System;
using System.Text;
using Xamarin.Forms;
using Plugin.Calendars;
using ELROLIN.Models;
using ELROLIN.Data;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Net.Http;
using Newtonsoft.Json;

namespace ELROLIN.Views
{
    public partial class MedicMnt : ContentPage
    {

        /// <summary>
        /// Replaced by the constructor argument; its Id becomes CodTerritorio in the posted visit
        /// and Correlativo in the media record.
        /// </summary>
        Auth Vterr = new Auth();

        public MedicMnt(Auth terr, string codmed, string medico)
        {
            InitializeComponent();

            this.Vterr = terr;

            // Label0 holds the medic code, later parsed with Convert.ToInt32, so a non-numeric
            // value ends in the general catch of the accept handler.
            Label0.Text = codmed;
            Label1.Text = medico;
        }

        private async void BtnAceptar_Clicked(object sender, EventArgs e)
        {

            // Observations are checked first, then at least one of the virtual or in-person
            // switches must be on; the samples switch is optional.
            if (string.IsNullOrEmpty(TxtObs.Text))
            {
                await DisplayAlert("INCOMPLETO", "Ingrese sus observaciones.", "Aceptar");
            }
            else if (swVirtual.On == false && SwPrecencial.On==false)
            {
                await DisplayAlert("INCOMPLETO", "Seleccione una forma de visita", "Aceptar");
            }
            else
            {
                // The spinner and disabled button stop a second submit while the request runs;
                // they are restored after the try block on every path, including caught errors.
                WaitIndicator.IsRunning = true;
                BtnAceptar.IsEnabled = false;

                try
                {


                    // Each switch maps to "S" when on and "N" otherwise, e.g. virtual on and
                    // samples off give ContVir "S" and ContMst "N".
                    string vir = "N";
                    string pre = "N";
                    string mst = "N";

                    if (swVirtual.On == true)
                    {
                        vir = "S";
                    }

                    if (SwPrecencial.On == true)
                    {
                        pre = "S";
                    }

                    if (SwMuestras.On == true)
                    {
                        mst = "S";
                    }

                    Extraordinarios fields;

                    // This call can throw the Essentials exceptions handled below; a null result
                    // takes the else branch, which alerts and leaves the page without posting
                    // anything.
                    var loc = await Xamarin.Essentials.Geolocation.GetLocationAsync(new Xamarin.Essentials.GeolocationRequest(Xamarin.Essentials.GeolocationAccuracy.Medium));

                    double nivelBat = Xamarin.Essentials.Battery.ChargeLevel;

                    if (loc != null)
                    {


                        fields = new Extraordinarios()
                        {
                            CodPais = "1",
                            CodEmp = "1",
                            CodMedico = Convert.ToInt32(Label0.Text),
                            Latitud = loc.Latitude.ToString(),
                            Longitud = loc.Longitude.ToString(),
                            Observaciones = TxtObs.Text,
                            Bateria = nivelBat,
                            CodTerritorio = Vterr.Id,
                            ContPre = pre,
                            ContMst = mst,
                            ContVir = vir,
                        };

                        

                        using (var client = new HttpClient())
                        {
                            client.BaseAddress = new Uri(Cnt.LoginUrl); //url api trabajo

                            var sData = Newtonsoft.Json.JsonConvert.SerializeObject(fields);
                            var url = string.Format("api/Extraordinarios");
                            var response = await client.PostAsync(url, new StringContent(sData, Encoding.UTF8, "application/json"));
                            // A non-success status throws here, skipping the media insert and
                            // navigation and showing the exception text through the general catch.
                            response.EnsureSuccessStatusCode();
                        }

                        // Nombre is the medic code followed by the current year, month, day, hour
                        // and minute and ".jpg", e.g. medic 57 gives "57" plus twelve digits plus
                        // ".jpg"; DateTime.Now is read separately for each part.
                        Media oMedia = new Media
                        {
                            CodPais = fields.CodPais,
                            CodEmp = fields.CodEmp,
                            CodCliente = fields.CodMedico,
                            Correlativo = fields.CodTerritorio,
                            Tbl = "ELROLIN_EXTRAORDINARIOS",
                            TpMedia = "JPG",
                            CodMedia = 0,
                            Nombre = fields.CodMedico + DateTime.Now.ToString("yyyy") + DateTime.Now.ToString("MM") +
                                 DateTime.Now.ToString("dd") + DateTime.Now.ToString("HH") + DateTime.Now.ToString("mm") + ".jpg",
                            Audt = "ELROLIN - " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss")
                        };


                        // sPath holds the last photo taken on this page, or null if none was
                        // taken.
                        Metodos mWeb = new Metodos();
                        await mWeb.InsertMedia(oMedia, sPath);

                        await Navigation.PopToRootAsync();



                    }
                    else
                    {
                        await DisplayAlert("Geolocalización", "No es posible determinar su localización", "Aceptar");
                        await Navigation.PopToRootAsync();

                    }
                }
                catch (Xamarin.Essentials.FeatureNotSupportedException fnsEx)
                {
                    await DisplayAlert("Geolocalización", "Valide que el GPS del dispositivo este activo", "Aceptar");
                    // The exception text is kept in bolson while the user sees a fixed message.
                    bolson = fnsEx.ToString();
                }
                catch (Xamarin.Essentials.FeatureNotEnabledException fneEx)
                {
                    await DisplayAlert("Geolocalización", "Valide que el GPS del dispositivo este activo", "Aceptar");
                    bolson = fneEx.ToString();
                }
                catch (Xamarin.Essentials.PermissionException pEx)
                {
                    await DisplayAlert("Geolocalización", "Configure el GPS del disposivtivo", "Aceptar");
                    bolson = pEx.ToString();
                }
                catch (Exception ex)
                {
                    // Any other failure, including HTTP errors and a non-numeric medic code, shows
                    // the full exception text.
                    await DisplayAlert("Geolocalización", ex.ToString(), "Aceptar");

                }
                WaitIndicator.IsRunning = false;
                BtnAceptar.IsEnabled = true;


            }
        }

        private string bolson;
        private string sPath;

        private async void BtnFoto_Clicked(object sender, EventArgs e)
        {

            // Initialize must finish before the camera availability flags are read.
            await Plugin.Media.CrossMedia.Current.Initialize();

            if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert("No Camera", ":( No camera avaialble.", "OK");
                return;
            }

            // Small size and quality 20 keep the file small; SaveToAlbum false keeps it out of the
            // device gallery.
            MediaFile file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                PhotoSize = PhotoSize.Small,
                CompressionQuality = 20,
                SaveToAlbum = false,

            });

            // A null file means the capture was cancelled; sPath keeps any earlier value.
            if (file == null)
            {
                return;
            }
            else
            {
                sPath = file.Path;
                // The stream factory disposes the MediaFile after opening its stream, so the
                // preview is loaded from that stream while the file path stays recorded in sPath.
                image.Source = ImageSource.FromStream(() => { var stream = file.GetStream(); file.Dispose(); return stream; });
            }

        }
    }
}
