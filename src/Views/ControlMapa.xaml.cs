/*
 * Map page for one Diario entry. It places a pin at the entry's latitude and longitude, labelled
 * with Medico and Direccion, and centres the view there. Buttons switch between street, hybrid and
 * satellite map types.
 */
using System;
using ELROLIN.Data;
using ELROLIN.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;
using System.Runtime.CompilerServices;

namespace ELROLIN.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ControlMapa : ContentPage
	{
        public ControlMapa (Diario diario)
		{
			InitializeComponent ();

            Pin pin = new Pin
            {
                Type = PinType.Place,
                Position = new Position(Convert.ToDouble(diario.Latitud), Convert.ToDouble(diario.Longitud)),
                Label = diario.Medico,
                Address = diario.Direccion,
                MarkerId = "Xamarin"
            };            

            MapView.Pins.Add(pin);
            MapView.MoveToRegion(MapSpan.FromCenterAndRadius(
                new Position(Convert.ToDouble(diario.Latitud), Convert.ToDouble(diario.Longitud)), Distance.FromMiles(1.0)));
        }

        /// <summary>
        /// Each of the three button handlers changes only MapView.MapType. Pins and the visible
        /// region stay as they are.
        /// </summary>
        void Street_OnClicked(object sender, EventArgs e)
        {
            MapView.MapType = MapType.Street;
        }

        void Hybrid_OnClicked(object sender, EventArgs e)
        {
            MapView.MapType = MapType.Hybrid;
        }

        void Satellite_OnClicked(object sender, EventArgs e)
        {
            MapView.MapType = MapType.Satellite;
        }

        /// <summary>
        /// Nested type holding the same fields set on the pin above, plus a Url.
        /// </summary>
        class CustomPin
        {
            public PinType Type { get; set; }
            public Position Position { get; set; }
            public string Label { get; set; }
            public string Address { get; set; }
            public string MarkerId { get; set; }
            public string Url { get; set; }
        }
    }
}
