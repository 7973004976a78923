/*
 * Data holder for one plan row with integer Correlativo and CodMedico, string contact details and
 * EstatusOpera. Dia and Semana are strings rather than numbers.
 */
namespace ELROLIN.Models
{
    public class VmDetPlan
    {
        public int Correlativo { get; set; }
        public int CodMedico { get; set; }
        public string Medico { get; set; }
        public string Direccion  { get; set; }
        public string Telefono { get; set; }
        public string TelSecretaria { get; set; }
        public string EstatusOpera  { get; set; }
        public string Dia  { get; set; }
        public string Semana { get; set; }
    }
}
