/*
 * Plain data holder of three strings: ChecIn, CheckOut and Comentarios.
 */
namespace ELROLIN.Models
{
    public class VmHistorico
    {
        public string  ChecIn { get; set; }
        public string CheckOut { get; set; }
        public string Comentarios { get; set; }
    }
}
