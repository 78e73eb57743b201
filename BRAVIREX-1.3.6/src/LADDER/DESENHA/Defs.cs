/*
 * Holds the device-dependent drawing palette in static fields shared by all drawing classes, plus
 * the DesLadder object that prepares a surface and draws instructions and the cursor on it.
 * DesLadder.Inicializa must run before any drawing: it stores the Graphics in Defs.grpLadder,
 * fills the palette for video or printer and clears the surface with the palette background.
 * DesenhaInstr then records each instruction's drawing position and hands it to the matching
 * per-opcode drawer, which reads the shared pens, fonts and brushes.
 */
using System.Drawing;

namespace LADDER.DESENHA {
///<summary>
///Classe Defs: classe de definições da biblioteca de Desenho via GDI
///</summary>
public class Defs
{
///<summary>
/// Define dispositivos para desenho: Vídeo ou Impressora
///</summary>
public enum TDvcDes : short
{
	///<summary>
	///Desenho no Video
	///</summary>
	VIDEO,

	///<summary>
	///Desenho na Impressora
	///</summary>
	PRT
}
    

    /// <summary>
    /// Shared drawing resources used by every Des* class; Inicializa refills them for the chosen
    /// device, disposing the earlier objects first.
    /// </summary>
    public static Pen mPen_Des;
    public static Font mFont_Des;
    public static Brush mBrush_Des;

    public static Pen mPen_Endr;
    public static Font mFont_Endr;
    public static Brush mBrush_Endr;

    public static Pen mPen_Tag;
    public static Font mFont_Tag;
    public static Brush mBrush_Tag;

    public static Pen mPen_M;
    public static Font mFont_M;
    public static Brush mBrush_M;

    /// <summary>
    /// Background colour of the active palette; Inicializa clears the surface with it and
    /// DesLadder.BackCor reads and writes this same static field.
    /// </summary>
    public static System.Drawing.Color BackCor;
	/// <summary>
	/// Surface every drawer paints on; set by DesLadder.Inicializa and shared by all DesLadder
	/// objects.
	/// </summary>
	public static Graphics grpLadder;
	public static bool fMonit = false;
    
    /// <summary>
    /// Video palette: yellow drawing on navy, white address text, a lime pen 8 wide and 8-point
    /// fonts.
    /// </summary>
    public static void InitParamDesVideo()
    {
        // Disposes the previous palette first, so repeated initialisation releases the old GDI
        // objects instead of abandoning them.
        LiberaParamDes();
        mFont_Endr = new Font("Verdana", 8F, FontStyle.Regular);
        mBrush_Endr = new SolidBrush(Color.White);

        mFont_Des = new Font("Arial", 8F, FontStyle.Bold);
        mBrush_Des = new SolidBrush(Color.Yellow);
        mPen_Des = new Pen(Color.Yellow, 2);

        mFont_Tag = new Font("Verdana", 8F, FontStyle.Regular);
        mBrush_Tag = new SolidBrush(Color.Yellow);

        mPen_M = new Pen(Color.Lime, 8);
        mFont_M = new Font("Arial", 8F, FontStyle.Bold);
        mBrush_M = new SolidBrush(Color.Lime);

        BackCor = Color.Navy;
    }

    /// <summary>
    /// Printer palette: everything black on white, with 6-point fonts and thinner pens than the
    /// video palette.
    /// </summary>
    public static void InitParamDesPRT()
    {
        LiberaParamDes();
        mFont_Endr = new Font("Courier new", 6F, FontStyle.Bold);
        mBrush_Endr = new SolidBrush(Color.Black);

        mFont_Des = new Font("Arial", 6F, FontStyle.Bold);
        mBrush_Des = new SolidBrush(Color.Black);
        mPen_Des = new Pen(Color.Black, 1);

        mFont_Tag = new Font("Courier new", 6F, FontStyle.Bold);
        mBrush_Tag = new SolidBrush(Color.Black);

        mPen_M = new Pen(Color.Black,6);
        mFont_M = new Font("Arial", 6F, FontStyle.Bold);
        mBrush_M = new SolidBrush(Color.Black);

        BackCor = Color.White;
    }

    // libera pens, fontes e pincéis da paleta anterior
    static void LiberaParamDes()
    {
        // On the first call every field is null and nothing is disposed; the fields are not
        // cleared, so they refer to disposed objects until the Init method assigns new ones right
        // after.
        foreach (System.IDisposable obj in new System.IDisposable[] { mPen_Des, mFont_Des, mBrush_Des,
                 mFont_Endr, mBrush_Endr, mFont_Tag, mBrush_Tag, mPen_M, mFont_M, mBrush_M })
            if (obj != null) obj.Dispose();
    }
}
//----------------------------------------------------------
//----------------------------------------------------------
public class DesLadder
{
	/// <summary>
	/// Row height in pixels of a rung line; declared but not referenced.
	/// </summary>
	private const int KHLIN = 46;

	/// <summary>
	/// Bottom-right limit of the drawing area; DesCursor uses its X to size the cursor box at -1.
	/// </summary>
	private Point pmax;
	private Point pinilindes;            //reservada para uso da função DesCursor

/// <summary>
/// Red pen of width 2, owned by each DesLadder and used only for the cursor.
/// </summary>
private Pen cursor_pen;

public DesLadder() => cursor_pen = new Pen(Color.Red, 2f);

/// <summary>
/// Reads and writes the static Defs.BackCor, so a value set here affects every drawer and is
/// replaced by the next Inicializa.
/// </summary>
public Color BackCor {
    get { return Defs.BackCor; }
    set { Defs.BackCor = value; }
}

public Point PMax {
    get { return pmax; }
    set { pmax = value; }
}

public Point PIniLinDes {
    get { return pinilindes; }
    set { pinilindes = value; }
}

public void Inicializa(Graphics grpDes,
    Defs.TDvcDes dvcDes, 
    Point p_inilin, Point Pmax)
{
    Defs.grpLadder = grpDes;
    pmax = Pmax;
    pinilindes = p_inilin;

    // Picks the palette; any value other than VIDEO or PRT keeps the previous palette.
    switch(dvcDes)
    {
    case Defs.TDvcDes.VIDEO:
        Defs.InitParamDesVideo();
        break;
    case Defs.TDvcDes.PRT:
        Defs.InitParamDesPRT();
        break;
    }

    // Clear runs after the palette is chosen, so the surface gets that palette's background.
    Defs.grpLadder.Clear(Defs.BackCor);
}

//___________________________________________________________

void DesenhaInstr(ObjInstr instr, Point pdes, COMENT.ListComentarios lstCmt)
{
Opc_NULL opc_null;
Opc_CTT opc_ctt;
Opc_IPAR opc_ipar;
Opc_PPAR opc_ppar;
Opc_FPAR opc_fpar;
Opc_OUT opc_out;
Opc_TMRCTD opc_tmrctd;
Opc_SEL opc_sel;
Opc_INA opc_ina;
Opc_OUTA opc_outa;
Opc_JMPCALL opc_jmpcall;

    // PosDes is set before dispatch because the drawers read their position from the instruction.
    instr.PosDes = pdes;
	switch (instr.OpCode)
    {
        case LADDERDEFS.TOpCode.NULL:
            opc_null = (Opc_NULL)instr;
            DesOpcNULL.DesInstr(opc_null);
            // A NULL draws its parallel line only when its parallel flag is set.
            if (opc_null.fDesPar)
                DesOpcNULL.DesParalelo(opc_null);
            break;
        case LADDERDEFS.TOpCode.CTT:
            opc_ctt = (Opc_CTT)instr;
            // Only the CTT and OUT drawers receive the comment list.
            DesOpcCTT.DesInstr(opc_ctt, lstCmt);
            break;
        case LADDERDEFS.TOpCode.OUT:
            opc_out = (Opc_OUT)instr;
            DesOpcOUT.DesInstr(opc_out, lstCmt);
            break;
        case LADDERDEFS.TOpCode.TMRCTD:
            opc_tmrctd = (Opc_TMRCTD)instr;
            DesOpcTMRCTD.DesInstr(opc_tmrctd);
            break;
        case LADDERDEFS.TOpCode.IPAR:
            opc_ipar = (Opc_IPAR)instr;
            // IPAR and FPAR draw their body before the vertical parallel line; a PPAR draws the
            // line first, and only when flagged.
            DesOpcPar.DesInstr(opc_ipar, false);
            DesOpcPar.DesParalelo(opc_ipar);
            break;
        case LADDERDEFS.TOpCode.PPAR:
            opc_ppar = (Opc_PPAR)instr;
            if (opc_ppar.fDesPar)
                DesOpcPar.DesParalelo(opc_ppar);
            DesOpcPar.DesInstr(opc_ppar, true);
            break;
        case LADDERDEFS.TOpCode.FPAR:
            opc_fpar = (Opc_FPAR)instr;
            DesOpcPar.DesInstr(opc_fpar, false);
            DesOpcPar.DesParalelo(opc_fpar);
            break;
        case LADDERDEFS.TOpCode.SEL:
            opc_sel = (Opc_SEL)instr;
            DesOpcSEL.DesInstr(opc_sel);
            break;
        case LADDERDEFS.TOpCode.INA:
            opc_ina = (Opc_INA)instr;
            DesOpcINA.DesInstr(opc_ina);
            break;
        case LADDERDEFS.TOpCode.OUTA:
            opc_outa = (Opc_OUTA)instr;
            DesOpcOUTA.DesInstr(opc_outa);
            break;
        case LADDERDEFS.TOpCode.JMPCALL:
            opc_jmpcall = (Opc_JMPCALL)instr;
            DesOpcJMPCALL.DesInstr(opc_jmpcall);
            break;
        // Other opcodes draw nothing, although PosDes has already been updated.
        default:
			break;
    }
}

//___________________________________________________________

public void DesCursor(Ladder ladder)
{
	// At PosLin -1 there is no instruction box, so a rectangle is derived from the line start and
	// the area limit instead.
	if(ladder.Cursor.PosLin != -1){
		Defs.grpLadder.DrawRectangle(cursor_pen, ladder.Cursor.Instr.CursorRect);
	}
	else {
		// e.g. pinilindes (20,60) and pmax.X 600 give a box at (2,11) of width 598 and height 25.
		Defs.grpLadder.DrawRectangle(cursor_pen, pinilindes.X-18 , 
			pinilindes.Y-49 , pmax.X-2 , pinilindes.Y-35);
	}
}

} //class
} //namespace
