/*
 * Saves and loads the whole project as one binary .PGL file made of 16-bit tags, each followed by
 * the data of one section. Salva writes a start tag, then a tag before each section (header, PLC
 * configuration, every ladder, seven comment lists, Ihm, CPU) and lets that section's SalvaPrj
 * write the body; it finishes with the end tag. Le reads a tag, hands the reader to the matching
 * LePrj, and repeats until the end tag. Both work on the shared project in GBL.Prj, so Le
 * overwrites its ladders and the state of every section it finds in the file.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.IO;

namespace GaltaNex.TALNELIA
{
    public class ArqPrj
    {
        public const int VERSAOPRJ = 2;
        /// <summary>
        /// Each tag is written and read as a short. A new section needs a value here, a write in
        /// Salva and a case in Le, or Le stops with the unknown command message.
        /// </summary>
        public enum TCmd : short
        {
			BGIPRJ = 1967, HEADER = 10, LADDER = 100, CFGPLC = 200, CMTCTTOUT = 300,
			CMTTMRCTD = 301, CMTSEL = 302, CMTINA = 303, CMTOUTA = 304, CMTJMPCALL = 305,
			CMTREG = 306, IHM = 400, CPU = 500, ENDPRJ = 9999
        };
		/// <summary>
		/// Counts temporary files for this run, and each call to Salva takes the next number: the
		/// first save writes temp0.PGL, the next temp1.PGL, and so on.
		/// </summary>
		private static int cont_temp = 0;

		/// <summary>
		/// Writes to a temporary name first and copies it over the project file only after every
		/// section is written, so a failure while writing leaves the existing file as it was. With
		/// ferr set, the target is PRJERR.PGL in the project folder instead of the project's own
		/// name.
		/// </summary>
		public static void Salva(bool fmostramsgfinal, bool ferr)
		{
			// erro ao salvar o projeto, salva com outro nome
			string nomearqprj = (ferr ? "PRJERR" : GBL.Prj.Nome);

			string arqtemp = GBL.Prj.Opcoes.DiretorioProjeto + @"\temp" + cont_temp + ".PGL";
			cont_temp++;
			string arqnew = GBL.Prj.Opcoes.DiretorioProjeto + "\\" + nomearqprj + ".PGL";
			string arqbak = GBL.Prj.Opcoes.DiretorioProjeto + "\\" + nomearqprj + "_bak.PGL";
			// Holds the name of the step under way, so the error message tells which section or
			// file step threw.
			string err = "";
			// Set only once both the stream and the writer exist, so the catch block closes them
			// only after they were opened.
			bool flog = false;
			FileStream fw = null;
			BinaryWriter wr = null;

			try
			{
				fw = new FileStream(arqtemp, FileMode.Create);
				wr = new BinaryWriter(fw);
				flog = true;

				GBL.Log.Msg = "Salvando Arquivo " + arqtemp + "...";
				err = "inicio arq PGL";
				wr.Write((short)ArqPrj.TCmd.BGIPRJ);

				err = "salva header";
				wr.Write((short)ArqPrj.TCmd.HEADER);
				// Sections carry no length, so each SalvaPrj must write exactly what its LePrj
				// reads back, including its own closing tag, or every later section is read out of
				// step.
				GBL.Prj.HdrPrj.SalvaPrj(wr);

				err = "salva configplc";
				wr.Write((short)ArqPrj.TCmd.CFGPLC);
				GBL.Prj.CfgPLC.SalvaPrj(wr);

				err = "salva ladders";
				foreach (LADDER.Ladder l in GBL.Prj.Ladders)
				{
					wr.Write((short)ArqPrj.TCmd.LADDER);
					l.SalvaPrj(wr);
				}

				err = "salva comentarios";
				wr.Write((short)ArqPrj.TCmd.CMTCTTOUT);
				GBL.Prj.ListComentCTTOUT.SalvaPrj(wr);
				wr.Write((short)ArqPrj.TCmd.CMTTMRCTD);
				GBL.Prj.ListComentTMRCTD.SalvaPrj(wr);
				wr.Write((short)ArqPrj.TCmd.CMTSEL);
				GBL.Prj.ListComentSEL.SalvaPrj(wr);
				wr.Write((short)ArqPrj.TCmd.CMTINA);
				GBL.Prj.ListComentINA.SalvaPrj(wr);
				wr.Write((short)ArqPrj.TCmd.CMTOUTA);
				GBL.Prj.ListComentOUTA.SalvaPrj(wr);
				wr.Write((short)ArqPrj.TCmd.CMTJMPCALL);
				GBL.Prj.ListComentJMPCALL.SalvaPrj(wr);
				wr.Write((short)ArqPrj.TCmd.CMTREG);
				GBL.Prj.ListComentREG.SalvaPrj(wr);

				err = "salva ihm";
				wr.Write((short)ArqPrj.TCmd.IHM);
				GBL.Prj.Ihm.SalvaPrj(wr);

				err = "salva cpu";
				wr.Write((short)ArqPrj.TCmd.CPU);
				GBL.Prj.Cpu.SalvaPrj(wr);


				err = "fim do arq PGL";
				wr.Write((short)ArqPrj.TCmd.ENDPRJ);

				// The temporary file has to be closed before it can be copied and deleted.
				wr.Close();
				fw.Close();
				// An existing project file is first copied to the _bak name, so the previous save
				// is kept next to the new one.
				if (File.Exists(arqnew))
				{
					err = "Executando Backup...";
					File.Copy(arqnew, arqbak, true);
				}
				err = "Renomeando Temporário...";
				// Copying with overwrite and then deleting replaces the target even when it
				// already exists.
				File.Copy(arqtemp, arqnew, true);
				err = "Deletando temporário...";
				File.Delete(arqtemp);
			}
			catch (Exception erro)
			{
				if (flog)
				{
					wr.Close();
					fw.Close();
				}
				// Returning here skips clearing fAlterado, so the project still counts as unsaved.
				GBL.Msg.MostraErro("Salva PGL - " + err, erro);
				return;
			}//try
			wr = null;
			fw = null;

			// Only a save that worked clears the changed flag and says so.
			GBL.Prj.fAlterado = false;
			if (fmostramsgfinal)
				GBL.Msg.MostraMsgOk("Projeto Salvo !");

		}//SalvaPrj

		/// <summary>
		/// Returns true only when the start tag matches and every section read reports success; a
		/// wrong first tag, an unknown tag or any exception inside the try shows a message, sets
		/// GBL.Prj.fOK to false and returns false. Sections are dispatched by tag, so their order
		/// in the file doesn't matter, and a section absent from the file leaves that part of the
		/// project as it was. An exception while opening the file reaches the caller, because the
		/// stream is built before the try.
		/// </summary>
		public static bool Le()
		{
			// monta o caminho e nome do Projeto
			string arqnew = GBL.Prj.Opcoes.DiretorioProjeto + "\\" + GBL.Prj.Nome + ".PGL";
			FileStream fs = new FileStream(arqnew, FileMode.Open);
			BinaryReader rd = new BinaryReader(fs);

			// limpa os ladders do projeto
			GBL.Prj.Ladders.Clear();

			ArqPrj.TCmd cmd;
			bool ffim = false;
			bool fok;

            // tenta abrir o projeto
			try
			{
				GBL.Log.Msg = "Lendo Arquivo PGL: " + arqnew + " ...";

				//Read the data
				cmd = (ArqPrj.TCmd)rd.ReadInt16();

				if (cmd != ArqPrj.TCmd.BGIPRJ)
				{
					GBL.Prj.fOK = false;
					GBL.Msg.MostraMsgOk("Este não é um Arquivo PGL válido...");
					return false;
				}//if

				do
				{
					// The loop ends at the end tag or as soon as a section's LePrj returns false;
					// in that case the rest of the file is not read and the method returns false.
					cmd = (ArqPrj.TCmd)rd.ReadInt16();
					switch (cmd)
					{
						case ArqPrj.TCmd.LADDER:
							// The ladder joins the list before its data is read, so it stays there
							// even if the read fails.
							LADDER.Ladder lad = new LADDER.Ladder(0);
							GBL.Prj.Ladders.Add(lad);
							fok = lad.LePrj(rd);
							break;
						case ArqPrj.TCmd.HEADER:
							fok = GBL.Prj.HdrPrj.LePrj(rd);
							break;
						case ArqPrj.TCmd.CFGPLC:
							fok = GBL.Prj.CfgPLC.LePrj(rd);
							break;
						case ArqPrj.TCmd.CMTCTTOUT:
							fok = GBL.Prj.ListComentCTTOUT.LePrj(rd);
							break;
						case ArqPrj.TCmd.CMTTMRCTD:
							fok = GBL.Prj.ListComentTMRCTD.LePrj(rd);
							break;
						case ArqPrj.TCmd.CMTSEL:
							fok = GBL.Prj.ListComentSEL.LePrj(rd);
							break;
						case ArqPrj.TCmd.CMTINA:
							fok = GBL.Prj.ListComentINA.LePrj(rd);
							break;
						case ArqPrj.TCmd.CMTOUTA:
							fok = GBL.Prj.ListComentOUTA.LePrj(rd);
							break;
						case ArqPrj.TCmd.CMTJMPCALL:
							fok = GBL.Prj.ListComentJMPCALL.LePrj(rd);
							break;
						case ArqPrj.TCmd.CMTREG:
							fok = GBL.Prj.ListComentREG.LePrj(rd);
							break;
						case ArqPrj.TCmd.IHM:
							fok = GBL.Prj.Ihm.LePrj(rd);
							break;
						case ArqPrj.TCmd.CPU:
							fok = GBL.Prj.Cpu.LePrj(rd);
							break;
						case ArqPrj.TCmd.ENDPRJ:
							fok = true;
							ffim = true;
							break;
						default:
							GBL.Prj.fOK = false;
							GBL.Msg.MostraMsgOk("Comando PRJ desconhecido[" + cmd + "].");
							return false;
					}//switch
				} while (!ffim && fok);

				//close the Binary Reader
				//and the FileStream object.
				rd.Close();
				fs.Close();

				// The first ladder read becomes the current one, takes the CTTOUT comment list and
				// is set up with the PLC configuration's range; a file without a LADDER tag makes
				// this index throw, which the catch reports as an invalid file.
				GBL.Prj.Ladder = (LADDER.Ladder)GBL.Prj.Ladders[0];
				GBL.Prj.Ladder.ComentCTTOUT = GBL.Prj.ListComentCTTOUT;
				GBL.Prj.Ladder.Inicializa(GBL.Prj.CfgPLC.Range);
			}//try
			catch (Exception e)
			{
				GBL.Prj.fOK = false;
				GBL.Msg.MostraMsgOk("Este não é um Arquivo PGL válido...Erro: " + e.Message);
				return false;
			}//catch
			finally
			{
				rd.Close();
			}
			if (fok)
				return true;
			return false;
		}//LePrj
    }//class ArqPrj


	/// <summary>
	/// Project header section: the file format version and the project description, written as
	/// tagged values and closed by ENDHDR.
	/// </summary>
	public class Header
    {
        public enum TCmdPrj : short { VERARQPRJ = 1, DESCRPRJ = 2, ENDHDR = 999 };
        private int a_verarqprj;

        /// <summary>
        /// Version found in the file; it stays 0 when the file has no VERARQPRJ tag, while saving
        /// writes VERSAOPRJ, which is 2.
        /// </summary>
        public int VerArqPrj { get { return a_verarqprj; } }

        public Header()
        {
            a_verarqprj = 0;
        }

		/// <summary>
		/// Exceptions only show a message box and are not rethrown, so Salva goes on with the next
		/// section even after a partly written header.
		/// </summary>
		public void SalvaPrj(BinaryWriter wr)
		{
			try
			{
				wr.Write((short)TCmdPrj.VERARQPRJ);
				wr.Write((short)ArqPrj.VERSAOPRJ);
				wr.Write((short)TCmdPrj.DESCRPRJ);
				// BinaryWriter writes the string with a length prefix, which ReadString in LePrj
				// uses to read it back.
				wr.Write(GBL.Prj.Descr);

				wr.Write((short)TCmdPrj.ENDHDR);
			}//try
			catch (Exception e)
			{
				MessageBox.Show("Erro SalvaPrj HEADER: " + e.Message);
			}//catch
		}//SalvaPrj

		public bool LePrj(BinaryReader rd)
		{
			bool ffim = false;
			do
			{
				// Tags may come in any order; an unknown tag returns false, which ends the read
				// loop in Le.
				switch ((TCmdPrj)rd.ReadInt16())
				{
					case TCmdPrj.VERARQPRJ:
						a_verarqprj = rd.ReadInt16();
						break;
					case TCmdPrj.DESCRPRJ:
						GBL.Prj.Descr = rd.ReadString();
						break;
					case TCmdPrj.ENDHDR:
						ffim = true;
						break;
					default:
						GBL.Msg.MostraMsgOk("Comando PRJ Header desconhecido em Header PRJ");
						return false;
				}//switch
			} while (!ffim); //do
			// The Descr setter marks the project altered, so the flag is cleared after the read.
			GBL.Prj.fAlterado = false;

			return true;
		}//LePrj
    }
}
