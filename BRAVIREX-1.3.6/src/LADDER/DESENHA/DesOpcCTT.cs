namespace LADDER.DESENHA {
//---------------------------------------------------------------
public class DesOpcCTT
{
}
}
