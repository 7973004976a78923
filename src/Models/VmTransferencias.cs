/*
 * Data holder for a transfer line: invoice and client as strings, two date strings Fecha and
 * TransFecha, a double Total and Operadora text.
 */
namespace ELROLIN.Models
{
    public class VmTransferencias
    {
        public string NuFactura { get; set; }
        public string CodCliente { get; set; }
        public string Cliente { get; set; }
        public string Fecha { get; set; }
        public string TransFecha { get; set; }
        public double Total { get; set; }
        public string Operadora { get; set; }
    }
}
