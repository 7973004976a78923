/*
 * Data holder for a location snapshot with country, company, app and territory codes, string
 * Latitud and Longitud, an Actualizado string and a double Bateria.
 */
namespace ELROLIN.Models
{
    public class Ping
    {
        public string CodPais { get; set; }
        public string CodEmp { get; set; }
        public int CodApp { get; set; }
        public int CodTerritorio { get; set; }
        public string Latitud { get; set; }
        public string Longitud { get; set; }
        public string Actualizado { get; set; }
        public double Bateria { get; set; }
    }
}
