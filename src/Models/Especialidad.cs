/*
 * Plain data holder pairing the integer CodEspecialidad with its EspecialidadDesc text.
 */
namespace ELROLIN.Models
{
    public class Especialidad
    {
        public int CodEspecialidad { get; set; }
        public string EspecialidadDesc { get; set; }
    }
}
