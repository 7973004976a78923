/*
 * Data holder for a visit row with country and company codes, integer Correlativo and CodMedico,
 * and a string Sincronizado. VmVisita repeats every other field here with the same types.
 */
namespace ELROLIN.Models
{
    public class DbVmVisita
    {
        public string CodPais { get; set; }
        public string CodEmp { get; set; }
        public int Correlativo { get; set; }
        public int CodMedico { get; set; }
        public string FechaVisita { get; set; }
        public string Observaciones { get; set; }
        public string Transaccion { get; set; }
        public string  Estatus { get; set; }
        /// <summary>
        /// The coordinates are doubles here, while Diario and ActividadesPlani keep them as
        /// strings, so moving values between them needs parsing.
        /// </summary>
        public double Longitud { get; set; }
        public double Latitud { get; set; }
        public string Sincronizado { get; set; }
    }
}
