/*
 * Groups a printed page's layout as public fields: size in lines and columns, line counts for
 * header, detail and footer sections, copies, font and printer name; ItemImpr takes its rule-line
 * width from ncolspag.
 */
namespace UTIL
{
    public class PaginaImpr
    {
        public enum TFonts
        {
            /// <summary>
            /// Numbering starts at 1, so an unset font holds 0.
            /// </summary>
            Draft       = 1,
            Roman       = 2,
            SansSerif   = 3,
            Condensed   = 4,
            DoubleWidth = 5
        };

        public enum TTipoImpressora
        {
            Nenhum,
            Matricial,
            CupomFiscal
        }

        public int nlinhaspag;
        public int ncolspag;
        public int nlinhascabecalho;
        public int nlinhastotcabecalho;
        public int nlinhasdetalhe;
        public int nlinhastotdetalhe;
        public int nlinhasdetalhe2;
        public int nlinhastotdetalhe2;
        public int nlinhasrodape;
        public int ncopias;
        public int nlinentrecopias;
        public TFonts font;
        public string NomeImpressora;
        public bool fNomeImpressora;
    }
}
