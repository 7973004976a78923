/*
 * Data holder for a purchase line with Fecha and Mes text, invoice number, article code and
 * product name.
 */
namespace ELROLIN.Models
{
    public class VmHistCompras
    {
        public string Fecha { get; set; }
        public string Mes { get; set; }
        public string NumFactura { get; set; }
        public string CodArticulo { get; set; }
        public string Producto { get; set; }
        public double Cantidad { get; set; }
        public double Bonificada { get; set; }
        /// <summary>
        /// CantidadReal is a string while Cantidad and Bonificada are doubles, so the caller must
        /// parse or format between them.
        /// </summary>
        public string CantidadReal { get; set; }
    }
}
