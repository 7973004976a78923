/*
 * Lists the Medico items given to the constructor; tapping one pushes a PlaniCam page for that
 * item, passing along the stored Auth and correlativo string.
 */
using System;
using System.Collections.Generic;
using ELROLIN.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELROLIN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaniDet : ContentPage
    {
        public List<Medico> tempdata;
        Auth terr = new Auth();
        string corr;
        public PlaniDet(Auth territorio, string correlativo, List<Medico> medico)
        {
            InitializeComponent();
            PlaniListView.ItemsSource = medico;

            // tempdata refers to the same list object the ListView displays.
            tempdata = medico;
            corr = correlativo;
            terr = territorio;
        }
        async void PlaniListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast assumes every tapped item is a Medico, which holds while ItemsSource is the
            // Medico list.
            Medico medico = (Medico)e.Item;
            await Navigation.PushAsync(new PlaniCam(medico, terr, corr));

        }
    }
}
