/*
 * Data holder for a byte payload, with a text name, a Fecha string and a TpMedia type. It also
 * carries country and company codes and integer CodMedia, Correlativo and CodCliente.
 */
namespace ELROLIN.Models
{
    public class Media
    {
        public string CodPais { get; set; }
        public string CodEmp { get; set; }
        public int CodMedia { get; set; }
        public string Nombre { get; set; }
        public string Fecha { get; set; }
        /// <summary>
        /// The auto-property returns the array reference itself, so writes through it change the
        /// stored bytes.
        /// </summary>
        public byte[] MediaData { get; set; }
        public string TpMedia { get; set; }
        public string Audt { get; set; }
        public string Tbl { get; set; }
        public int Correlativo { get; set; }
        public int CodCliente { get; set; }
    }
}
