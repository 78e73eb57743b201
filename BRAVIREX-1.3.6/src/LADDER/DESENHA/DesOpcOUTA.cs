namespace LADDER.DESENHA {
//---------------------------------------------------------------
public class DesOpcOUTA
{
}
}
