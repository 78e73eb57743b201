using System.Drawing;

namespace LADDER
{
    /// <summary>
    /// Base of every rung instruction; holds only layout and the opcode used for dispatch and
    /// casts.
    /// </summary>
    public class ObjInstr
    {
        public LADDERDEFS.TOpCode OpCode;       // tipo de opc de instrucao ;
        public Point         PosDes;             // posicao destino levando em
                                                // consideracao ajustes nas colunas /
                                                // linhas da tabela ;
        public int           Width;              // tamanho ...
        public int           Height;
        public Rectangle     CursorRect;         // cursor principal ;

        // copia da instrucao, para o backup da linha (BackLinha)
        public ObjInstr Copia()
        {
            return (ObjInstr) MemberwiseClone();
        }
    }
}
