/*
 * Describes one item placed on a printed page, either a field value or a rule line, with position,
 * width and alignment. ToString turns the item into text: fields are formatted by their runtime
 * type, and rule lines come from Matricial at the owning page's column count.
 */
using System;

namespace UTIL
{
    public class ItemImpr
    {
        public enum TTipoImpr
        {
            CAMPO = 1,
            LINHASIMPLES,
            LINHADUPLA
        };

        public enum TAlinhamento
        {
            Esquerda = 1,
            Direita,
            Centralizado
        }

        public PaginaImpr Pagina;
        public int linha;
        public int coluna;
        public int tamanho;
        public TAlinhamento alinhamento;
        public TTipoImpr TipoImpr;
        public object ObjImpr;
        public string Formato;
        public string Layout;
        
        
        /// <summary>
        /// The page is kept so that line items can take their width from Pagina.ncolspag, and
        /// ToString fails on a line item whose page is null.
        /// </summary>
        public ItemImpr(PaginaImpr pagina)
        {
            Pagina = pagina;
        }

        public override string ToString()
        {
            System.Text.StringBuilder strb = new System.Text.StringBuilder("");

            switch (TipoImpr)
            {
                case TTipoImpr.CAMPO:
                    // Dispatch is on the full type name, using the current culture. A boxed int
                    // prints with no decimals (1234 gives "1234"), while double, decimal and float
                    // get group separators and two decimals. DateTime prints as
                    // day/month/two-digit year. Any other type, such as long, gives an empty
                    // string, and a null ObjImpr throws here.
                    switch (ObjImpr.GetType().ToString())
                    {
                        case "System.Int32":
                            strb = strb.AppendFormat("{0:f0}", ObjImpr);
                            break;
                        case "System.Double":
                            strb = strb.AppendFormat("{0:n2}", ObjImpr);
                            break;
                        case "System.Decimal":
                            strb = strb.AppendFormat("{0:n2}", ObjImpr);
                            break;
                        case "System.Single":
                            strb = strb.AppendFormat("{0:n2}", ObjImpr);
                            break;
                        case "System.DateTime":
                            strb = strb.AppendFormat("{0:dd/MM/yy}", ObjImpr);
                            break;
                        case "System.String":
                            strb = strb.Append(ObjImpr);
                            break;
                        default:
                            strb = strb.Append("");
                            break;
                    }
                    break;
                case TTipoImpr.LINHASIMPLES:
                    strb = strb.Append(Matricial.MontaLinhaSimples(Pagina.ncolspag));
                    break;
                case TTipoImpr.LINHADUPLA:
                    strb = strb.Append(Matricial.MontaLinhaDupla(Pagina.ncolspag));
                    break;
                // Reached when TipoImpr was never assigned, because its default 0 is not a member
                // of an enum numbered from 1.
                default:
                    strb = strb.Append("");
                    break;
            }
            return strb.ToString();
        }
    }
}
