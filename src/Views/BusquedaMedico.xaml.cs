/*
 * Searches for doctors by code, name, department and municipality, then opens a list of the
 * results. Choosing a department fills the municipality picker from the municipalities passed in.
 * Each picker's selection handler stores the chosen item, and the Aceptar handler reads it when
 * the search runs. The criteria are joined into one underscore-separated string and passed with
 * the Auth Id to Metodos.GetMedicos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELROLIN.Models;
using ELROLIN.Data;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;


namespace ELROLIN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusquedaMedico : ContentPage
    {
        public List<Departamentos> DepList { get; set; }
        public List<Municipios> MuniList;
        /// <summary>
        /// Holds the municipalities of the selected department and is the municipality picker's
        /// item source.
        /// </summary>
        public List<Municipios> MuniList2;
        private Auth terr = new Auth();
        private Departamentos dp;
        private Municipios dpm;
        public BusquedaMedico(Auth territorio, List<Departamentos> eDep, List<Municipios> eMuni)
        {
            InitializeComponent();
            DepList = eDep;
            MuniList = eMuni;
            terr = territorio;
            CmbDepartamento.ItemsSource = DepList;


        }
        async void BtnAceptar_Clicked(System.Object sender, System.EventArgs e)
        {

            // The search is refused only when all four criteria are blank, so any single criterion
            // is enough.
            if (string.IsNullOrEmpty(TxtCodigo.Text) && string.IsNullOrEmpty(TxtMedico.Text) && CmbDepartamento.SelectedIndex == -1 && CmbMunicipio.SelectedIndex == -1)
            {
                await DisplayAlert("Busqueda", "Debe elegir un criterio de busqueda.", "Aceptar");
            }
            else
            {
                // "0" fills the place of each criterion the user left blank.
                var codigo = "0";
                var medico = "0";
                var depto = "0";
                var muni = "0";
                if (!string.IsNullOrEmpty(TxtCodigo.Text))
                {
                    codigo = TxtCodigo.Text;
                }
                if (!string.IsNullOrEmpty(TxtMedico.Text))
                {
                    medico = TxtMedico.Text;
                }
                // dp is set by the department picker's handler, so it is the item at this selected
                // index.
                if (CmbDepartamento.SelectedIndex > -1){
                    depto = dp.CodDepartamento.ToString();
                }
                if (CmbMunicipio.SelectedIndex >-1){
                    muni = dpm.CodMunicipio.ToString();
                }

                // Example: a blank code, name "Ana", department 5 and no municipality give
                // "E_0_0_Ana_5_0".
                var Busqueda = "E_0_"+codigo+"_"+medico+"_"+depto+"_"+muni;
                var m = new Metodos();
                List<Medico> eMedList = await m.GetMedicos(terr.Id.ToString(), Busqueda);
                // An empty result shows an alert and keeps the user on this page.
                if (eMedList.Count == 0)
                {
                    await DisplayAlert("Busqueda", "No existen registros que coincidan con el criterio de búsqueda", "Aceptar");
                }
                else
                {
                    await Navigation.PushAsync(new MedicList(terr, eMedList));
                }
            }
        }

        void CmbDepartamento_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            var c = (Picker)sender;
            dp = (Departamentos)c.SelectedItem;
            // Keeps only the municipalities whose department code matches, and replaces the
            // municipality picker's items with them.
            MuniList2 = MuniList.Where(x => x.CodDepartamento.Equals(dp.CodDepartamento)).ToList();
            CmbMunicipio.ItemsSource = MuniList2;
        }

        void CmbMunicipio_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            var c = (Picker)sender;
            // Stored here so BtnAceptar_Clicked can read the municipality code.
            dpm = (Municipios)c.SelectedItem;
        }
    }
}
