using System;
using System.IO;

using System.Windows.Forms;
using System.Collections;

namespace GaltaNex.TALNELIA {
	// classe básica 
	public class ListComentarios: CollectionBase {

		// constantes relativas ao PRJ
		private enum TCmdPrj : short
		{
			COMENT		= 1,
			ENDCMDPRJ	= 999
		}

		/// <summary>
		/// Set by add, delete and sort, cleared after a successful load or save; edits made inside a
		/// Coment are picked up through VerifComentAlterado instead.
		/// </summary>
		private bool falterado;

		// propriedades ##################################################

		public bool fAlterado {
			get {
				// Reading this property latches the flag, so once any Coment reports a change it
				// stays true until LePrj or SalvaPrj resets it.
				if (VerifComentAlterado()) falterado = true;
				return falterado;
			}
		}

		
		public int NumComents {
			get {
				return List.Count;
			}
		}

		// métodos #########################################################

		// construtor
		public ListComentarios()  {
			falterado = false;
		}

		
		public void Inicializa()
		{
			Clear();
		}

		
		private bool VerifComentAlterado() {
			foreach (Coment coment in List) 
			{
				if (coment.fAlterado)
					return true;
			}
			return false;
		}

		
		public void DelComentario(int ncoment)
		{
			// Throws for an index outside 0..Count-1; the flag is set only after a successful
			// removal.
			RemoveAt(ncoment);
			falterado = true;
		}

		
		/// <summary>
		/// Addresses are unique: a duplicate is not added, and only a message box is shown, which
		/// also happens while loading a project.
		/// </summary>
		public void AddComent(Coment coment) {
			Coment coment_i = GetComent(coment.Endr);
			if (coment_i == null) { 
				List.Add(coment);
				falterado = true;
				return;
			}
			MessageBox.Show("Endereço já existente !","Comentários",
				MessageBoxButtons.OK, MessageBoxIcon.Exclamation);			
		}

		
		public Coment GetComent(int endr) {
			foreach (Coment coment in List) 
			{
				if (coment.Endr == endr) 
					return coment;
			}
			return null;
		}
		
		
		public string GetTag(int endr) {
			foreach (Coment coment in List) 
			{
				if (coment.Endr == endr) 
					return coment.Tag;
			}
			// An unknown address yields an empty tag, not null, so callers can draw the result
			// directly.
			return "";
		}


		
		public Coment Item(int index) {
			return (Coment)List[index];
		}


		
		// ordena comentários por ordem crescente de endereço
		public void OrdenaCresc() {
			Coment coment1, coment2;
			int i = 0;
			int j = 1;

			// Whenever a pair is out of order the element moves one step right and the scan
			// restarts from the start, e.g. addresses 5,3,1 pass through 3,5,1 and 3,1,5 to 1,3,5.
			// This is quadratic or worse, but simple for short lists.
			while (j < List.Count) {				
				coment1 = (Coment)List[i];
				coment2 = (Coment)List[j];
				if (coment2.Endr < coment1.Endr) {
					List.RemoveAt(i);
					List.Insert(j, coment1);
					i = 0;
					j = 1;
					falterado = true;
				}
				else {				
					i++;
					j++;
				}
			}
		}
	
		// SALVA DADOS NO PROJETO
		public void SalvaPrj(BinaryWriter wr) {
			foreach (Coment coment in List) 
			{
				// Each record is a short COMENT tag followed by the Coment's own data; the list
				// ends with a single ENDCMDPRJ, which LePrj relies on to stop.
				wr.Write((short)TCmdPrj.COMENT);				
				coment.SalvaPrj(wr);
			}
			wr.Write((short)TCmdPrj.ENDCMDPRJ);
			falterado = false;
		}

		// LÊ DADOS DO PROJETO
		public bool LePrj(BinaryReader rd) {	
			Coment coment;
			TCmdPrj comando;
			bool fim = false;

			// The current list is discarded before reading; a failed read returns false and leaves
			// only the records read so far.
			Clear();
			do {
				// The loop runs until ENDCMDPRJ, so a stream without that terminator ends with an
				// exception from the reader.
				comando = (TCmdPrj)rd.ReadInt16();
				switch (comando) 
				{
					case TCmdPrj.COMENT:		// adiciona comentário				
						coment = new Coment();
						coment.LePrj(rd);
						AddComent(coment);
						break;
					case TCmdPrj.ENDCMDPRJ:		// fim dos comentários
						fim = true;
						break;
					default:
						GBL.Msg.MostraMsgOk("Comando ARQPRJ desconhecido em Comentários");
						return false;
				}
			} while (!fim);
			// Loading goes through AddComent, which sets the flag, so it is cleared here to mark
			// the loaded list unchanged.
			falterado = false;
			return true;
		}
	}
}
