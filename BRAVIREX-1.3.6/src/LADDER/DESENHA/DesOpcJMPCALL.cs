namespace LADDER.DESENHA {
//---------------------------------------------------------------
public class DesOpcJMPCALL
{
}
}
