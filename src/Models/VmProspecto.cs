/*
 * Data holder with string country and company codes, integer CodProspecto and CodVisitador, and
 * Prospecto, Direccion, Telefonos, Observaciones, Tipo, Transaccion and FechaIngreso as strings.
 */
namespace ELROLIN.Models
{
    public class VmProspecto
    {
        public string CodPais { get; set; }
        public string CodEmp { get; set; }
        public int CodProspecto { get; set; }
        public int CodVisitador { get; set; }
        public string Prospecto { get; set; }
        public string Direccion { get; set; }
        public string Telefonos { get; set; }
        public string Observaciones { get; set; }
        public string Tipo { get; set; }
        public string Transaccion { get; set; }
        public string FechaIngreso { get; set; }
        /// <summary>
        /// The coordinates are strings and Bateria is a double, the same types Extraordinarios
        /// uses.
        /// </summary>
        public string Longitud { get; set; }
        public string Latitud { get; set; }
        public double Bateria { get; set; }
    }
}
