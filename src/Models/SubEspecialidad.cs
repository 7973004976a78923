/*
 * Data holder keyed by CodSubEspecialidad under a CodEspecialidad that matches Especialidad, with
 * SubEspecialidadDesc text.
 */
namespace ELROLIN.Models
{
    public class SubEspecialidad
    {
        public int CodEspecialidad { get; set; }
        public int CodSubEspecialidad { get; set; }
        public string SubEspecialidadDesc { get; set; }

    }
}
