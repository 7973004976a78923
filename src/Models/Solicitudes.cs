/*
 * Data holder with integer CodSolicitud, string CodCobrador, Tipo and Esatus, and request and
 * process dates as strings. Parametros is a single string field.
 */
namespace ELROLIN.Models
{
    public class Solicitudes
    {
        public int CodSolicitud { get; set; }
        public string CodCobrador { get; set; }
        public string FechaSolicitud  { get; set; }
        public string Tipo { get; set; }
        public string Parametros { get; set; }
        public string Esatus { get; set; }
        public string FechaProceso { get; set; }

    }
}
