/************************************************
 * 
 * Definição dos itens para composição dos campos
 * 
 * *********************************************/

using System.IO;
namespace PROJETO.IHM
{
    /// <summary>
    /// Definição do campo de uma mensagem do IHM
    /// </summary>
    public class Campo
    {
        /// <summary>
        /// Tags written as Int16 before each value in the PGL stream. ENDCAMPO closes one field's
        /// record.
        /// </summary>
        public enum TCmdPGL : short
        {
            FUNCAO = 1,
            LINHA = 2,
            COLUNA = 3,
            MODO = 4,
            NFUNC = 5,
            ENDCAMPO = 999
        }

        public enum TModo : short
        {
            READ = 0, // Camp é somente de leitura
            WRITE = 1, // Campo é de leitura e escrita
        }
        private TModo _modo; // 0=somente leitura , 1= leitura e escrita
        
        private FuncaoCampo.TCodFuncCampo _funcao; // Código da funçao (tipo de dado) do campo
        private int _Linha;
        private int _Coluna;
        private int _NFunc;
        /// <summary>
        /// Set by the property setters when a value actually changes, and cleared only by SalvaPGL.
        /// The constructor starts it false, and LePGL leaves it as it is.
        /// </summary>
        private bool _falterado;
        /// <summary>
        /// Construtor
        /// </summary>
        public Campo()
        {

        }
        /// <summary>
        /// Building a field this way does not mark it as altered.
        /// </summary>
        public Campo(FuncaoCampo.TCodFuncCampo func,TModo modo, int nfunc,int linha, int coluna)
        {
             
            _funcao=func;
            _modo=modo;
            _NFunc=nfunc;
            _Linha=linha;
            _Coluna=coluna;
            _falterado = false;
        }

        public TModo Modo
        {
            get { return _modo; }
            set
            {
                // Comparing first means that assigning the current value again does not mark the
                // field as altered.
                if (value != _modo)
                {
                    _modo = value;
                    _falterado = true;
                }
            }
        }
        public FuncaoCampo.TCodFuncCampo Funcao
        {
            get { return _funcao; }
            set
            {
                if (value != _funcao)
                {
                    _funcao = value;
                    _falterado = true;
                }
            }
        }
        public int Linha
        {
            get { return _Linha; }
            set
            {
                if (value != _Linha)
                {
                    _Linha = value;
                    _falterado = true;
                }
            }
        }
        public int Coluna
        {
            get { return _Coluna; }
            set
            {
                if (value != _Coluna)
                {
                    _Coluna = value;
                    _falterado = true;
                }
            }
        }
        public int NFunc
        {
            get { return _NFunc; }
            set
            {
                if (value != _NFunc)
                {
                    _NFunc = value;
                    _falterado = true;
                }
            }
        }
        /// <summary>
        /// Retorna se os campos foram alterados desde a leitura dos mesmos do arquivo PGL/PRJ
        /// </summary>
        public bool fAlterado
        {get{return _falterado;}}
        /// <summary>
        /// Writes five tag/value pairs and then ENDCAMPO, with every value narrowed to Int16. In an
        /// unchecked context an int above the short range keeps only its low 16 bits, so 70000 is
        /// stored as 4464. Saving marks the field as no longer altered.
        /// </summary>
        public void SalvaPGL(BinaryWriter wr)
        {
            wr.Write((short)TCmdPGL.LINHA);
            wr.Write((short)_Linha);       
            wr.Write((short)TCmdPGL.COLUNA);
            wr.Write((short)_Coluna);       
            wr.Write((short)TCmdPGL.MODO);
            wr.Write((short)_modo);
            wr.Write((short)TCmdPGL.FUNCAO);
            wr.Write((short)_funcao);
            wr.Write((short)TCmdPGL.NFUNC);
            wr.Write((short)_NFunc);
            wr.Write((short)TCmdPGL.ENDCAMPO);
            _falterado = false;
        }

        /// <summary>
        /// Reads tag/value pairs in any order until ENDCAMPO. Tags that are absent leave their
        /// fields unchanged. On an unknown tag it shows a warning and returns false, with fields
        /// read so far already updated and the stream left just after that tag. A stream that ends
        /// before ENDCAMPO makes ReadInt16 throw.
        /// </summary>
        public bool LePGL(BinaryReader rd)
        {
            bool terminou = false;
            while (!terminou)
            {
                // Casting the raw Int16 to the enum does not validate it, so any value without a
                // matching case falls to the default branch.
                switch((TCmdPGL) rd.ReadInt16())
                {
                    case TCmdPGL.LINHA:
                        _Linha=rd.ReadInt16();
                         break;
                    case TCmdPGL.COLUNA:
                         _Coluna=rd.ReadInt16();
                        break;
                    case TCmdPGL.MODO:
                        _modo=(TModo)rd.ReadInt16();
                        break;
                    case TCmdPGL.FUNCAO:
                        _funcao=(FuncaoCampo.TCodFuncCampo)rd.ReadInt16();
                        break;
                    case TCmdPGL.NFUNC:
                        _NFunc=rd.ReadInt16();  
                        break;
                    case TCmdPGL.ENDCAMPO:
                        terminou=true;
                        break;
                    default:
                         System.Windows.Forms.MessageBox.Show("Comando Campo desconhecido","Campo.Lepgl",System.Windows.Forms.MessageBoxButtons.OK,
                                                          System.Windows.Forms.MessageBoxIcon.Warning);
                        return false;
                }
            }
            return true;
        }
    }
}
