/*
 * Plain data holder pairing the integer CodDepartamento with its Departamento text.
 */
namespace ELROLIN.Models
{
    public class Departamentos
    {
        public int CodDepartamento { get; set; }
        public string Departamento { get; set; }
        
    }
}
