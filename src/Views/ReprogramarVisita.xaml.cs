/*
 * Shows a planned visit's doctor code, name and address. On accept, it builds a change request
 * from that visit, the signed-in user's id, the typed observations and the picked date, posts it
 * through Metodos and returns to the previous page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELROLIN.Models;
using ELROLIN.Data;

namespace ELROLIN.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReprogramarVisita : ContentPage
	{
		Auth usr = new Auth();
		VmDetPlan plan = new VmDetPlan();
		Metodos met = new Metodos();

		public ReprogramarVisita (VmDetPlan plani,Auth auth)
		{
			InitializeComponent ();

			Label0.Text = plani.CodMedico.ToString();
			Label1.Text = plani.Medico;
			Label2.Text = plani.Direccion;
			usr = auth;
			plan = plani;
		}

		async void BtnAceptar_Clicked(System.Object sender, System.EventArgs e)
		{
			SolCamPlani cambios = new SolCamPlani();
			cambios.CodVisitador = usr.Id.ToString();
			cambios.Correlativo = plan.Correlativo;
			cambios.CodMedico = plan.CodMedico.ToString();
			cambios.Estatus = "P";
            cambios.Observaciones = TxtObs.Text;
			// Day-first format with two-digit day and month and a four-digit year.
			cambios.FechaSugerida = DTVisita.Date.ToString("dd/MM/yyyy");

			await met.PostSolicitud(cambios);

			// Runs only after PostSolicitud completes without throwing.
			await Navigation.PopAsync();
		}
	}
}
