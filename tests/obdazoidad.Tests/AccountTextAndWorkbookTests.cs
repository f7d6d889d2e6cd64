// Account descriptions through the chart-of-accounts editor, and a workbook row wider than the first row read by npoi_excel.
using System.Linq;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using Telerik.WinControls.UI;
using Xunit;

namespace obdazoidad.Tests
{
    [Collection("stand")]
    public class AccountTextAndWorkbookTests
    {
        readonly Stand s;
        public AccountTextAndWorkbookTests(Stand stand) { s = stand; EntryTests.Company(); Globales.var_det_usuario = "admin"; }

        [Fact]
        public void DescriptionHoldingAHyphenIsKeptWholeThroughModifyAndSave()
        {
            Ui.Answer = DialogResult.Yes;
            Ui.Messages.Clear();
            new ejecucion_menu().altas_bajas_modificaciones_cuentas_contables(s.Main);
            var f = EntryTests.Child<altas_bajas_modificaciones_cuentas_contables>(s);
            Application.DoEvents();
            var tree = Ui.Find<RadTreeView>(f, "tree_plan_cuentas");
            var nacional = tree.Nodes[0].Nodes[0].Nodes[0].Nodes[0];             // 1.1.1.1 MONEDA NACIONAL
            try
            {
                tree.SelectedNode = nacional;
                Ui.When<agregar_modificar_item_plan_cuentas>(d =>
                {
                    Ui.Find<RadSpinEditor>(d, "txt_numero_cuenta").Value = 8;
                    EntryTests.Pick(Ui.Find<RadDropDownList>(d, "drop_moneda"), "PESOS");
                    Ui.Find<RadTextBox>(d, "txt_detalle").Text = "Banco Sur - Sucursal Centro";
                    Ui.Click(d, "cmd_aceptar");
                });
                Ui.Click(f, "cmd_agregar");
                var node = nacional.Nodes.Cast<RadTreeNode>().Single(n => n.Text.StartsWith("008"));
                tree.SelectedNode = node;
                Ui.When<agregar_modificar_item_plan_cuentas>(d =>
                {
                    Ui.Click(d, "cmd_aceptar");                                  // accepted without typing the description again
                    if (d.Visible) d.Close();
                });
                Ui.Click(f, "cmd_modificar");
                Assert.DoesNotContain("No puede estar vacio el campo detalle", Ui.Messages);
                Assert.Equal("008 - BANCO SUR - SUCURSAL CENTRO", node.Text);
                Ui.Click(f, "cmd_guardar");
                Assert.Contains("El plan de cuentas ha sido guardado con éxito", Ui.Messages);
                Assert.Equal("BANCO SUR - SUCURSAL CENTRO", s.Query("use obdazoidad_empresa_1 select descripcion from plan_cuentas where empresa = 1 and id_ejercicio = 2 " +
                    "and codigo_0 = 1 and codigo_1 = 1 and codigo_2 = 1 and codigo_3 = 1 and codigo_4 = 8").Rows[0][0].ToString().Trim());
            }
            finally
            {
                if (!f.IsDisposed) f.Close();
                s.Query("use obdazoidad_empresa_1 delete from plan_cuentas where empresa = 1 and id_ejercicio = 2 and codigo_0 = 1 and codigo_1 = 1 and codigo_2 = 1 and codigo_3 = 1 and codigo_4 = 8");
            }
        }

        [Fact]
        public void XlsRowWiderThanTheFirstRowIsRead()
        {
            var book = new HSSFWorkbook();
            var sheet = book.CreateSheet("asientos");
            string[][] rows = { new[] { "20260715", "11111", "Cobranza" }, new[] { "20260715", "41111", "Venta", "nota" } };
            for (int r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++) row.CreateCell(c).SetCellValue(rows[r][c]);
            }
            var dt = new npoi_excel().Convert_npoi_xls_to_DataTable(book);
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("nota", dt.Rows[1][3]);
        }
    }
}
