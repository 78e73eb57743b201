/*
 * Holds one field's line, column, read/write mode, function code and function number, with a flag
 * that the property setters raise only when a value really changes. SalvaPrj writes the field to a
 * project stream as tag/value pairs of 16-bit integers, closes the record with ENDCAMPO and clears
 * the flag. LePrj reads such a tag stream back until it meets ENDCAMPO. Both depend on the numbers
 * in TCmdPrj, since those numbers are what the stream stores.
 */
using System.IO;

namespace GaltaNex.TALNELIA
{
/****************************************************************************/
    public class Campo
    {
/*** enum *******************************************************************/
        public enum TModo : short { READ = 0, WRITE = 1 };

        /// <summary>
        /// Tags written before each value in the project stream; their numbers are what is stored
        /// on disk, so renumbering one stops streams saved earlier from reading back.
        /// </summary>
        public enum TCmdPrj : short
        {
            FUNCAO = 1, LINHA = 2, COLUNA = 3, MODO = 4, NFUNC = 5, ENDCAMPO = 999
        };
       
/*** variaveis 'locais' *****************************************************/
            
        private TModo _modo;
        
        private GaltaNex.TALNELIA.FuncaoCampo.TCodFuncCampo _funcao;
        private int _Linha;
        private int _Coluna;
        private int _NFunc;

        /// <summary>
        /// Dirty flag raised by the property setters on a real change and cleared by SalvaPrj; the
        /// full constructor sets it false and LePrj does not touch it.
        /// </summary>
        private bool _falterado;
    /*** construtores ***********************************************************/
        public Campo()
        {
        }
        //----------------------------------------------------------------------
        public Campo(FuncaoCampo.TCodFuncCampo func, TModo modo, int nfunc, 
                        int linha, int coluna)
        {
            _funcao = func;
            _modo = modo;
            _NFunc = nfunc;
            _Linha = linha;
            _Coluna = coluna;
            _falterado = false;

        }
    /*** properties *************************************************************/
        //----------------------------------------------------------------------
        public TModo Modo
        {
            get { return _modo;}
            // A setter that receives the current value does nothing, so only a real change marks
            // the field for saving; the other setters below follow the same rule.
            set { if(value!=_modo)   { _modo = value;   _falterado=true;  } }
        }

        //----------------------------------------------------------------------
        public FuncaoCampo.TCodFuncCampo Funcao
        {
            get { return _funcao; }
            set { if (value != _funcao) { _funcao = value; _falterado = true; } }
        }
        //----------------------------------------------------------------------
        public int Linha
        {
            get { return _Linha; }
            set { if (value != _Linha) { _Linha = value; _falterado = true; } }
        }
        //----------------------------------------------------------------------
        public int Coluna
        {
            get { return _Coluna; }
            set { if (value != _Coluna) { _Coluna = value; _falterado = true; } }
        }
        //----------------------------------------------------------------------
        public int NFunc
        {
            get { return _NFunc; }
            set { if (value != _NFunc) { _NFunc = value; _falterado = true; } }
        }
        //----------------------------------------------------------------------
        public bool fAlterado
        {
            get { return _falterado; }
        }
        
    /*** metodos publicos *******************************************************/
        //---------------------------------------------------------------------
        public void SalvaPrj(BinaryWriter wr)
        {
            // Each value goes out as a tag short followed by a value short; with Linha 3 and
            // Coluna 7 the stream begins 2, 3, 3, 7, and the whole field is eleven shorts, 22
            // bytes.
            wr.Write((short)TCmdPrj.LINHA);
            wr.Write((short)_Linha);
            wr.Write((short)TCmdPrj.COLUNA);
            wr.Write((short)_Coluna);
            wr.Write((short)TCmdPrj.MODO);
            wr.Write((short)_modo);
            wr.Write((short)TCmdPrj.FUNCAO);
            wr.Write((short)_funcao);
            wr.Write((short)TCmdPrj.NFUNC);
            wr.Write((short)_NFunc);
            // ENDCAMPO carries no value and marks where this field's record stops for LePrj.
            wr.Write((short)TCmdPrj.ENDCAMPO);

            // After writing, the in-memory field matches what was saved, so it is no longer marked
            // as changed.
            _falterado = false;
        }
        //---------------------------------------------------------------------
        public bool LePrj(BinaryReader rd)
        {
            bool ft_sai = false;
            do
            {
                // Tags may arrive in any order or repeat, and the last value read wins; a tag that
                // never appears leaves its field as it was. ReadInt16 throws EndOfStreamException
                // if the stream ends before ENDCAMPO.
                TCmdPrj cmd = (TCmdPrj)rd.ReadInt16();
                switch (cmd)
                {
                    case TCmdPrj.LINHA:
                        _Linha = rd.ReadInt16(); break;
                    case TCmdPrj.COLUNA:
                        _Coluna = rd.ReadInt16(); break;
                    case TCmdPrj.MODO:
                        _modo = (TModo)rd.ReadInt16(); break;
                    case TCmdPrj.FUNCAO:
                        _funcao = (FuncaoCampo.TCodFuncCampo)rd.ReadInt16(); break;
                    case TCmdPrj.NFUNC:
                        _NFunc = rd.ReadInt16(); break;
                    case TCmdPrj.ENDCAMPO:
                        ft_sai = true; break;

                    default:
                        // An unknown tag stops the read after showing a message; fields read
                        // before it keep their new values, and the reader is left just past the
                        // bad tag.
                        GBL.Msg.MostraMsgOk("Comando Campo desconhecido em Campo.Lepgl");
                        return false;
                }
            }
            while (ft_sai == false);
            return true;
        }
    } //----------------------------------------------------------------------

/****************************************************************************/
} //----------------------------------------------------------------------
