/*
 * Data holder placing CuotaIndividual and VentaIndividual beside CuotaGrupo and VentaGrupo as
 * doubles. It is keyed by integer visitor and territory codes, and UltimaActualizacion is a
 * string.
 */
namespace ELROLIN.Models
{
    public class Cuotas
    {
        public int CodVisitador { get; set; }
        public int CodTerritorio { get; set; }
        public double CuotaIndividual { get; set; }
        public double VentaIndividual { get; set; }
        public double CuotaGrupo { get; set; }
        public double VentaGrupo { get; set; }
        public string UltimaActualizacion { get; set; }
    }
}
