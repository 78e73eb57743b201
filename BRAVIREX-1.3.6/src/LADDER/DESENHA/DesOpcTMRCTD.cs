namespace LADDER.DESENHA {
//---------------------------------------------------------------
public class DesOpcTMRCTD
{
}
}
