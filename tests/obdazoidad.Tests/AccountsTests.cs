// Chart of accounts of 005_obdazoidad: the tree editor (add, move, save in one transaction, the plan lock) and the account look-ups.
using System;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Xunit;

namespace obdazoidad.Tests
{
    [Collection("stand")]
    public class AccountsTests
    {
        readonly Stand s;
        public AccountsTests(Stand stand) { s = stand; EntryTests.Company(); Globales.var_det_usuario = "admin"; }

        const string Locks = "use obdazoidad_empresa_1 select count(*) from bloqueo_plan_cuentas";

        /// <summary>The level-4 accounts under 1.1.1.0 as the tree editor saved them, by position.</summary>
        string Leaves() => string.Join(", ", s.Query("use obdazoidad_empresa_1 select codigo_4, descripcion from plan_cuentas where empresa = 1 and id_ejercicio = 2 " +
            "and codigo_0 = 1 and codigo_1 = 1 and codigo_2 = 1 and codigo_3 = 1 and nivel = 4 order by index_4").Rows.Cast<System.Data.DataRow>().Select(r => r[0] + " " + r[1]));

        static altas_bajas_modificaciones_cuentas_contables OpenEditor(Stand s)
        {
            new ejecucion_menu().altas_bajas_modificaciones_cuentas_contables(s.Main);
            var f = EntryTests.Child<altas_bajas_modificaciones_cuentas_contables>(s);
            Application.DoEvents();
            return f;
        }

        [Fact]
        public void AccountAddedAndMovedInTheTreeIsSavedAndThePlanLockIsHeldMeanwhile()
        {
            Ui.Answer = DialogResult.Yes;
            Ui.Messages.Clear();
            var f = OpenEditor(s);
            Assert.Equal(1, s.Query(Locks).Rows[0][0]);
            var tree = Ui.Find<RadTreeView>(f, "tree_plan_cuentas");
            var cajaYBancos = tree.Nodes[0].Nodes[0].Nodes[0];                   // 1.1.1 CAJA Y BANCOS
            RadTreeNode Add(RadTreeNode under, int code, string text, string currency)
            {
                tree.SelectedNode = under;
                Ui.When<agregar_modificar_item_plan_cuentas>(d =>
                {
                    Ui.Find<RadSpinEditor>(d, "txt_numero_cuenta").Value = code;
                    EntryTests.Pick(Ui.Find<RadDropDownList>(d, "drop_moneda"), currency);
                    Ui.Find<RadTextBox>(d, "txt_detalle").Text = text;
                    Ui.Click(d, "cmd_aceptar");
                });
                Ui.Click(f, "cmd_agregar");
                return under.Nodes.Cast<RadTreeNode>().Single(n => n.Text.EndsWith(text.ToUpper()));
            }
            var extranjera = Add(cajaYBancos, 2, "Moneda extranjera", "DOLARES");
            var galicia = Add(cajaYBancos.Nodes[0], 9, "Banco Galicia", "DOLARES");   // under 1.1.1.1 MONEDA NACIONAL
            Assert.Equal("009 - BANCO GALICIA", galicia.Text);
            galicia.Remove();                                                    // dragged to 1.1.1.2 MONEDA EXTRANJERA
            extranjera.Nodes.Add(galicia);
            Ui.Click(f, "cmd_guardar");

            Assert.Contains("El plan de cuentas ha sido guardado con éxito", Ui.Messages);
            Assert.StartsWith("1 CAJA, 2 BANCO NACION", Leaves());
            Assert.Equal("1.1.1.2.9 4 2 BANCO GALICIA", string.Join("", s.Query("use obdazoidad_empresa_1 select codigo_0, codigo_1, codigo_2, codigo_3, codigo_4, nivel, moneda, descripcion " +
                "from plan_cuentas where empresa = 1 and descripcion = 'BANCO GALICIA'").Rows[0].ItemArray.Select((v, i) => v + (i < 4 ? "." : i < 7 ? " " : ""))));
            Assert.Equal(0, s.Query(Locks).Rows[0][0]);                          // closing the editor lets go of the plan
        }

        [Fact]
        public void EditorIsRefusedWhileAnotherUserHoldsThePlan()
        {
            s.Query("use obdazoidad_empresa_1 insert into bloqueo_plan_cuentas values (1, 2, 2, 'contador', 'PC-CONTADOR')");
            try
            {
                Ui.Messages.Clear();
                new ejecucion_menu().altas_bajas_modificaciones_cuentas_contables(s.Main);
                Application.DoEvents();
                Assert.Contains("El plan de cuentas se encuentra bloqueado para su uso porque el usuario contador en la PC PC-CONTADOR, está realizando modificaciones al mismo", Ui.Messages);
                Assert.Empty(s.Main.MdiChildren.OfType<altas_bajas_modificaciones_cuentas_contables>().Where(x => !x.IsDisposed));
                Assert.Equal(1, s.Query(Locks).Rows[0][0]);                      // the other user's lock stays
            }
            finally { s.Query("use obdazoidad_empresa_1 delete from bloqueo_plan_cuentas"); }
        }

        [Fact]
        public void FailedSaveOfThePlanLeavesTheOldPlan()
        {
            var before = Leaves();
            Ui.Answer = DialogResult.Yes;
            Ui.Messages.Clear();
            var f = OpenEditor(s);
            s.Query("use obdazoidad_empresa_1 alter table plan_cuentas rename column asientos_paralelos_tipo to tipo_aparte");
            try { Ui.Click(f, "cmd_guardar"); }
            finally
            {
                s.Query("use obdazoidad_empresa_1 alter table plan_cuentas rename column tipo_aparte to asientos_paralelos_tipo");
                f.Close();
            }
            Assert.Contains(Ui.Messages, m => m.Contains("asientos_paralelos_tipo"));
            Assert.Equal(before, Leaves());
        }

        [Fact]
        public void AccountChosenInTheLookUpTreeFillsTheEntryLine()
        {
            Ui.Messages.Clear();
            new ejecucion_menu().galtenix_asientos_contables(s.Main);
            var f = EntryTests.Child<galtenix_modificacion_asientos_contables>(s);
            Ui.When<consulta_cuentas_contables>(d =>
            {
                var tree = Ui.Find<RadTreeView>(d, "tree_plan_cuentas");
                tree.SelectedNode = tree.Nodes[1].Nodes[0].Nodes[0].Nodes[0].Nodes[1];   // 4.1.1.1.2 VENTAS MAYORISTAS
                Ui.Click(d, "cmd_aceptar");
            });
            Ui.Click(f, "cmd_buscar_cuenta");
            Assert.Equal(41112m, Ui.Find<RadSpinEditor>(f, "txt_numero_cuenta").Value);
            Assert.Equal("RESULTADOS - INGRESOS - VENTAS - VENTAS PLAZA - VENTAS MAYORISTAS", Ui.Find<RadTextBox>(f, "txt_detalle_cuenta").Text);
            Assert.Equal("PESOS", Ui.Find<RadTextBox>(f, "txt_detalle_moneda").Text);
            f.Close();
        }

        [Fact]
        public void AccountWhoseCurrencyIsNotInTheCurrencyTableIsStillFound()
        {
            const string Where = " where empresa = 1 and id_ejercicio = 2 and codigo_0 = 4 and codigo_1 = 1 and codigo_2 = 1 and codigo_3 = 1 and codigo_4 = 2";
            s.Query("use obdazoidad_empresa_1 update plan_cuentas set moneda = 9" + Where);
            try
            {
                var c = new consulta_cuenta_contable_por_codigo();
                c.consultar("41112", "1", null);
                Assert.Equal("", c.Error);
                Assert.Equal("VENTAS MAYORISTAS | 9 0 False", c.Detalle_ultimo_nivel + " | " + c.Cod_moneda + " " + c.Cotizacion + " " + c.Moneda_local);
            }
            finally
            {
                s.Query("use obdazoidad_empresa_1 update plan_cuentas set moneda = 1" + Where);
            }
        }

        [Fact]
        public void AccountAndSubaccountCodesAreCheckedBeforeTheyAreLookedUp()
        {
            var c = new consulta_cuenta_contable_por_codigo();
            string Look(string code) { c.consultar(code, "1", null); return c.Error == "" ? c.Detalle + " | " + c.Cod_moneda + " " + c.Asientos_paralelos_empresa_local : c.Error; }
            Assert.Equal("ACTIVO - ACTIVO CORRIENTE - CAJA Y BANCOS - MONEDA NACIONAL - BANCO NACION | 1 True", Look("11112"));
            Assert.Equal("El Código de cuenta ingresado debe contener como mínimo 6 caracteres", Look("1111"));
            Assert.Equal("El Código de cuenta ingresado debe contener como máximo 7 caracteres", Look("11110001"));
            Assert.Equal("No se encontraron cuenta contables con el código ingresado", Look("11110"));        // a level-4 number of 0
            Assert.Equal("No se encontraron cuenta contables con el código ingresado", Look("1111077"));      // no such account

            var sub = new consulta_sub_cuenta_contable_por_codigo();
            sub.consultar("4111", "1", null);
            Assert.Equal("RESULTADOS - INGRESOS - VENTAS - VENTAS PLAZA", sub.Detalle);
            sub.consultar("4120", "1", null);
            Assert.Equal("No se encontraron subcuentas contables con el código ingresado", sub.Error);
            sub.consultar("41110", "1", null);
            Assert.Equal("El Código de subcuenta ingresado debe contener como máximo 4 caracteres", sub.Error);
        }

        [Fact]
        public void InflationCoefficientsAreInsertedForTheYearThenUpdated()
        {
            Ui.Answer = DialogResult.Yes;
            Ui.Messages.Clear();
            coeficientes_inflacion Open()
            {
                new ejecucion_menu().coeficientes_de_inflacion(s.Main);
                return EntryTests.Child<coeficientes_inflacion>(s);
            }
            var f = Open();
            Ui.Find<RadSpinEditor>(f, "txt_coeficiente0").Value = 1.0250m;
            Ui.Find<RadSpinEditor>(f, "txt_coeficiente2").Value = 1.0312m;
            Ui.Click(f, "btn_aceptar");
            f.Close();
            f = Open();                                                          // the saved year is shown again, then changed
            Assert.Equal(1.0312m, Ui.Find<RadSpinEditor>(f, "txt_coeficiente2").Value);
            Ui.Find<RadSpinEditor>(f, "txt_coeficiente2").Value = 1.0400m;
            Ui.Click(f, "btn_aceptar");
            f.Close();
            Assert.Equal(2, Ui.Messages.Count(m => m == "Los coeficientes de inflacion han sido modificados con exito"));
            var saved = s.Query("use obdazoidad_empresa_1 select mes, coeficiente from coeficientes_inflacion where empresa = 1 and id_ejercicio = 2 order by mes").Rows.Cast<System.Data.DataRow>()
                .Select(r => r[0] + "=" + ((decimal)r[1]).ToString("0.0000")).ToArray();
            Assert.Equal(12, saved.Length);
            Assert.Equal(new[] { "1=1.0250", "2=0.0000", "3=1.0400" }, saved.Take(3));
        }

        [Fact]
        public void EmployeeAccountRelationIsAddedModifiedAndFoundThroughTheGenericForms()
        {
            Ui.Answer = DialogResult.Yes;
            Ui.Messages.Clear();
            new ejecucion_menu().galtenix_relacion_empleados_cuentas_contables(s.Main);
            var add = EntryTests.Child<lib_altas_modif>(s);
            Ui.Find<RadTextBox>(add, "txt_apellido_nombres").Text = "Gomez, Laura";
            EntryTests.Pick(Ui.Find<RadDropDownList>(add, "drop_sexo"), "FEMENINO");
            EntryTests.Pick(Ui.Find<RadDropDownList>(add, "drop_tipo_documento"), "DNI");
            Ui.Find<RadSpinEditor>(add, "txt_numero_documento").Value = 30111222;
            Ui.Find<RadSpinEditor>(add, "txt_nro_cuenta").Value = 11111;
            Ui.Click(add, "obj_boton_aceptar");
            add.Close();
            Assert.Contains("Los datos han sido dados de galtenix con éxito", Ui.Messages);
            string Stored() => string.Join(" ", s.Query("use obdazoidad_empresa_1 select empresa, apellido_nombres, sexo, tipo_documento, numero_documento, nro_cuenta " +
                "from relacion_empleados_cuentas_contables where numero_documento = 30111222").Rows[0].ItemArray);
            Assert.Equal("1 Gomez, Laura 1 1 30111222 11111", Stored());

            // Modification: the look-up (operation 3) lists the company's relations and opens the chosen one.
            new ejecucion_menu().modificacion_relacion_empleados_cuentas_contables(s.Main);
            var find = EntryTests.Child<lib_consultas>(s);
            Ui.Click(find, "obj_boton_buscar");
            var grid = Ui.Find<RadGridView>(find, "obj_grilla_resultados");
            grid.Rows.Cast<GridViewRowInfo>().Last().IsSelected = true;
            Ui.Click(find, "obj_boton_aceptar");
            find.Close();
            var edit = EntryTests.Child<lib_altas_modif>(s);
            Application.DoEvents();
            Assert.Equal("Gomez, Laura", Ui.Find<RadTextBox>(edit, "txt_apellido_nombres").Text);
            Ui.Find<RadSpinEditor>(edit, "txt_nro_cuenta").Value = 41111;
            Ui.Click(edit, "obj_boton_aceptar");
            edit.Close();
            Assert.Contains("Los datos han sido modificados con éxito", Ui.Messages);
            Assert.Equal("1 Gomez, Laura 1 1 30111222 41111", Stored());

            // Consultation (operation 4) finds it.
            new ejecucion_menu().consulta_relacion_empleados_cuentas_contables(s.Main);
            var look = EntryTests.Child<lib_consultas>(s);
            Ui.Click(look, "obj_boton_buscar");
            Assert.Contains(Ui.Find<RadGridView>(look, "obj_grilla_resultados").Rows.Cast<GridViewRowInfo>(), r => r.Cells.Cast<DataGridViewCell>().Any(c => Equals(c.Value, "Gomez, Laura")));
            look.Close();
        }
    }
}
