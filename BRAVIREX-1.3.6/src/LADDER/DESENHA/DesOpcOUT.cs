namespace LADDER.DESENHA {
//---------------------------------------------------------------
public class DesOpcOUT
{
}
}
