/*
 * Shows a visit dashboard for one territory. The constructor starts loading the territory's
 * correlatives into the picker without waiting for it. Setting the picker to its first item raises
 * the selection handler, and each selection fetches that correlative's summary from the web API.
 * The summary fills the labels and a donut chart of pending against visited. A failed request or
 * an exception shows an alert, and the chart is then drawn with zero counts.
 */
using System;
using Microcharts;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http.Headers;
using System.Net.Http;
using Newtonsoft.Json;

namespace ELROLIN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dashboard : ContentPage
    {
        public Dashboard(int territorio)
        {
            InitializeComponent();
            // Not awaited, so the page appears before the picker is filled, and loading carries on
            // in the background.
            FillDataAsync(territorio);
        }

        private async void FillDataAsync(int identificador)
        {
            Data.Metodos Metodos = new Data.Metodos();

            var Correlativos = await Metodos.GetEncVal(identificador.ToString());
            foreach(var Corr in Correlativos)
            {
                CmbCorr.Items.Add(Corr.Correlativo);
            }
            // Selecting the first item raises CmbCorr_SelectedIndexChanged, which draws the first
            // chart.
            CmbCorr.SelectedIndex = 0;
        }

        private async void FillChart(string xCorr)
        {
            // These stay zero if the request fails or throws, so the chart below still renders
            // with empty counts.
            int intVis = 0, intPen = 0;
            double dVis = 0;
            try
            {
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(Data.Cnt.LoginUrl);

                    string sUrl = "/api/VmDashboard/" + xCorr;
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var response = await client.GetAsync(string.Format(sUrl));
                    if (response.IsSuccessStatusCode)
                    {
                        var resultado = JsonConvert.DeserializeObject<Models.VmDashboard>(response.Content.ReadAsStringAsync().Result);
                        Medicos.Text = resultado.TotalVisitas.ToString();
                        Visitados.Text = resultado.TotalVisitado.ToString();

                        // Visited as a percentage of the total, e.g. 30 of 40 gives 75, shown
                        // rounded with no decimals.
                        dVis = ((Convert.ToDouble(resultado.TotalVisitado) / Convert.ToDouble(resultado.TotalVisitas)) * 100);
                        Porcentaje.Text = dVis.ToString("###,###,##0");
                        Habiles.Text = resultado.DiasHabiles;
                        // Expects two integers separated by '/'; e.g. "5/20" gives iHabil 20 and
                        // iResidual 5, so the message below says 15 days.
                        string[] aHabiles = resultado.DiasHabiles.Split('/');
                        int iHabil = Convert.ToInt32(aHabiles[1]);
                        int iResidual = Convert.ToInt32(aHabiles[0]);

                        MedXDia.Text = "Para completar en un 100% el ciclo, se recomienda visitar en los próximos " + (iHabil-iResidual).ToString() + " día(s) " + DateTime.Now.DayOfWeek.ToString() + " hábiles, " + resultado.VisitasxDia.ToString() + " médicos por día.";
                        intPen = resultado.TotalVisitas - resultado.TotalVisitado;
                        intVis = resultado.TotalVisitado;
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

            // Built after the try block, so it runs on success, on failure and after an exception
            // alike.
            var entries = new[]
            {
                new Microcharts.Entry(intPen)
                {
                    Label = "Pendientes",
                    ValueLabel = intPen.ToString(),
                    Color = SKColor.Parse("#F4A93F")
                },
                new Microcharts.Entry(intVis)
                {
                    Label = "Visitados",
                    ValueLabel = intVis.ToString(),
                    Color = SKColor.Parse("#3F8EEC")
                }
            };

            var chart = new DonutChart()
            {
                Entries = entries,
                LabelTextSize = 20,
                BackgroundColor = SKColors.Transparent
            };

            // Replaces whatever chart the previous selection drew.
            ChartPlani.Chart = chart;
        }

        private void CmbCorr_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;

            int selectedIndex = picker.SelectedIndex;
            // An index of -1 means nothing is selected, so no chart is loaded.
            if (selectedIndex != -1)//ya hay un registro seleccionado
            {
                FillChart(CmbCorr.Items[selectedIndex]);
            }
        }
    }
}
