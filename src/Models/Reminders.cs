/*
 * Data holder in which every field is a string, including CodTerritorio and the Inicio and Fin
 * values.
 */
namespace ELROLIN.Models
{
    public class Reminders
    {
        public string CodTerritorio { get; set; }
        public string Descripcion { get; set; }
        public string Inicio { get; set; }
        public string Fin { get; set; }
        public string Recordatorio { get; set; }
        public string Usr { get; set; }

    }
}
