/*
 * Plain data holder pairing the integer CodActividad with its DescActividad text.
 */
namespace ELROLIN.Models
{
    public class Actividades
    {
        public int CodActividad { get; set; }
        public string DescActividad { get; set; }
    }
}
