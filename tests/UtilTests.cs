/*
 * Tests the UTIL library: the month and year selector controls that build SQL date filters, report
 * print items, the IntBit bit operations, and the text and number conversions in Conv and cUtil.
 * Tests whose output depends on culture inherit CulturaFixa. xUnit builds a new class instance for
 * each test and disposes it afterward, so the invariant culture is set and restored around every
 * test. Each selector test also gets a new control from its field initializer.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using UTIL;
using Xunit;

namespace UtilTestes
{
    // Os textos de data e numero seguem a cultura corrente: fixa a invariante (a da maquina) em cada teste.
    public abstract class CulturaFixa : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the culture before
        /// it is replaced.
        /// </summary>
        private readonly CultureInfo cultura = Thread.CurrentThread.CurrentCulture;
        protected CulturaFixa() { Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture; }
        public void Dispose() { Thread.CurrentThread.CurrentCulture = cultura; }
    }

    // Seletor vertical: o aviso de mudanca e o filtro SQL de cada tipo de selecao.
    public class ucMesAnoNetCTestes : CulturaFixa
    {
        /// <summary>
        /// A new control for each test instance keeps selections and MudouSel handlers from
        /// carrying over between tests.
        /// </summary>
        private readonly ucMesAnoNetC sel = new ucMesAnoNetC();

        private T Ctrl<T>(string nome) where T : Control { return (T)sel.Controls.Find(nome, true)[0]; }

        /// <summary>
        /// IndexOf returns -1 for a missing year, and setting SelectedIndex to -1 leaves no item
        /// selected.
        /// </summary>
        private void EscolheAno(string ano) { ComboBox lst = Ctrl<ComboBox>("lstAno"); lst.SelectedIndex = lst.Items.IndexOf(ano); }

        [Fact]
        public void MudouSel_na_data_inicial()
        {
            int n = 0;
            sel.MudouSel += () => n++;
            Ctrl<DateTimePicker>("dtpDataIni").Value = new DateTime(2024, 3, 15);
            // One date change must raise MudouSel exactly once.
            Assert.Equal(1, n);
            Assert.Equal(new DateTime(2024, 3, 15), sel.DataSel);
        }

        [Fact]
        public void Mes()
        {
            EscolheAno("2024");
            // Index 2 is the third month, shown as MAR.
            Ctrl<ComboBox>("lstMes").SelectedIndex = 2;
            Assert.Equal("MAR", Ctrl<ComboBox>("lstMes").Text);
            // Month and year are both compared against the first day of the chosen month in
            // yyyy/MM/dd form. Note the double space before AND and the trailing space.
            Assert.Equal("MONTH(data) = MONTH('2024/03/01')  AND YEAR(data) = YEAR('2024/03/01') ", sel.SqlMesAno("data"));
        }

        [Fact]
        public void Ano()
        {
            EscolheAno("2023");
            Ctrl<RadioButton>("opcAno").Checked = true;
            // Year mode uses January 1 of the chosen year.
            Assert.Equal("YEAR(data) = YEAR('2023/01/01')", sel.SqlMesAno("data"));
        }

        [Fact]
        public void Data()
        {
            Ctrl<DateTimePicker>("dtpDataIni").Value = new DateTime(2024, 3, 15);
            Ctrl<RadioButton>("opcData").Checked = true;
            // Date mode compares day, month and year as plain numbers, without zero padding.
            Assert.Equal("DAY(data) = 15 AND MONTH(data) = 3 AND YEAR(data) = 2024 ", sel.SqlMesAno("data"));
        }

        // O dia final entra inteiro, com qualquer hora.
        [Fact]
        public void Faixa()
        {
            Ctrl<DateTimePicker>("dtpDataIni").Value = new DateTime(2024, 3, 15);
            Ctrl<DateTimePicker>("dtpDataFim").Value = new DateTime(2024, 4, 20);
            Ctrl<RadioButton>("opcFaixa").Checked = true;
            Assert.Equal("data >= '2024/03/15' AND data < '2024/04/21' ", sel.SqlMesAno("data"));
        }

        [Fact]
        public void FaixaHoriz()
        {
            // The horizontal control builds the same range text as the vertical one.
            ucMesAnoHorizNetC h = new ucMesAnoHorizNetC();
            ((DateTimePicker)h.Controls.Find("dtpDataIni", true)[0]).Value = new DateTime(2024, 3, 15);
            ((DateTimePicker)h.Controls.Find("dtpDataFim", true)[0]).Value = new DateTime(2024, 4, 20);
            ((RadioButton)h.Controls.Find("opcFaixa", true)[0]).Checked = true;
            Assert.Equal("data >= '2024/03/15' AND data < '2024/04/21' ", h.SqlMesAno("data"));
        }

        [Fact]
        public void Todos()
        {
            Ctrl<RadioButton>("opcTodos").Checked = true;
            Assert.Equal("", sel.SqlMesAno("data"));
        }
    }

    // Linha de relatorio: um campo, a linha simples e a dupla com a largura da pagina.
    public class ItemImprTestes : CulturaFixa
    {
        /// <summary>
        /// ncolspag = 6 sets how many characters the line items fill.
        /// </summary>
        private readonly ItemImpr item = new ItemImpr(new PaginaImpr { ncolspag = 6 });

        [Fact]
        public void Campo()
        {
            item.TipoImpr = ItemImpr.TTipoImpr.CAMPO;
            item.ObjImpr = 1234.5;
            // Under the invariant culture, 1234.5 gets a comma thousands separator and two
            // decimals.
            Assert.Equal("1,234.50", item.ToString());
        }

        [Fact]
        public void LinhaSimples()
        {
            item.TipoImpr = ItemImpr.TTipoImpr.LINHASIMPLES;
            // There is one dash for each of the 6 columns.
            Assert.Equal("------", item.ToString());
        }

        [Fact]
        public void LinhaDupla()
        {
            item.TipoImpr = ItemImpr.TTipoImpr.LINHADUPLA;
            Assert.Equal("======", item.ToString());
        }
    }

    public class IntBitTestes
    {
        [Fact]
        public void SetBit()
        {
            // Bit 4 is already set in 0x10, so only bit 0 adds 1, giving 0x11.
            IntBit b = new IntBit(0x10);
            b.SetBit(4);
            b.SetBit(0);
            Assert.Equal(0x11, b.Valor);
        }

        [Fact]
        public void MovBit()
        {
            IntBit b = new IntBit(0x11);
            // 0x11 with bit 0 cleared is 0x10; bit 4 is already set; setting bit 8 adds 0x100,
            // giving 0x110.
            b.MovBit(0, false);
            b.MovBit(4, true);
            b.MovBit(8, true);
            Assert.Equal(0x110, b.Valor);
        }

        [Fact]
        public void GetBit()
        {
            // unchecked allows a negative int whose bits 31 and 2 are set.
            IntBit b = new IntBit(unchecked((int)0x80000004));
            Assert.True(b.GetBit(2));
            Assert.False(b.GetBit(3));
            Assert.True(b.GetBit(31));
        }
    }

    // Texto que nao e numero e corte de texto em linhas.
    public class cUtilTestes
    {
        [Fact]
        public void CStrDouble_so_sinal()
        {
            // A lone sign or a lone separator gives 0 instead of throwing.
            Assert.Equal(0, Conv.CStrDouble("-"));
            Assert.Equal(0, Conv.CStrDouble(","));
        }

        [Fact]
        public void SeparaString_resto_do_tamanho_maximo()
        {
            int prox;
            // With a maximum of 5, the first piece ends at the space. prox marks where the next
            // piece starts, and the exactly 5-character "defgh" ends the text with prox = -1.
            Assert.Equal("abc", cUtil.SeparaString("abc defgh", 5, 0, out prox));
            Assert.Equal("defgh", cUtil.SeparaString("abc defgh", 5, prox, out prox));
            Assert.Equal(-1, prox);
        }
    }

    // As conversoes que o programa usa em enderecos, configuracao e senha da IHM.
    public class ConvTestes
    {
        [Fact]
        public void CHex()
        {
            // A byte gives two uppercase hex digits, and a short gives four, with leading zeros.
            Assert.Equal("B4", Conv.CHex((byte)0xB4));
            Assert.Equal("0A27", Conv.CHex((short)0x0A27));
            // A negative short shows its two's-complement bits: -2 gives FFFE.
            Assert.Equal("FFFE", Conv.CHex((short)-2));
        }

        [Fact]
        public void CHexVal()
        {
            // Lowercase hex digits are accepted as well.
            Assert.Equal(0x1A2f, Conv.CHexVal("1A2f"));
        }

        [Fact]
        public void CIntBCD()
        {
            // Each decimal digit becomes one nibble, so 1234 becomes 0x1234.
            Assert.Equal(0x1234, Conv.CIntBCD(1234));
        }

        [Fact]
        public void CInt()
        {
            Assert.Equal(9600, Conv.CInt("9600"));
            // A non-digit character, or a nine-digit number such as 123456789, gives 0 instead of
            // throwing.
            Assert.Equal(0, Conv.CInt("96a0"));
            Assert.Equal(0, Conv.CInt("123456789"));
        }
    }
}
