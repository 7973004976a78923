/*
 * Data holder in which every field, including Correlativo and Syncronizado, is a string except the
 * integer CodTerritorio.
 */
namespace ELROLIN.Models
{
    public class DbVmEncPlan
    {
        public string Correlativo { get; set; }
        public int CodTerritorio { get; set; }
        public string Estatus { get; set; }
        public string Ciclo { get; set; }
        public string Syncronizado { get; set; }
    }
}
