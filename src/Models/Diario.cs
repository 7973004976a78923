/*
 * Data holder whose fields are all strings, even CodMedico, Latitud, Longitud and Bateria, which
 * other models keep as int or double. Numeric use of these fields needs parsing by the caller.
 */
namespace ELROLIN.Models
{
    public class Diario
    {
        public string Correlativo { get; set; }
        public string CodMedico { get; set; }
        public string Medico { get; set; }
        public string Direccion { get; set; }
        public string Fecha { get; set; }
        public string Observaciones { get; set; }
        public string Latitud { get; set; }
        public string Longitud { get; set; }
        public string Bateria { get; set; }
        public string Tipo { get; set; }
        public string TipoCliente { get; set; }
     
    }
}
