namespace LADDER.DESENHA {
//---------------------------------------------------------------
public class DesOpcINA
{
}
}
