/*
 * Collects search filters for doctors: a required planning entry, optional code and doctor text,
 * and an optional department and municipality. It sends them to Metodos.GetMedicos with the Id of
 * the given Auth, then opens PlaniDet with the results. The constructor supplies the lists the
 * pickers show. Each picker handler stores its selection in a field that the accept handler reads
 * later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELROLIN.Data;
using ELROLIN.Models;
using Xamarin.Forms;

namespace ELROLIN.Views
{
	public partial class PlaniEnc : ContentPage
	{
		public List<Departamentos> DepList { get; set; }

		public List<Municipios> MuniList = new List<Municipios>();

		public List<Municipios> MuniList2 = new List<Municipios>();

		public List<DbVmEncPlan> ePlani = new List<DbVmEncPlan>();

		private Departamentos dp;

		private Municipios dpm;

		private DbVmEncPlan plan;

		private Auth terr = new Auth();

		public PlaniEnc(Auth territorio, List<Departamentos> eDep, List<Municipios> eMuni, List<DbVmEncPlan> Planis)
		{
			InitializeComponent();
			DepList = eDep;
			MuniList = eMuni;
			ePlani = Planis;
			terr = territorio;
			Init();
		}

		private void Init()
		{
			CmbDepartamento.ItemsSource = DepList;
			CmbPlani.ItemsSource = ePlani;
		}

		private void CmbDepartamento_SelectedIndexChanged(object sender, EventArgs e)
		{
			Picker picker = (Picker)sender;
			dp = (Departamentos)picker.SelectedItem;
			// Replaces the municipality choices with only those whose CodDepartamento matches the
			// chosen department.
			MuniList2 = MuniList.Where(x => x.CodDepartamento.Equals(dp.CodDepartamento)).ToList();
			CmbMunicipio.ItemsSource = MuniList2;
		}

		private void CmbMunicipio_SelectedIndexChanged(object sender, EventArgs e)
		{
			Picker picker = (Picker)sender;
			dpm = (Municipios)picker.SelectedItem;
		}

		private void CmbPlani_SelectedIndexChanged(object sender, EventArgs e)
		{
			Picker picker = (Picker)sender;
			plan = (DbVmEncPlan)picker.SelectedItem;
		}

		private async void BtnAceptar_Clicked(object sender, EventArgs e)
		{
			// The planning is the only required filter, because its Correlativo starts the query
			// string and is passed to PlaniDet.
			if (CmbPlani.SelectedIndex == -1)
			{
				await DisplayAlert("Busqueda", "Debe elegir una planificación para continuar.", "Aceptar");
				return;
			}
			// Unfilled filters are sent as "0", so the query always has the same number of
			// underscore-separated parts.
			string codigo = "0";
			string medico = "0";
			string departamento = "0";
			string municipio = "0";
			if (!string.IsNullOrEmpty(TxtCodigo.Text))
			{
				codigo = TxtCodigo.Text;
			}
			if (!string.IsNullOrEmpty(TxtMedico.Text))
			{
				medico = TxtMedico.Text;
			}
			if (CmbDepartamento.SelectedIndex > -1)
			{
				departamento = dp.CodDepartamento.ToString();
			}
			if (CmbMunicipio.SelectedIndex > -1)
			{
				municipio = dpm.CodMunicipio.ToString();
			}
			// Example: plan Correlativo 5, code "A1", everything else empty and ordering off gives
			// "P_5_A1_0_0_0_0".
			string cadena = "P_" + plan.Correlativo + "_" + codigo + "_" + medico + "_" + departamento + "_" + municipio;
			// DayOfWeek is cast to a number from 0 for Sunday to 6 for Saturday, and it is
			// appended only when ChkOrden is on.
			int diaSemana = (int)DateTime.Now.DayOfWeek;
			if (ChkOrden.IsToggled)
			{
				cadena = cadena + "_" + diaSemana;
			}
			else
			{
				cadena += "_0";
			}
			Metodos metodos = new Metodos();
			List<Medico> medicos = await metodos.GetMedicos(terr.Id.ToString(), cadena);
			if (medicos.Count == 0)
			{
				await DisplayAlert("Busqueda", "No existen registros que coincidan con el criterio de búsqueda", "Aceptar");
				return;
			}
			string estado = "P";
			if (ChkEstatus.IsToggled)
			{
				estado = "V";
			}
			// ChkOrden alone sorts by CodDia, ChkPOrden alone sorts by Orden, both sort by CodDia
			// then Orden, and neither sorts by NombreMedico. Every branch keeps only doctors whose
			// Estatus equals estado.
			if (ChkOrden.IsToggled && !ChkPOrden.IsToggled)
			{
				await Navigation.PushAsync(new PlaniDet(terr, plan.Correlativo, (from s in medicos.Where(x => x.Estatus.Equals(estado))
					orderby s.CodDia
					select s).ToList()));
				return;
			}
			if (!ChkOrden.IsToggled && ChkPOrden.IsToggled)
			{
				await Navigation.PushAsync(new PlaniDet(terr, plan.Correlativo, (from s in medicos.Where(x => x.Estatus.Equals(estado))
					orderby s.Orden
					select s).ToList()));
				return;
			}
			if (ChkOrden.IsToggled && ChkPOrden.IsToggled)
			{
				await Navigation.PushAsync(new PlaniDet(terr, plan.Correlativo, (from s in medicos.Where(x => x.Estatus.Equals(estado))
					orderby s.CodDia
					select s).ThenBy(o => o.Orden).ToList()));
			}
			else
			{
				await Navigation.PushAsync(new PlaniDet(terr, plan.Correlativo, (from s in medicos.Where(x => x.Estatus.Equals(estado))
					orderby s.NombreMedico
					select s).ToList()));
			}
		}
	}
}
