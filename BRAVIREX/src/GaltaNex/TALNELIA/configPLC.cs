/*
 * Keeps the PLC address ranges and scalar settings: timer/counter, SEL, analog inputs and outputs,
 * and Modbus slave address. It writes them to the project file, and reads them back, as tagged
 * 16-bit records. All fields are static, so every ConfigPLC instance shares the same values and
 * the same change flag. Inicializa loads the ranges and defaults, each setter raises falterado
 * only on a real change, and SalvaPrj and a successful LePrj clear it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LADDERDEFS;
using GaltaNex;

namespace GaltaNex.TALNELIA
{
	public class ConfigPLC
	{
        /// <summary>
        /// Only the ED, SD and INTERNO bounds are exposed and saved. The BT, LED and Endr fields
        /// are set only by Inicializa.
        /// </summary>
        private static RangeEndr    rng;                            // Range de Endr
        private static short        tmrctd;                         // Range de Tempo
        private static short        sel;                            // Instrucao SEL Const
        private static short        ea;                             // AN Entradas Const.
        private static short        sa;                             // AN Saidas Const.
        private static int          slaveaddr;                      // Modbus Slave Address
        /// <summary>
        /// Shared change flag. Setters raise it; Inicializa, the constructor, SalvaPrj and a
        /// successful LePrj clear it.
        /// </summary>
        private static bool         falterado;

        // Projeto de Arquivo
        private enum TCmdPrj : short
		{
			/// <summary>
			/// Each record is a short tag followed by a short value; ENDCMDPRJ has no value. Tags 5
			/// to 8 are never written by SalvaPrj, and LePrj treats them as unknown.
			/// </summary>
			CMDEDINI				= 1,
			CMDEDFIM				= 2,
			CMDSDINI				= 3,
			CMDSDFIM				= 4,
			CMDBTINI				= 5,
			CMDBTFIM				= 6,
			CMDITINI				= 7,
			CMDITFIM				= 8,
			CMDTMRCTD				= 9,
			CMDSEL					= 10,
			CMDEA				    = 11,
			CMDSA					= 12,
            CMDslaveaddress		    = 13,
			ENDCMDPRJ			    = 999,
		}

        // Informa se os dados do Config.PLC foram alterados ou nao
        public bool fAlterado
        {
            get { return falterado; }
        }
        public RangeEndr Range
        {
            get { return rng; }
        }
        public short ED_Ini
        {
            get { return rng.ED_Ini; }
            // Each setter compares first, so assigning an unchanged value leaves the flag as it
            // was.
            set { if(value != rng.ED_Ini) falterado = true; rng.ED_Ini = value; }
        }
        public short ED_Fim
        {
            get { return rng.ED_Fim; }
            set { if(value != rng.ED_Fim) falterado = true; rng.ED_Fim = value; }
        }
        public short SD_Ini
        {
            get { return rng.SD_Ini; }
            set { if(value != rng.SD_Ini) falterado = true; rng.SD_Ini = value; }
        }
        public short SD_Fim
        {
            get { return rng.SD_Fim; }
            set { if(value != rng.SD_Fim) falterado = true; rng.SD_Fim = value; }
        }
        public short INTERNO_Ini
        {
            get { return rng.INTERNO_Ini; }
            set { if(value != rng.INTERNO_Ini) falterado = true; rng.INTERNO_Ini = value; }
        }
        public short INTERNO_Fim
        {
            get { return rng.INTERNO_Fim; }
            set { if(value != rng.INTERNO_Fim) falterado = true; rng.INTERNO_Fim = value; }
        }
        public short TMRCTD
        {
            get { return tmrctd; }
            set { if(value != tmrctd) falterado = true; tmrctd = value; }
        }
        public short SEL
        {
            get { return sel; }
            set { if(value != sel) falterado = true; sel = value; }
        }
        public short EA
        {
            get { return ea; }
            set { if(value != ea) falterado = true; ea = value; }
        }
        public short SA
        {
            get { return sa; }
            set { if(value != sa) falterado = true; sa = value; }
        }
        public int SlaveAddr
        {
            get { return slaveaddr; }
            set { if(value != slaveaddr) falterado = true; slaveaddr = value; }
        }

        // Construtor
        public ConfigPLC()
        {
            // Since the flag is static, creating any instance clears the pending-change state for
            // all instances.
            falterado = false;
        }

        // Inicializa
        public static void Inicializa(RangeEndr Rng)
        {
            // Scalars get fixed defaults whatever Rng holds. Calling this before LePrj gives any
            // record absent from the file a defined value, and supplies the fields that LePrj
            // never reads.
            rng.ED_Ini = Rng.ED_Ini;
            rng.ED_Fim = Rng.ED_Fim;
            rng.SD_Ini = Rng.SD_Ini;
            rng.SD_Fim = Rng.SD_Fim;
            rng.BT_Ini = Rng.BT_Ini;
            rng.BT_Fim = Rng.BT_Fim;
            rng.LED_Ini = Rng.LED_Ini;
            rng.LED_Fim = Rng.LED_Fim;
            rng.INTERNO_Ini = Rng.INTERNO_Ini;
            rng.INTERNO_Fim = Rng.INTERNO_Fim;
            rng.EndrModCPU = Rng.EndrModCPU;
            rng.EndrBaudRate = Rng.EndrBaudRate;
            rng.EndrEEPROM = Rng.EndrEEPROM;
            rng.EndrHabProg = Rng.EndrHabProg;
            tmrctd = 10;
            sel = 10;
            ea = 5;
            sa = 5;
            slaveaddr = 1;
            falterado = false;
        }

        // Salva no Arquivo PRJ
        public void SalvaPrj(BinaryWriter wr)
        {
            // BinaryWriter writes shorts little-endian, so the block is 11 tag/value pairs of 4
            // bytes plus a 2-byte end tag, 46 bytes in all. Example: slave address 1 is stored as
            // 0D 00 01 00.
            wr.Write((short)TCmdPrj.CMDEDINI);
            wr.Write(rng.ED_Ini);
            wr.Write((short)TCmdPrj.CMDEDFIM);
            wr.Write(rng.ED_Fim);
            wr.Write((short)TCmdPrj.CMDSDINI);
            wr.Write(rng.SD_Ini);
            wr.Write((short)TCmdPrj.CMDSDFIM);
            wr.Write(rng.SD_Fim);
            wr.Write((short)TCmdPrj.CMDITINI);
            wr.Write(rng.INTERNO_Ini);
            wr.Write((short)TCmdPrj.CMDITFIM);
            wr.Write(rng.INTERNO_Fim);
            wr.Write((short)TCmdPrj.CMDTMRCTD);
            wr.Write(tmrctd);
            wr.Write((short)TCmdPrj.CMDSEL);
            wr.Write(sel);
            wr.Write((short)TCmdPrj.CMDEA);
            wr.Write(ea);
            wr.Write((short)TCmdPrj.CMDSA);
            wr.Write(sa);
            wr.Write((short)TCmdPrj.CMDslaveaddress);
            // slaveaddr is narrowed to a short here, and LePrj reads it back with ReadInt16.
            wr.Write((short)slaveaddr);
            wr.Write((short)TCmdPrj.ENDCMDPRJ);
            falterado = false;
        }

        // Le do Arquivo PRJ
        public bool LePrj(BinaryReader rd)
        {
            // Records may come in any order until ENDCMDPRJ, and a value missing from the file
            // keeps its current setting. A truncated stream makes ReadInt16 throw
            // EndOfStreamException.
            bool fFinaliza = false;

            do
            {
                // Any short casts to the enum without error, so unknown tags reach the default
                // branch.
                TCmdPrj cmd = (TCmdPrj)rd.ReadInt16();
                switch (cmd)
                {
                    case TCmdPrj.CMDEDINI:
                        rng.ED_Ini = rd.ReadInt16();
                        break;
                    case TCmdPrj.CMDEDFIM:
                        rng.ED_Fim = rd.ReadInt16();
                        break;
                    case TCmdPrj.CMDSDINI:
                        rng.SD_Ini = rd.ReadInt16();
                        break;
                    case TCmdPrj.CMDSDFIM:
                        rng.SD_Fim = rd.ReadInt16();
                        break;
                    case TCmdPrj.CMDITINI:
                        rng.INTERNO_Ini = rd.ReadInt16();
                        break;
                    case TCmdPrj.CMDITFIM:
                        rng.INTERNO_Fim = rd.ReadInt16();
                        break;
                    case TCmdPrj.CMDTMRCTD:
                        tmrctd = rd.ReadInt16();
                        break;
                    case TCmdPrj.CMDSEL:
                        sel = rd.ReadInt16();
                        break;
                    case TCmdPrj.CMDEA:
                        ea = rd.ReadInt16();
                        break;
                    case TCmdPrj.CMDSA:
                        sa = rd.ReadInt16();
                        break;
                    case TCmdPrj.CMDslaveaddress:
                        slaveaddr = rd.ReadInt16();
                        break;
                    case TCmdPrj.ENDCMDPRJ:
                        fFinaliza = true;
                        break;
                    default:
                        // The method returns right after the unknown tag, with its value unread
                        // and falterado unchanged.
                        GBL.Msg.MostraMsgOk("Comando PRJ do Config.PLC em Arq PRJ");
                        return false;
                }
            } while (!fFinaliza);
            falterado = false;
            return true;
        }
    }
}
