/*
 * Data holder with string country and company codes, integer Correlativo, CodTerritorio and
 * CodMedico, and a string FechaIngreso. Its Media field is an integer, unrelated in type to the
 * Media class.
 */
namespace ELROLIN.Models
{
   public class Extraordinarios
    {
        public string CodPais { get; set; }
        public string CodEmp { get; set; }
        public int Correlativo { get; set; }
        public int CodTerritorio { get; set; }
        public int CodMedico { get; set; }
        public string Observaciones { get; set; }
        public string FechaIngreso { get; set; }
        /// <summary>
        /// The coordinates are strings here, while Bateria is a double.
        /// </summary>
        public string Longitud { get; set; }
        public string Latitud { get; set; }
        public int Media { get; set; }
        public double Bateria { get; set; }
        /// <summary>
        /// ContPre, ContVir and ContMst are strings, matching the same three fields on VmVisita.
        /// </summary>
        public string ContPre { get; set; }
        public string ContVir { get; set; }
        public string ContMst { get; set; }
        public string Transaccion { get; set; }
    }
}
