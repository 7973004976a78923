/*
 * Page that fetches the signed-in user's transfer records for a chosen date range from a web API,
 * shows them in a list and sums their amounts and client changes. The load button handler builds
 * the request path from the user id and both picker dates, reads the JSON array, binds it, then
 * computes the totals in one pass. An empty array, an unsuccessful status and any exception each
 * produce an alert instead.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using ELROLIN.Data;
using ELROLIN.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELROLIN.Views
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferenciasDet : ContentPage
    {
        readonly Auth bauth = new Auth();
        /// <summary>
        /// The passed-in Auth replaces the default instance from the field initializer, which a
        /// readonly field allows inside the constructor.
        /// </summary>
        public TransferenciasDet(Auth xauth)
        {
            InitializeComponent();
            bauth = xauth;
        }
        async void BtnCargar_Clicked(object sender, EventArgs e)
        {
            double total = 0;
            int cantidad = 0;

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.BaseAddress = new Uri(Cnt.LoginUrl);
                    string cliente;

                    // The user id and both dates become path segments, with the start date first.
                    string url = "/api/VmTransferencias/" + bauth.Id.ToString() + "/" +
                        DPde.Date.ToString("ddDMMDyyyy") + "/" + DPa.Date.ToString("ddDMMDyyyy");

                    client.DefaultRequestHeaders
                          .Accept
                          .Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    var response = await client.GetAsync(String.Format(url));

                    if (response.IsSuccessStatusCode)
                    {
                        string content = response.Content.ReadAsStringAsync().Result;
                        List<VmTransferencias> transferencias = Newtonsoft.Json.JsonConvert.DeserializeObject<List<VmTransferencias>>(content);
                        if (transferencias.Count > 0)
                        {
                            TransList.ItemsSource = transferencias;

                            // The count goes up each time CodCliente differs from the previous
                            // row, so rows A, A, B, A give a count of 3.
                            cliente = string.Empty;
                            foreach (VmTransferencias item in transferencias)
                            {
                                if (cliente != item.CodCliente)
                                {
                                    cliente = item.CodCliente;
                                    cantidad++;
                                }

                                total += item.Total;
                            }

                            // The pattern shows two decimals with group separators from the
                            // current culture, so 1234.5 shows as 1,234.50.
                            LblTotal.Text = "TOTAL: " + total.ToString("###,###,##0.#0");
                            LblCantidad.Text = "CANTIDAD: " + cantidad.ToString("###,###,##0");
                        }
                        else
                        {
                            // Clearing the source keeps rows from an earlier search off the
                            // screen.
                            TransList.ItemsSource = null;
                            await DisplayAlert("TRANSFERENCIAS", "No existen datos en este periodo de tiempo", "Aceptar");
                        }

                    }
                    else
                    {
                        await DisplayAlert("TRANSFERENCIAS", "No es posible cargar la información de la planificación", "Aceptar");
                    }
                }


            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.ToString(), "Aceptar");
            }
        }

    }
}
