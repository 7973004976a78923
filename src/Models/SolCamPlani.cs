/*
 * Data holder with integer CodSolicitud and Correlativo. FechaSolicitud and FechaSugerida are
 * strings, as are the visitor and medico codes and Estatus.
 */
namespace ELROLIN.Models
{
    public class SolCamPlani
    {
        public int CodSolicitud { get; set; }
        public string FechaSolicitud { get; set; }  
        public string CodVisitador { get; set; }
        public int Correlativo { get; set; }
        public string CodMedico { get; set; }
        public string Observaciones { get; set; }
        public string FechaSugerida { get; set; }
        public string Estatus { get; set; }
    }
}
