/*
 * One screen of the Ihm panel: a text of fixed length, set by the panel model's columns times
 * lines, plus Campo fields placed on it by line and column. Changing a property through its
 * setter, AddCampo and DelCampo mark the screen as changed, fAlterado also reports changes inside
 * its fields, and SalvaPrj and LePrj clear the mark. SalvaPrj writes the screen as 16-bit tags,
 * each followed by its value, with one CAMPO tag per field whose body Campo writes. LePrj reads
 * them back in any order until ENDTELA.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections;

namespace GaltaNex.TALNELIA
{
	//==========================================================================================================
	// IHM - TELAS
	// dependencias: Campo
	public class Tela : CollectionBase
	{
		/// <summary>
		/// Number of characters the panel keeps in sync; saved and read back as a 16-bit value.
		/// </summary>
		private int carsinc;
		private int endr;
		private bool falterado;
		private string texto, nome;
		/// <summary>
		/// Panel model; its NumCol and NumLin fix the text length and the field positions.
		/// </summary>
		private clsModeloIHM modihm;
		/// <summary>
		/// Text length in characters, NumCol times NumLin, set by VerifComprTexto.
		/// </summary>
		private int ncarac;
		private TTipoTela tipotela;
		/// <summary>
		/// One flag per panel line, four in all. Every constructor sets them to true, and they are
		/// saved under HABLIN1 to HABLIN4.
		/// </summary>
		public bool[] HabLin = new bool[4];

		public int NumCampos { get { return base.List.Count; } }
		/// <summary>
		/// Also reports true when any field on the screen has changed, and once that happens the
		/// flag stays set until a load or a save clears it. Set it after changing HabLin, which
		/// cannot mark it.
		/// </summary>
		public bool fAlterado
		{
			get
			{
				if (VerifCampoAlterado())
					falterado = true;
				return falterado;
			}
			set { falterado = value; }
		}
		public string Texto
		{
			get { return texto; }
			set
			{
				if (value != texto)
				{
					texto = value;
					falterado = true;
				}
			}
		}
		public string Nome
		{
			get { return nome; }
			set
			{
				if (value != nome)
				{
					nome = value;
					falterado = true;
				}
			}
		}
		public TTipoTela TipoTela
		{
			get { return tipotela; }
			set
			{
				if (value != tipotela)
				{
					tipotela = value;
					falterado = true;
				}
			}
		}
        public int Endr
        {
            get { return endr; }
            set
            {
                if (value != endr)
                {
                    endr = value;
                    falterado = true;
                }
            }
        }
		/// <summary>
		/// Throws for any value outside the four screen types. That includes the 0 the first
		/// constructor leaves in tipotela until TipoTela is set, and the same holds for
		/// NumBytesBuff.
		/// </summary>
		public string NomeTipoTela
		{
			get
			{
				switch (TipoTela)
				{
					case TTipoTela.Apresentacao: return "Apresentação";
					case TTipoTela.Funcao: return "Função";
					case TTipoTela.Parametros: return "Parâmetros";
					case TTipoTela.Alarmes: return "Alarme";
					default: throw new Exception("NomeTipoTela: Tipo Tela Desconhecido");
				}//switch
			}
		}
		public int NumBytesBuff
		{
			get
			{
				switch (TipoTela)
				{
					case TTipoTela.Apresentacao:
					case TTipoTela.Parametros:
						return 80;
					case TTipoTela.Funcao:
						return 112;
					case TTipoTela.Alarmes:
						return 20;
					default: throw new Exception("NumBytesBuff:Tipo Tela Desconhecido");
				}//switch
			}
		}
		public int CarSinc
		{
			get { return carsinc; }
			set { if (value != carsinc) { carsinc = value; falterado = true; } }
		}


		public Tela(clsModeloIHM ModIhm)
		{
			modihm = ModIhm;
			texto = "";
			nome = "";
			carsinc = 0;
			endr = 0;
			InitHabLin();
			// Pads or cuts the text to the panel size, so it must run after modihm is set.
			VerifComprTexto();
		}//constructor
		public Tela(clsModeloIHM ModIhm, TTipoTela TipoTela, string Nome)
		{
			modihm = ModIhm;
			tipotela = TipoTela;
			falterado = false;
			texto = "";
			carsinc = 0;
			endr = 0;
			nome = Nome;
			InitHabLin();
			VerifComprTexto();
		}
		public Tela(clsModeloIHM ModIhm, TTipoTela TipoTela, string Texto, string Nome)
		{
			modihm = ModIhm;
			tipotela = TipoTela;
			texto = Texto;
			nome = Nome;
			carsinc = 0;
			endr = 0;
			InitHabLin();
			VerifComprTexto();
			// Cleared last, so building the screen doesn't count as a change.
			falterado = false;
		}

		private void InitHabLin()
		{
			HabLin[0] = true;
			HabLin[1] = true;
			HabLin[2] = true;
			HabLin[3] = true;
		}
		private bool VerifCampoAlterado()
		{
			foreach (Campo campo in base.List)
				if (campo.fAlterado)
					return true;
			return false;
		}
		/// <summary>
		/// Forces texto to exactly ncarac characters. With 20 columns and 4 lines ncarac is 80, so
		/// a 75-character text gets 5 spaces appended and a 90-character text keeps its first 80.
		/// It writes the field directly and so doesn't mark the screen as changed.
		/// </summary>
		private void VerifComprTexto()
		{
			int tamtexto = texto.Length;

			// numero de bytes para tela de acordo com o hardware da IHM
			ncarac = modihm.NumCol * modihm.NumLin;

			if (tamtexto < ncarac)
			{
				for (int i = tamtexto; i < ncarac; i++)
					texto += " ";
			}
			else if (tamtexto > ncarac)
				texto = texto.Substring(0, ncarac);
		}
		public int PosicaoCampo(Campo campo) { return campo.Linha * modihm.NumCol + campo.Coluna; }


		public void AddCampo(Campo campo)
		{
			base.List.Add(campo);
			falterado = true;
		}
		/// <summary>
		/// An index outside 0 to NumCampos − 1 is ignored without error.
		/// </summary>
		public void DelCampo(int ncampodel)
		{
			if (ncampodel >= 0 & ncampodel < NumCampos)
			{
				base.List.RemoveAt(ncampodel);
				falterado = true;
			}
		}
		public Campo GetCampo(int posCampo)
		{
			return (Campo)base.List[posCampo];
		}

		// coloca espaco no lugar do texto
		private void LimpaTexto()
		{
			texto = "";
			for (int i = 0; i < ncarac; i++)
				texto += " ";
		}
		/// <summary>
		/// Blanks the text to ncarac spaces and drops every field, without marking the screen as
		/// changed.
		/// </summary>
		public void Limpa()
		{
			LimpaTexto();
			base.List.Clear();
		}
		// cola o texto dos campos nos lugares desta tela
		public void MostraCampos()
		{
			string formato;
			foreach (Campo campo in base.List)
			{
				formato = Projeto.FuncoesCampos.GetFormato(campo.Funcao);
				// Each field's format string overwrites as many characters at the field's position
				// as it has, so the text keeps its length. Going through Texto marks the screen as
				// changed whenever the result differs.
				this.Texto = this.texto.Remove(PosicaoCampo(campo), formato.Length);
				this.Texto = this.texto.Insert(PosicaoCampo(campo), formato);
			}//for
		}

		// PRJ HEAD - funcoes e comandos PRJ de leitura e escrita
		public enum TCmdPrj : short
		{
			TIPOTELA = 1,
			TEXTO = 2,
			CAMPO = 3,
			NOME = 4,
            ENDR = 5,
            /// <summary>
            /// LePrj reads and drops an ID value; SalvaPrj never writes this tag.
            /// </summary>
            ID = 6,
			HABLIN1 = 11,
			HABLIN2 = 12,
			HABLIN3 = 13,
			HABLIN4 = 14,
			CARSINC = 20,
			ENDTELA = 999
		};

		public enum TTipoTela : short
		{
			Apresentacao = 1,
			Funcao = 2,
			Alarmes = 3,
			Parametros = 4
		};

		/// <summary>
		/// Endr and CarSinc are written as shorts, so each value is saved as 16 bits. Field bodies
		/// sit between their CAMPO tags and the line flags, and LePrj depends on Campo reading back
		/// exactly what it wrote.
		/// </summary>
		public bool SalvaPrj(BinaryWriter wr)
		{
			wr.Write((short)TCmdPrj.TIPOTELA);
			wr.Write((short)TipoTela);

			wr.Write((short)TCmdPrj.TEXTO);
			wr.Write(Texto);

			wr.Write((short)TCmdPrj.NOME);
			wr.Write(Nome);

            wr.Write((short)TCmdPrj.ENDR);
            wr.Write((short)endr);

			foreach (Campo cpo in base.List)
			{
				wr.Write((short)TCmdPrj.CAMPO);
				cpo.SalvaPrj(wr);
			}//foreach

			for (short i = 0 ; i < 4 ; i++)
			{
				wr.Write((short)(TCmdPrj.HABLIN1 + i));
                wr.Write(HabLin[i]);
			}//for

			wr.Write((short)TCmdPrj.CARSINC);
			wr.Write((short)carsinc);

			//fim
			wr.Write((short)TCmdPrj.ENDTELA);
			falterado = false;
			return true;
		}
		public bool LePrj(BinaryReader rd)
		{
			// Existing fields are removed, so a read replaces them. Other values keep their
			// current content when their tag is absent.
			base.Clear();
			Campo cpo;
			bool ffim = false;
			do
			{
				switch ((TCmdPrj)rd.ReadInt16())
				{
					case TCmdPrj.ID:
						// The ID value is read and dropped only to keep the stream in step.
						rd.ReadInt16();
						break;
					case TCmdPrj.TIPOTELA:
						tipotela = (TTipoTela)rd.ReadInt16();
						break;
					case TCmdPrj.TEXTO:
						// The text is taken as stored; VerifComprTexto does not adjust its length
						// here.
						texto = rd.ReadString();
						break;
					case TCmdPrj.NOME:
						nome = rd.ReadString();
						break;
					case TCmdPrj.ENDR:
						endr = rd.ReadInt16();
						break;
					case TCmdPrj.CAMPO:
						cpo = new Campo();
						// A field that fails to read is not added and ends the whole read with
						// false; AddCampo marks the screen as changed, but the flag is cleared
						// after ENDTELA.
						if (cpo.LePrj(rd))
							AddCampo(cpo);
						else
							return false;
						break;
					case TCmdPrj.HABLIN1:
						HabLin[0] = rd.ReadBoolean();
						break;
					case TCmdPrj.HABLIN2:
						HabLin[1] = rd.ReadBoolean();
						break;
					case TCmdPrj.HABLIN3:
						HabLin[2] = rd.ReadBoolean();
						break;
					case TCmdPrj.HABLIN4:
						HabLin[3] = rd.ReadBoolean();
						break;
					case TCmdPrj.CARSINC:
						carsinc = rd.ReadInt16();
						break;
					case TCmdPrj.ENDTELA:
						ffim = true;
						break;
					default:
						GBL.Msg.MostraMsgOk("Comando PRJ TELA desconhecido em Tela.LePrj");
						return false;
				}//switch
			} while (!ffim);
			falterado = false;
			return true;
		}//LePrj
	}//class Tela
}
