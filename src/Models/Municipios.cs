/*
 * Plain data holder for a CodMunicipio and its Municipio text, with the CodDepartamento that
 * matches the key in Departamentos.
 */
namespace ELROLIN.Models
{
    public class Municipios
    {
        public int CodMunicipio { get; set; }
        public string Municipio { get; set; }
        public int CodDepartamento { get; set; }
    }
}
