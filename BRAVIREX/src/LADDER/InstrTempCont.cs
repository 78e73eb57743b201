/*
 * Holds the preset and effective values of a timer or counter, both 0 at start, in a 70-wide box
 * whose height starts at 0, and formats each value for display by the instruction's type.
 */
using System;

namespace LADDER
{
    public class InstrTempCont : ObjInstr
    {
        public const int NumCEndr = 2;
        public const int NumLetra = 1;

        private const String KLETRA_TMP = "T";
        private const String KLETRA_CTD = "C";

        public int Preset;
        public int Efetivo;

        public InstrTempCont()
        {
            Width = 70;
            Height = 0;

            Preset = 0;
            Efetivo = 0;
        }

        /// <summary>
        /// TMRUP10 and TMRDN10 are divided by 100 and TMRUP100 and TMRDN100 by 10: Preset 1234 on
        /// TMRUP10 gives 12.34, Preset 75 on TMRDN100 gives 7.5. Counters show the raw integer, and
        /// any other type gives an empty string; the decimal separator follows the current culture.
        /// </summary>
        public static String StrPreset( Opc_TMRCTD instr)
        {
            String s = "";

            switch( instr.Tipo)
            {
                case LADDERDEFS.TTmrCtd.TMRUP10:
                case LADDERDEFS.TTmrCtd.TMRDN10:
                    s = ((float) instr.Preset / 100f).ToString( "#0.#0");
                    break;
                case LADDERDEFS.TTmrCtd.TMRUP100:
                case LADDERDEFS.TTmrCtd.TMRDN100:
                    s = ((float) instr.Preset / 10f).ToString( "##0.0");
                    break;
                case LADDERDEFS.TTmrCtd.CTDUP:
                case LADDERDEFS.TTmrCtd.CTDDN:
                    s = instr.Preset.ToString();
                    break;
            }

            return s;
        }

        /// <summary>
        /// Same scaling and formats as StrPreset, applied to Efetivo; change both together so the
        /// preset and effective texts in the box keep the same form.
        /// </summary>
        public static String StrEfetivo( Opc_TMRCTD instr)
        {
            String s = "";

            switch( instr.Tipo)
            {
                case LADDERDEFS.TTmrCtd.TMRUP10:
                case LADDERDEFS.TTmrCtd.TMRDN10:
                    s = ((float) instr.Efetivo / 100f).ToString( "#0.#0");
                    break;
                case LADDERDEFS.TTmrCtd.TMRUP100:
                case LADDERDEFS.TTmrCtd.TMRDN100:
                    s = ((float) instr.Efetivo / 10f).ToString( "##0.0");
                    break;
                case LADDERDEFS.TTmrCtd.CTDUP:
                case LADDERDEFS.TTmrCtd.CTDDN:
                    s = instr.Efetivo.ToString();
                    break;
            }

            return s;
        }

    }
}
