/*
 * Shows the prospects of one territory, loaded as JSON from a web API, in a list that a search bar
 * filters. The constructor adds a toolbar button that opens ProsCam, stores the territory, and
 * starts FillGrid without waiting for it. FillGrid keeps the full result in tempdata, and the
 * search handler always filters from that copy.
 */
using System;
using System.Collections.Generic;
using ELROLIN.Models;
using ELROLIN.Data;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Linq;




using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELROLIN.Views
{
    public partial class ProsEnc : ContentPage
    {
        /// <summary>
        /// The full, unfiltered download; it stays null until FillGrid succeeds.
        /// </summary>
        public List<VmProspecto> tempdata;
        Auth terr = new Auth();
        public ProsEnc(Auth territorio)
        {
            InitializeComponent();
            var toolbarItem = new ToolbarItem();

            toolbarItem.IconImageSource = "AddOne.png";
            // The handler captures the constructor argument, not the terr field.
            toolbarItem.Clicked += async (sender, e) =>
            {
                await Navigation.PushAsync(new ProsCam(territorio));

            };
            ToolbarItems.Add(toolbarItem);
            Init();
            // Must be set before FillGrid, which reads terr.Id.
            terr = territorio;
            FillGrid(terr.Id);

        }
        void Init()
        {

            this.Title = "Prospectos";
        }
        public async void FillGrid(int id)
        {


            try
            {
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(Cnt.LoginUrl);
                    // For id 7 this requests "/api/VmProspecto/7" relative to Cnt.LoginUrl.
                    string RequestUrl = "/api/VmProspecto/" + id.ToString();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    //GET Method  
                    HttpResponseMessage response = await client.GetAsync(string.Format(RequestUrl));
                    if (response.IsSuccessStatusCode)
                    {
                        var res = response.Content.ReadAsStringAsync();
                        tempdata = JsonConvert.DeserializeObject<List<VmProspecto>>(res.Result);
                        ProspectosListView.ItemsSource = tempdata;
                    }
                    else
                    {
                        await DisplayAlert("CARGA INVALIDA", "No es posible cargar la información de la planificación", "Aceptar");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a network error or invalid JSON, shows the full exception
                // text.
                await DisplayAlert("Error", ex.ToString(), "Aceptar");
            }

        }
        void SearchBar_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // An empty query restores the full list, or null while nothing has loaded yet.
            if (string.IsNullOrEmpty(e.NewTextValue) || tempdata == null)
                ProspectosListView.ItemsSource = tempdata;
            else
            {
                // Contains is case-sensitive, so the upper-cased query "ana" matches "MARIANA" but
                // not "Mariana", and items with a null Prospecto are skipped.
                ProspectosListView.ItemsSource = tempdata.Where(x => x.Prospecto != null && x.Prospecto.Contains(e.NewTextValue.ToUpper()));
            }


        }

    }



}
