/*
 * Holds one comment, an integer address paired with a text tag, and tracks whether either has
 * changed since it was built or last saved. It also writes and reads the comment as a tagged
 * binary record. SalvaPrj writes each field as a short command code followed by its value and ends
 * with ENDCOMENT. LePrj reads codes in any order until ENDCOMENT, so a record without a field
 * keeps that field's current value.
 */
using System.IO;

namespace GaltaNex.TALNELIA
{
/****************************************************************************/
    // um comentário: endereço e tag
    public class Coment
    {
/*** enum *******************************************************************/
        public enum TCmdPrj : short
        {
            /// <summary>
            /// Codes are written as 16-bit values and must stay distinct, since LePrj dispatches on
            /// them; ENDCOMENT closes one record.
            /// </summary>
            ENDR = 1, TAG = 2, ENDCOMENT = 999
        };

/*** variaveis 'locais' *****************************************************/
        private int _Endr;
        private string _Tag = "";
        private bool _falterado;

/*** construtores ***********************************************************/
        public Coment()
        {
        }
        //----------------------------------------------------------------------
        public Coment(int endr, string tag)
        {
            _Endr = endr;
            _Tag = tag;
            _falterado = false;
        }
/*** properties *************************************************************/
        //----------------------------------------------------------------------
        public int Endr
        {
            get { return _Endr; }
            // Assigning the current value leaves fAlterado untouched; only a real change marks the
            // comment altered.
            set { if (value != _Endr) { _Endr = value; _falterado = true; } }
        }
        //----------------------------------------------------------------------
        public string Tag
        {
            get { return _Tag; }
            // Strings are compared by value, so an equal but distinct string instance is not a
            // change.
            set { if (value != _Tag) { _Tag = value; _falterado = true; } }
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
            wr.Write((short)TCmdPrj.ENDR);
            wr.Write(_Endr);
            wr.Write((short)TCmdPrj.TAG);
            wr.Write(_Tag);
            wr.Write((short)TCmdPrj.ENDCOMENT);
            // After writing, the stored record matches memory, so the change flag is cleared.
            _falterado = false;
        }
        //---------------------------------------------------------------------
        public bool LePrj(BinaryReader rd)
        {
            bool ft_sai = false;
            do
            {
                TCmdPrj cmd = (TCmdPrj)rd.ReadInt16();
                switch (cmd)
                {
                    case TCmdPrj.ENDR:
                        // Fields are set directly, bypassing the property setters, so reading does
                        // not touch fAlterado.
                        _Endr = rd.ReadInt32(); break;
                    case TCmdPrj.TAG:
                        _Tag = rd.ReadString(); break;
                    case TCmdPrj.ENDCOMENT:
                        ft_sai = true; break;
                    default:
                        // An unknown code ends reading with a message and false; the stream is
                        // left just past that code, with its data unread.
                        GBL.Msg.MostraMsgOk("Comando desconhecido em Coment.LePrj");
                        return false;
                }
            }
            while (ft_sai == false);
            return true;
        }
    }
/****************************************************************************/
}
