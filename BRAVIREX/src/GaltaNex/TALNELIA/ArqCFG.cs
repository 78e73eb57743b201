/*
 * Loads and saves the application's option file, a text file of KEY=value lines in the folder
 * named by GBL.Cfg.PathTalneLia, and maps each known key onto GBL.Prj.Opcoes. Verifica parses the
 * file line by line and checks ranges, and keeps the Projeto defaults for any key that is absent,
 * bad or unknown. Salva writes every option back in the same form. Both need GBL.Inicializa to
 * have run first, since they read GBL.Cfg and GBL.Prj.
 */
using System;
using System.IO;
using COMMDRIVER;
using UTIL;

namespace GaltaNex.TALNELIA
{
    public class ArqCFG
    {
        // NomeProj= nome da Aplicação
        // Retorna True ou False se der certo ou nao.
        public static bool Verifica()
		{
            string nomearqcfg= GBL.Cfg.PathTalneLia + "BRAVIREX.Cfg";
			FileStream fs1 = null;
			try
			{
				string sl1,var,val;
				int k;
				// FileMode.Open throws FileNotFoundException when the file is absent, and the
				// handler below treats that as success; any other failure to open reaches the
				// generic handler and returns false.
				fs1 = new FileStream(nomearqcfg,FileMode.Open);
				StreamReader sr1 = new StreamReader(fs1);        
				sl1 = sr1.ReadLine();
				while(sl1 != null)
				{
					// Splitting at the last '=' makes everything before it the key. k>0 rejects
					// lines with an empty key, and lines starting with an apostrophe are skipped.
					// The key is not trimmed, so "CommPort = 3" yields "COMMPORT ", which matches
					// no case.
					k = sl1.LastIndexOf('=');
					if (k>0 && sl1[0]!='\'') 
					{
						var = sl1.Substring(0,k).ToUpper();
						// Values are upper-cased too, except the PATHPROJETO folder, whose case
						// matters where file names are case-sensitive.
						val= sl1.Substring(k+1).ToUpper().Trim();
                        // Unknown keys are ignored, and a repeated key overwrites the value set by
                        // an earlier line.
                        switch (var)
						{
							case "PATHPROJETO":
								val= sl1.Substring(k+1).Trim();
								// An empty value or a missing folder keeps the DiretorioProjeto
								// set by the Projeto constructor.
								if (val != "")
									if (Directory.Exists(val)) 
                                         GBL.Prj.Opcoes.DiretorioProjeto = val;
                                    else GBL.Msg.MostraMsgOk("Atenção Diretório de Projetos Inexistente, assumindo diretório da Aplicação !");
								break;
							case "COMMPORT":                                
								int nportcomm= Conv.CInt(val);
								// Values outside 1 to 8 fall back to port 1, so "12" gives 1.
								if (nportcomm >= 1 && nportcomm <= 8)
									GBL.Prj.Opcoes.nPortComm = nportcomm;
								else 
									GBL.Prj.Opcoes.nPortComm = 1;
								break;
							case "BAUDRATE":								
								int nbaudrate= Conv.CInt(val);
								// A rate not found in CommDefs.KBaudRate is replaced by that
								// table's fifth entry.
								int indBaudRate= Array.IndexOf(CommDefs.KBaudRate,nbaudrate);
								GBL.Prj.Opcoes.nBaudRate = (indBaudRate < 0 ? CommDefs.KBaudRate[4] : nbaudrate);
								break;
							case "TIMEOUT":
								GBL.Prj.Opcoes.nTimeout = Conv.CInt(val);
								break;
                            case "TEMPOLINHAMUDA":
                                GBL.Prj.Opcoes.nTempoLinhaMuda = Conv.CInt(val);
                                break;
							case "NUMBYTESTX":
								GBL.Prj.Opcoes.nBytesTx = Conv.CInt(val);
								break;
							case "ENDRPLCCOMM":
								// The leading "00" makes an empty value parse to 0, which the range
								// check turns into address 1.
								val= "00"+val;
								// The last two hex digits are parsed, so e.g. "C8" reads as 200.
								int iendrplccomm= Conv.CHexVal(val.Substring(val.Length-2));
								GBL.Prj.Opcoes.EndrPLCComm = (iendrplccomm < 1 || iendrplccomm > 255 ? 1 : iendrplccomm);
								break;
							case "FHABMANUT":
								GBL.Prj.Opcoes.fHabManut = Conv.CStrBoolean(val);
								break;
                            default:
								break;
						}
					}
					sl1=sr1.ReadLine();
				}
				sr1.Close();
				fs1.Close();
			}
			catch	(FileNotFoundException e)
			{
				GBL.Log.MsgD = e.Message;
                GBL.Msg.MostraMsgOk("Arquivo CFG não Encontrado. Utilizando Configurações padrões...");
				// A missing file still counts as success.
				return true;
			}
			catch	(Exception e)
            {
				if (fs1 != null) fs1.Close();
				GBL.Msg.MostraErro("Verifica AbreArqCFG",e);
				return false; 
			}
            return true;
        }
        // salva o arquivo de inicialização do TALNELIA. 
        // Retorna True ou False falando se deu certo ou nao .
        public static bool  Salva()
        {
            try
            {                
                string nomearqcfg= GBL.Cfg.PathTalneLia + "BRAVIREX.Cfg";
                // FileMode.Create replaces any existing file; keys are written in mixed case,
                // which Verifica upper-cases before matching.
                FileStream fs1 = new FileStream(nomearqcfg,FileMode.Create);
                StreamWriter sw1 = new StreamWriter(fs1);
                sw1.WriteLine("PathProjeto="+ GBL.Prj.Opcoes.DiretorioProjeto);
                sw1.WriteLine("CommPort="+GBL.Prj.Opcoes.nPortComm);
                sw1.WriteLine("BaudRate="+GBL.Prj.Opcoes.nBaudRate);
                sw1.WriteLine("EndrPLCComm="+Conv.CHex((byte)GBL.Prj.Opcoes.EndrPLCComm));
                sw1.WriteLine("fHabManut="+(GBL.Prj.Opcoes.fHabManut?"TRUE":"FALSE"));
                sw1.WriteLine("Timeout="+GBL.Prj.Opcoes.nTimeout);
                sw1.WriteLine("TempoLinhaMuda="+GBL.Prj.Opcoes.nTempoLinhaMuda);
                sw1.WriteLine("NumBytesTx="+GBL.Prj.Opcoes.nBytesTx);
                sw1.Close();
                fs1.Close();
            }
			catch (Exception e) 
			{ 
				GBL.Msg.MostraErro("SalvaArqCFG",e);
				return false;  
			}
            return true;
		}
    }
}
