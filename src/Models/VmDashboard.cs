/*
 * Data holder for three integer totals, TotalVisitas, TotalVisitado and VisitasxDia, with
 * DiasHabiles kept as a string.
 */
namespace ELROLIN.Models
{
    public class VmDashboard
    {
        public int TotalVisitas { get; set; }
        public int TotalVisitado { get; set; }
        public int VisitasxDia { get; set; }
        public string DiasHabiles { get; set; }
    }
}
