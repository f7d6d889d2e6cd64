/*
 * Dialog that captures one chart-of-accounts item, either a new one (process type 1) or an edit of
 * an existing one (process type 3), and returns the values through its public properties. The
 * constructor stores the level, the parent account number and the last code, builds every control
 * in code, then enables or disables the currency and parallel-entry controls by level and mode.
 * When the form is shown, evento_shown either seeds the code for a new item or copies the property
 * values into the controls for an edit, so in edit mode the caller must set those properties
 * before showing the form. The accept button validates the input, writes the properties, clears
 * var_salir and closes. Any other way of closing leaves var_salir true, and FormClosing then
 * blanks the properties.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace obdazoidad
{
    public partial class agregar_modificar_item_plan_cuentas : RadForm
    {
        /// <summary>
        /// Shared helper that builds controls, runs queries, reads system settings and shows
        /// messages; the form relies on it for almost every step.
        /// </summary>
        private funciones_publicas funciones_publicas = new funciones_publicas();
        /// <summary>
        /// Looks up an account by full number in another company; the accept handler uses its Error
        /// text to tell whether the account exists there.
        /// </summary>
        private consulta_cuenta_contable_por_codigo consulta_cuenta_contable_por_codigo = new consulta_cuenta_contable_por_codigo();

        /// <summary>
        /// These default instances are replaced in crea_objetos. Controls behind a disabled system
        /// setting are never replaced or added to the form, so the checks that read them work on an
        /// empty, unchecked control rather than on null.
        /// </summary>
        private RadLabel lbl_moneda = new RadLabel();
        private RadLabel lbl_empresa_local = new RadLabel();
        private RadLabel lbl_empresa_destino = new RadLabel();
        private RadLabel lbl_tipo_asiento_paralelo = new RadLabel();
        private RadSpinEditor txt_numero_cuenta = new RadSpinEditor();
        private RadDropDownList drop_moneda = new RadDropDownList();
        private RadTextBox txt_detalle = new RadTextBox();
        private RadCheckBox chk_ajustable = new RadCheckBox();
        private RadCheckBox chk_empresa_local = new RadCheckBox();
        private RadDropDownList drop_empresa_remota = new RadDropDownList();
        private RadCheckedDropDownList drop_tipo_asiento = new RadCheckedDropDownList();
        private RadTextBox txt_numero_cuenta_padre = new RadTextBox();
        private RadButton cmd_aceptar = new RadButton();

        /// <summary>
        /// Parent account number shown read-only; it is also the prefix of the full number checked
        /// in the remote company.
        /// </summary>
        private string var_numero_cuenta_recibido = "";
        /// <summary>
        /// Code suggested for a new item, kept as text; "0" is handled specially in evento_shown.
        /// </summary>
        private string var_ultimo_codigo_recibido = "";
        /// <summary>
        /// Incremented once per created control, labels included, so the tab order follows creation
        /// order.
        /// </summary>
        private int var_tab_index = 0;
        /// <summary>
        /// Vertical cursor in pixels: each row is placed at this top and then the cursor moves
        /// down. The final value also sizes the form.
        /// </summary>
        private int var_arriba = 10;
        /// <summary>
        /// Stays true unless the accept path completes, so Form1_FormClosing can tell a cancel from
        /// an accept.
        /// </summary>
        private bool var_salir = true;
        private int var_nivel = 0;
        /// <summary>
        /// Only 1 (add) and 3 (modify) are acted on anywhere in the form.
        /// </summary>
        private int var_tipo_proceso = 0;

        public agregar_modificar_item_plan_cuentas(int par_tipo_proceso, int par_nivel, string par_numero_cuenta_recibido, string par_ultimo_codigo_recibido)
        {
            InitializeComponent();
            funciones_publicas.propiedades_generales_formulario(this, Properties.Resources.icono);
            // Provisional size only; evento_shown resets the height once the real layout height is
            // known.
            this.Size = new Size(600, 255);

            var_nivel = par_nivel;
            var_tipo_proceso = par_tipo_proceso;
            var_numero_cuenta_recibido = par_numero_cuenta_recibido;
            var_ultimo_codigo_recibido = par_ultimo_codigo_recibido;

            // Must run before the range and enable settings below, because crea_objetos replaces
            // txt_numero_cuenta and the other controls. Settings made earlier would land on the
            // discarded placeholder instances.
            crea_objetos();

            if (var_tipo_proceso == 1)
            {
                this.Text = "Altas de cuentas contables";
                txt_numero_cuenta.Enabled = true;
            }
            if (var_tipo_proceso == 3)
            {
                this.Text = "Modificación de cuentas contables";
                txt_numero_cuenta.Enabled = false;
            }

            // Adding under level 3 and modifying at level 4 are the two cases that get a
            // three-digit code (0 to 999) and editable currency and parallel-entry fields. Every
            // other case gets a single digit (0 to 9) and has those fields locked.
            if ((var_nivel == 3 && par_tipo_proceso == 1) || (var_nivel == 4 && par_tipo_proceso == 3))
            {
                txt_numero_cuenta.Minimum = 0;
                txt_numero_cuenta.Maximum = 999;
                txt_numero_cuenta.Value = 0;
                lbl_moneda.Enabled = true;
                lbl_empresa_local.Enabled = true;
                lbl_empresa_destino.Enabled = true;
                lbl_tipo_asiento_paralelo.Enabled = true;
                drop_moneda.Enabled = true;
                chk_ajustable.Enabled = true;
                chk_empresa_local.Enabled = true;
                drop_empresa_remota.Enabled = true;
                drop_tipo_asiento.Enabled = true;
            }
            else
            {
                txt_numero_cuenta.Minimum = 0;
                txt_numero_cuenta.Maximum = 9;
                txt_numero_cuenta.Value = 0;
                lbl_moneda.Enabled = false;
                lbl_empresa_local.Enabled = false;
                lbl_empresa_destino.Enabled = false;
                lbl_tipo_asiento_paralelo.Enabled = false;
                drop_moneda.Enabled = false;
                chk_ajustable.Enabled = false;
                chk_empresa_local.Enabled = false;
                drop_empresa_remota.Enabled = false;
                drop_tipo_asiento.Enabled = false;
            }

            this.FormClosing += new FormClosingEventHandler(Form1_FormClosing);
            this.Shown += new EventHandler(evento_shown);
        }

        /// <summary>
        /// Builds and adds every control top to bottom, advancing var_arriba after each row (30
        /// pixels for most rows, more for taller or wrapped rows).
        /// </summary>
        private void crea_objetos()
        {
            RadLabel lbl_numero_cuenta_padre = funciones_publicas.crea_rad_label("lbl_numero_cuenta_padre", var_tab_index++, 150, 24, var_arriba, 10, "Cuenta padre: ", "Arial", 10f, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.Controls.Add(lbl_numero_cuenta_padre);
            // Prefilled with the parent number received and disabled, so it can only be displayed.
            txt_numero_cuenta_padre = funciones_publicas.crea_rad_textbox("txt_numero_cuenta_padre", var_tab_index++, 35, 24, var_arriba, 160, var_numero_cuenta_recibido, 60, "Arial", 10f, FontStyle.Regular, HorizontalAlignment.Right, false);
            txt_numero_cuenta_padre.Enabled = false;
            this.Controls.Add(txt_numero_cuenta_padre);
            var_arriba += 30;

            RadLabel lbl_numero_cuenta = funciones_publicas.crea_rad_label("lbl_numero_cuenta", var_tab_index++, 150, 24, var_arriba, 10, "Número: ", "Arial", 10f, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.Controls.Add(lbl_numero_cuenta);
            txt_numero_cuenta = funciones_publicas.crea_rad_spineditor("txt_numero_cuenta", var_tab_index++, 35, 24, var_arriba, 160, 0, 0, 999, 0, "Arial", 10f, FontStyle.Bold, false, HorizontalAlignment.Right, false);
            this.Controls.Add(txt_numero_cuenta);
            var_arriba += 30;

            lbl_moneda = funciones_publicas.crea_rad_label("lbl_moneda", var_tab_index++, 150, 24, var_arriba, 10, "Moneda: ", "Arial", 10f, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.Controls.Add(lbl_moneda);
            // The database name comes from the system setting and is prefixed with "use" so the
            // query runs against that database.
            string consulta_monedas = "use " + funciones_publicas.lee_configuracion_sistema("base_complementos") + " select monedas.* from monedas order by detalle ";
            drop_moneda = funciones_publicas.crea_rad_dropdownlist("drop_moneda", var_tab_index++, 416, 24, var_arriba, 160, "Arial", 10f, FontStyle.Regular);
            funciones_publicas.arma_datos_drop_downlist(drop_moneda, "codigo", "detalle", "Seleccione una moneda", consulta_monedas, null, null, "");
            // Only a new level-3 child gets a default currency: the first row marked as default is
            // preselected. If no row is marked, the list keeps no selection.
            if (var_nivel == 3 && var_tipo_proceso == 1)
            {
                string consulta_moneda_defecto = "use " + funciones_publicas.lee_configuracion_sistema("base_complementos") + " select monedas.* from monedas where monedas.defecto = 'true'";
                SqlConnection conexion = funciones_publicas.abre_sql(false, "", "");
                DataTable tabla_moneda_defecto = funciones_publicas.libcon1_a_datatable(conexion, consulta_moneda_defecto, true);
                conexion.Close();
                if (tabla_moneda_defecto.Rows.Count > 0)
                {
                    drop_moneda.SelectedValue = Convert.ToInt32(tabla_moneda_defecto.Rows[0]["codigo"]);
                }
            }
            this.Controls.Add(drop_moneda);
            var_arriba += 30;

            // The 38-pixel label starts 10 pixels above the row so its text sits level with the
            // 24-pixel control beside it. The same offset is used for the wrapped labels further
            // down.
            RadLabel lbl_ajustable = funciones_publicas.crea_rad_label("lbl_ajustable", var_tab_index++, 150, 38, var_arriba - 10, 10, "Ajustable:", "Arial", 10f, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.Controls.Add(lbl_ajustable);
            chk_ajustable = funciones_publicas.crea_rad_checkbox("chk_ajustable", var_tab_index++, 416, 24, var_arriba, 160, "", "Arial", 10f, FontStyle.Regular, ContentAlignment.MiddleLeft, ContentAlignment.MiddleLeft);
            this.Controls.Add(chk_ajustable);
            var_arriba += 30;

            RadLabel lbl_detalle = funciones_publicas.crea_rad_label("lbl_detalle", var_tab_index++, 150, 24, var_arriba, 10, "Detalle:", "Arial", 10f, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.Controls.Add(lbl_detalle);
            txt_detalle = funciones_publicas.crea_rad_textbox("txt_detalle", var_tab_index++, 416, 24, var_arriba, 160, "", 60, "Arial", 10f, FontStyle.Regular, HorizontalAlignment.Left, false);
            this.Controls.Add(txt_detalle);
            var_arriba += 35;

            RadPanel panel_divisor_01 = funciones_publicas.crea_radpanel("panel_divisor_01", var_tab_index++, 1000, 3, var_arriba, 0, ElementVisibility.Visible);
            this.Controls.Add(panel_divisor_01);
            var_arriba += 20;

            // The local parallel-entry checkbox exists only when this setting is on; otherwise
            // chk_empresa_local stays the unchecked default instance.
            if (Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("permite_asientos_paralelos_localmente")))
            {
                lbl_empresa_local = funciones_publicas.crea_rad_label("lbl_empresa_local", var_tab_index++, 150, 38, var_arriba - 10, 10, "Empresa local asiento paralelo:", "Arial", 10f, FontStyle.Bold, ContentAlignment.MiddleRight);
                lbl_empresa_local.TextWrap = true;
                this.Controls.Add(lbl_empresa_local);
                chk_empresa_local = funciones_publicas.crea_rad_checkbox("chk_empresa_local", var_tab_index++, 416, 24, var_arriba, 160, "", "Arial", 10f, FontStyle.Regular, ContentAlignment.MiddleLeft, ContentAlignment.MiddleLeft);
                this.Controls.Add(chk_empresa_local);
                var_arriba += 35;
            }

            if (Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("permite_asientos_paralelos_entre_empresas")))
            {
                // Lists every company except the current one (Globales.var_id_empresa), so a
                // remote parallel entry cannot target the company being edited.
                string consulta_empresas = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad_configuracion") + " select empresas.* from empresas where empresas.id not in (" + Globales.var_id_empresa.ToString().Trim() + ") order by detalle ";
                lbl_empresa_destino = funciones_publicas.crea_rad_label("lbl_empresa_destino", var_tab_index++, 150, 38, var_arriba - 10, 10, "Empresa destino asiento paralelo:", "Arial", 10f, FontStyle.Bold, ContentAlignment.MiddleRight);
                lbl_empresa_destino.TextWrap = true;
                this.Controls.Add(lbl_empresa_destino);
                drop_empresa_remota = funciones_publicas.crea_rad_dropdownlist("drop_empresa_destino", var_tab_index++, 416, 24, var_arriba, 160, "Arial", 10f, FontStyle.Regular);
                funciones_publicas.arma_datos_drop_downlist(drop_empresa_remota, "id", "detalle", "Seleccione una empresa", consulta_empresas, null, null, "");
                this.Controls.Add(drop_empresa_remota);
                var_arriba += 40;
            }

            // The entry-type list is needed if either kind of parallel entry is allowed, and it
            // sits below both optional rows.
            if (Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("permite_asientos_paralelos_localmente")) || Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("permite_asientos_paralelos_entre_empresas")))
            {
                string consulta_tipos_asiento = "use " + funciones_publicas.lee_configuracion_sistema("base_complementos") + " select tipos_asientos_contables.* from tipos_asientos_contables order by tipos_asientos_contables.detalle ";
                lbl_tipo_asiento_paralelo = funciones_publicas.crea_rad_label("lbl_tipo_asiento_paralelo", var_tab_index++, 150, 38, var_arriba - 10, 10, "Tipo de asiento para asientos paralelo:", "Arial", 10f, FontStyle.Bold, ContentAlignment.MiddleRight);
                lbl_tipo_asiento_paralelo.TextWrap = true;
                this.Controls.Add(lbl_tipo_asiento_paralelo);
                drop_tipo_asiento = funciones_publicas.crea_Rad_Checked_DropDownList("drop_tipo_asiento", var_tab_index++, 416, 24, var_arriba, 160, "Arial", 10f, FontStyle.Regular);
                funciones_publicas.arma_datos_drop_rad_checked_downlist(drop_tipo_asiento, "codigo", "detalle", consulta_tipos_asiento, null);
                this.Controls.Add(drop_tipo_asiento);
                var_arriba += 40;

                RadPanel panel_divisor_02 = funciones_publicas.crea_radpanel("panel_divisor_02", var_tab_index++, 1000, 3, var_arriba, 0, ElementVisibility.Visible);
                this.Controls.Add(panel_divisor_02);
                var_arriba += 10;
            }

            cmd_aceptar = funciones_publicas.crea_rad_button("cmd_aceptar", var_tab_index++, 110, 24, var_arriba, 10, "&Aceptar", "Arial", 9f, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            cmd_aceptar.Click += new EventHandler(cmd_aceptar_Click);
            this.Controls.Add(cmd_aceptar);
        }

        /// <summary>
        /// Checks run in order and the first failure shows a message and returns, leaving the form
        /// open and the properties untouched.
        /// </summary>
        private void cmd_aceptar_Click(object sender, EventArgs e)
        {
            if (var_tipo_proceso == 1)
            {
                // In add mode, levels 0 and 3 need a code of at least 1. Other levels accept 0,
                // but no negative value.
                if (var_nivel == 0 || var_nivel == 3)
                {
                    if (txt_numero_cuenta.Value <= 0)
                    {
                        funciones_publicas.mensaje_informacion("El campo código no puede ser menor o igual que cero", "");
                        txt_numero_cuenta.Value = 0;
                        txt_numero_cuenta.Focus();
                        return;
                    }
                }
                else
                {
                    if (txt_numero_cuenta.Value < 0)
                    {
                        funciones_publicas.mensaje_informacion("El campo código no puede ser menor que cero", "");
                        txt_numero_cuenta.Value = 0;
                        txt_numero_cuenta.Focus();
                        return;
                    }
                }
            }

            // A currency is required at level 4 in either mode and for a new level-3 child; index
            // 0 of the list is not accepted as a choice.
            if (var_nivel == 4 || (var_nivel == 3 && var_tipo_proceso == 1))
            {
                if (!(drop_moneda.SelectedIndex > 0))
                {
                    funciones_publicas.mensaje_informacion("Debe seleccionar una moneda", "");
                    drop_moneda.Focus();
                    return;
                }
            }

            if (txt_detalle.Text.Trim() == string.Empty)
            {
                funciones_publicas.mensaje_informacion("No puede estar vacio el campo detalle", "");
                txt_detalle.Focus();
                return;
            }

            // Parallel-entry rules: local and remote are mutually exclusive, entry types are
            // allowed only with one of them, and one of them requires at least one type.
            if (Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("permite_asientos_paralelos_localmente")) || Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("permite_asientos_paralelos_entre_empresas")))
            {
                if (chk_empresa_local.Checked && drop_empresa_remota.SelectedIndex > 0)
                {
                    funciones_publicas.mensaje_informacion("No se puede seleccionar una empresa local y una empresa remota al mismo tiempo para realizar un asiento paralelo", "");
                    return;
                }
                if (!chk_empresa_local.Checked && !(drop_empresa_remota.SelectedIndex > 0))
                {
                    if (drop_tipo_asiento.CheckedItems.Count > 0)
                    {
                        funciones_publicas.mensaje_informacion("No se puede seleccionar un tipo de asiento para asientos paralelos si no selecciono una empresa local o una empresa remota para un asiento paralelo", "");
                        return;
                    }
                }
                if (chk_empresa_local.Checked || drop_empresa_remota.SelectedIndex > 0)
                {
                    if (drop_tipo_asiento.CheckedItems.Count == 0)
                    {
                        funciones_publicas.mensaje_informacion("Debe seleccionar un tipo de asiento para asientos paralelos", "");
                        return;
                    }
                }
                if (drop_empresa_remota.SelectedIndex > 0 && var_nivel == 3 && var_tipo_proceso == 1)
                {
                    // The full number is the parent number followed by the code, for example
                    // parent "1102" and code 5 give "11025". Any non-empty Error from the lookup
                    // rejects the item.
                    consulta_cuenta_contable_por_codigo.consultar(var_numero_cuenta_recibido.Trim() + txt_numero_cuenta.Value.ToString().Trim(), drop_empresa_remota.SelectedValue.ToString().Trim(), null);
                    if (consulta_cuenta_contable_por_codigo.Error.Trim() != string.Empty)
                    {
                        funciones_publicas.mensaje_informacion("La cuenta que intenta dar de galtenix no existe en la empresa paralela remota", "");
                        return;
                    }
                }
                // Same remote existence check as above, but for editing a level-4 item.
                if (drop_empresa_remota.SelectedIndex > 0 && var_nivel == 4 && var_tipo_proceso == 3)
                {
                    consulta_cuenta_contable_por_codigo.consultar(var_numero_cuenta_recibido.Trim() + txt_numero_cuenta.Value.ToString().Trim(), drop_empresa_remota.SelectedValue.ToString().Trim(), null);
                    if (consulta_cuenta_contable_por_codigo.Error.Trim() != string.Empty)
                    {
                        funciones_publicas.mensaje_informacion("La cuenta que intenta modificar no existe en la empresa paralela remota", "");
                        return;
                    }
                }
            }

            // The button stays disabled while the values are copied into the properties.
            cmd_aceptar.Enabled = false;
            Codigo = Convert.ToInt32(txt_numero_cuenta.Value);
            Detalle = txt_detalle.Text.Trim();
            Moneda = Convert.ToInt32(drop_moneda.SelectedValue);
            Det_moneda = drop_moneda.Text.Trim();
            Ajustable = chk_ajustable.Checked;

            // Checked types are joined with ";". For codes 2 and 5 the loop builds "2;5;" and the
            // Substring drops the trailing separator, giving "2;5". One type gives just its code,
            // and none gives "".
            string tipos_asiento = "";
            if (drop_tipo_asiento.CheckedItems.Count > 1)
            {
                for (int i = 0; i < drop_tipo_asiento.CheckedItems.Count; i++)
                {
                    tipos_asiento = tipos_asiento + drop_tipo_asiento.CheckedItems[i].Value.ToString().Trim() + ";";
                }
                tipos_asiento = tipos_asiento.Substring(0, tipos_asiento.Trim().Length - 1);
            }
            else if (drop_tipo_asiento.CheckedItems.Count == 1)
            {
                tipos_asiento = drop_tipo_asiento.CheckedItems[0].Value.ToString().Trim();
            }

            // The type string is kept when either setting is on: the remote branch below writes it
            // again, so turning off only the local setting does not clear it.
            if (Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("permite_asientos_paralelos_localmente")))
            {
                Asientos_paralelos_empresa_local = chk_empresa_local.Checked;
                Asientos_paralelos_tipo_asiento = tipos_asiento;
            }
            else
            {
                Asientos_paralelos_empresa_local = false;
                Asientos_paralelos_tipo_asiento = "";
            }
            if (Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("permite_asientos_paralelos_entre_empresas")))
            {
                Asientos_paralelos_cod_empresa_remota = Convert.ToInt32(drop_empresa_remota.SelectedValue);
                Asientos_paralelos_tipo_asiento = tipos_asiento;
            }
            else
            {
                Asientos_paralelos_cod_empresa_remota = 0;
            }

            // Marks the close as an accept, so Form1_FormClosing keeps the values just written.
            var_salir = false;
            cmd_aceptar.Enabled = true;
            this.Close();
        }

        /// <summary>
        /// Runs on every close. After a cancel or a close with the window button, it resets all
        /// result properties to 0, "" or false, so the caller never sees partial input.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (var_salir)
            {
                Codigo = 0;
                Detalle = "";
                Moneda = 0;
                Ajustable = false;
                Det_moneda = "";
                Asientos_paralelos_empresa_local = false;
                Asientos_paralelos_cod_empresa_remota = 0;
                Asientos_paralelos_tipo_asiento = "";
            }
        }

        /// <summary>
        /// Runs after layout, when the spin editor and the lists already hold their items and
        /// ranges, so values set here are not overwritten by the construction code.
        /// </summary>
        private void evento_shown(object sender, EventArgs e)
        {
            if (var_tipo_proceso == 1)
            {
                // A last code of "0" means no previous sibling: a level-3 child starts at 1, any
                // other level at 0. Otherwise the received code is parsed with Convert.ToInt32 and
                // used.
                if (var_ultimo_codigo_recibido.Trim() == "0")
                {
                    if (var_nivel == 3)
                    {
                        txt_numero_cuenta.Value = 1;
                    }
                    else
                    {
                        txt_numero_cuenta.Value = 0;
                    }
                }
                else
                {
                    txt_numero_cuenta.Value = Convert.ToInt32(var_ultimo_codigo_recibido);
                }
                txt_detalle.Focus();
            }

            // Edit mode fills the controls from the properties the caller set. The description
            // keeps only the text after the first "-", and a text with no "-" gives IndexOf -1, so
            // the whole text is kept.
            if (var_tipo_proceso == 3)
            {
                txt_numero_cuenta_padre.Text = var_numero_cuenta_recibido.Trim();
                txt_numero_cuenta.Value = Codigo;
                // The text after the first "-" of the node text is put back into the text box, so
                // a description that itself holds a "-" stays whole.
                txt_detalle.Text = Detalle.Trim().Substring(Detalle.Trim().IndexOf("-") + 1).Trim();
                drop_moneda.SelectedValue = Moneda;
                chk_ajustable.Checked = Ajustable;

                if (Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("permite_asientos_paralelos_localmente")))
                {
                    chk_empresa_local.Checked = Asientos_paralelos_empresa_local;
                }
                if (Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("permite_asientos_paralelos_entre_empresas")))
                {
                    drop_empresa_remota.SelectedValue = Asientos_paralelos_cod_empresa_remota;
                }
                if (Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("permite_asientos_paralelos_localmente")) || Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("permite_asientos_paralelos_entre_empresas")))
                {
                    // The stored type string is split on ";", and each part checks every list item
                    // whose value matches it. Codes with no matching item are skipped.
                    int cantidad_tipos = funciones_publicas.getwordcount(Asientos_paralelos_tipo_asiento, ";");
                    for (int i = 0; i < cantidad_tipos; i++)
                    {
                        string tipo_asiento = funciones_publicas.getwordnum(Asientos_paralelos_tipo_asiento, i, ";").Trim();
                        for (int j = 0; j < drop_tipo_asiento.Items.Count; j++)
                        {
                            string valor_item = drop_tipo_asiento.Items[j].Value.ToString().Trim();
                            if (valor_item == tipo_asiento)
                            {
                                drop_tipo_asiento.Items[j].Checked = true;
                            }
                        }
                    }
                }
            }

            // The height follows the layout: with both parallel settings off the button ends up at
            // top 185, giving a height of 250, and with both on it ends up at 310, giving 375.
            this.Size = new Size(600, var_arriba + 65);
        }
    }
}
