/*
 * Edits an existing doctor record and saves it back. The constructor stores the territory and
 * return value, then Init loads the specialty and subspecialty lists and fills the form from the
 * given doctor. Choosing a specialty narrows the subspecialty picker to that specialty and clears
 * the remembered subspecialty code. On accept, the form is copied into a new Medico, using picker
 * selections when made and the loaded codes otherwise, sent through UpdateMedic, and the page
 * returns to the navigation root.
 */
using System;
using System.Collections.Generic;
using ELROLIN.Models;
using System.Linq;
using Xamarin.Forms;
using System.Globalization;

namespace ELROLIN.Views
{
    public partial class MedicEdit : ContentPage
    {
        Especialidad Esp;
        SubEspecialidad Sub;
        public List<SubEspecialidad> SbList;
        public List<SubEspecialidad> SbList2;
        string vueltax;
        int iMed;
        int iEsp;
        int iSub;
        Models.Auth terr = new Models.Auth();

        public MedicEdit(Medico iMedico, Models.Auth trr, string vuelta)
        {
            InitializeComponent();
            terr = trr;
            vueltax = vuelta;
            Init(iMedico);
        }

        /// <summary>
        /// Init is async void, so the constructor returns before the lists load, and the form
        /// fields are filled only after both awaits finish.
        /// </summary>
        private async void Init(Medico xMedico)
        {
            Data.Metodos metodos = new Data.Metodos();
            CmbEsp.ItemsSource = await metodos.GetEspecialidades();
            SbList = await metodos.GetSubEspecialidades();
            iMed = xMedico.CodMedico;
            TxtDireccion.Text = xMedico.Direccion;
            TxtTel.Text = xMedico.TelefonoMedico;
            TxtSec.Text = xMedico.NombreSecretaria;
            TxtHorario.Text = xMedico.Horario;
            TxtDiaMed.Text = xMedico.CumpleMedDia;
            TxtMesMed.Text = xMedico.CumpleMedMes;
            TxtDiaSec.Text = xMedico.CumpleSecDia;
            TxtMesSec.Text = xMedico.CumpleSecMes;
            CmbEsp.Title = xMedico.Especialidad;
            CmbSubEsp.Title = xMedico.Subespecialidad;
            TxtObservaciones.Text = xMedico.Observaciones;
            // The stored graduation date is parsed with the es-GT date format; a null or empty
            // value leaves the date picker at its default date.
            DateTimeFormatInfo dtfi = new CultureInfo("es-GT", false).DateTimeFormat;

            if(!string.IsNullOrEmpty(xMedico.FecGraduacion))
            {
                DPgraduacion.Date = Convert.ToDateTime(xMedico.FecGraduacion, dtfi);
            }
            iEsp = xMedico.CodEspecialidad;
            iSub = xMedico.CodSubespecialidad;
        }

        private async void BtnAceptar_Clicked(object sender, EventArgs e)
        {
            Medico Actualiza = new Medico();
            Actualiza.CodMedico = iMed;
            Actualiza.Direccion = TxtDireccion.Text;
            Actualiza.TelefonoMedico = TxtTel.Text;
            Actualiza.NombreSecretaria = TxtSec.Text;
            Actualiza.Horario = TxtHorario.Text;
            Actualiza.CumpleMedDia = TxtDiaMed.Text;
            Actualiza.CumpleMedMes = TxtMesMed.Text;
            Actualiza.CumpleSecDia = TxtDiaSec.Text;
            Actualiza.CumpleSecMes = TxtMesSec.Text;
            Actualiza.CodTerritorio = terr.Id;
            Actualiza.Observaciones = TxtObservaciones.Text;
            Actualiza.FecGraduacion = DPgraduacion.Date.ToString("dd/MM/yyyy");

            // A selection index of 0 or more means a specialty was chosen here, so Esp has been
            // set by the picker handler; otherwise the doctor's original code is kept.
            if (CmbEsp.SelectedIndex >= 0)
            {
                Actualiza.CodEspecialidad = Esp.CodEspecialidad;
            }
            else
            {
                Actualiza.CodEspecialidad = iEsp;
            }
            // If the specialty was changed but no subspecialty was picked, iSub was reset to 0 by
            // the specialty handler, so 0 is saved.
            if (CmbSubEsp.SelectedIndex >= 0)
            {
                Actualiza.CodSubespecialidad = Sub.CodSubEspecialidad;
            }
            else
            {
                Actualiza.CodSubespecialidad = iSub;
            }
            Data.Metodos metodos = new Data.Metodos();
            await metodos.UpdateMedic(Actualiza);
           
            await Navigation.PopToRootAsync();
        }
        private void CmbEsp_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            Esp = (Especialidad)picker.SelectedItem;
            // Clears the old subspecialty code so one from another specialty is not saved with the
            // new specialty.
            iSub = 0;
            // Keeps only the subspecialties whose CodEspecialidad matches; for example, choosing a
            // specialty with code 3 leaves only entries with code 3.
            SbList2 = SbList.Where(x => x.CodEspecialidad.Equals(Esp.CodEspecialidad)).ToList();
            CmbSubEsp.ItemsSource = SbList2;
        }

        private void CmbSubEsp_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            Sub = (SubEspecialidad)picker.SelectedItem;
        }
    }
}
