namespace LADDER.DESENHA {
//---------------------------------------------------------------
public class DesOpcSEL
{
}
}
