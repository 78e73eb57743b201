namespace LADDER
{
    public class InstrParalelo : ObjInstr
    {
        public int ParHeight;           // altura do paralelo ...
        public int Tipo;                // define se eh instr PAR de inicio \ fim ;
                                        // 0 = normal, 1 = instr ipar, 2 = instr ppar \ fpar;
                                        // 2 soh eh definido depois de IPAR ser calculado ;

        public InstrParalelo()
        {
            Tipo = 0;
            Width = LADDERDEFS.CONST.KINSTRPAR_WIDTH;
            Height = LADDERDEFS.CONST.KINSTRPAR_HEIGHT;
        }
    }
}
