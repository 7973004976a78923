/*
 * Data holder for one entry: integer CodParrilla, Especialidad text, article code and name,
 * Observaciones, and an integer Orden.
 */
namespace ELROLIN.Models
{
   public class ParrillaPromo
    {
        public int CodParrilla { get; set; }
        public string Especialidad { get; set; }
        public string CodArticulo { get; set; }
        public string Articulo { get; set; }
        public string Observaciones { get; set; }
        public int Orden { get; set; }
    }
}
