/*
 * Shows a territory's daily plan for a chosen date. The page fetches a JSON list of Diario entries
 * from a web API, fills three labels with counts by type, and binds the list, optionally filtered
 * by the client type picked in CmbTipo. Loading runs once from the constructor and again on each
 * button press. Tapping an entry opens a map page for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using ELROLIN.Data;
using ELROLIN.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELROLIN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlVisitas : ContentPage
    {
        /// <summary>
        /// Territory code fixed at construction; it is the first path segment of every request.
        /// </summary>
        string Terr;
        public ControlVisitas(string territorio)
        {
            InitializeComponent ();
            Terr = territorio;
            // Called without awaiting, so the constructor returns before the data arrives and the
            // labels and list fill in later.
            Init();
        }

        public async void Init()
        {
            try
            {
                List<Models.Diario> plan;
                // Day, month and four-digit year separated by a literal x, since x is not a .NET
                // date format specifier; this becomes the second path segment.
                string fecha = DTVisita.Date.ToString("ddxMMxyyyy");
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(Cnt.LoginUrl);
                    string endpoint = "/api/Diario/" + Terr + "/" + fecha;
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage response = await client.GetAsync(string.Format(endpoint));
                    if (response.IsSuccessStatusCode)
                    {
                        var content = response.Content.ReadAsStringAsync().Result;
                        plan = JsonConvert.DeserializeObject<List<Models.Diario>>(content);

                        // Counts match by substring, so an entry whose Tipo contains more than one
                        // of these words is counted under each.
                        LblVisita.Text = "VISITAS: " + plan.Count(p => p.Tipo.Contains("VISITA")).ToString();
                        LblProspectos.Text = "PROSPECTOS: " + plan.Count(p => p.Tipo.Contains("PROSPECTO")).ToString();
                        LblExtra.Text = "EXTRAORDINARIOS: " + plan.Count(p => p.Tipo.Contains("EXTRAORDINARIO")).ToString();

                        // Only the list is filtered, so the three counts above always cover the
                        // whole plan; index 0 or no selection shows every entry.
                        if (CmbTipo.SelectedIndex == 1)
                        {
                            DiarioList.ItemsSource = plan.Where(x => x.TipoCliente.Contains("M"));
                        }
                        else if (CmbTipo.SelectedIndex == 2)
                        {
                            DiarioList.ItemsSource = plan.Where(x => x.TipoCliente.Contains("F"));
                        }
                        else if (CmbTipo.SelectedIndex == 3)
                        {
                            DiarioList.ItemsSource = plan.Where(x => x.TipoCliente.Contains("C"));
                        }
                        else
                        {
                            DiarioList.ItemsSource = plan;
                        }
                    }
                    else
                    {
                        await DisplayAlert("CARGA INVALIDA", "No es posible cargar la información de la planificación", "Aceptar");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including network and JSON errors, is shown as an alert with the
                // full exception text.
                await DisplayAlert("Error", ex.ToString(), "Aceptar");
            }
        }

        private void BtnCargar_Clicked(object sender, EventArgs e)
        {
            // Reads the picked date and filter again and fetches anew; each call creates its own
            // HttpClient.
            Init();
        }

        private async void DiarioList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Models.Diario item = (Diario)e.Item;
            await Navigation.PushAsync(new ControlMapa(item));
        }
    }
}
