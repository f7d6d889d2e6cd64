/*
 * Edits the lines of an accounting entry held in three DataTables (principal, local and remote),
 * each bound to its own grid, and enforces the rules for parallel entries. A new principal line
 * can also produce a mirrored copy, with debit and credit swapped, in the local or remote table;
 * the return value of verifica_asiento_paralelos decides which. Form fields such as
 * var_asiento_paralelo_local, var_asiento_paralelo_remoto, var_tipo_asiento_paralelo,
 * var_operacion and var_index_modificar carry state between the handlers. Each change to a table
 * is followed by AcceptChanges and a rebind of its grid. Modify mode is entered by
 * click_cmd_modificar_principal, which locks the grid and the add, delete and modify buttons. The
 * cancel handler unlocks them and puts var_index_modificar back to -1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Windows;

using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;


using Telerik.Reporting;
using Telerik.WinControls.UI.Export;
using Newtonsoft.Json.Linq;


namespace obdazoidad
{
	public partial class galtenix_modificacion_asientos_contables : Telerik.WinControls.UI.RadForm
	{
		
		#region "Validaciones previas a la pulsacion de cmd_agregar"

		/// <summary>
		/// Checks the remote entry fields in a fixed order and stops at the first failure. On a
		/// failure it shows a message, moves focus and returns false; it returns true only when
		/// every check passes. The text fields are parsed with Convert.ToDecimal and nothing here
		/// catches a parse exception, so it reaches the caller.
		/// </summary>
		Boolean valida_campos_remoto()
		{
	        if (txt_numero_cuenta_remoto.Value == 0)
	        {
                funciones_publicas.mensaje_informacion("No puede estar vacio el campo numero de cuenta", "");
	            txt_numero_cuenta_remoto.Focus();
	            return false;
	        }
	        
	        if (txt_detalle_cuenta_remoto.Text.Trim() == string.Empty)
	        {
                funciones_publicas.mensaje_informacion("No puede estar vacio el campo detalle de cuenta", "");
	            txt_numero_cuenta_remoto.Focus();
	            return false;
	        }
	        
	        // The exchange rate must be greater than 0 and at most 9999999999.99. The same upper
	        // bound is applied below to quantity, debit and credit.
	        if (Convert.ToDecimal(txt_tipo_cambio_remoto.Text.Trim()) <= 0)
	        {
                funciones_publicas.mensaje_informacion("EL campo tipo de cambio no puede ser menor o igual que cero", "");
	            txt_tipo_cambio_remoto.Focus();
	            return false;
	        }
			if (Convert.ToDecimal(txt_tipo_cambio_remoto.Text.Trim()) > 9999999999.99M)
			{
                funciones_publicas.mensaje_informacion("EL campo tipo de cambio no puede superar los 9.999.999.999", "");
				txt_tipo_cambio_remoto.Focus();
				return false;
			}
	        
	        if (txt_descripcion_remoto.Text.Trim() == string.Empty)
	        {
                funciones_publicas.mensaje_informacion("No puede estar vacio el campo descripción", "");
	            txt_descripcion_remoto.Focus();
	            return false;
	        }
	        
	        if (Convert.ToDecimal(txt_cantidad_remoto.Text.Trim()) <= 0)
	        {
                funciones_publicas.mensaje_informacion("EL campo cantidad no puede ser menor o igual que cero", "");
	            txt_cantidad_remoto.Focus();
	            return false;
	        }
			if (Convert.ToDecimal(txt_cantidad_remoto.Text.Trim()) > 9999999999.99M)
			{
                funciones_publicas.mensaje_informacion("EL campo cantidad no puede superar los 999.999", "");
				txt_cantidad_remoto.Focus();
				return false;
			}
	        
	        // Together with the next check, this means exactly one of debit or credit must be
	        // nonzero. Example: debit 100 with credit 0 passes, 0 and 0 fails here, and 50 with 20
	        // fails the next check.
	        if ((Convert.ToDecimal(txt_debito_remoto.Text.Trim()) == 0 && (Convert.ToDecimal(txt_credito_remoto.Text.Trim()) == 0)))
	        {
                funciones_publicas.mensaje_informacion("EL campo débito o el campo credito no pueden ser menor o igual que cero, uno de los dos deben tener algun valor mayor que cero", "");
	            txt_debito_remoto.Focus();
	            return false;
	        }
	        
	        if (Convert.ToDecimal(txt_debito_remoto.Text.Trim()) != 0 && (Convert.ToDecimal(txt_credito_remoto.Text.Trim()) != 0))
	        {
                funciones_publicas.mensaje_informacion("No pueden tener valor al mismo tiempo el campo débito y el campo crédito", "");
	            txt_debito_remoto.Focus();
	            return false;
	        }
			if (Convert.ToDecimal(txt_debito_remoto.Text.Trim()) > 9999999999.99M)
			{
                funciones_publicas.mensaje_informacion("EL campo débito no puede superar los 9.999.999.999", "");
				txt_debito_remoto.Focus();
				return false;
			}
			if (Convert.ToDecimal(txt_credito_remoto.Text.Trim()) > 9999999999.99M)
			{
                funciones_publicas.mensaje_informacion("EL campo crédito no puede superar los 9.999.999.999", "");
				txt_credito_remoto.Focus();
				return false;
			}
	        
	        return true;

		}

		#endregion

		#region "Importe máximo"

		/// <summary>
		/// Fills an amount box with var_importe_maximo_total_asiento when a label is right-clicked;
		/// any other mouse button does nothing. The label's Name decides which box is filled. Each
		/// debit or credit label (plain, local and remote) maps to its matching text box, and a
		/// label whose name is not listed changes nothing.
		/// </summary>
		private void doble_click_en_debito_credito(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				RadLabel obj = sender as RadLabel;
				
				if (obj.Name == "lbl_debito")
				{
					txt_debito.Value = var_importe_maximo_total_asiento;
				}
				
				if (obj.Name == "lbl_credito")
				{
					txt_credito.Value = var_importe_maximo_total_asiento;
				}
				
				if (obj.Name == "lbl_debito_local")
				{
					txt_debito_local.Value = var_importe_maximo_total_asiento;
				}
				
				if (obj.Name == "lbl_credito_local")
				{
					txt_credito_local.Value = var_importe_maximo_total_asiento;
				}
				
				if (obj.Name == "lbl_debito_remoto")
				{
					txt_debito_remoto.Value = var_importe_maximo_total_asiento;
				}
				
				if (obj.Name == "lbl_credito_remoto")
				{
					txt_credito_remoto.Value = var_importe_maximo_total_asiento;
				}
			}
		}

		#endregion
		
		#region "Funciones varias"

		/// <summary>
		/// Appends one principal-table row for each account in var_nro_cuenta_agregar_auto. It
		/// reads var_debito_credito, var_importe_movimiento and var_descripcion_movimiento_auto at
		/// the same index x, so those arrays must line up with the account array.
		/// </summary>
		void agrega_movimiento_automatico_al_asiento()
		{
            try
            {
                for (int x = 0; x < var_nro_cuenta_agregar_auto.Length; x++)
                {
                    // A zero account number ends the loop. Entries after the first zero are never
                    // processed, even if they are nonzero.
                    if (var_nro_cuenta_agregar_auto[x] != 0)
                    {
                        consulta_cuenta_contable_por_codigo obj_consulta_cuenta_contable = new consulta_cuenta_contable_por_codigo();
                        obj_consulta_cuenta_contable.consultar(var_nro_cuenta_agregar_auto[x].ToString().Trim(), Globales.var_id_empresa.ToString().Trim(), null);
                        // A failed lookup shows its error and returns at once. Rows added in
                        // earlier passes stay in the table, and the grid rebinding below is
                        // skipped.
                        if (obj_consulta_cuenta_contable.Error.Trim() != string.Empty)
                        {
                            funciones_publicas.mensaje_informacion(obj_consulta_cuenta_contable.Error.Trim(), "");
                            return;
                        }

                        decimal importe_debito = 0;
                        decimal importe_credito = 0;

                        // A flag of 1 books the amount as a debit and 2 as a credit; any other
                        // value leaves both at zero. Example: flag 2 with amount 150 gives debit 0
                        // and credit 150.
                        if (var_debito_credito[x] == 1)
                            importe_debito = var_importe_movimiento[x];
                        if (var_debito_credito[x] == 2)
                            importe_credito = var_importe_movimiento[x];

                        // This is computed again on every pass, after earlier rows were added, so
                        // each automatic row gets a value based on the table as it is at that
                        // moment.
                        int ultimo_id = retorna_ultimo_id_movimiento(obj_datatable_asientos_principal);
                        string detalle = obj_consulta_cuenta_contable.Detalle_ultimo_nivel.Trim();
                        int moneda = obj_consulta_cuenta_contable.Cod_moneda;
                        string detalle_moneda = obj_consulta_cuenta_contable.Det_moneda;
                        decimal tipo_cambio = obj_consulta_cuenta_contable.Cotizacion;

                        // Currency, its detail and the exchange rate come from the account lookup
                        // rather than from the form. Quantity is fixed at 1, and both parallel
                        // flags are off.
                        DataRow row = obj_datatable_asientos_principal.NewRow();
                        row["id"] = 0;
                        row["id_movimiento"] = ultimo_id;
                        row["fecha_asiento"] = System.DateTime.Now;
                        row["fecha_procesado"] = System.DateTime.Now;
                        row["numero_asiento"] = 0;
                        row["tipo_asiento"] = 0;
                        row["numero_cuenta"] = var_nro_cuenta_agregar_auto[x];
                        row["det_cuenta"] = detalle;
                        row["cod_moneda"] = moneda;
                        row["det_moneda"] = detalle_moneda;
                        row["tipo_cambio"] = tipo_cambio;
                        row["descripcion"] = var_descripcion_movimiento_auto[x];
                        row["cantidad"] = 1.00M;
                        row["debito"] = importe_debito;
                        row["credito"] = importe_credito;
                        row["id_grupo_comprobantes_compras"] = 0;
                        row["punto_venta_orden_pago_compras"] = 0;
                        row["numero_orden_pago_compras"] = 0;
                        row["asiento_paralelo_local"] = false;
                        row["asiento_paralelo_remoto"] = false;
                        row["tipo_asiento_paralelo"] = 0;
                        obj_datatable_asientos_principal.Rows.Add(row);
                        // AcceptChanges marks the new row Unchanged. The table therefore keeps no
                        // record of which rows were added here.
                        obj_datatable_asientos_principal.AcceptChanges();
                    }
                    else
                    {
                        break;
                    }
                }
				
				// Setting DataSource to null and then assigning the same table again forces the
				// grid to rebind and show the new rows.
				grd_asientos_principal.DataSource = null;
				grd_asientos_principal.DataSource = obj_datatable_asientos_principal;
				grd_asientos_principal.ClearSelection();
				
				txt_numero_cuenta.Focus();
				grd_asientos_local.ClearSelection();
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message, "");
            }
		}

		#endregion

		#region "Grid principal"

		/// <summary>
		/// Adds the form's current line to the principal table once valida_campos passes. A line
		/// flagged as parallel is refused when var_operacion is 3. Otherwise it is refused if its
		/// account is already in the table, or if any existing row already carries a parallel flag.
		/// As a result the principal table holds at most one parallel row added through this
		/// handler.
		/// </summary>
		void click_cmd_agregar_principal(object sender, EventArgs e)
		{
            if (valida_campos() == false)
            {
                return;
            }
            
            try 
            {
            	if (var_asiento_paralelo_local == true && var_operacion == 3)
            	{
                    funciones_publicas.mensaje_informacion("No se puede agregar la cuenta " + txt_numero_cuenta.Value.ToString().Trim() + " porque la misma generaría un asiento paralelo local que alteraría la estructura de los asientos", "");
					return;
            	}

            	if (var_asiento_paralelo_remoto > 0 && var_operacion == 3)
            	{
                    funciones_publicas.mensaje_informacion("No se puede agregar la cuenta " + txt_numero_cuenta.Value.ToString().Trim() + " porque la misma generaría un asiento paralelo remoto que alteraría la estructura de los asientos", "");
					return;
            	}
            	
            	if (var_asiento_paralelo_local == true || var_asiento_paralelo_remoto > 0)
            	{
            		// This loop compares account numbers and rejects a second line for the same
            		// account.
            		for (int i = 0; i < obj_datatable_asientos_principal.Rows.Count; i++) 
            		{
            		    if (System.Convert.ToInt32(obj_datatable_asientos_principal.Rows[i]["numero_cuenta"]) == txt_numero_cuenta.Value)
            		    {
                            funciones_publicas.mensaje_informacion("No se puede agregar la cuenta " + txt_numero_cuenta.Value.ToString().Trim() + " con asiento paralelo mas de una vez", "");
						    return;	            		    	
            		    }
            		}
            		
            		// This loop rejects the new parallel line when any row, for any account, is
            		// already flagged as local or remote parallel.
            		for (int i = 0; i < obj_datatable_asientos_principal.Rows.Count; i++) 
            		{
            			if (System.Convert.ToBoolean(obj_datatable_asientos_principal.Rows[i]["asiento_paralelo_local"]) == true || System.Convert.ToInt32(obj_datatable_asientos_principal.Rows[i]["asiento_paralelo_remoto"]) > 0)
            			{
                            funciones_publicas.mensaje_informacion("No se puede agregar una cuenta con asiento paralelo mas de una vez", "");
							return;	
            			}
            		}
            	}

            	int ultimo_id_movimiento_principal = retorna_ultimo_id_movimiento(obj_datatable_asientos_principal);
            	
            	DataRow row = obj_datatable_asientos_principal.NewRow();
            	row["id"] = 0;
            	row["id_movimiento"] = ultimo_id_movimiento_principal;
				row["fecha_asiento"] = System.DateTime.Now;
				row["fecha_procesado"] = System.DateTime.Now;
				row["numero_asiento"] = 0;
				row["tipo_asiento"] = 0;
				row["numero_cuenta"] = txt_numero_cuenta.Value;
				row["det_cuenta"] = txt_detalle_cuenta.Text.Trim();
				row["cod_moneda"] = var_cod_moneda;
				row["det_moneda"] = txt_detalle_moneda.Text.Trim();
				row["tipo_cambio"] = Convert.ToDecimal(txt_tipo_cambio.Value);
				row["descripcion"] = txt_descripcion.Text.Trim();
				row["cantidad"] = Convert.ToDecimal(txt_cantidad.Value);
				row["debito"] = Convert.ToDecimal(txt_debito.Value);
				row["credito"] = Convert.ToDecimal(txt_credito.Value);
				row["id_grupo_comprobantes_compras"] = 0;
				row["punto_venta_orden_pago_compras"] = 0;
				row["numero_orden_pago_compras"] = 0;
				// The parallel flags and type are stored on the row. The modify handler reads them
				// back from here.
				row["asiento_paralelo_local"] = var_asiento_paralelo_local;
				row["asiento_paralelo_remoto"] = var_asiento_paralelo_remoto;
				row["tipo_asiento_paralelo"] = var_tipo_asiento_paralelo;
				obj_datatable_asientos_principal.Rows.Add(row);	
				
				obj_datatable_asientos_principal.AcceptChanges();
				
				grd_asientos_principal.DataSource = null;
 				grd_asientos_principal.Refresh();
				grd_asientos_principal.DataSource = obj_datatable_asientos_principal;
 				
				// The result picks the mirror table: 1 means local, 2 means remote. Any other
				// value adds no mirror row.
				int accion = verifica_asiento_paralelos(var_tipo_asiento_paralelo);
				
				if (accion == 1) 
				{
					int ultimo_id_movimiento_local = retorna_ultimo_id_movimiento(obj_datatable_asientos_local);
					
					DataRow row_local = obj_datatable_asientos_local.NewRow();
	            	row_local["id"] = 0;
	            	row_local["id_movimiento"] = ultimo_id_movimiento_local;
					row_local["fecha_asiento"] = System.DateTime.Now;
					row_local["fecha_procesado"] = System.DateTime.Now;
					row_local["numero_asiento"] = 0;
					row_local["tipo_asiento"] = 0;
					row_local["numero_cuenta"] = txt_numero_cuenta.Value;
					row_local["det_cuenta"] = txt_detalle_cuenta.Text.Trim();
					row_local["cod_moneda"] = var_cod_moneda;
					row_local["det_moneda"] = txt_detalle_moneda.Text.Trim();
					row_local["tipo_cambio"] = Convert.ToDecimal(txt_tipo_cambio.Value);
					row_local["descripcion"] = txt_descripcion.Text.Trim();
					row_local["cantidad"] = Convert.ToDecimal(txt_cantidad.Value);
					// Debit and credit are swapped in the mirror. Example: a principal line with
					// debit 500 and credit 0 becomes debit 0 and credit 500 in the local table.
					row_local["debito"] = Convert.ToDecimal(txt_credito.Value);
					row_local["credito"] = Convert.ToDecimal(txt_debito.Value);
					row_local["id_grupo_comprobantes_compras"] = 0;
					row_local["punto_venta_orden_pago_compras"] = 0;
					row_local["numero_orden_pago_compras"] = 0;
					row_local["copia"] = true;
					obj_datatable_asientos_local.Rows.Add(row_local);
					
					obj_datatable_asientos_local.AcceptChanges();
					
					grd_asientos_local.DataSource = null;
					grd_asientos_local.DataSource = obj_datatable_asientos_local;
					
					// Only the local flag is cleared in this branch; the remote branch below
					// clears only the remote value.
					var_asiento_paralelo_local = false;
				}

				if (accion == 2) 
				{
					int ultimo_id_movimiento_remoto = retorna_ultimo_id_movimiento(obj_datatable_asientos_remoto);
					
					DataRow row_remoto = obj_datatable_asientos_remoto.NewRow();
	            	row_remoto["id"] = 0;
	            	row_remoto["id_movimiento"] = ultimo_id_movimiento_remoto;
					row_remoto["fecha_asiento"] = System.DateTime.Now;
					row_remoto["fecha_procesado"] = System.DateTime.Now;
					row_remoto["numero_asiento"] = 0;
					row_remoto["tipo_asiento"] = 0;
					row_remoto["numero_cuenta"] = txt_numero_cuenta.Value;
					row_remoto["det_cuenta"] = txt_detalle_cuenta.Text.Trim();
					row_remoto["cod_moneda"] = var_cod_moneda;
					row_remoto["det_moneda"] = txt_detalle_moneda.Text.Trim();
					row_remoto["tipo_cambio"] = Convert.ToDecimal(txt_tipo_cambio.Value);
					row_remoto["descripcion"] = txt_descripcion.Text.Trim();
					row_remoto["cantidad"] = Convert.ToDecimal(txt_cantidad.Value);
					row_remoto["debito"] = Convert.ToDecimal(txt_credito.Value);
					row_remoto["credito"] = Convert.ToDecimal(txt_debito.Value);
					row_remoto["id_grupo_comprobantes_compras"] = 0;
					row_remoto["punto_venta_orden_pago_compras"] = 0;
					row_remoto["numero_orden_pago_compras"] = 0;
					row_remoto["copia"] = true;
					obj_datatable_asientos_remoto.Rows.Add(row_remoto);
					
					obj_datatable_asientos_remoto.AcceptChanges();
					
					grd_asientos_remoto.DataSource = null;
					grd_asientos_remoto.DataSource = obj_datatable_asientos_remoto;
					
					var_asiento_paralelo_remoto = 0;
				}
				
			    // The parallel type is cleared whichever branch ran, so the next line starts with
			    // no parallel type.
			    var_tipo_asiento_paralelo = "";

				txt_numero_cuenta.Value = 0;
				txt_detalle_cuenta.Text = "";
				var_cod_moneda = 0;
				txt_detalle_moneda.Text = "";
				txt_tipo_cambio.Value = 0.00M;
				
				// The description is kept for the next line unless the system setting
				// borra_descripcion_movimiento_asiento reads as true.
				if (Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("borra_descripcion_movimiento_asiento")) == true)
                {
					txt_descripcion.Text = "";
                }
				
				txt_cantidad.Value = 1.00M;
				txt_debito.Value = 0.00M;
				txt_credito.Value = 0.00M;
				
				habilita_deshabilida_tipo_asiento();
				
				grd_asientos_principal.ClearSelection();
				
				txt_numero_cuenta.Focus();
				grd_asientos_local.ClearSelection();
				
				// Totals are recalculated last, after the new row is in the table and the fields
				// are reset.
				calcula_totales();
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message, "");
            }
            
		}

		/// <summary>
		/// Deletes the selected principal row after a confirmation. It is blocked when
		/// var_operacion is 3 and the row carries a parallel flag. This handler removes nothing
		/// from the local or remote tables itself.
		/// </summary>
		void click_cmd_borrar_principal(object sender, EventArgs e)
		{
			int indice = -1;
			
	        try 
	        {
	            if (obj_datatable_asientos_principal.Rows.Count <= 0)
	            {
                    funciones_publicas.mensaje_informacion("No hay datos para borrar en el plan del asiento", "");
	                return;
	            }
	            
	            // Every pass that finds a selected row stores SelectedRows[0].Index, so the result
	            // is the first selected row's index. That grid index is then used directly as the
	            // DataTable row index. This relies on the grid showing rows in table order.
	            for (int x = 0; x < grd_asientos_principal.RowCount; x++) 
	            {
	                if (grd_asientos_principal.Rows[x].IsSelected)
	                {
						indice = grd_asientos_principal.SelectedRows[0].Index;
	                }
	            }
	            
	            if (indice == -1)
	            {
                    funciones_publicas.mensaje_informacion("Debe seleccionar algun elemento del plan del asiento que desea borrar", "");
	                return;
	            }

            	if (System.Convert.ToBoolean(obj_datatable_asientos_principal.Rows[indice]["asiento_paralelo_local"]) == true && var_operacion == 3)
            	{
                    funciones_publicas.mensaje_informacion("No se puede borrar el elemento seleccionado porque al hacerlo tambien borraría el asiento paralelo local", "");
					return;
            	}

            	if (System.Convert.ToInt32(obj_datatable_asientos_principal.Rows[indice]["asiento_paralelo_remoto"]) > 0 && var_operacion == 3)
            	{
                    funciones_publicas.mensaje_informacion("No se puede borrar el elemento seleccionado porque al hacerlo tambien borraría el asiento paralelo remoto", "");
					return;
            	}
	            
                // Only DialogResult.No cancels; any other answer goes on to delete the row.
                DialogResult Opcion = funciones_publicas.mensaje_pregunta("¿Está seguro en borrar el elemento seleccionado?", "");
                if (Opcion == DialogResult.No)
                {
					grd_asientos_principal.ClearSelection();
                    return;
                }

		        int id_movimiento = System.Convert.ToInt32(obj_datatable_asientos_principal.Rows[indice]["id_movimiento"]);
		        
		        // The row was already accepted, so Delete marks it Deleted and AcceptChanges then
		        // removes it from the table. This shifts the index of every later row down by one.
		        obj_datatable_asientos_principal.Rows[indice].Delete();
				obj_datatable_asientos_principal.AcceptChanges();
				
				grd_asientos_principal.DataSource = null;
 				grd_asientos_principal.Refresh();
				grd_asientos_principal.DataSource = obj_datatable_asientos_principal;

				// The return value is not used here; the call runs only for what it does to the
				// form's state.
				verifica_asiento_paralelos(var_tipo_asiento_paralelo);
				
				habilita_deshabilida_tipo_asiento();
				
				grd_asientos_principal.ClearSelection();
				calcula_totales();
				txt_numero_cuenta.Focus();
	        }
	        catch (Exception ex)
	        {
                // Errors in this handler are shown with the information dialog, not the error
                // dialog used by the add handler.
                funciones_publicas.mensaje_informacion(ex.Message, "");
	        }
		}
		
		/// <summary>
		/// Loads the selected principal row into the entry fields and switches the form into modify
		/// mode. If no row is selected, the check below depends on var_index_modificar still
		/// holding -1 from an earlier reset, such as the one in the cancel handler.
		/// </summary>
		void click_cmd_modificar_principal(object sender, EventArgs e)
		{
			if (obj_datatable_asientos_principal.Rows.Count <= 0)
			{
                funciones_publicas.mensaje_informacion("No hay datos para modificar en el plan del asiento", "");
				return;
			}
			
            for (int x = 0; x < grd_asientos_principal.RowCount; x++) 
            {
                if (grd_asientos_principal.Rows[x].IsSelected)
                {
					var_index_modificar = grd_asientos_principal.SelectedRows[0].Index;
                }
            }

            if (var_index_modificar == -1)
            {
                funciones_publicas.mensaje_informacion("Debe seleccionar algun elemento del plan del asiento que desea modificar", "");
                return;
            }

			// The account search handler runs with the account box as its sender and null event
			// arguments. The fields assigned after it are then overwritten from the stored row, so
			// the row's own detail, currency and rate take priority over anything the lookup set.
			txt_numero_cuenta.Value = System.Convert.ToInt32(obj_datatable_asientos_principal.Rows[var_index_modificar]["numero_cuenta"]);
			click_cmd_buscar_cuenta_contable_por_codigo(txt_numero_cuenta, null);
			
			txt_detalle_cuenta.Text = obj_datatable_asientos_principal.Rows[var_index_modificar]["det_cuenta"].ToString().Trim();
			var_cod_moneda = System.Convert.ToInt32(obj_datatable_asientos_principal.Rows[var_index_modificar]["cod_moneda"]);
			txt_detalle_moneda.Text = obj_datatable_asientos_principal.Rows[var_index_modificar]["det_moneda"].ToString().Trim();
			txt_tipo_cambio.Value = System.Convert.ToDecimal(obj_datatable_asientos_principal.Rows[var_index_modificar]["tipo_cambio"]);
			
			txt_descripcion.Text = obj_datatable_asientos_principal.Rows[var_index_modificar]["descripcion"].ToString().Trim();
			txt_cantidad.Value = System.Convert.ToDecimal(obj_datatable_asientos_principal.Rows[var_index_modificar]["cantidad"]);
			txt_debito.Value = System.Convert.ToDecimal(obj_datatable_asientos_principal.Rows[var_index_modificar]["debito"]);
			txt_credito.Value = System.Convert.ToDecimal(obj_datatable_asientos_principal.Rows[var_index_modificar]["credito"]);
			
			// The row's parallel state is copied into the form variables so that this line keeps
			// its parallel flags while it is being edited.
			var_asiento_paralelo_local = System.Convert.ToBoolean(obj_datatable_asientos_principal.Rows[var_index_modificar]["asiento_paralelo_local"]);
			var_asiento_paralelo_remoto = System.Convert.ToInt32(obj_datatable_asientos_principal.Rows[var_index_modificar]["asiento_paralelo_remoto"]);
			var_tipo_asiento_paralelo = obj_datatable_asientos_principal.Rows[var_index_modificar]["tipo_asiento_paralelo"].ToString().Trim().Trim();
			
			txt_numero_cuenta.Enabled = true;
			cmd_buscar_cuenta.Enabled = true;
			
			// When var_operacion is 3, a parallel row's account cannot be changed, so the account
			// box and search button are disabled.
			if (var_operacion == 3 && var_asiento_paralelo_remoto > 0 || (var_operacion == 3 && var_asiento_paralelo_local == true))
			{
	            txt_numero_cuenta.Enabled = false;
	            cmd_buscar_cuenta.Enabled = false;
			}
			
            // Modify mode disables the grid, the add, delete, modify and accept buttons, and shows
            // only the accept-modification and cancel-modification buttons.
            grd_asientos_principal.Enabled = false;
            cmd_agregar.Enabled = false;
            cmd_borrar.Enabled = false;
            cmd_modificar.Enabled = false;
            cmd_acepta_modif.Visible = true;
            cmd_cancelar_modif.Visible = true;
            cmd_aceptar.Enabled = false;
			
            txt_numero_cuenta.Focus();
		}

		/// <summary>
		/// Leaves modify mode without changing the table. It resets every entry field and the
		/// parallel state, and turns the buttons back on. Unlike the add handler, it always clears
		/// the description and disables the exchange-rate box.
		/// </summary>
		void click_cmd_cancelar_modif_principal(object sender, EventArgs e)
		{
		    txt_numero_cuenta.Value = 0;
		    txt_detalle_cuenta.Text = "";
			var_cod_moneda = 0;
			txt_detalle_moneda.Text = "";
		    txt_tipo_cambio.Value = 0.00M;
            txt_tipo_cambio.Enabled = false;
		    
		    txt_descripcion.Text = "";
		    txt_cantidad.Value = 1.00M;
		    txt_debito.Value = 0.00M;
		    txt_credito.Value = 0.00M;
		    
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

			// This re-enables the account controls that modify mode disables for parallel rows
			// when var_operacion is 3.
			if (var_operacion == 3)
			{
	            txt_numero_cuenta.Enabled = true;
	            cmd_buscar_cuenta.Enabled = true;
			}

		    // Restores the -1 index that the modify handler uses to detect that no row is
		    // selected.
		    var_index_modificar = -1;
		    grd_asientos_principal.ClearSelection();
		}
		#endregion
	}
}
