/*
 * Runs the remote grid's edit cycle and the account lookups shared by the main, local and remote
 * entry fields of the accounting-entry form. Editing a remote line goes modify, then accept or
 * cancel: click_cmd_modificar_remoto copies the selected DataTable row into the remote input
 * fields and locks the grid and buttons, click_cmd_acepta_modif_remoto writes the fields back and
 * rebinds the grid, and click_cmd_cancelar_modif_remoto discards them. Both of those end by
 * restoring the same defaults and setting var_index_modificar_remoto back to -1. Accounts are
 * resolved either directly by number (click_cmd_buscar_cuenta_contable_por_codigo) or through the
 * account search dialog (click_cmd_consultar_cuenta), which hands off to the direct lookup when a
 * number is already typed. The sender's control name picks which of the three field groups is
 * filled, and remote lookups take their company code from the main entries table rather than
 * Globales.var_id_empresa.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace obdazoidad {
    public partial class galtenix_modificacion_asientos_contables : Telerik.WinControls.UI.RadForm {

        /****************************************************/
        //click en modificar de la grilla
        private void click_cmd_modificar_remoto(object sender, EventArgs e) {

                // Any exception, including a failed conversion of a stored column value, is shown
                // as an error message and leaves the form as it was at that point.
                try {
                    // An empty remote table means there is nothing to edit, so the handler stops
                    // before touching the selection.
                    if(obj_datatable_asientos_remoto.Rows.Count <= 0) {
                        funciones_publicas.mensaje_informacion("No hay datos para modificar en el plan del asiento", "");
                        return;
                    } else {
                        // For every selected row the loop stores the index of the first selected
                        // row, so the result is the same however many rows are selected. When no
                        // row is selected the field keeps its earlier value, which the cancel and
                        // accept handlers set to -1.
                        for(int i= 0; i< grd_asientos_remoto.RowCount; i++) {
                            if(grd_asientos_remoto.Rows[i].IsSelected == true) {
                            var_index_modificar_remoto = grd_asientos_remoto.SelectedRows[0].Index;
                            }
                        }

                        // -1 is the no-selection value; it comes from cancel or accept, so without
                        // a selection the edit does not start.
                        if(var_index_modificar_remoto == -1) {
                            funciones_publicas.mensaje_informacion("Debe seleccionar algun elemento del plan del asiento que desea modificar", "");
                            return;
                        }

                        // The grid row index is used directly as the DataTable row index, so the
                        // grid must show the table's rows in the same order. Rows flagged in
                        // "copia" cannot be edited from here.
                        if(Convert.ToBoolean(obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["copia"]) == true) {
                            funciones_publicas.mensaje_informacion("No se puede modificar el elemento seleccionado porque es una copia del asiento principal", "");
                            return;
                        }

                        // Loading the account number and then running the code lookup with the
                        // remote spin editor as sender sets the exchange-rate field's enabled
                        // state from the account's currency.
                        txt_numero_cuenta_remoto.Value = Convert.ToInt32(obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["numero_cuenta"]);
                        click_cmd_buscar_cuenta_contable_por_codigo(txt_numero_cuenta_remoto, null);
                        // The stored row's detail, currency, rate and amounts are written after
                        // the lookup, so they overwrite whatever the lookup filled in.
                        txt_detalle_cuenta_remoto.Text = obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["det_cuenta"].ToString().Trim();
                        var_cod_moneda_remoto = Convert.ToInt32(obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["cod_moneda"]);
                        txt_detalle_moneda_remoto.Text = obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["det_moneda"].ToString().Trim();
                        txt_tipo_cambio_remoto.Value = Convert.ToDecimal(obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["tipo_cambio"]);
                        txt_descripcion_remoto.Text = obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["descripcion"].ToString().Trim();
                        txt_cantidad_remoto.Value = Convert.ToDecimal(obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["cantidad"]);
                        txt_debito_remoto.Value = Convert.ToDecimal(obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["debito"]);
                        txt_credito_remoto.Value = Convert.ToDecimal(obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["credito"]);
                        
                        // The grid and the add, delete and modify buttons stay locked while
                        // editing so that var_index_modificar_remoto keeps pointing at the row
                        // being edited until accept or cancel.
                        grd_asientos_remoto.Enabled = false;
                        cmd_agregar_remoto.Enabled = false;
                        cmd_borrar_remoto.Enabled = false;
                        cmd_modificar_remoto.Enabled = false;
                        // The accept and cancel buttons appear only during an edit; both handlers
                        // hide them again.
                        cmd_acepta_modif_remoto.Visible = true;
                        cmd_cancelar_modif_remoto.Visible = true;

                        // The form's main accept button stays disabled until the remote edit is
                        // accepted or cancelled.
                        cmd_aceptar.Enabled = false;

                        // Resets var_index_modificar to -1, the same no-selection value used for
                        // the remote index, so only the remote edit is pending.
                        var_index_modificar = -1;

                        // Focus goes to the account number so the user can start editing from the
                        // first field.
                        txt_numero_cuenta_remoto.Focus();
                    }
                } catch(Exception ex) {
                    // Error messages are shown with an empty second argument, as everywhere in
                    // this file.
                    funciones_publicas.mensaje_error(ex.Message, "");
                }
            }
        /***************************************************/

        private void click_cmd_cancelar_modif_remoto(object sender, EventArgs e) {
                //borrar los campos para el dataset
                txt_numero_cuenta_remoto.Value = 0;
                // Cancel restores the same defaults that accept uses after saving: zero amounts
                // and rate, empty texts, and a quantity of 1.00.
                txt_detalle_cuenta_remoto.Text = "";
                var_cod_moneda_remoto = 0;
                txt_detalle_moneda_remoto.Text = "";
                txt_tipo_cambio_remoto.Value = 0.00M;
                // The exchange-rate field is disabled by default; only a lookup of a
                // foreign-currency account enables it again.
                txt_tipo_cambio_remoto.Enabled = false;
                txt_descripcion_remoto.Text = "";
                txt_cantidad_remoto.Value = 1.00M;
                txt_debito_remoto.Value = 0.00M;
                txt_credito_remoto.Value = 0.00M;
                // The grid and its buttons are released here, undoing the lock set when the edit
                // started.
                grd_asientos_remoto.Enabled = true;

                cmd_agregar_remoto.Enabled = true;
                cmd_borrar_remoto.Enabled = true;
                cmd_modificar_remoto.Enabled = true;

                cmd_acepta_modif_remoto.Visible = false;
                cmd_cancelar_modif_remoto.Visible = false;

                // The form's main accept button is usable again once no remote edit is pending.
                cmd_aceptar.Enabled = true;

                // Setting -1 makes the next modify click require a fresh selection, because the
                // selection loop only writes the index when a row is selected.
                var_index_modificar_remoto = -1;
                // Clearing the grid selection pairs with the -1 index so no row looks selected
                // after the edit ends.
                grd_asientos_remoto.ClearSelection();
        }

        /***************************************************/
        //click en aceptar la modificacion, lo q hago refrezcar el datatable y luego la grilla
        private void click_cmd_acepta_modif_remoto(object sender, EventArgs e) {

            // When valida_campos_remoto returns false, nothing is written and the edit stays open
            // so the user can correct the fields.
            if(valida_campos_remoto() == false) {
                return;
            } else {
                try {
                    // Writes each field back into the row chosen at modify time, in the same
                    // columns that click_cmd_modificar_remoto read them from.
                    obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["numero_cuenta"] = txt_numero_cuenta_remoto.Value;
                    obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["det_cuenta"] = txt_detalle_cuenta_remoto.Text.Trim();
                    obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["cod_moneda"] = var_cod_moneda_remoto;
                    obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["det_moneda"] = txt_detalle_moneda_remoto.Text.Trim();
                    obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["tipo_cambio"] = Convert.ToDecimal(txt_tipo_cambio_remoto.Value);
                    obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["descripcion"] = txt_descripcion_remoto.Text.Trim();
                    obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["cantidad"] = Convert.ToDecimal(txt_cantidad_remoto.Value);
                    obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["debito"] = Convert.ToDecimal(txt_debito_remoto.Value);
                    obj_datatable_asientos_remoto.Rows[var_index_modificar_remoto]["credito"] = Convert.ToDecimal(txt_credito_remoto.Value);

                    // AcceptChanges marks every row of the table as unchanged, so these edits no
                    // longer show up as pending DataTable changes.
                    obj_datatable_asientos_remoto.AcceptChanges();

                    //actualizar la grilla cada vez que se modifca, recibo el datatable
                    grd_asientos_remoto.DataSource = null;
                    // Setting DataSource to null and then back to the table forces the grid to
                    // rebind and show the edited values.
                    grd_asientos_remoto.Refresh();
                    grd_asientos_remoto.DataSource = obj_datatable_asientos_remoto;

                    //borrar los campos para el dataset
                    txt_numero_cuenta_remoto.Value = 0;
                    // After saving, the input fields go back to the same defaults as in cancel,
                    // ready for a new line.
                    txt_detalle_cuenta_remoto.Text = "";
                    var_cod_moneda_remoto = 0;
                    txt_detalle_moneda_remoto.Text = "";
                    txt_tipo_cambio_remoto.Value = 0.00M;
                    // As in cancel, the rate field is disabled until a foreign-currency account is
                    // looked up again.
                    txt_tipo_cambio_remoto.Enabled = false;
                    txt_descripcion_remoto.Text = "";
                    txt_cantidad_remoto.Value = 1.00M;
                    txt_debito_remoto.Value = 0.00M;
                    txt_credito_remoto.Value = 0.00M;
                    // Unlocks the grid and the add, delete and modify buttons that were disabled
                    // when the edit began.
                    grd_asientos_remoto.Enabled = true;

                    cmd_agregar_remoto.Enabled = true;
                    cmd_borrar_remoto.Enabled = true;
                    cmd_modificar_remoto.Enabled = true;

                    cmd_acepta_modif_remoto.Visible = false;
                    cmd_cancelar_modif_remoto.Visible = false;

                    // The main accept button is enabled again now that the remote edit is
                    // finished.
                    cmd_aceptar.Enabled = true;

                    // Resetting the index to -1 ends the edit, so another modify needs a new
                    // selection.
                    var_index_modificar_remoto = -1;
                    grd_asientos_remoto.ClearSelection();

                    // Focus returns to the remote account number for the next entry.
                    txt_numero_cuenta_remoto.Focus();
                } catch(Exception ex) {
                    // A failure while writing or rebinding is reported, and the edit controls stay
                    // as they were, so the user can retry or cancel.
                    funciones_publicas.mensaje_error(ex.Message, "");
                } 
            }

        }

    //***********************************************************************************

        //primero me recorre las columnas del datatable principal y traigo la fila con la columna "asiento_paralelo_remoto" con cualquier valor simepre que sea > 0
        private string busca_codigo_empresa_remota_datatable_principal() {
            // Returns the trimmed "asiento_paralelo_remoto" value of the first main row whose
            // value is above zero. For example, rows holding 0, 0 and 17 give "17", and an empty
            // table or all zeros gives "0". A DBNull in that column makes Convert.ToInt32 throw.
            for(int n = 0; n < obj_datatable_asientos_principal.Rows.Count; n++)
            {
                if(Convert.ToInt32(obj_datatable_asientos_principal.Rows[n]["asiento_paralelo_remoto"]) > 0) {
                    return obj_datatable_asientos_principal.Rows[n]["asiento_paralelo_remoto"].ToString().Trim();
                }
            }
            // "0" is the not-found result, and remote lookups then pass it on as the company code.
            return "0";
        }

        /// <summary>
        /// Same scan as the helper above, but over the remote table's "numero_asiento": the first
        /// value above zero is returned as trimmed text, or "0" when none is found.
        /// </summary>
        private string busca_numero_asiento_datatable_paralela_remoto() {
            for(int n = 0; n < obj_datatable_asientos_remoto.Rows.Count; n++) {
                if(Convert.ToInt32(obj_datatable_asientos_remoto.Rows[n]["numero_asiento"]) > 0) {
                    return obj_datatable_asientos_remoto.Rows[n]["numero_asiento"].ToString().Trim();
                }
            }
            return "0"; 
        }
        /***************************************************/
        //si hace click en la lupa de buscar por codigo busco la cuenta
        private void click_cmd_buscar_cuenta_contable_por_codigo(object sender, EventArgs e) {
            // The sender must be a RadSpinEditor; its name picks the field group to fill. Callers
            // pass the editor itself, which is how click_cmd_modificar_remoto and
            // click_cmd_consultar_cuenta reach this method.
            string nombre_control = ((RadSpinEditor)sender).Name.Trim();

            // These three main-line fields are cleared only when the lookup is for the main field.
            if(nombre_control == "txt_numero_cuenta") {
                txt_detalle_cuenta.Text = "";
                txt_detalle_moneda.Text = "";
                txt_tipo_cambio.Value = 0.00M;
            }
            // The company code defaults to the logged-in company; only the remote branch replaces
            // it.
            string codigo_cuenta = "";
            string codigo_empresa = Globales.var_id_empresa.ToString().Trim();

            // A zero number means no account was entered, so no lookup is made and the main fields
            // cleared above stay empty.
            if(nombre_control == "txt_numero_cuenta") {
                if(txt_numero_cuenta.Text != null){
                    if(txt_numero_cuenta.Value == 0) {
                        return;
                    }
                    codigo_cuenta = txt_numero_cuenta.Value.ToString().Trim();
                } else {
                    return;
                }
            }
            // The local field works like the main one but keeps Globales.var_id_empresa as the
            // company code.
            if(nombre_control == "txt_numero_cuenta_local") {
                if(txt_numero_cuenta_local.Text != null) {
                    if(txt_numero_cuenta_local.Value == 0) {
                        return;
                    }
                    codigo_cuenta = txt_numero_cuenta_local.Value.ToString().Trim();
                } else {
                    return;
                }
            }
            // A zero remote number also returns early, before any company code is looked up.
            if(nombre_control == "txt_numero_cuenta_remoto") {
                if(txt_numero_cuenta_remoto.Text != null) {
                    if(txt_numero_cuenta_remoto.Value == 0) {
                        return;
                    }
                    codigo_cuenta = txt_numero_cuenta_remoto.Value.ToString().Trim();

                    //el codigo de la empresa lo saco de la tabla de los asientos padre, de estos no vamos a poder sacar el codigo de la empresa remota
                    codigo_empresa = busca_codigo_empresa_remota_datatable_principal();

                } else {
                    return;
                }
            }

            // The result of consultar is read from the object's properties. A non-empty Error
            // means the account could not be resolved.
            consulta_cuenta_contable_por_codigo obj_cuenta = new consulta_cuenta_contable_por_codigo();
            obj_cuenta.consultar(codigo_cuenta, codigo_empresa, null);

            // On error the message is shown, and the entered number is reset to zero and focused
            // so the user can type another.
            if(obj_cuenta.Error.Trim() != string.Empty) {
                funciones_publicas.mensaje_informacion(obj_cuenta.Error.Trim(), "");
                if(nombre_control == "txt_numero_cuenta") {
                    txt_numero_cuenta.Value = 0;
                    txt_numero_cuenta.Focus();
                }
                if(nombre_control == "txt_numero_cuenta_local") {
                    txt_numero_cuenta_local.Value = 0;
                    txt_numero_cuenta_local.Focus();
                }
                if(nombre_control == "txt_numero_cuenta_remoto") {
                    txt_numero_cuenta_remoto.Value = 0;
                    txt_numero_cuenta_remoto.Focus();
                }
                return;
            } else {
                //elimino los digitos de obdazoidad y centro de costo, solamente devuelvo el codigo del plan de cuentas
                string codigo_plan_contable = codigo_cuenta.Substring(0,4)+Convert.ToInt32(codigo_cuenta.Substring(4, codigo_cuenta.Trim().Length - 4)).ToString().Trim();

                // The main field also stores the account's parallel-entry settings (local flag,
                // remote company code, entry type), which the other two groups do not receive.
                if(nombre_control == "txt_numero_cuenta") {                    
                    txt_numero_cuenta.Value = Convert.ToInt32(codigo_plan_contable);
                    txt_detalle_cuenta.Text = obj_cuenta.Detalle;
                    var_cod_moneda = obj_cuenta.Cod_moneda;
                    txt_detalle_moneda.Text = obj_cuenta.Det_moneda;
                    txt_tipo_cambio.Value = Convert.ToDecimal(obj_cuenta.Cotizacion);
                    var_asiento_paralelo_local = obj_cuenta.Asientos_paralelos_empresa_local;
                    var_asiento_paralelo_remoto = obj_cuenta.Asientos_paralelos_cod_empresa_remota;
                    var_tipo_asiento_paralelo = obj_cuenta.Asientos_paralelos_tipo_asiento;
                    // An account in local currency gets a disabled exchange-rate field; any other
                    // currency lets the user edit the rate.
                    if(obj_cuenta.Moneda_local == true) {
                        txt_tipo_cambio.Enabled = false;
                    } else {
                        txt_tipo_cambio.Enabled = true;
                    }
                }
                // The local group is filled from the same lookup result, without the
                // parallel-entry settings.
                if(nombre_control == "txt_numero_cuenta_local") {
                    txt_numero_cuenta_local.Value = Convert.ToInt32(codigo_plan_contable);
                    txt_detalle_cuenta_local.Text = obj_cuenta.Detalle;
                    var_cod_moneda_local = obj_cuenta.Cod_moneda;
                    txt_detalle_moneda_local.Text = obj_cuenta.Det_moneda;
                    txt_tipo_cambio_local.Value = Convert.ToDecimal(obj_cuenta.Cotizacion);
                    if(obj_cuenta.Moneda_local == true) {
                        txt_tipo_cambio_local.Enabled = false;
                    } else {
                        txt_tipo_cambio_local.Enabled = true;
                    }
                }
                // The remote group is filled the same way; this is the branch
                // click_cmd_modificar_remoto goes through before it overwrites the texts.
                if(nombre_control == "txt_numero_cuenta_remoto") {
                    txt_numero_cuenta_remoto.Value = Convert.ToInt32(codigo_plan_contable);
                    txt_detalle_cuenta_remoto.Text = obj_cuenta.Detalle;
                    var_cod_moneda_remoto = obj_cuenta.Cod_moneda;
                    txt_detalle_moneda_remoto.Text = obj_cuenta.Det_moneda;
                    txt_tipo_cambio_remoto.Value = Convert.ToDecimal(obj_cuenta.Cotizacion);
                    if(obj_cuenta.Moneda_local == true) {
                        txt_tipo_cambio_remoto.Enabled = false;
                    } else {
                        txt_tipo_cambio_remoto.Enabled = true;
                    }
                }
            }
        }

        /***************************************************/
        //si hace click en la lupa de buscar abro la consulta de cuentas contables
        private void click_cmd_consultar_cuenta(object sender, EventArgs e) {

            // The sender must be a RadButton. Its name selects which of the three field groups the
            // search fills.
            string nombre_control = ((RadButton)sender).Name.Trim();
            // The logged-in company is the default scope of the search; only the remote button
            // changes it below.
            string codigo_empresa = Globales.var_id_empresa.ToString().Trim();

            // When a number is already entered, the direct code lookup is used and the search
            // dialog is not opened.
            if(nombre_control == "cmd_buscar_cuenta") {
                if(txt_numero_cuenta.Value > 0) {
                    click_cmd_buscar_cuenta_contable_por_codigo(txt_numero_cuenta, null);
                    return;
                }
            }
            if(nombre_control == "cmd_buscar_cuenta_local") {
                if(txt_numero_cuenta_local.Value > 0) {
                    click_cmd_buscar_cuenta_contable_por_codigo(txt_numero_cuenta_local, null);
                    return;
                }
            }
            // The remote button follows the same rule: a positive number skips the dialog.
            if(nombre_control == "cmd_buscar_cuenta_remoto") {
                if(txt_numero_cuenta_remoto.Value > 0) {
                    click_cmd_buscar_cuenta_contable_por_codigo(txt_numero_cuenta_remoto, null);
                    return;
                }
            }
            // Only reached when no remote number was entered. The dialog is then limited to the
            // remote company found in the main table, or "0" when none is found.
            if(nombre_control == "cmd_buscar_cuenta_remoto") {
                //busco la empresa remota, ya que solo debo mostrar las cuentas de la empresa remota, en el datatable principal
                codigo_empresa = busca_codigo_empresa_remota_datatable_principal().Trim();
            }


            //si no ingreso nada abro la pantalla de consulta de cuentas contables con el campo niveles de movimientos
            consulta_cuentas_contables obj_cuenta = new consulta_cuentas_contables(true, codigo_empresa, false);
            // ShowDialog blocks until the search form closes, so the properties read below hold
            // the user's choice.
            obj_cuenta.ShowDialog();
            //solamente hago esto si clickeo aceptar, sino salgo de la consulta de cuetnas
            bool obj_salir = obj_cuenta.Salir;
            // Salir false means the user confirmed a choice; otherwise the else branch clears the
            // chosen group.
            if(obj_salir == false) {
                string codigo = obj_cuenta.Codigo;
                // The detail is built from five level descriptions joined by " - ". For example,
                // "A", "B", "C", "D", "E" gives "A - B - C - D - E", with empty levels still
                // adding their separators.
                string detalle = obj_cuenta.Detalle_0.Trim() + " - " + obj_cuenta.Detalle_1.Trim() + " - " + obj_cuenta.Detalle_2.Trim() + " - " + obj_cuenta.Detalle_3.Trim() + " - " + obj_cuenta.Detalle_4.Trim();
                // var_cod_moneda is only set when the main field is the one chosen.
                if(nombre_control == "cmd_buscar_cuenta") {
                    var_cod_moneda = obj_cuenta.Cod_moneda;
                }
                string det_moneda = obj_cuenta.Det_moneda.Trim();
                decimal cotizacion = obj_cuenta.Cotizacion;

                // The main group gets the number, detail, tooltip, currency, rate and the
                // account's parallel-entry settings.
                if(nombre_control == "cmd_buscar_cuenta") {
                    txt_numero_cuenta.Value = Convert.ToInt32(codigo);
                    txt_detalle_cuenta.Text = detalle;
                    txt_detalle_cuenta.TextBoxElement.TextBoxItem.ToolTipText = detalle;
                    var_cod_moneda = obj_cuenta.Cod_moneda;
                    txt_detalle_moneda.Text = det_moneda;
                    txt_tipo_cambio.Value = cotizacion;
                    var_asiento_paralelo_local = obj_cuenta.Asientos_paralelos_empresa_local;
                    var_asiento_paralelo_remoto = obj_cuenta.Asientos_paralelos_cod_empresa_remota;
                    var_tipo_asiento_paralelo = obj_cuenta.Asientos_paralelos_tipo_asiento;

                    // Focus moves to the description for local-currency accounts, or to the
                    // now-enabled rate field for any other currency.
                    if(obj_cuenta.Moneda_local == true) {
                        txt_tipo_cambio.Enabled = false;
                        txt_descripcion.Focus();
                    } else {
                        txt_tipo_cambio.Enabled = true;
                        txt_tipo_cambio.Focus();
                    }
                }

                // The local group is filled with the same values, without the parallel-entry
                // settings.
                if(nombre_control == "cmd_buscar_cuenta_local") {
                    txt_numero_cuenta_local.Value = Convert.ToInt32(codigo);
                    txt_detalle_cuenta_local.Text = detalle;
                    txt_detalle_cuenta_local.TextBoxElement.TextBoxItem.ToolTipText = detalle;
                    var_cod_moneda_local = obj_cuenta.Cod_moneda;
                    txt_detalle_moneda_local.Text = det_moneda;
                    txt_tipo_cambio_local.Value = cotizacion;

                    if(obj_cuenta.Moneda_local == true) {
                        txt_tipo_cambio_local.Enabled = false;
                        txt_descripcion_local.Focus();
                    } else {
                        txt_tipo_cambio_local.Enabled = true;
                        txt_tipo_cambio_local.Focus();
                    }
                }

                // The remote group is filled the same way, with the detail also copied into the
                // text box's tooltip.
                if(nombre_control == "cmd_buscar_cuenta_remoto") {
                    txt_numero_cuenta_remoto.Value = Convert.ToInt32(codigo);
                    txt_detalle_cuenta_remoto.Text = detalle;
                    txt_detalle_cuenta_remoto.TextBoxElement.TextBoxItem.ToolTipText = detalle;
                    var_cod_moneda_remoto = obj_cuenta.Cod_moneda;
                    txt_detalle_moneda_remoto.Text = det_moneda;
                    txt_tipo_cambio_remoto.Value = cotizacion;

                    if(obj_cuenta.Moneda_local == true) {
                        txt_tipo_cambio_remoto.Enabled = false;
                        txt_descripcion_remoto.Focus();
                    } else {
                        txt_tipo_cambio_remoto.Enabled = true;
                        txt_tipo_cambio_remoto.Focus();
                    }
                }
            } else {
                // A cancelled search clears the main group and resets its parallel-entry settings
                // to false, 0 and an empty type.
                if(nombre_control == "cmd_buscar_cuenta") {
                    txt_numero_cuenta.Value = 0;
                    txt_detalle_cuenta.Text = "";
                    var_cod_moneda = 0;
                    txt_detalle_moneda.Text = "";
                    txt_tipo_cambio.Value = 0.00M;
                    txt_tipo_cambio.Enabled = false;
                    var_asiento_paralelo_local = false;
                    var_asiento_paralelo_remoto = 0;
                    var_tipo_asiento_paralelo = "";
                }

                // A cancelled local search empties the local fields and disables the rate field.
                if(nombre_control == "cmd_buscar_cuenta_local") {
                    txt_numero_cuenta_local.Value = 0;
                    txt_detalle_cuenta_local.Text = "";
                    var_cod_moneda_local = 0;
                    txt_detalle_moneda_local.Text = "";
                    txt_tipo_cambio_local.Value = 0.00M;
                    txt_tipo_cambio_local.Enabled = false;
                }
                // A cancelled remote search empties the remote fields and disables the rate field.
                if(nombre_control == "cmd_buscar_cuenta_remoto") {
                    txt_numero_cuenta_remoto.Value = 0;
                    txt_detalle_cuenta_remoto.Text = "";
                    var_cod_moneda_remoto = 0;
                    txt_detalle_moneda_remoto.Text = "";
                    txt_tipo_cambio_remoto.Value = 0.00M;
                    txt_tipo_cambio_remoto.Enabled = false;
                }
            }
        }

        /***************************************************/
        private void Form1_FormClosing(object sender, FormClosingEventArgs e) {
        }

        /***************************************************/
        private RadToolTip obj_tooltip_detalle_cuenta;

        //funcion para anexar un tooltip al label del detalle de cuenta
        private void mouse_move_en_lbl_detalle_cuenta(object sender, MouseEventArgs e) {
            // The same tooltip is shown on every mouse move, for three seconds each time.
            if(obj_tooltip_detalle_cuenta == null) {
                // One tooltip is created on first use and kept in the field, so each mouse move
                // reuses it instead of creating a new one.
                obj_tooltip_detalle_cuenta = new RadToolTip();
            }
            RadToolTip obj_tooltip = obj_tooltip_detalle_cuenta;
            // Shows the main account detail text for 3000 milliseconds, trimmed as it is shown.
            obj_tooltip.Show(txt_detalle_cuenta.Text.Trim(), 3000);
        }

        /**********************************/
        //espaciado interno de las celdas
        private void grd_asientos_ViewCellFormatting(object sender, CellFormattingEventArgs e) {
            // Every formatted cell gets 5 pixels of padding on the left and right and none on the
            // top and bottom.
            Padding cell_padding = new Padding(5, 0, 5, 0);
            e.CellElement.Padding = cell_padding;
        }

        private void grilla_asientos_comunes_ToolTipTextNeeded(object sender, ToolTipTextNeededEventArgs e) {
            // Only data cells pass the cast; for any other element cell is null and no tooltip
            // text is set.
            GridDataCellElement cell = (sender as GridDataCellElement);
            // The account detail and entry description columns show their full cell value as the
            // tooltip.
            if(cell != null && cell.ColumnInfo.Name == "col_detalle_cuenta") {
                e.ToolTipText = cell.Value.ToString();
            }

            if(cell != null && cell.ColumnInfo.Name == "col_descripcion_asiento") {
                e.ToolTipText = cell.Value.ToString();
            }
        }

        /// <summary>
        /// Same rule as the handler above, for the local grid's column names that end in "_local".
        /// </summary>
        private void grilla_asientos_locales_ToolTipTextNeeded(object sender, ToolTipTextNeededEventArgs e) {
            GridDataCellElement cell = (sender as GridDataCellElement);
            if(cell != null && cell.ColumnInfo.Name == "col_detalle_cuenta_local") {
                e.ToolTipText = cell.Value.ToString();
            }

            if(cell != null && cell.ColumnInfo.Name == "col_descripcion_asiento_local") {
                e.ToolTipText = cell.Value.ToString();
            }
        }

        /// <summary>
        /// Same rule again, for the remote grid's column names that end in "_remoto".
        /// </summary>
        private void grilla_asientos_remotos_ToolTipTextNeeded(object sender, ToolTipTextNeededEventArgs e) {
            GridDataCellElement cell = (sender as GridDataCellElement);
            if(cell != null && cell.ColumnInfo.Name == "col_detalle_cuenta_remoto") {
                e.ToolTipText = cell.Value.ToString();
            }

            if(cell != null && cell.ColumnInfo.Name == "col_descripcion_asiento_remoto") {
                e.ToolTipText = cell.Value.ToString();
            }
        }

    }



}
