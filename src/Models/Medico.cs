/*
 * Plain data holder for a Medico record with no logic of its own: integer codes, their matching
 * text fields, contact details, schedule fields and status.
 */
namespace ELROLIN.Models
{
    public class Medico
    {
        public int CodMedico { get; set; }
        public string NombreMedico { get; set; }
        /// <summary>
        /// Day and month are two separate strings, CumpleMedDia and CumpleMedMes, not a date, so a
        /// consumer must validate and combine them itself.
        /// </summary>
        public string CumpleMedDia { get; set; }
        public string CumpleMedMes { get; set; }
        /// <summary>
        /// Each code is paired with a text field, such as CodEspecialidad with Especialidad or
        /// CodMunicipio with Municipio. Nothing here keeps the two in step, so they must be set
        /// together.
        /// </summary>
        public int CodEspecialidad { get; set; }
        public string Especialidad { get; set; }
        public int CodSubespecialidad { get; set; }
        public string Subespecialidad { get; set; }
        public string Direccion { get; set; }
        public int CodDepartamento { get; set; }
        public string Departamento { get; set; }
        public int CodMunicipio { get; set; }
        public string Municipio { get; set; }
        public string TelefonoMedico { get; set; }
        public string CorreoMedico { get; set; }
        public string NombreSecretaria { get; set; }
        public string TelefonoSecretaria { get; set; }
        public string CorreoSecretaria { get; set; }
        /// <summary>
        /// CumpleSecDia and CumpleSecMes follow the same split day and month string pattern as the
        /// fields above.
        /// </summary>
        public string CumpleSecDia { get; set; }
        public string CumpleSecMes { get; set; }
        public int CompraEmpresa { get; set; }
        public string Horario { get; set; }
        /// <summary>
        /// There are six day fields, Lunes through Sabado, each a string and none for a seventh
        /// day.
        /// </summary>
        public string Lunes { get; set; }
        public string Martes  { get; set; }
        public string Miercoles { get; set; }
        public string Jueves  { get; set; }
        public string Viernes { get; set; }
        public string Sabado  { get; set; }
        /// <summary>
        /// CodDia and Orden are integers, and NombreDia and NomOrden hold their text forms
        /// separately.
        /// </summary>
        public int CodDia { get; set; }
        public int Orden { get; set; }
        public int CodTerritorio { get; set; }
        public string Estatus { get; set; }
        public string Observaciones { get; set; }
        public string NombreDia { get; set; }
        public string NomOrden { get; set; }
        public string FecGraduacion { get; set; }
    }
}
