/*
 * Shared short constants: a zero value, a maximum count, letter counts, and widths and heights for
 * instruction kinds.
 */
namespace LADDERDEFS{
    public class CONST
    {
        public const short KCZERO = 0;

        public const short KMAXPONTOS = 16;

        public const short INSTRAVM_NUMLETRA = 2;
        public const short INSTRBITS_NUMLETRA = 1;

        public const short KINSTRPAR_WIDTH = 6;
        public const short KINSTRPAR_HEIGHT = 20;
        public const short KINSTRNULL_WIDTH = 5;
        public const short KINSTRNULL_HEIGHT = 20;
    }
}
