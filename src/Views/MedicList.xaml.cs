/*
 * Shows a list of Medico entries, narrows it as the search text changes, and on tap opens MedicCam
 * with the tapped entry and the Auth given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELROLIN.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELROLIN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicList : ContentPage
    {
        /// <summary>
        /// Holds the full list, so each search filters from all entries.
        /// </summary>
        public List<Medico> tempdata;
        public MedicList (Auth territorio, List<Medico> medico)
        {
            InitializeComponent();
           PlaniListView.ItemsSource = medico;
           tempdata = medico;
           terr = territorio;
           
          
        }

        private async void PlaniListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
           var item = (Medico) e.Item;
           await Navigation.PushAsync(new MedicCam(item, terr));
        }

        void SearchBar_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                PlaniListView.ItemsSource = tempdata;
            }
            else
            {
                // Typing "ana" searches for "ANA", and Contains is case-sensitive, so only names
                // holding uppercase "ANA" match.
                PlaniListView.ItemsSource = tempdata.Where(x => x.NombreMedico.Contains(e.NewTextValue.ToUpper()));
                
                
            }
        }
        /// <summary>
        /// The constructor replaces this value.
        /// </summary>
        Auth terr = new Auth();
    }
}
