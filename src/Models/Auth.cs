/*
 * Plain data holder for a user record: CodUsuario and Id are integers, while the login, name,
 * Estatus, Tipo, camara and Iprov values are all strings.
 */
namespace ELROLIN.Models
{
    public class Auth
    {
        public int  CodUsuario { get; set; }
        public string UserLogin { get; set; }
        public string ClaveLogin { get; set; }
        public string Nombre { get; set; }
        public string Estatus { get; set; }
        public string Tipo { get; set; }
        public int Id { get; set; }
        public string camara { get; set; }
        public string Iprov { get; set; }
    }
}
