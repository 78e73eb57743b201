/*
 * Keeps one ladder line as an ordered list of instruction objects, together with a label number
 * and a description, and offers editing by index, position searches and binary save and load.
 * Verif_PSP_IPAR follows the IPAR, FPAR and PPAR positions stored inside those instructions,
 * turning LDC contacts into ANDC and raising nPSP counts. The Proc* methods scan forward or
 * backward from a position for an opcode, an INILIN NULL marker or an LDC contact, and return a
 * position or a fallback. SalvaPrj writes tagged records that LePrj reads back, rebuilding the
 * list from scratch.
 */
#region Using directives

using System;
using System.IO;

using System.Windows.Forms;

using System.Collections;

using LADDERDEFS;

#endregion

namespace LADDER
{
    //Declaração de variáveis
	public class LinhaLadder: CollectionBase
	{
                                    // Se <0 label não usada
        public int nLabel;
        public String Descr;

        /// <summary>
        /// Tags written as shorts ahead of each record in the project stream; LePrj switches on
        /// them, and ENDCMDPRJ closes the records of one line.
        /// </summary>
        private enum TCmdPrj : short
        {
            INSTR = 1,
            DESCR = 2,
            LABEL = 3,
            ENDCMDPRJ = 999
        };
        
        //Define valores iniciais
        public LinhaLadder()
        {
            nLabel = -1;
            Descr = "";
        }
        /*Ações realizadas com as instruções incluídas na lista
        Insere, Adiciona, Remove e Pega
        */
        public void InsertInstr(object instr, int IndexInstr)
        {
            // Valid indexes run from 0 to Count; inserting shifts every later element up by one,
            // and positions stored inside IPAR, FPAR and PPAR instructions are not adjusted here.
            List.Insert(IndexInstr, instr);
        }

        public void AddInstr(object instr)
        {
            List.Add(instr);
        }

        public void RemoveInstr(int IndexInstr)
        {
            List.RemoveAt(IndexInstr);
        }

        public object GetInstr(int IndexInstr)
        {
            // The cast means an element that is not an ObjInstr throws InvalidCastException; the
            // return type is still object, so callers cast again.
            return ((ObjInstr) List[IndexInstr]);
        }

        /// <summary>
        /// posIPAR must index an IPAR whose PosFPAR indexes an FPAR. The element two before that
        /// FPAR's PosPPAR decides whether IncrANDP is called on the IPAR or whether the PPAR chain
        /// is walked; during the walk, LDC contacts found two after each PPAR become ANDC. ll is
        /// only passed on to IncrANDP. Any unexpected opcode throws.
        /// </summary>
        public void Verif_PSP_IPAR(int posIPAR, LinhaLadder ll)
        {
            Opc_IPAR pIPAROut;
            Opc_FPAR pFPARIn;
            Opc_PPAR pPPARIn;
            Opc_CTT cttaux;

            pIPAROut = (Opc_IPAR) GetInstr(posIPAR);
            pFPARIn  = (Opc_FPAR) GetInstr(pIPAROut.PosFPAR);

            int aposp = pIPAROut.PosPPAR;

            // GetInstr throws if PosPPAR is below 2, because the index would be negative.
            ObjInstr prox_instr_saindo_bloco = (ObjInstr) GetInstr (pFPARIn.PosPPAR - 2);
            ObjInstr prox_instr;
            int pos, pos2;

            ObjInstr instr2;
            bool bPSP=false;

            // IPAR always calls IncrANDP, CTT calls it only when posIPAR is above 1, FPAR does
            // nothing, and OUT looks two past the IPAR to decide whether the PPAR walk is needed.
            switch (prox_instr_saindo_bloco.OpCode)
            {
                case TOpCode.IPAR:
                    pIPAROut.IncrANDP(ll);break;
                case TOpCode.CTT:
                    if (posIPAR > 1) pIPAROut.IncrANDP(ll);
                    break;
                case TOpCode.OUT:
                    pos2 = (posIPAR + 2);
                    instr2 = (ObjInstr) GetInstr (pos2);

                    switch (instr2.OpCode)
                    {
                        case TOpCode.CTT:
                            cttaux = (Opc_CTT) instr2;
                            // Only LDC is rewritten as ANDC and starts the walk; ANDC, and any
                            // other type, leaves bPSP false.
                            switch (cttaux.Tipo)
                            {
                                case TTipoCTT.LDC:
                                    cttaux.Tipo = TTipoCTT.ANDC;
                                    bPSP = true;
                                    break;
                                case TTipoCTT.ANDC:
                                    break;
                            }
                            break;
                        
                        case TOpCode.OUT:
                            bPSP = true;
                            break;

                        case TOpCode.IPAR:
                            if (posIPAR == 1) bPSP = true;
                            break;

                        default:
                            throw new Exception("INSTR APOS IPAR??...");
                    }
                    break;

                case TOpCode.FPAR:break;

                default:
                    throw new Exception("INSTR ANTES FPAR??...");

            }

            // The IPAR's nPSP rises by exactly one whenever the walk runs, no matter how long the
            // chain is.
            if(bPSP)
            {
                pIPAROut.nPSP++;

                while(bPSP)
                {
                    int x = 0;

                    // Each pass inspects the element two past the current PPAR position, starting
                    // from the IPAR's own PosPPAR.
                    pos = (aposp+2);
                    prox_instr = (ObjInstr) GetInstr (pos);
                    switch (prox_instr.OpCode)
                    {
                        case TOpCode.CTT:
                            cttaux = (Opc_CTT) prox_instr;
                            switch (cttaux.Tipo)
                            {
                                case TTipoCTT.LDC:
                                    cttaux.Tipo = TTipoCTT.ANDC;
                                    x = 1;
                                    break;
                                case TTipoCTT.ANDC:
                                    break;
                                case TTipoCTT.ORC:
                                    break;
                            }
                            break;
                        case TOpCode.OUT:
                            break;

                        case TOpCode.IPAR:
                            Opc_IPAR pIPAROutaux;
                            pIPAROutaux = (Opc_IPAR) prox_instr;
                            pos2 = (pos + 2);
                            instr2 = (ObjInstr) GetInstr (pos2);

                            // For a nested IPAR, an LDC two past it calls IncrANDP on that nested
                            // IPAR instead of being rewritten; a non-contact there throws.
                            switch (instr2.OpCode)
                            {
                                case TOpCode.CTT:
                                    cttaux = (Opc_CTT) instr2;
                                    switch (cttaux.Tipo)
                                    {
                                        case TTipoCTT.LDC:
                                            pIPAROutaux.IncrANDP(ll);
                                            break;

                                        case TTipoCTT.ANDC:
                                            break;
                                    }
                                    break;

                                default:
                                    throw new Exception("INSTR APOS IPAR??...");
                            }
                            break;

                        default:
                            throw new Exception("INSTR APOS PPAR??...");
                    }

                    // The chain ends when a PPAR's PosPPAR is 0 or below. x is added to the
                    // current PPAR's nPSP only when the chain continues. Example: IPAR PosPPAR 5,
                    // element 7 is LDC (now ANDC, x=1), PPAR 5 points to 9, so PPAR 5 gets nPSP+1.
                    // Element 11 is then checked; if PPAR 9 points to 0, PPAR 9's count stays
                    // unchanged and the loop stops.
                    pPPARIn = (Opc_PPAR) GetInstr (aposp);
                    bPSP = false;
                    aposp = pPPARIn.PosPPAR;

                    if (aposp > 0)
                    {
                        pPPARIn.nPSP += (short) x;
                        bPSP = true;
                    }
                }
            }
        }

        /// <summary>
        /// Walks forward from pi, skipping IPAR elements two at a time, until a contact or an OUT
        /// is found, and returns that position. fxldc becomes true only for an LDC contact. There
        /// is no upper bound check, so running past the end lets GetInstr throw.
        /// </summary>
        public int ProcAposIPAR_PPAR(int pi, ref bool fxldc)
        {
            bool bix = false;

            while (!bix)
            {
               ObjInstr pInstrg   = (ObjInstr) GetInstr (pi);

               switch (pInstrg.OpCode)
               {
                   case TOpCode.CTT:

                      Opc_CTT pCTT = (Opc_CTT) pInstrg;

                      switch (pCTT.Tipo)
                      {
                         case TTipoCTT.ANDC :
                         case TTipoCTT.ORC  :
                                               fxldc = false;

                                               bix=true;break;
                         
                         case TTipoCTT.LDC  :
                                               fxldc = true;

                                               bix=true;break;
                      }

                      break;

                   case TOpCode.IPAR:
                                         pi = pi + 2;
                                         break;

                   case TOpCode.OUT  : 
                                         fxldc = false;

                                         bix=true;break;

                   default: throw new Exception("INSTR APOS SEQ IPAR??...");
                }
            }

            return(pi);
        }


        public int ProcAntesIPAR_PPAR(int pi, ref bool fxldc)
        {
            bool bix = false;

            // Mirrors the forward scan but also stops at FPAR and ends once pi reaches 0 or below,
            // so element 0 is never inspected. In that case fxldc keeps the caller's value.
            // Example: IPAR at 3 and 1 gives pi 3, then 1, then -1, and -1 is returned.
            while ((! bix) & (pi > 0))
            {
               ObjInstr pInstrg   = (ObjInstr) GetInstr (pi);

               switch (pInstrg.OpCode)
               {
                   case TOpCode.CTT:

                      Opc_CTT pCTT = (Opc_CTT) pInstrg;

                      switch (pCTT.Tipo)
                      {
                         case TTipoCTT.ANDC :
                         case TTipoCTT.ORC  : fxldc = false;
                                              bix = true;break;
                         
                         case TTipoCTT.LDC  : fxldc = true;
                                              bix = true;break;
                      }

                      break;

                   case TOpCode.IPAR: pi = pi - 2; break;

                   case TOpCode.FPAR       : fxldc = false;
                                             bix   = true;break;

                   case TOpCode.OUT        : fxldc = false;
                                             bix   = true;break;

                   default: throw new Exception("INSTR ANTES SEQ IPAR??...");
                }
            }

            return(pi);
        }
        
        /// <summary>
        /// Index 0 is checked because pos is decremented before each read. If no INILIN NULL
        /// precedes pos, the original pos is returned rather than a negative value.
        /// </summary>
        public int ProcIniLinAntes(int pos)
        {
            ObjInstr pInstrg;
            int posrv = pos;

            while (pos > 0)
            {
                pos--;

                pInstrg = (ObjInstr) GetInstr (pos);
            
                if (pInstrg.OpCode == TOpCode.NULL)
                {
                     Opc_NULL pNull = (Opc_NULL) pInstrg;

                     if (pNull.Tipo == TTipoNull.INILIN)
                          return(pos);
                }
            }
        
            return(posrv);
        }

        /// <summary>
        /// The bound comes from linlad.Count, not from this list. pos is advanced twice before the
        /// first read, so the first index examined is pos+2. Example: pos 3 with Count 10 checks 5
        /// through 9, and returns 3 if none is INILIN.
        /// </summary>
        public int ProcIniLinApos(int pos, LinhaLadder linlad)
        {
            ObjInstr pInstrg;
            int posrv = pos;
            int i = linlad.Count - 1;

            pos++;

            while (pos < i)
            {
                pos++;

                pInstrg = (ObjInstr) GetInstr (pos);
            
                if (pInstrg.OpCode == TOpCode.NULL)
                {
                     Opc_NULL pNull = (Opc_NULL) pInstrg;

                     if (pNull.Tipo == TTipoNull.INILIN)
                          return(pos);
                }
            }
        
            return(posrv);
        }

        /// <summary>
        /// Returns the nearest LDC contact strictly before pos, checking down to index 0, or -1
        /// when there is none.
        /// </summary>
        public int ProcXLDCAntes(int pos)
        {
            while(pos > 0)
            {
                pos--;

                ObjInstr pInstrg = (ObjInstr) GetInstr (pos);

                if (pInstrg.OpCode == TOpCode.CTT)
                {    
                    Opc_CTT pCTT = (Opc_CTT) pInstrg;

                    if (pCTT.Tipo == TTipoCTT.LDC)
                           return(pos);
                }
            }
            
            return(-1);
        }

        public int ProcInstrAntes(TOpCode iopcode, int pos)
        {
           while(pos > 0)
           {
              pos--;

              ObjInstr pInstrg = (ObjInstr) GetInstr (pos);

              if (pInstrg.OpCode == iopcode) return(pos);
           }

           return(-1);
        }

        /// <summary>
        /// Examines indexes pos+1 through Count-1. Example: Count 6, pos 2 checks 3, 4 and 5, and
        /// returns -1 if none match. A pos at or past Count-1 returns -1 at once.
        /// </summary>
        public int ProcInstrApos(TOpCode iopcode, int pos)
        {
           ObjInstr pInstrg;
           int i = Count - 1;

           while(pos < i)
           {
              pos++;

              pInstrg = (ObjInstr) GetInstr (pos);

              if (pInstrg.OpCode == iopcode)
                  return(pos);
           }

           return(-1);
        }
        //________________________________________
        //_ PROJETO

        private void SalvaPrjInstrLinLad(ObjInstr instr, BinaryWriter wr)
        {   
           // Each instruction is cast to its concrete type so that the type's own SalvaPrj runs.
           // An unknown opcode only shows a message box, leaving an INSTR tag with no body in the
           // stream.
           switch (instr.OpCode)
           {
              case TOpCode.NULL: Opc_NULL pInstrNull = (Opc_NULL) instr;
                                 pInstrNull.SalvaPrj(wr);
                                 break;

              case TOpCode.CTT: Opc_CTT pInstrCTT = (Opc_CTT) instr;
                                 pInstrCTT.SalvaPrj(wr);
                                 break;

              case TOpCode.OUT: Opc_OUT pInstrOUT = (Opc_OUT) instr;
                                 pInstrOUT.SalvaPrj(wr);
                                 break;

              case TOpCode.IPAR: Opc_IPAR pInstrIPAR = (Opc_IPAR) instr;
                                 pInstrIPAR.SalvaPrj(wr);
                                 break;

              case TOpCode.PPAR: Opc_PPAR pInstrPPAR = (Opc_PPAR) instr;
                                 pInstrPPAR.SalvaPrj(wr);
                                 break;

              case TOpCode.FPAR: Opc_FPAR pInstrFPAR = (Opc_FPAR) instr;
                                 pInstrFPAR.SalvaPrj(wr);
                                 break;

              case TOpCode.TMRCTD: Opc_TMRCTD pInstrTMRCTD = (Opc_TMRCTD) instr;
                                 pInstrTMRCTD.SalvaPrj(wr);
                                 break;

              case TOpCode.SEL: Opc_SEL pInstrSEL = (Opc_SEL) instr;
                                 pInstrSEL.SalvaPrj(wr);
                                 break;

              case TOpCode.INA: Opc_INA pInstrINA = (Opc_INA) instr;
                                pInstrINA.SalvaPrj(wr);
                                break;

              case TOpCode.OUTA: Opc_OUTA pInstrOUTA = (Opc_OUTA) instr;
                                 pInstrOUTA.SalvaPrj(wr);
                                 break;

              case TOpCode.JMPCALL: Opc_JMPCALL pInstrJMPCALL = (Opc_JMPCALL) instr;
                                    pInstrJMPCALL.SalvaPrj(wr);
                                    break;

              case TOpCode.MOVKW: Opc_MOVKW pInstrMOVKW = (Opc_MOVKW) instr;
                                  pInstrMOVKW.SalvaPrj(wr);
                                  break;

              case TOpCode.MOVKB: Opc_MOVKB pInstrMOVKB = (Opc_MOVKB) instr;
                                  pInstrMOVKB.SalvaPrj(wr);
                                  break;

              case TOpCode.MOV: Opc_MOV pInstrMOV = (Opc_MOV) instr;
                                 pInstrMOV.SalvaPrj(wr);
                                 break;

               default: MessageBox.Show("Instrução OPC desconhecida...", "SalvaPrjInstrLinLad",
                                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                                     break;
           } //switch
        }  //SalvaPrjInstrLinLad

        /// <summary>
        /// Fixed order: DESCR with the string, LABEL with the label, one INSTR tag per element,
        /// then ENDCMDPRJ. The (short) cast keeps only the low 16 bits, so labels outside
        /// -32768..32767 do not round-trip. The method always returns true.
        /// </summary>
        public bool SalvaPrj(ref BinaryWriter wr)
        {
           wr.Write((short) TCmdPrj.DESCR);      //LADLIN_DESCR
           wr.Write(Descr);

           wr.Write((short) TCmdPrj.LABEL);      //LADLIN_LABEL
           wr.Write((short) nLabel);

           // LePrjInstrLinLad reads two shorts after each INSTR tag, the second as the opcode,
           // before handing the reader to the instance's LePrj, so each instruction's record must
           // start that way.
           foreach (ObjInstr instr in List)
           {
              wr.Write((short) TCmdPrj.INSTR);   //LADLIN_INSTR16
              SalvaPrjInstrLinLad(instr, wr);   // é o int OpCode que indica q tipo de instr
           }

           wr.Write((short) TCmdPrj.ENDCMDPRJ);    //LADLIN_ENDCMDPRJ

           return(true);
        }

        /// <summary>
        /// Builds a fresh instance of the opcode's type, lets it read its own fields and appends it
        /// at the end, so the loaded order matches the saved order.
        /// </summary>
        private bool LePrjInstrLinLad(BinaryReader rd)
        {
           short comnum = rd.ReadInt16 ();
           TOpCode opcode = (TOpCode) rd.ReadInt16 ();

           switch (opcode)
           {
              case TOpCode.NULL:  Opc_NULL pInstrNULL = new Opc_NULL();
                                    pInstrNULL.LePrj(rd);
                                    AddInstr(pInstrNULL);
                                 break;

              case TOpCode.CTT: Opc_CTT pInstrCTT = new Opc_CTT();
                                 pInstrCTT.LePrj(rd);
                                 AddInstr(pInstrCTT);
                                 break;

              case TOpCode.OUT: Opc_OUT pInstrOUT = new Opc_OUT();
                                 pInstrOUT.LePrj(rd);
                                 AddInstr(pInstrOUT);
                                 break;

              case TOpCode.IPAR: Opc_IPAR pInstrIPAR = new Opc_IPAR();
                                 pInstrIPAR.LePrj(rd);
                                 AddInstr(pInstrIPAR);

                                 break;

              case TOpCode.PPAR: Opc_PPAR pInstrPPAR = new Opc_PPAR();            
                                  pInstrPPAR.LePrj(rd);
                                  AddInstr(pInstrPPAR);

                                 break;

              case TOpCode.FPAR: Opc_FPAR pInstrFPAR = new Opc_FPAR();             
                                    pInstrFPAR.LePrj(rd);
                                    AddInstr(pInstrFPAR);

                                 break;
              case TOpCode.TMRCTD: Opc_TMRCTD pInstrTMRCTD = new Opc_TMRCTD();
                                      pInstrTMRCTD.LePrj(rd);
                                      AddInstr(pInstrTMRCTD);

                                 break;
              case TOpCode.SEL: Opc_SEL pInstrSEL = new Opc_SEL();
                                 pInstrSEL.LePrj(rd);
                                 AddInstr(pInstrSEL);

                                 break;

              case TOpCode.INA: Opc_INA pInstrINA = new Opc_INA();
                                pInstrINA.LePrj(rd);
                                AddInstr(pInstrINA);
                                break;
              
              case TOpCode.OUTA: Opc_OUTA pInstrOUTA = new Opc_OUTA();
                                 pInstrOUTA.LePrj(rd);
                                 AddInstr(pInstrOUTA);

                                 break;
             
              case TOpCode.JMPCALL: Opc_JMPCALL pInstrJMPCALL = new Opc_JMPCALL();
                                    pInstrJMPCALL.LePrj(rd);
                                    AddInstr(pInstrJMPCALL);

                                    break;

              case TOpCode.MOVKW: Opc_MOVKW pInstrMOVKW = new Opc_MOVKW();
                                  pInstrMOVKW.LePrj(rd);
                                  AddInstr(pInstrMOVKW);

                                  break;
              case TOpCode.MOVKB: Opc_MOVKB pInstrMOVKB = new Opc_MOVKB();
                                  pInstrMOVKB.LePrj(rd);
                                  AddInstr(pInstrMOVKB);

                                  break;
              case TOpCode.MOV: Opc_MOV pInstrMOV = new Opc_MOV();
                                pInstrMOV.LePrj(rd);
                                AddInstr(pInstrMOV);

                                break;

              // Nothing is appended, and the false result makes LePrj stop reading.
              default:      MessageBox.Show("Instrução OPC desconhecida...", "AddInstrLinLad",
                                               MessageBoxButtons.OK, MessageBoxIcon.Error);
                                              return(false);
           }

           return(true);
        }

        /// <summary>
        /// The list is cleared first, so loading replaces the contents. Descr and nLabel change
        /// only if their tags appear, and tags may come in any order until ENDCMDPRJ. On failure,
        /// the elements read so far stay in the list. A stream ending early makes ReadInt16 throw
        /// EndOfStreamException.
        /// </summary>
        public bool LePrj(BinaryReader rd)
        {
            List.Clear();
            bool binstrs = false;

            do
            {
               switch ((TCmdPrj) rd.ReadInt16 ())
               {
                  case TCmdPrj.DESCR: Descr = rd.ReadString(); break;
                  case TCmdPrj.LABEL: nLabel = rd.ReadInt16 (); break;
                  case TCmdPrj.INSTR: if (! LePrjInstrLinLad(rd)) return(false); break;
                  case TCmdPrj.ENDCMDPRJ: binstrs = true; break;
                  // An unknown tag shows a message and aborts with false.
                  default: GaltaNex.TALNELIA.GBL.Msg.MostraMsgOk("Comando ARQPRJ desconhecido em LinhaLadder.LePrj"); return(false);
               }

            }while (! binstrs);

            return(true);
        }

	}//class
}//namespace
