/*
 * Shows one territory's individual sales against its individual quota for a chosen year and month,
 * as three labels and a radial gauge. The constructor sets the year box and month picker to
 * today's date, stores the territory number and the Auth object, and then calls Init. Init reads
 * the month picker and the year text, awaits the quota lookup, works out the percentage, picks a
 * colour band and replaces the chart. The accept button calls Init again, so the page reloads for
 * whatever year and month the user has set.
 */
using System;
using SkiaSharp;
using Microcharts;
using ELROLIN.Data;
using ELROLIN.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELROLIN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Cuota : ContentPage
    {
        int vTerritorio;
        Auth xauth = new Auth();
        public Cuota(int trr, Auth auth)
        {
            InitializeComponent();

            TxtAnio.Text = DateTime.Now.Year.ToString();
            // SelectedIndex is zero-based, so a current month of 3 selects index 2.
            CmbMes.SelectedIndex = DateTime.Now.Month - 1;

            vTerritorio = trr;
            xauth = auth;

            Init();
        }

        private async void Init()
        {
            try
            {
                string vColor;
                // Stays 0 when the quota is 0, so a zero quota shows 0% in the red band.
                double yCuota = 0;

                var vMes = CmbMes.Items[CmbMes.SelectedIndex];
                var vMesNum = Cnt.NumberOfMonth(vMes);

                var metodos = new Metodos();

                var cuotas = await metodos.GetCuotas(vTerritorio.ToString(), TxtAnio.Text, vMesNum.ToString());

                // Grey is only seen when no data comes back, as the colour of the empty gauge.
                vColor = "#D2D2D2";
                if (cuotas != null)
                {
                    if (cuotas.CuotaIndividual != 0)
                    {
                        // For example, sales of 4500 against a quota of 6000 give 75, which falls
                        // in the orange band.
                        yCuota = (cuotas.VentaIndividual * 100) / cuotas.CuotaIndividual;
                    }

                    LblCUOTA.Text = cuotas.CuotaIndividual.ToString("###,###,##0.#0#");
                    LblVENTA.Text = cuotas.VentaIndividual.ToString("###,###,##0.#0#");

                    // The "###0" format shows no decimals, so 74.6 is displayed as 75%.
                    LblPORCENTAJE.Text = yCuota.ToString("###0") + "%";

                    if (yCuota < 40)
                    {
                        vColor = "#FF0000"; //red
                    }
                    else if(yCuota >= 40 && yCuota < 70)
                    {
                        vColor = "#fff000"; //yellow
                    }
                    else if(yCuota >= 70 && yCuota < 100)
                    {
                        vColor = "#ff9224"; //orange
                    }
                    else if (yCuota >= 100)
                    {
                        vColor = "#00b700"; // green
                    }

                    // The clamp runs after the colour is chosen, so results over 100 stay green
                    // while the arc stops at the full ring.
                    if (yCuota > 100)
                    {
                        yCuota = 100;
                    }

                    // The transparent entry fixed at 100 sets the full scale, and the coloured
                    // entry draws the filled arc.
                    var entries = new[]
                    {
                        new Microcharts.Entry(100) { Label = "CUOTA", ValueLabel = "", Color = SKColors.Transparent, TextColor = SKColors.Transparent },
                        new Microcharts.Entry(Convert.ToInt32(yCuota)) { Label = "VENTAS", ValueLabel = "", Color = SKColor.Parse(vColor), TextColor = SKColors.Transparent }
                    };

                    var chart = new RadialGaugeChart() { Entries = entries, LabelTextSize = 20, BackgroundColor = SkiaSharp.SKColors.Transparent };
                    ChartCuota.Chart = chart;
                }
                else //aqui limpiar el Chart
                {
                    LblCUOTA.Text = "0";
                    LblVENTA.Text = "0";
                    LblPORCENTAJE.Text = "0";

                    // Both entries are zero, so the gauge is drawn empty.
                    var entries = new[]
                    {
                        new Microcharts.Entry(0) { Label = "CUOTA", ValueLabel = "", Color = SKColors.Transparent, TextColor = SKColors.Transparent },
                        new Microcharts.Entry(0) { Label = "VENTAS", ValueLabel = "", Color = SKColor.Parse(vColor), TextColor = SKColors.Transparent }
                    };

                    var chart = new RadialGaugeChart() { Entries = entries, LabelTextSize = 20, BackgroundColor = SkiaSharp.SKColors.Transparent };
                    ChartCuota.Chart = chart;
                }

            }
            catch
            {
                throw;
            }
        }

        private void BtnAceptar_Clicked(object sender, EventArgs e)
        {
            Init();
        }
    }
}
