/*
 * Handles the edit, add and delete commands of an accounting-entry form that keeps three
 * DataTables, a principal one plus local and remote parallel ones, each bound to its own grid.
 * Accepting a principal edit writes the input fields into the selected principal row and
 * recalculates totals. It then asks verifica_asiento_paralelos whether that row needs a mirror in
 * the local or remote table, and updates or inserts the mirror with debit and credit swapped and
 * copia set to true. Rows with copia true are refused by the local and remote delete and modify
 * handlers, so the shown handlers change mirrors only from the principal edit. The local table has
 * an add, modify, cancel, accept and delete cycle, and the remote table gets add and delete
 * handlers with the same guards. Edits follow a two-step order: a modify handler loads a row into
 * the inputs and locks the grid and buttons, then accept or cancel writes back or discards, clears
 * the inputs and stores -1 in the edit index.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI;

namespace obdazoidad {
    public partial class galtenix_modificacion_asientos_contables : Telerik.WinControls.UI.RadForm {
        /// <summary>
        /// Applies the pending edit of principal row var_index_modificar once valida_campos passes,
        /// then keeps its parallel mirror in step. Precondition: var_index_modificar must hold a
        /// valid row position, because every write below indexes Rows with it directly and -1 makes
        /// the indexer throw.
        /// </summary>
        private void click_cmd_acepta_modif_principal(object sender, System.EventArgs e) {
            if (valida_campos() == false) { return; }
            // For operation 1, if the values being saved carry a local or remote parallel flag,
            // the save is rejected as soon as any row in the principal table already has one. That
            // scan includes the row being edited, and it stops a second parallel-flagged row from
            // being written by this path.
            if (var_operacion == 1) { // galtenix
                if ((var_asiento_paralelo_local == true || var_asiento_paralelo_remoto > 0)) {
                    for (int i = 0; i < obj_datatable_asientos_principal.Rows.Count; i++) {
                        if (Convert.ToBoolean(obj_datatable_asientos_principal.Rows[i]["asiento_paralelo_local"]) == true || Convert.ToInt32(obj_datatable_asientos_principal.Rows[i]["asiento_paralelo_remoto"]) > 0) {
                            funciones_publicas.mensaje_informacion("No se puede modificar el item seleccionado porque al hacerlo generaría dos asientos paralelos y ya hay uno presente", "");
                            return;
                        }
                    }
                }
            }
            // Operation 3 repeats the same parallel-row check, but only while the account number
            // box is enabled; with the box disabled the save goes ahead without the scan.
            if (var_operacion == 3) { // modificar la cuenta
                if (txt_numero_cuenta.Enabled == true) {
                    if ((var_asiento_paralelo_local == true || var_asiento_paralelo_remoto > 0)) {
                        for (int i = 0; i < obj_datatable_asientos_principal.Rows.Count; i++) {
                            if (Convert.ToBoolean(obj_datatable_asientos_principal.Rows[i]["asiento_paralelo_local"]) == true || Convert.ToInt32(obj_datatable_asientos_principal.Rows[i]["asiento_paralelo_remoto"]) > 0) {
                                funciones_publicas.mensaje_informacion("No se puede modificar el item seleccionado porque al hacerlo generaría dos asientos paralelos y ya hay uno presente", "");
                                return;
                            }
                        }
                    }
                }
            }
            // All visible fields plus the three parallel-entry settings are copied into the row.
            // id_movimiento is left untouched and is read back below to locate the mirror.
            obj_datatable_asientos_principal.Rows[var_index_modificar]["numero_cuenta"] = txt_numero_cuenta.Value;
            obj_datatable_asientos_principal.Rows[var_index_modificar]["det_cuenta"] = txt_detalle_cuenta.Text.Trim();
            obj_datatable_asientos_principal.Rows[var_index_modificar]["cod_moneda"] = var_cod_moneda;
            obj_datatable_asientos_principal.Rows[var_index_modificar]["det_moneda"] = txt_detalle_moneda.Text.Trim();
            obj_datatable_asientos_principal.Rows[var_index_modificar]["tipo_cambio"] = Convert.ToDecimal(txt_tipo_cambio.Value);
            obj_datatable_asientos_principal.Rows[var_index_modificar]["descripcion"] = txt_descripcion.Text.Trim();
            obj_datatable_asientos_principal.Rows[var_index_modificar]["cantidad"] = Convert.ToDecimal(txt_cantidad.Value);
            obj_datatable_asientos_principal.Rows[var_index_modificar]["debito"] = Convert.ToDecimal(txt_debito.Value);
            obj_datatable_asientos_principal.Rows[var_index_modificar]["credito"] = Convert.ToDecimal(txt_credito.Value);
            obj_datatable_asientos_principal.Rows[var_index_modificar]["asiento_paralelo_local"] = var_asiento_paralelo_local;
            obj_datatable_asientos_principal.Rows[var_index_modificar]["asiento_paralelo_remoto"] = var_asiento_paralelo_remoto;
            obj_datatable_asientos_principal.Rows[var_index_modificar]["tipo_asiento_paralelo"] = var_tipo_asiento_paralelo;
            // AcceptChanges commits the edited row. The grid is then detached and rebound so it
            // shows the new values, and calcula_totales runs on the updated table.
            obj_datatable_asientos_principal.AcceptChanges();
            grd_asientos_principal.DataSource = null; // actualizo la grilla
            grd_asientos_principal.Refresh(); // actualizo el display de la grilla
            grd_asientos_principal.DataSource = obj_datatable_asientos_principal;
            calcula_totales();
            // busco asiento paralelo
            int tipo_asiento_paralelo = verifica_asiento_paralelos(var_tipo_asiento_paralelo);
            // On 0 the handler ends here, so neither parallel grid is rebound.
            if (tipo_asiento_paralelo == 0) {
                limpia_despues_de_modificar_principal();
                return;
            }
            // The principal row's id_movimiento is the link to its mirror, because the mirror row
            // in the local or remote table carries the same id.
            Int32 ret = Convert.ToInt32(obj_datatable_asientos_principal.Rows[var_index_modificar]["id_movimiento"]);
            if (tipo_asiento_paralelo == 1) { // modifica asiento paralelo local
                // A local table with no row for this id_movimiento gets a new mirrored row.
                // Otherwise the row with the same id_movimiento is updated in place.
                if (obj_datatable_asientos_local.Select("id_movimiento = " + ret).Length > 0) { // si existe un asiento local lo modifico, sino lo creo
                    // Select only tells whether a match exists. This loop finds the row by
                    // position and breaks at the first match, so only one mirror is updated even
                    // if several rows share the id.
                    for (int i = 0; i < obj_datatable_asientos_local.Rows.Count; i++) {
                        if (Convert.ToInt32(obj_datatable_asientos_local.Rows[i]["id_movimiento"]) == ret) {
                            obj_datatable_asientos_local.Rows[i]["numero_cuenta"] = txt_numero_cuenta.Value;
                            obj_datatable_asientos_local.Rows[i]["det_cuenta"] = txt_detalle_cuenta.Text.Trim();
                            obj_datatable_asientos_local.Rows[i]["cod_moneda"] = var_cod_moneda;
                            obj_datatable_asientos_local.Rows[i]["det_moneda"] = txt_detalle_moneda.Text.Trim();
                            obj_datatable_asientos_local.Rows[i]["tipo_cambio"] = Convert.ToDecimal(txt_tipo_cambio.Value);
                            obj_datatable_asientos_local.Rows[i]["descripcion"] = txt_descripcion.Text.Trim();
                            obj_datatable_asientos_local.Rows[i]["cantidad"] = Convert.ToDecimal(txt_cantidad.Value);
                            // sumo haber le pongo debito y sumo debe le pongo credito
                            obj_datatable_asientos_local.Rows[i]["debito"] = Convert.ToDecimal(txt_credito.Value);
                            // Example: a principal line with debit 250.00 and credit 0.00 gives a
                            // mirror with debit 0.00 and credit 250.00, so the mirror books the
                            // opposite side of the movement.
                            obj_datatable_asientos_local.Rows[i]["credito"] = Convert.ToDecimal(txt_debito.Value);
                            // 15/03/2021 siempre pongo en true este campo
                            obj_datatable_asientos_local.Rows[i]["copia"] = true;
                            // The commit runs once for the matched row, because the break follows
                            // it.
                            obj_datatable_asientos_local.AcceptChanges();
                            break;
                        }
                    }
                } else { // lo inserto
                    // A new mirror gets the principal's id_movimiento, the current time as
                    // fecha_asiento, and 0 for both numero_asiento and tipo_asiento.
                    // fecha_procesado and the purchase-link columns are not assigned, so they keep
                    // whatever defaults the table's columns define (DBNull when there are none).
                    DataRow nr = obj_datatable_asientos_local.NewRow();
                    nr["id_movimiento"] = ret;
                    nr["fecha_asiento"] = DateTime.Now;
                    nr["numero_asiento"] = 0;
                    nr["tipo_asiento"] = 0;
                    nr["numero_cuenta"] = txt_numero_cuenta.Value;
                    nr["det_cuenta"] = txt_detalle_cuenta.Text.Trim();
                    nr["cod_moneda"] = var_cod_moneda;
                    nr["det_moneda"] = txt_detalle_moneda.Text.Trim();
                    nr["tipo_cambio"] = Convert.ToDecimal(txt_tipo_cambio.Value);
                    nr["descripcion"] = txt_descripcion.Text.Trim();
                    nr["cantidad"] = Convert.ToDecimal(txt_cantidad.Value);
                    // sumo haber le pongo debito y sumo debe le pongo credito
                    nr["debito"] = Convert.ToDecimal(txt_credito.Value);
                    nr["credito"] = Convert.ToDecimal(txt_debito.Value);
                    // 15/03/2021 siempre pongo en true este campo
                    nr["copia"] = true;
                    obj_datatable_asientos_local.Rows.Add(nr);
                    obj_datatable_asientos_local.AcceptChanges();
                }
                // Only the local grid is rebound in this branch, and without the Refresh call used
                // for the principal grid.
                grd_asientos_local.DataSource = null;
                grd_asientos_local.DataSource = obj_datatable_asientos_local;
            }
            if (tipo_asiento_paralelo == 2) { // modifica asiento paralelo remoto
                // Same update-or-insert logic as the local branch, run against the remote table
                // with the same debit/credit swap and copia set to true.
                if (obj_datatable_asientos_remoto.Select("id_movimiento = " + ret).Length > 0) { // si existe un asiento remoto lo modifico, sino lo creo
                    for (int i = 0; i < obj_datatable_asientos_remoto.Rows.Count; i++) {
                        if (Convert.ToInt32(obj_datatable_asientos_remoto.Rows[i]["id_movimiento"]) == ret) {
                            obj_datatable_asientos_remoto.Rows[i]["numero_cuenta"] = txt_numero_cuenta.Value;
                            obj_datatable_asientos_remoto.Rows[i]["det_cuenta"] = txt_detalle_cuenta.Text.Trim();
                            obj_datatable_asientos_remoto.Rows[i]["cod_moneda"] = var_cod_moneda;
                            obj_datatable_asientos_remoto.Rows[i]["det_moneda"] = txt_detalle_moneda.Text.Trim();
                            obj_datatable_asientos_remoto.Rows[i]["tipo_cambio"] = Convert.ToDecimal(txt_tipo_cambio.Value);
                            obj_datatable_asientos_remoto.Rows[i]["descripcion"] = txt_descripcion.Text.Trim();
                            obj_datatable_asientos_remoto.Rows[i]["cantidad"] = Convert.ToDecimal(txt_cantidad.Value);
                            // sumo haber le pongo debito y sumo debe le pongo credito
                            obj_datatable_asientos_remoto.Rows[i]["debito"] = Convert.ToDecimal(txt_credito.Value);
                            obj_datatable_asientos_remoto.Rows[i]["credito"] = Convert.ToDecimal(txt_debito.Value);
                            // 15/03/2021 siempre pongo en true este campo
                            obj_datatable_asientos_remoto.Rows[i]["copia"] = true;
                            obj_datatable_asientos_remoto.AcceptChanges();
                            break;
                        }
                    }
                } else { // lo inserto
                    // Inserted remote mirrors get the same fixed values as local ones: the current
                    // time, and 0 for numero_asiento and tipo_asiento.
                    DataRow nr = obj_datatable_asientos_remoto.NewRow();
                    nr["id_movimiento"] = ret;
                    nr["fecha_asiento"] = DateTime.Now;
                    nr["numero_asiento"] = 0;
                    nr["tipo_asiento"] = 0;
                    nr["numero_cuenta"] = txt_numero_cuenta.Value;
                    nr["det_cuenta"] = txt_detalle_cuenta.Text.Trim();
                    nr["cod_moneda"] = var_cod_moneda;
                    nr["det_moneda"] = txt_detalle_moneda.Text.Trim();
                    nr["tipo_cambio"] = Convert.ToDecimal(txt_tipo_cambio.Value);
                    nr["descripcion"] = txt_descripcion.Text.Trim();
                    nr["cantidad"] = Convert.ToDecimal(txt_cantidad.Value);
                    // sumo haber le pongo debito y sumo debe le pongo credito
                    nr["debito"] = Convert.ToDecimal(txt_credito.Value);
                    nr["credito"] = Convert.ToDecimal(txt_debito.Value);
                    // 15/03/2021 siempre pongo en true este campo
                    nr["copia"] = true;
                    obj_datatable_asientos_remoto.Rows.Add(nr);
                    obj_datatable_asientos_remoto.AcceptChanges();
                }
            }
            // This rebind sits outside the remote branch. It also runs after a local mirror
            // change, and when verifica_asiento_paralelos returns any value other than 0, 1 or 2.
            grd_asientos_remoto.DataSource = null;
            grd_asientos_remoto.DataSource = obj_datatable_asientos_remoto;
            // Clearing the form comes last so that the reads of var_index_modificar and the
            // parallel settings above still see the edited values.
            limpia_despues_de_modificar_principal();
            txt_numero_cuenta.Focus();
        }
        /// <summary>
        /// Returns the principal input area to its empty state and leaves edit mode. Quantity
        /// resets to 1.00 rather than 0, and the exchange-rate box is disabled.
        /// </summary>
        private void limpia_despues_de_modificar_principal() {
            txt_numero_cuenta.Value = 0;
            txt_detalle_cuenta.Text = "";
            var_cod_moneda = 0;
            txt_detalle_moneda.Text = "";
            txt_tipo_cambio.Value = 0.00m;
            txt_tipo_cambio.Enabled = false;
            txt_descripcion.Text = "";
            txt_cantidad.Value = 1.00m;
            txt_debito.Value = 0.00m;
            txt_credito.Value = 0.00m;
            // Resetting the three parallel-entry values matters because the next principal save
            // reads them for both the duplicate-parallel check and the mirror decision.
            var_asiento_paralelo_local = false;
            var_asiento_paralelo_remoto = 0;
            var_tipo_asiento_paralelo = "";
            grd_asientos_principal.Enabled = true;
            cmd_agregar.Enabled = true;
            cmd_borrar.Enabled = true;
            cmd_modificar.Enabled = true;
            cmd_acepta_modif.Visible = false;
            cmd_cancelar_modif.Visible = false;
            cmd_aceptar.Enabled = true;
            // -1 marks that no principal row is being edited.
            var_index_modificar = -1;
            // habilita_deshabilida_tipo_asiento runs only after the parallel settings and buttons
            // have been reset.
            habilita_deshabilida_tipo_asiento();
            grd_asientos_principal.ClearSelection();
        }

        /// <summary>
        /// Adds a hand-entered row to the local parallel table once valida_campos_local passes. Any
        /// exception inside is shown as an error message instead of propagating, and if it occurs
        /// before Rows.Add no row is added.
        /// </summary>
        private void click_cmd_agregar_local(object sender, System.EventArgs e) {
            if (valida_campos_local() == false) { return; }
            try {
                // The new id comes from retorna_ultimo_id_movimiento over the local table, so
                // hand-entered ids are drawn per table, while mirrors reuse the principal row's
                // id.
                Int32 ret = retorna_ultimo_id_movimiento(obj_datatable_asientos_local);
                DataRow nr = obj_datatable_asientos_local.NewRow();
                nr["id_movimiento"] = ret;
                nr["fecha_asiento"] = DateTime.Now;
                nr["fecha_procesado"] = DateTime.Now;
                // numero_asiento and tipo_asiento come from form state
                // (var_nro_asiento_paralelo_local_modif and the entry-type dropdown), unlike
                // mirrors, which get 0 for both. Both date columns take the current time.
                nr["numero_asiento"] = var_nro_asiento_paralelo_local_modif;
                nr["tipo_asiento"] = Convert.ToInt32(drop_tipo_asiento.SelectedValue);
                nr["numero_cuenta"] = txt_numero_cuenta_local.Value;
                nr["det_cuenta"] = txt_detalle_cuenta_local.Text.Trim();
                nr["cod_moneda"] = var_cod_moneda_local;
                nr["det_moneda"] = txt_detalle_moneda_local.Text.Trim();
                nr["tipo_cambio"] = Convert.ToDecimal(txt_tipo_cambio_local.Value);
                nr["descripcion"] = txt_descripcion_local.Text.Trim();
                nr["cantidad"] = Convert.ToDecimal(txt_cantidad_local.Value);
                nr["debito"] = Convert.ToDecimal(txt_debito_local.Value);
                nr["credito"] = Convert.ToDecimal(txt_credito_local.Value);
                // The purchase-link columns are zero for hand-entered rows. copia false marks the
                // row as one the local delete and modify handlers accept.
                nr["id_grupo_comprobantes_compras"] = 0;
                nr["punto_venta_orden_pago_compras"] = 0;
                nr["numero_orden_pago_compras"] = 0;
                nr["copia"] = false;
                obj_datatable_asientos_local.Rows.Add(nr);
                obj_datatable_asientos_local.AcceptChanges();
                grd_asientos_local.DataSource = null; // actualizo la grilla
                grd_asientos_local.Refresh(); // actualizo el display de la grilla
                grd_asientos_local.DataSource = obj_datatable_asientos_local;
                // Account, currency, rate, quantity and amounts are cleared for the next line. The
                // description is cleared only when the system setting
                // borra_descripcion_movimiento_asiento converts to true; otherwise it stays for
                // reuse on the next line.
                txt_numero_cuenta_local.Value = 0;
                txt_detalle_cuenta_local.Text = "";
                var_cod_moneda_local = 0;
                txt_detalle_moneda_local.Text = "";
               
                txt_tipo_cambio_local.Value = 0.00m;
                if (Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("borra_descripcion_movimiento_asiento"))) {
                    txt_descripcion_local.Text = "";
                }
                txt_cantidad_local.Value = 1.00m;
                txt_debito_local.Value = 0.00m;
                txt_credito_local.Value = 0.00m;
                grd_asientos_local.ClearSelection();
                txt_numero_cuenta_local.Focus();
            } catch (Exception ex) {
                funciones_publicas.mensaje_error(ex.Message, "");
            }
        }

        /// <summary>
        /// Deletes the selected local row after two guards: copia rows are refused, and the user
        /// must confirm. Delete followed by AcceptChanges removes the row from Rows at once, so the
        /// positions of later rows shift down by one.
        /// </summary>
        private void click_cmd_borrar_local(object sender, System.EventArgs e) {
            Int32 ret = -1;
            if (obj_datatable_asientos_local.Rows.Count <= 0) {
                funciones_publicas.mensaje_informacion("No hay datos para borrar en el plan del asiento", "");
                return;
            }
            // capturo el index de lo que seleccionó
            for (int i = 0; i < grd_asientos_local.RowCount; i++) {
                if (grd_asientos_local.Rows[i].IsSelected) {
                    ret = grd_asientos_local.SelectedRows[0].Index;
                }
            }
            if (ret == -1) {
                funciones_publicas.mensaje_informacion("Debe seleccionar algun elemento del plan del asiento que desea borrar", "");
                return;
            }
            if (Convert.ToBoolean(obj_datatable_asientos_local.Rows[ret]["copia"]) == true) {
                funciones_publicas.mensaje_informacion("No se puede borrar el elemento seleccionado porque es una copia del asiento principal", "");
                grd_asientos_local.ClearSelection();
                return;
            }
            // Only a No answer aborts; any other DialogResult from mensaje_pregunta goes on to
            // delete.
            if (funciones_publicas.mensaje_pregunta("¿Está seguro en borrar el elemento seleccionado?", "") == DialogResult.No) {
                grd_asientos_local.ClearSelection();
                return;
            }
            obj_datatable_asientos_local.Rows[ret].Delete();
            obj_datatable_asientos_local.AcceptChanges();
            grd_asientos_local.DataSource = null; // actualizo la grilla
            grd_asientos_local.Refresh(); // actualizo el display de la grilla
            grd_asientos_local.DataSource = obj_datatable_asientos_local;
            grd_asientos_local.ClearSelection();
            txt_numero_cuenta_local.Focus();
        }

        /// <summary>
        /// Loads the selected local row into the local inputs and enters edit mode. The edit is
        /// finished by click_cmd_acepta_modif_local or dropped by click_cmd_cancelar_modif_local,
        /// and both store -1 back in var_index_modificar_local.
        /// </summary>
        private void click_cmd_modificar_local(object sender, System.EventArgs e) {
            if (obj_datatable_asientos_local.Rows.Count <= 0) {
                funciones_publicas.mensaje_informacion("No hay datos para modificar en el plan del asiento", "");
                return;
            }
            // capturo el index del seleccionado
            for (int i = 0; i < grd_asientos_local.RowCount; i++) {
                if (grd_asientos_local.Rows[i].IsSelected) {
                    var_index_modificar_local = grd_asientos_local.SelectedRows[0].Index;
                }
            }
            if (var_index_modificar_local == -1) {
                funciones_publicas.mensaje_informacion("Debe seleccionar algun elemento del plan del asiento que desea modificar", "");
                return;
            }
            // Copies of principal rows are refused here too, so copia rows are changed only
            // through the principal edit.
            if (Convert.ToBoolean(obj_datatable_asientos_local.Rows[var_index_modificar_local]["copia"]) == true) {
                funciones_publicas.mensaje_informacion("No se puede modificar el elemento seleccionado porque es una copia del asiento principal", "");
                return;
            }

            // muestro en la grilla superior los datos de la grilla que selecciona en la inferior
            try {
                txt_numero_cuenta_local.Value = Convert.ToInt32(obj_datatable_asientos_local.Rows[var_index_modificar_local]["numero_cuenta"]);
                // The account lookup is invoked with the account box as sender. det_cuenta is set
                // from the row right after it, so the stored detail overwrites anything the lookup
                // wrote to that box.
                click_cmd_buscar_cuenta_contable_por_codigo(txt_numero_cuenta_local, null);
                txt_detalle_cuenta_local.Text = obj_datatable_asientos_local.Rows[var_index_modificar_local]["det_cuenta"].ToString().Trim();
                var_cod_moneda_local = Convert.ToInt32(obj_datatable_asientos_local.Rows[var_index_modificar_local]["cod_moneda"]);
                txt_detalle_moneda_local.Text = obj_datatable_asientos_local.Rows[var_index_modificar_local]["det_moneda"].ToString().Trim();
                txt_tipo_cambio_local.Value = Convert.ToDecimal(obj_datatable_asientos_local.Rows[var_index_modificar_local]["tipo_cambio"]);
                txt_tipo_cambio_local.Enabled = false;
                txt_descripcion_local.Text = obj_datatable_asientos_local.Rows[var_index_modificar_local]["descripcion"].ToString().Trim();
                txt_cantidad_local.Value = Convert.ToDecimal(obj_datatable_asientos_local.Rows[var_index_modificar_local]["cantidad"]);
                txt_debito_local.Value = Convert.ToDecimal(obj_datatable_asientos_local.Rows[var_index_modificar_local]["debito"]);
                txt_credito_local.Value = Convert.ToDecimal(obj_datatable_asientos_local.Rows[var_index_modificar_local]["credito"]);
                // Locking the grid and the add, delete and modify buttons keeps the selected
                // position stable until accept or cancel. The form-wide cmd_aceptar stays disabled
                // for the same span.
                grd_asientos_local.Enabled = false;
                cmd_agregar_local.Enabled = false;
                cmd_borrar_local.Enabled = false;
                cmd_modificar_local.Enabled = false;
                cmd_acepta_modif_local.Visible = true;
                cmd_cancelar_modif_local.Visible = true;
                cmd_aceptar.Enabled = false;
                var_index_modificar = -1;
                txt_numero_cuenta_local.Focus();
            } catch (Exception ex) {
                funciones_publicas.mensaje_error(ex.Message, "");
            }
        }

        /// <summary>
        /// Discards the local edit: the inputs go back to their empty values (quantity 1.00), the
        /// controls unlock and var_index_modificar_local returns to -1. The table itself is not
        /// touched.
        /// </summary>
        private void click_cmd_cancelar_modif_local(object sender, System.EventArgs e) {
            txt_numero_cuenta_local.Value = 0;
            txt_detalle_cuenta_local.Text = "";
            var_cod_moneda_local = 0;
            txt_detalle_moneda_local.Text = "";
            txt_tipo_cambio_local.Value = 0.00m;
            txt_descripcion_local.Text = "";
            txt_cantidad_local.Value = 1.00m;
            txt_debito_local.Value = 0.00m;
            txt_credito_local.Value = 0.00m;
            grd_asientos_local.Enabled = true;
            cmd_agregar_local.Enabled = true;
            cmd_borrar_local.Enabled = true;
            cmd_modificar_local.Enabled = true;
            cmd_acepta_modif_local.Visible = false;
            cmd_cancelar_modif_local.Visible = false;
            cmd_aceptar.Enabled = true;
            var_index_modificar_local = -1;
            grd_asientos_local.ClearSelection();
        }
        /// <summary>
        /// Writes the local inputs back into row var_index_modificar_local. id_movimiento, both
        /// dates, numero_asiento, tipo_asiento and copia keep their stored values.
        /// </summary>
        private void click_cmd_acepta_modif_local(object sender, System.EventArgs e) {
            if (valida_campos_local() == false) { return; }
            obj_datatable_asientos_local.Rows[var_index_modificar_local]["numero_cuenta"] = txt_numero_cuenta_local.Value;
            obj_datatable_asientos_local.Rows[var_index_modificar_local]["det_cuenta"] = txt_detalle_cuenta_local.Text.Trim();
            obj_datatable_asientos_local.Rows[var_index_modificar_local]["cod_moneda"] = var_cod_moneda_local;
            obj_datatable_asientos_local.Rows[var_index_modificar_local]["det_moneda"] = txt_detalle_moneda_local.Text.Trim();
            obj_datatable_asientos_local.Rows[var_index_modificar_local]["tipo_cambio"] = Convert.ToDecimal(txt_tipo_cambio_local.Value);
            obj_datatable_asientos_local.Rows[var_index_modificar_local]["descripcion"] = txt_descripcion_local.Text.Trim();
            obj_datatable_asientos_local.Rows[var_index_modificar_local]["cantidad"] = Convert.ToDecimal(txt_cantidad_local.Value);
            obj_datatable_asientos_local.Rows[var_index_modificar_local]["debito"] = Convert.ToDecimal(txt_debito_local.Value);
            obj_datatable_asientos_local.Rows[var_index_modificar_local]["credito"] = Convert.ToDecimal(txt_credito_local.Value);
            // Commit and rebind as in the add handler, so the grid shows the edited values.
            obj_datatable_asientos_local.AcceptChanges();
            grd_asientos_local.DataSource = null; // actualizo la grilla
            grd_asientos_local.Refresh(); // actualizo el display de la grilla
            grd_asientos_local.DataSource = obj_datatable_asientos_local;
            txt_numero_cuenta_local.Value = 0;
            txt_detalle_cuenta_local.Text = "";
            var_cod_moneda_local = 0;
            txt_detalle_moneda_local.Text = "";
            txt_tipo_cambio_local.Value = 0.00m;
            txt_tipo_cambio_local.Enabled = false;
            // Here the description is always cleared, unlike the add handler, which clears it only
            // when borra_descripcion_movimiento_asiento is set.
            txt_descripcion_local.Text = "";
            txt_cantidad_local.Value = 1.00m;
            txt_debito_local.Value = 0.00m;
            txt_credito_local.Value = 0.00m;
            grd_asientos_local.Enabled = true;
            cmd_agregar_local.Enabled = true;
            cmd_borrar_local.Enabled = true;
            cmd_modificar_local.Enabled = true;
            cmd_acepta_modif_local.Visible = false;
            cmd_cancelar_modif_local.Visible = false;
            cmd_aceptar.Enabled = true;
            // Resetting to -1 is what lets the next modify call detect "nothing selected".
            var_index_modificar_local = -1;
            grd_asientos_local.ClearSelection();
            txt_numero_cuenta_local.Focus();
        }
        /// <summary>
        /// Remote counterpart of the local add. It fills the same column values, drawing the id
        /// from the remote table and numero_asiento from var_nro_asiento_paralelo_remoto_modif.
        /// </summary>
        private void click_cmd_agregar_remoto(object sender, System.EventArgs e) {
            if (valida_campos_remoto() == false) { return; }
            try {
                Int32 ret = retorna_ultimo_id_movimiento(obj_datatable_asientos_remoto);
                DataRow nr = obj_datatable_asientos_remoto.NewRow();
                nr["id_movimiento"] = ret;
                nr["fecha_asiento"] = DateTime.Now;
                nr["fecha_procesado"] = DateTime.Now;
                nr["numero_asiento"] = var_nro_asiento_paralelo_remoto_modif;
                // tipo_asiento reads the same drop_tipo_asiento as the local add, so both parallel
                // tables take the entry type from one dropdown.
                nr["tipo_asiento"] = Convert.ToInt32(drop_tipo_asiento.SelectedValue);
                nr["numero_cuenta"] = txt_numero_cuenta_remoto.Value;
                nr["det_cuenta"] = txt_detalle_cuenta_remoto.Text.Trim();
                nr["cod_moneda"] = var_cod_moneda_remoto;
                nr["det_moneda"] = txt_detalle_moneda_remoto.Text.Trim();
                nr["tipo_cambio"] = Convert.ToDecimal(txt_tipo_cambio_remoto.Value);
                nr["descripcion"] = txt_descripcion_remoto.Text.Trim();
                nr["cantidad"] = Convert.ToDecimal(txt_cantidad_remoto.Value);
                nr["debito"] = Convert.ToDecimal(txt_debito_remoto.Value);
                nr["credito"] = Convert.ToDecimal(txt_credito_remoto.Value);
                nr["id_grupo_comprobantes_compras"] = 0;
                nr["punto_venta_orden_pago_compras"] = 0;
                nr["numero_orden_pago_compras"] = 0;
                nr["copia"] = false;
                obj_datatable_asientos_remoto.Rows.Add(nr);
                obj_datatable_asientos_remoto.AcceptChanges();
                grd_asientos_remoto.DataSource = null; // actualizo la grilla
                grd_asientos_remoto.Refresh(); // actualizo el display de la grilla
                grd_asientos_remoto.DataSource = obj_datatable_asientos_remoto;
                txt_numero_cuenta_remoto.Value = 0;
                txt_detalle_cuenta_remoto.Text = "";
                var_cod_moneda_remoto = 0;
                txt_detalle_moneda_remoto.Text = "";
                
                txt_tipo_cambio_remoto.Value = 0.00m;
                // The same system setting decides whether the remote description is kept for the
                // next line.
                if (Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("borra_descripcion_movimiento_asiento"))) {
                    txt_descripcion_remoto.Text = "";
                }
                txt_cantidad_remoto.Value = 1.00m;
                txt_debito_remoto.Value = 0.00m;
                txt_credito_remoto.Value = 0.00m;
                grd_asientos_remoto.ClearSelection();
                txt_numero_cuenta_remoto.Focus();
            } catch (Exception ex) {
                funciones_publicas.mensaje_error(ex.Message, "");
            }
        }

        /// <summary>
        /// Remote counterpart of the local delete. It uses the same first-selected-row index, the
        /// same copia guard and the same confirmation, where only No aborts.
        /// </summary>
        private void click_cmd_borrar_remoto(object sender, System.EventArgs e) {
            Int32 ret = -1;
            if (obj_datatable_asientos_remoto.Rows.Count <= 0) {
                funciones_publicas.mensaje_informacion("No hay datos para borrar en el plan del asiento", "");
                return;
            }
            // capturo el index de lo que seleccionó
            for (int i = 0; i < grd_asientos_remoto.RowCount; i++) {
                if (grd_asientos_remoto.Rows[i].IsSelected) {
                    ret = grd_asientos_remoto.SelectedRows[0].Index;
                }
            }
            if (ret == -1) {
                funciones_publicas.mensaje_informacion("Debe seleccionar algun elemento del plan del asiento que desea borrar", "");
                return;
            }
            if (Convert.ToBoolean(obj_datatable_asientos_remoto.Rows[ret]["copia"]) == true) {
                funciones_publicas.mensaje_informacion("No se puede borrar el elemento seleccionado porque es una copia del asiento principal", "");
                grd_asientos_remoto.ClearSelection();
                return;
            }
            if (funciones_publicas.mensaje_pregunta("¿Está seguro en borrar el elemento seleccionado?", "") == DialogResult.No) {
                grd_asientos_remoto.ClearSelection();
                return;
            }
            // After AcceptChanges the deleted row is gone from Rows, so the grid is rebound to the
            // shorter table and its selection is cleared.
            obj_datatable_asientos_remoto.Rows[ret].Delete();
            obj_datatable_asientos_remoto.AcceptChanges();
            grd_asientos_remoto.DataSource = null; // actualizo la grilla
            grd_asientos_remoto.Refresh(); // actualizo el display de la grilla
            grd_asientos_remoto.DataSource = obj_datatable_asientos_remoto;
            grd_asientos_remoto.ClearSelection();
            txt_numero_cuenta_remoto.Focus();
        }
    }
}
