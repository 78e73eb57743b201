/*
 * A TextBox for typing a hex address in overwrite mode, with its text mirrored in sendr. With
 * fMostraLetra on, a prefix of numletra characters comes first and cannot be edited, followed by
 * numcendr hex digits. Each edit changes sendr, then parses the digits back into ValHex, whose
 * setter rebuilds Text and sendr. Set Opcode before ValHex, since the setter relies on the counts
 * that Opcode computes.
 */
using System;

namespace GaltaNex.TALNELIA
{
    #region TextEndrHexa
    public class TextEndrHexa : System.Windows.Forms.TextBox
    {
        int valhex;
        LADDERDEFS.TOpCode opcode;
        int numcendr;
        int numletra;
        bool fmostraletra;
        private System.ComponentModel.Container components = null;
        char[] sendr= new char[6];

        public TextEndrHexa(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            InitializeComponent();
            this.Init();
        }
        public TextEndrHexa()
        {
            InitializeComponent();
            this.Init();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        private void Init()
        {
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextEndrHexa_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextEndrHexa_KeyPress);
            this.Enter += new System.EventHandler(this.TextEndrHexa_Enter);
        }

        public bool fMostraLetra
        {
            get { return fmostraletra; }
            set { fmostraletra = value; }
        }
        public int ValHex
        {
            get { return valhex; }
            set
            {
                valhex = value;
                if (fmostraletra)
                {
                    this.Text = LADDER.InstrGeral.StrLetraEndr(valhex, opcode);
                }
                else
                {
                    string endrstr = LADDER.InstrGeral.StrEndr(valhex);
                    // Keeps the text from index 4 - numcendr, so a four-character address with
                    // numcendr 3 shows only its last three characters; there is no prefix here, so
                    // numletra becomes 0.
                    Text = endrstr.Substring(4 - numcendr);
                    numletra = 0;
                }
                sendr = Text.ToCharArray();
            }
        }

        public LADDERDEFS.TOpCode Opcode
        {
            get { return opcode; }
            set
            {
                opcode = value;
                numcendr = LADDER.InstrGeral.VerifNumCEndr(opcode);
                numletra = LADDER.InstrGeral.VerifNumLetra(opcode);
            }
        }
        private int ConvertSendrVal()
        {
            char[] s = new char[numcendr];
            // Only the digits after the prefix are parsed; with numletra 0 and numcendr 3, the
            // text "0C8" gives 0xC8 = 200.
            Array.Copy(sendr, numletra, s, 0, numcendr);
            return UTIL.Conv.CHexVal(s);
        }
        #region Eventos
        private void TextEndrHexa_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            int sel = this.SelectionStart;
            bool fupd = false;
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Back:
                    // Backspace clears the digit left of the caret and steps back, but never into
                    // the prefix.
                    if (sel > numletra)
                    {
                        sel--;
                        sendr[sel] = '0';
                        fupd = true;
                    }
                    break;
                case System.Windows.Forms.Keys.Space:
                case System.Windows.Forms.Keys.Delete:
                    // Space and Delete clear the digit under the caret and move right; on the
                    // prefix they only move.
                    if (sel < sendr.Length)
                    {
                        if (sel >= numletra)
                            sendr[sel] = '0';
                        sel++;
                        fupd = true;
                    }
                    break;
                case System.Windows.Forms.Keys.Left:
                    if (sel > numletra)
                    {
                        sel--; fupd = true;
                    } break;

                // Right only moves the caret, so no rebuild is needed.
                case System.Windows.Forms.Keys.Right:
                    if (sel < sendr.Length)
                        sel++;
                    break;
            }
            if (fupd)
                this.ValHex = this.ConvertSendrVal();
            this.SelectionStart = sel;
            e.Handled = true;
        }
        private void TextEndrHexa_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            char c = e.KeyChar;
            int sel = this.SelectionStart;
            // Hex characters overwrite the one at the caret and advance it; any other character is
            // dropped because the event is marked handled.
            if (UTIL.cUtil.IsCharHex(c))
            {
                if (sel < sendr.Length) 
                {
                    if (fmostraletra)
                    {
                        if (sel >= numletra)
                            sendr[sel] = c;
                    }
                    else sendr[sel] = c;
                    sel++;
                }
            }
            // The value is reparsed and the text rebuilt on every key press, so a key on the
            // prefix or past the last digit leaves the value unchanged.
            this.ValHex = this.ConvertSendrVal();
            this.SelectionStart = sel;
            e.Handled = true;
        }
        private void TextEndrHexa_Enter(object sender, System.EventArgs e)
        {
            // On focus, the caret goes to the first digit after the prefix.
            this.SelectionStart = numletra;
            this.SelectionLength = 0;
        }
        #endregion
    }
    #endregion
}
