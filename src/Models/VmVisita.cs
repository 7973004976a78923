/*
 * Data holder for a visit that has every DbVmVisita field, with the same types, except
 * Sincronizado. It adds Bateria, CodVisitador, three content strings and ObsPersonal.
 */
namespace ELROLIN.Models
{
   public class VmVisita
    {
        public string CodPais { get; set; }
        public string CodEmp { get; set; }
        public int Correlativo { get; set; }
        public int CodMedico { get; set; }
        public string FechaVisita { get; set; }
        public string Observaciones { get; set; }
        public string Transaccion { get; set; }
        public string Estatus { get; set; }
        /// <summary>
        /// The coordinates are doubles, as in DbVmVisita, so values copy across without parsing.
        /// </summary>
        public double Longitud { get; set; }
        public double Latitud { get; set; }
        public double  Bateria { get; set; }
        public int CodVisitador { get; set; }
        /// <summary>
        /// ContPre, ContVir and ContMst share names and string type with the fields on
        /// Extraordinarios.
        /// </summary>
        public string ContPre { get; set; }
        public string ContVir { get; set; }
        public string ContMst { get; set; }
        /// <summary>
        /// ObsPersonal is a separate string from Observaciones, so the two texts are kept apart.
        /// </summary>
        public string ObsPersonal { get; set; }
    }
}
