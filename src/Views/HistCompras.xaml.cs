/*
 * Loads and shows the purchase history for one visitor id and one medico number. The constructor
 * stores both values and starts an unawaited load. The load fetches a JSON list from the service
 * at Cnt.LoginUrl, binds up to 25 entries to ComprasList, and counts every entry into month-age
 * buckets for the summary labels. Failures end in alerts, not thrown exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using ELROLIN.Data;
using ELROLIN.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELROLIN.Views
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistCompras : ContentPage
    {
        readonly Auth Visx = new Auth();
        int Medx;

        public HistCompras(Auth visitador, int medico)
        {
            InitializeComponent();

            Visx = visitador;
            Medx = medico;
            Init();
        }        
       
        void Init()
        {
            // The task is discarded, so the constructor returns before any data arrives;
            // exceptions are caught inside CargarDatos.
            _ = CargarDatos();
        }

        private async System.Threading.Tasks.Task CargarDatos()
        {
            var Hist = new List<VmHistCompras>();

            try
            {
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(Cnt.LoginUrl);

                    // For example, Id 7 and medico 12 give "/api/VmHistCompras/7/12".
                    string URL = "/api/VmHistCompras/" + Visx.Id.ToString() + "/" + Medx.ToString();

                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var response = await client.GetAsync(string.Format(URL));
                    if (response.IsSuccessStatusCode)
                    {
                        var content = response.Content.ReadAsStringAsync();
                        // On a failed status Hist stays an empty list, so all four labels show
                        // "0"; a JSON "null" body makes Hist null and skips the summary.
                        Hist = JsonConvert.DeserializeObject<List<VmHistCompras>>(content.Result);
                    }
                    else
                    {
                        await DisplayAlert("CARGA INVALIDA", "No es posible cargar la información de la planificación", "Aceptar");
                    }
                }

                //Datos del resumen
                int vigente = 0;
                int trimestre = 0;
                int semestre = 0;

                if (Hist != null)
                {
                    // Only the first 25 entries, in service order, are shown, while the counts
                    // below cover the whole list.
                    ComprasList.ItemsSource = Hist.Take(25);

                    foreach (var item in Hist)
                    {
                        // A Fecha not in dd/MM/yyyy form throws here, which is caught below and
                        // leaves the labels unchanged.
                        var fecha = DateTime.ParseExact(item.Fecha, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        // Counts calendar months and ignores the day, so 31/03 seen on 01/04 gives
                        // 1. Future dates give negative values, which fall in no bucket.
                        int meses = (DateTime.Now.Year - fecha.Year) * 12 + DateTime.Now.Month - fecha.Month;
                        if (meses == 0)
                        {
                            vigente += 1;
                        }
                        else if (meses >= 1 && meses <= 3)
                        {
                            trimestre += 1;
                        }
                        else if (meses > 3)
                        {
                            // This bucket takes every entry older than three months, with no upper
                            // limit.
                            semestre += 1;
                        }
                    }

                    LblVigente.Text = vigente.ToString("###,###,##0");
                    LblTres.Text = trimestre.ToString("###,###,##0");
                    LblSeis.Text = semestre.ToString("###,###,##0");
                    LblTotal.Text = Hist.Count.ToString("###,###,##0");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.ToString(), "Aceptar");
            }
        }
    }
}
