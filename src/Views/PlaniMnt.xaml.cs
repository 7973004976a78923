/*
 * Collects the closing details of one planned visit (observations, visit mode switches, an
 * optional photo and a list of follow-up tasks) and submits them. The constructor receives the
 * plan row and the signed-in user, and the handlers read both when they build records. The photo
 * handler stores the captured file path in sPath, and the add and tap handlers grow and shrink the
 * task collection bound to the list. The accept handler validates the input, reads GPS and
 * battery, and posts the visit as JSON. It then hands the photo and the tasks to Metodos before
 * returning to the root page.
 */
using Plugin.Media;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Text;
using ELROLIN.Data;
using ELROLIN.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

namespace ELROLIN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaniMnt : ContentPage
    {
        /// <summary>
        /// Path of the last photo taken. It stays empty until a capture succeeds, and the accept
        /// handler checks it against the user's camera flag.
        /// </summary>
        string sPath;
        /// <summary>
        /// Replaced by the constructor argument, so this default instance is only seen before
        /// construction finishes.
        /// </summary>
        VmDetPlan info = new VmDetPlan();
        Auth user = new Auth();
        /// <summary>
        /// Receives the text of the geolocation exceptions caught on accept; nothing on this page
        /// reads it back.
        /// </summary>
        string bolson;
        /// <summary>
        /// Backing collection for TrList; because it is observable, adds and removes appear in the
        /// list without rebinding.
        /// </summary>
        ObservableCollection<TareasVisita> TareasList;
        public PlaniMnt(VmDetPlan informacion, Auth auth)
        {
            InitializeComponent();
            // The labels are filled from the argument directly, so they do not depend on the field
            // assignment made a few lines below.
            Label0.Text = informacion.CodMedico.ToString();
            Label1.Text = informacion.Medico;
            Label2.Text = informacion.Direccion;
            Init();
            info = informacion;
            user = auth;
        }

        /// <summary>
        /// Touches named controls, so it must run after InitializeComponent has created them.
        /// </summary>
        private void Init()
        {
            sPath = string.Empty;
            BtnAceptar.BackgroundColor = Color.FromRgba(63, 127, 191, 255);
            BtnAceptar.TextColor = Color.White;
            TareasList = new ObservableCollection<TareasVisita>();
            TrList.ItemsSource = TareasList;
        }

        /// <summary>
        /// Checks run in a fixed order: observations, then a photo when user.camara is "S", then at
        /// least one visit mode. The first failure shows an alert and stops before any location or
        /// network call.
        /// </summary>
        private async void BtnAceptar_Clicked(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(TxtObs.Text))
            {
                await DisplayAlert("INCOMPLETO", "Ingrese sus observaciones.", "Aceptar");
            }
            else
            {
                if (user.camara == "S" && String.IsNullOrEmpty(sPath))
                {
                    await DisplayAlert("INCOMPLETO", "Debe incluir una fotografía para finalizar.", "Aceptar");
                }
                else
                {
                    if (!swVirtual.On && !SwPrecencial.On)
                    {
                        await DisplayAlert("INCOMPLETO", "Debe seleccionar una forma de visita", "Aceptar");
                    }
                    else
                    {
                        // The indicator and the disabled button block a second submission while
                        // the awaits run; both are restored after the try/catch whatever the
                        // outcome.
                        WaitIndicator.IsRunning = true;
                        BtnAceptar.IsEnabled = false;
                        try
                        {
                            var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                            double bateria = Battery.ChargeLevel;
                            // Each switch maps to "S" when on and "N" otherwise; for example, with
                            // only SwPrecencial on, cp is "S" while cv and cm stay "N".
                            string cp = "N";
                            string cv = "N";
                            string cm = "N";
                            if (swVirtual.On)
                            {
                                cv = "S";
                            }
                            if (SwPrecencial.On)
                            {
                                cp = "S";
                            }
                            if (SwMuestras.On)
                            {
                                cm = "S";
                            }

                            // When no location is returned, nothing is sent; the user sees an
                            // alert and the page still returns to the root.
                            if (location != null)
                            {
                                VmVisita visita = new VmVisita()
                                {
                                    CodPais = "1",
                                    CodEmp = "1",
                                    CodMedico = info.CodMedico,
                                    Latitud = location.Latitude,
                                    Longitud = location.Longitude,
                                    FechaVisita = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"),
                                    Estatus = "P",
                                    Transaccion = "TRANSACCION",
                                    Observaciones = TxtObs.Text,
                                    Correlativo = info.Correlativo,
                                    Bateria = bateria,
                                    CodVisitador = user.Id,
                                    ContPre = cp,
                                    ContVir = cv,
                                    ContMst = cm,
                                    ObsPersonal = TxtObsPersonales.Text,
                                };

                                using (var httpClient = new HttpClient())
                                {
                                    httpClient.BaseAddress = new Uri(Cnt.LoginUrl);
                                    var url = "api/VmVisita";
                                    // string.Format on a constant with no placeholders returns it
                                    // unchanged, and the relative path is resolved against
                                    // BaseAddress.
                                    var response = await httpClient.PostAsync(string.Format(url), new StringContent(JsonConvert.SerializeObject(visita), Encoding.UTF8, "application/json"));
                                    // A non-success status throws here. The general catch then
                                    // shows the exception text, the media and task posts below are
                                    // skipped, and the page stays open for another try.
                                    response.EnsureSuccessStatusCode();
                                }

                                var img = new Media();
                                img.CodPais = visita.CodPais;
                                img.CodEmp = visita.CodEmp;
                                img.CodCliente = visita.CodMedico;
                                img.Correlativo = visita.Correlativo;
                                img.Tbl = "ELROLIN";
                                img.TpMedia = "JPG";
                                img.CodMedia = 0;
                                // The name is the doctor code followed by four year digits and two
                                // digits each for month, day, hour and minute, then ".jpg"; each
                                // part reads the clock separately.
                                img.Nombre = visita.CodMedico + DateTime.Now.ToString("yyyy") + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd") + DateTime.Now.ToString("HH") + DateTime.Now.ToString("mm") + ".jpg";
                                img.Audt = "ELROLIN - " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                                var met = new Metodos();
                                await met.InsertMedia(img, sPath);

                                // Copies the bound collection into a plain list, which is the type
                                // PostTareasVisitas takes.
                                var tareas = new List<TareasVisita>(TareasList);
                                await met.PostTareasVisitas(tareas);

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
                            await DisplayAlert("Geolocalización", ex.ToString(), "Aceptar");
                        }
                        WaitIndicator.IsRunning = false;
                        BtnAceptar.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// The plugin must be initialized before its camera flags are queried. If the capture is
        /// cancelled, the method returns early and sPath keeps any earlier photo.
        /// </summary>
        private async void BtnFoto_Clicked(object sender, EventArgs e)
        {
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert("No Camera", ":( No camera avaialble.", "OK");
                return;
            }

            var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                PhotoSize = Plugin.Media.Abstractions.PhotoSize.Small,
                CompressionQuality = 20,
                SaveToAlbum = false
            });

            if (file == null)
                return;

            sPath = file.Path;

            // The factory opens the file stream and disposes the MediaFile handle before returning
            // that stream to the image.
            image.Source = ImageSource.FromStream(() =>
            {
                var stream = file.GetStream();
                file.Dispose();
                return stream;
            });
        }

        /// <summary>
        /// Each task copies the plan's Correlativo and CodMedico plus the user Id as a string, with
        /// state "P". The stack grows 40 units per row so its height tracks the number of tasks.
        /// </summary>
        private void BtnAgregar_Clicked(object sender, EventArgs e)
        {
            TareasList.Add(new TareasVisita
            {
                Correlaitvo = info.Correlativo,
                CodMedico = info.CodMedico,
                CodVisitador = user.Id.ToString(),
                Tarea = TxtTarea.Text,
                Fecha = "",
                Estado = "P",
            });

            StackTareas.HeightRequest = StackTareas.HeightRequest + 40;
            TxtTarea.Text = String.Empty;
        }

        /// <summary>
        /// Asks for confirmation first, and the height drops by the same 40 units the add handler
        /// used, keeping the stack in step with the list.
        /// </summary>
        private async void TrList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var respuesta = await DisplayAlert("REMOVER", "¿Desea remover la tarea seleccionada?", "Sí", "No");
            if (respuesta)
            {
                var row = (TareasVisita)e.Item;
                TareasList.Remove(row);
                StackTareas.HeightRequest = StackTareas.HeightRequest - 40;
            }
        }
    }
}
