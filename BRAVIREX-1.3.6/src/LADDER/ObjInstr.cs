/*
 * Defines the instruction objects a ladder line is built from. A base class holds the opcode,
 * drawing position, size and cursor box, and subclasses set default sizes and address formats for
 * each instruction family. Opc_NULL adds a line-start type, a parallel-line flag with its height,
 * and reading and writing of its type as tagged 16-bit values in a PGL stream. InstrTempCont also
 * turns presets and accumulated values into display text.
 */
using System.Drawing;
using System.IO;

namespace LADDER
{
	//---------------------------------------------------------------
public class ObjInstr {
	/// <summary>
	/// Read by the cursor and drawing code to decide how an instruction is cast and handled.
	/// </summary>
	public LADDERDEFS.TOpCode OpCode;
	/// <summary>
	/// Drawing position, set by DesenhaInstr just before the per-opcode drawer runs.
	/// </summary>
	public Point PosDes;
	public int Width;
	public int Height;
	/// <summary>
	/// Box the cursor is drawn in while PosLin points at this instruction.
	/// </summary>
	public Rectangle CursorRect;

	// copia da instrucao, para o backup da linha (BackLinha)
	public ObjInstr Copia() { return (ObjInstr)MemberwiseClone(); }
}
//---------------------------------------------------------------
public class InstrBitSimples : ObjInstr 
{
	public int NumCEndr;
	public int NumLetra;
	public bool fMonitON;

    public InstrBitSimples()
	{
		// 40 by 20 with 3 address digits and 1 letter, matching VerifNumCEndr and VerifNumLetra
		// for CTT and OUT.
		Width = 40;
		Height = 20;
		NumCEndr = 3;
		NumLetra = 1;
        fMonitON = false;
	}
}

//---------------------------------------------------------------
public class InstrAvancMultiplas : ObjInstr
{
    public int NumCEndr;
    public int NumLetra;
    public int Tipo=0;
    public int numPontos;
    /// <summary>
    /// Fixed at 16 entries; a memberwise copy made by Copia shares this array with the original.
    /// </summary>
    public int[] posYPontos = new int[16];

    public InstrAvancMultiplas()
    {
        Height = 0;
        Width = 70;
        NumCEndr = 2;
        NumLetra = 2;
    }
}

//---------------------------------------------------------------
public class InstrParalelo : ObjInstr
{
	/// <summary>
	/// Height of the vertical connector DesOpcPar.DesParalelo draws below PosDes.
	/// </summary>
	public int ParHeight;
	public int Tipo;

    public InstrParalelo()
	{
		Tipo = 0;
		Width = 6;
		Height = 20;
	}
}

//---------------------------------------------------------------
public class InstrTempCont : ObjInstr
{
	public const int NumCEndr = 2;
	public const int NumLetra = 1;
	private const string KLETRA_TMP = "T";
	private const string KLETRA_CTD = "C";

	public int Preset;
	public int Efetivo;

    public InstrTempCont()
	{
		Width = 70;
		Height = 0;
		Preset = 0;
		Efetivo = 0;
	}

public static string StrPreset(Opc_TMRCTD instr)
{
string s = "";

    switch (instr.Tipo)
    {
    case LADDERDEFS.TTmrCtd.TMRUP10:
    case LADDERDEFS.TTmrCtd.TMRDN10:
        // 10-type timers divide by 100 and 100-type timers by 10, e.g. a Preset of 250 gives 2.5
        // or 25.0 before formatting; the decimal separator follows the current culture. Counters
        // print the raw integer, and an unknown type prints an empty string.
        s = (instr.Preset / 100f).ToString("#0.#0");
        break;
    case LADDERDEFS.TTmrCtd.TMRUP100:
    case LADDERDEFS.TTmrCtd.TMRDN100:
        s = (instr.Preset / 10f).ToString("##0.0");
        break;
    case LADDERDEFS.TTmrCtd.CTDUP:
    case LADDERDEFS.TTmrCtd.CTDDN:
        s = instr.Preset.ToString();
        break;
    }

    return s;
}

public static string StrEfetivo(Opc_TMRCTD instr)
{
string s = "";

    switch (instr.Tipo)
    {
    case LADDERDEFS.TTmrCtd.TMRUP10:
    case LADDERDEFS.TTmrCtd.TMRDN10:
        // Same scaling as StrPreset, applied to Efetivo.
        s = (instr.Efetivo / 100f).ToString("#0.#0");
        break;
    case LADDERDEFS.TTmrCtd.TMRUP100:
    case LADDERDEFS.TTmrCtd.TMRDN100:
        s = (instr.Efetivo / 10f).ToString("##0.0");
        break;
    case LADDERDEFS.TTmrCtd.CTDUP:
    case LADDERDEFS.TTmrCtd.CTDDN:
        s = instr.Efetivo.ToString();
        break;
    }
    return s;
}
}

//---------------------------------------------------------------
public class InstrJumpCall : ObjInstr
{
	public const int NumCEndr = 2;
	public const int NumLetra = 1;

    public InstrJumpCall()
	{
		Width = 70;
		Height = 40;
	}
}

//---------------------------------------------------------------
public class Opc_NULL : ObjInstr
{
public LADDERDEFS.TTipoNull Tipo;
public int NumBytes;
public int ParHeight;

/// <summary>
/// fDesPar and IsParalelo both return the same private flag.
/// </summary>
public bool fDesPar { get { return fdespar; } }
public bool IsParalelo
{
	get { return fdespar ; }
}
private bool fdespar;

public Opc_NULL(LADDERDEFS.TTipoNull tipo)
{
    InitOpc(tipo);
}

public Opc_NULL()
{
	// Without an argument the type is NINILIN.
	InitOpc(LADDERDEFS.TTipoNull.NINILIN);
}

//___________________________________________________________

private void InitOpc(LADDERDEFS.TTipoNull tipo)
{
	Width = 5;
	Height = 20;
	OpCode = LADDERDEFS.TOpCode.NULL;
	fdespar = false;
	Tipo = tipo;
	NumBytes = 0;
}

//___________________________________________________________

public void SETParalelo(int h)
{
	// ParHeight matters only while the flag is set; RESParalelo clears the flag and leaves the old
	// height.
	fdespar = true;
	ParHeight = h;
}

//___________________________________________________________

public void RESParalelo()
{
	fdespar = false;
}

//___________________________________________________________

private enum TCmdPGL : short
{
    OPCODE=1,
    TIPO=2,
    ENDCMDPGL=999
}

public void SalvaPGL(BinaryWriter wr)
{
    // Writes five 16-bit values: the OPCODE tag, the opcode, the TIPO tag, the type and the end
    // tag.
    wr.Write((short)TCmdPGL.OPCODE);//1
    wr.Write((short)OpCode);

    wr.Write((short)TCmdPGL.TIPO);//2
    wr.Write((short)Tipo);
    
    wr.Write((short)TCmdPGL.ENDCMDPGL);//999
}

//___________________________________________________________

public bool LePGL(BinaryReader rd)
{
bool fFim = false;
short cmdpgl;

	do
	{
		// Reads tags until the end tag. Only TIPO and the end tag are accepted, so the stream must
		// already be past the OPCODE tag and value that SalvaPGL writes first. Running out of data
		// throws EndOfStreamException from ReadInt16.
		cmdpgl = rd.ReadInt16();
        switch ((TCmdPGL)cmdpgl)
        {
        case TCmdPGL.TIPO:
            Tipo = (LADDERDEFS.TTipoNull)rd.ReadInt16();
            break;
        case TCmdPGL.ENDCMDPGL:
            fFim = true;
            break;
        default:
			// Any other tag shows an error box and returns false, with the stream left just after
			// that tag.
			System.Windows.Forms.MessageBox.Show("Comando PGL desconhecido.", "Opc_NULL.LePGL",
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Error);
			return false;
		}

	} while (fFim == false);

    return true;
}
}
}//namespace LADDER
