/*
 * Data holder that nests an Actividades in Act, keeps Fecha and the coordinates as strings, and
 * keeps Bateria as a double.
 */
namespace ELROLIN.Models
{
    public class ActividadesPlani
    {
        public int CodPlActividad { get; set; }
        public int Correlativo { get; set; }
        public string CodVisitador { get; set; }
        public string Fecha { get; set; }
        /// <summary>
        /// Act is null until a caller assigns it.
        /// </summary>
        public Actividades Act { get; set; }
        public string Latitud { get; set; }
        public string Longitud { get; set; }
        public double Bateria { get; set; }
    }
}
