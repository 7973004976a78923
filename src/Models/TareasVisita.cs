/*
 * Data holder with integer Correlaitvo and CodMedico, a string CodVisitador, and Tarea, Fecha and
 * Estado as strings.
 */
namespace ELROLIN.Models
{
    public class TareasVisita
    {
        public int Correlaitvo { get; set; }
        public int CodMedico { get; set; }
        public string CodVisitador { get; set; }
        public string Tarea { get; set; }
        public string Fecha { get; set; }
        public string Estado { get; set; }
    }
}
