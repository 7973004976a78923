/*
 * Plain data holder of two strings: Fecha, kept as text, and Observacion.
 */
namespace ELROLIN.Models
{
    public class HistoricoComPersonal
    {
        public string Fecha { get; set; }
        public string Observacion { get; set; }
    }
}
