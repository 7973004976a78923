/*
 * Data holder with an integer Correlativo and string CodEntidad, Identificador, Tipo and
 * coordinates; Longitud is listed before Latitud.
 */
namespace ELROLIN.Models
{
    public class Sesiones
    {
        public int Correlativo { get; set; }
        public string CodEntidad { get; set; }
        public string Identificador { get; set; }
        public string Longitud { get; set; }
        public string Latitud { get; set; }
        public string Tipo { get; set; }
    }
}
