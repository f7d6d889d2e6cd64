/*
 * Builds and saves an accounting entry (asiento) made of a principal part and, optionally, a local
 * parallel part and a remote parallel part, each held as lines in its own DataTable.
 * click_cmd_aceptar first runs the validators for every part that has lines, then either inserts
 * (var_operacion 1) or modifies (var_operacion 3) all parts through one SqlCommand, so they commit
 * or roll back together. That command is either opened here with its own transaction or taken from
 * var_sql_command, in which case the caller owns the commit and the connection. The rest of the
 * file supports that flow: choosing a PDF to attach within a configured size, loading the entry
 * types offered in drop_tipo_asiento, blocking a one-per-year type already used, showing or
 * removing the parallel pages, and resetting the form for the next entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.IO;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace obdazoidad
{
public partial class galtenix_modificacion_asientos_contables : Telerik.WinControls.UI.RadForm
{
    /// <summary>
    /// Validation stops the whole save at the first failing part, and every validator shows its own
    /// message, so a false return needs no further message here. Only var_operacion values 1
    /// (insert) and 3 (modify) do anything after validation; any other value leaves the form
    /// unchanged.
    /// </summary>
    void click_cmd_aceptar(Object sender, EventArgs e)
    {
        if (valida_campos_asiento_principal_guardar_modif() == false)
        {
            return;
        }

        // The parallel parts are optional, so they are validated only when they hold lines; an
        // empty local or remote table is skipped here and again when saving.
        if (obj_datatable_asientos_local.Rows.Count > 0)
        {
            if (valida_campos_asiento_local_guardar_modif() == false)
            {
                return;
            }
        }

        if (obj_datatable_asientos_remoto.Rows.Count > 0)
        {
            if (valida_campos_asiento_remoto_guardar_modif() == false)
            {
                return;
            }
        }

        if (var_operacion == 1)
        {
            // A true result means the selected one-per-year type already has a non-annulled entry
            // in this company and year; the helper has already told the user, so the insert is
            // abandoned.
            if (verifica_tipos_de_asientos_uno_por_ejercicio() == true)
            {
                return;
            }

            string var_pregunta = "¿Está seguro en dar de galtenix el asiento con los datos ingresados?";
            // The wording switches to plural when at least one parallel part will be saved along
            // with the principal.
            if (obj_datatable_asientos_local.Rows.Count > 0 || obj_datatable_asientos_remoto.Rows.Count > 0)
            {
                var_pregunta = "¿Está seguro en dar de galtenix los asientos con los datos ingresados?";
            }
            if (funciones_publicas.mensaje_pregunta(var_pregunta, "") == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            System.Data.SqlClient.SqlConnection SqlConn = null;
            System.Data.SqlClient.SqlCommand sql_command;
            System.Data.SqlClient.SqlTransaction SqlTran = null;

            // With no command supplied, a connection, command and transaction are opened here and
            // must be disposed and closed on every exit path; with a supplied command, SqlConn and
            // SqlTran stay null and the caller keeps ownership.
            if (var_sql_command == null)
            {
                SqlConn = funciones_publicas.abre_sql(false, "", "");
                sql_command = funciones_publicas.crea_command(SqlConn);
                SqlTran = funciones_publicas.crea_transaccion(SqlConn, "asientos");
                sql_command.Transaction = SqlTran;
            }
            else
            {
                sql_command = var_sql_command;
            }

            // Every saved part is stamped with the server's time rather than the workstation
            // clock; the code treats 1 January 1900 as the sign that the server time could not be
            // read.
            DateTime fecha_hora = funciones_publicas.obtiene_fecha_hora_servidor_sql(null, sql_command);
            if (fecha_hora == new DateTime(1900, 1, 1, 0, 0, 0))
            {
                if (var_sql_command == null)
                {
                    sql_command.Dispose();
                    SqlConn.Close();
                }
                funciones_publicas.mensaje_error("Error al obtener la fecha y hora del servidor", "");
                return;
            }
            // The same formatted text is passed to every guarda_* call below, so all parts of one
            // save carry an identical timestamp.
            string var_cadena_fecha = fecha_hora.ToString("dd/MM/yyyy HH:mm:ss");

            int var_numero_asiento = 0;
            int var_numero_asiento_local = 0;
            int var_numero_asiento_remoto = 0;

            try
            {
                // The month and the text of the principal date are passed separately from the
                // timestamp; the return value is the new entry number, with -1 and -2 handled
                // below as failures.
                var_numero_asiento = guarda_asiento_principal(var_cadena_fecha, sql_command, txt_fecha_asiento.Value.Month, txt_fecha_asiento.Text.Trim(), Convert.ToInt32(this.drop_tipo_asiento.SelectedValue), var_id_grupo_comprobantes, obj_datatable_asientos_principal);
                // On -1 or -2 the whole transaction is rolled back, so nothing from this save
                // remains in the database.
                if (var_numero_asiento == -1)
                {
                    funciones_publicas.mensaje_error("Error, El número de asiento principal retornó cero, no se ha guardado la información del mismo", "");
                    if (sql_command.Transaction != null) sql_command.Transaction.Rollback();
                    if (var_sql_command == null)
                    {
                        sql_command.Dispose();
                        SqlConn.Close();
                    }
                    return;
                }
                if (var_numero_asiento == -2)
                {
                    funciones_publicas.mensaje_error("Error, El tipo de asiento principal retornó cero, no se ha guardado la información del mismo", "");
                    if (sql_command.Transaction != null) sql_command.Transaction.Rollback();
                    if (var_sql_command == null)
                    {
                        sql_command.Dispose();
                        SqlConn.Close();
                    }
                    return;
                }

                // A comprobante is stored only when a path is present;
                // drop_tipo_asiento_SelectedIndexChanged clears the path for types that may not
                // carry one, so those types never reach guarda_comprobante.
                string var_comprobante_a_adjuntar = txt_archivo_adjuntar.Text.Trim();
                if (var_comprobante_a_adjuntar != "")
                {
                    int var_comprobante_digital = guarda_comprobante(sql_command, var_numero_asiento, txt_fecha_asiento.Value.Month, Convert.ToInt32(this.drop_tipo_asiento.SelectedValue), var_comprobante_a_adjuntar);
                    if (var_comprobante_digital == -1)
                    {
                        funciones_publicas.mensaje_error("Error, no se pudo guardar el comprobante adjunto", "");
                        SqlTran.Rollback();
                        if (var_sql_command == null)
                        {
                            sql_command.Dispose();
                            SqlConn.Close();
                        }
                        return;
                    }
                }

                // The local part uses its own date and month, but the principal's type and voucher
                // group; after it is saved, guarda_relacion_asientos_principal_paralelos links the
                // principal number to the local number on the same command, so the link commits or
                // rolls back with both entries.
                if (obj_datatable_asientos_local.Rows.Count > 0)
                {
                    var_numero_asiento_local = guarda_asiento_local(var_cadena_fecha, sql_command, txt_fecha_asiento_local.Value.Month, txt_fecha_asiento_local.Text.Trim(), Convert.ToInt32(this.drop_tipo_asiento.SelectedValue), var_id_grupo_comprobantes, obj_datatable_asientos_local);
                    if (var_numero_asiento_local == -1)
                    {
                        funciones_publicas.mensaje_error("Error, El número de asiento paralelo local retornó cero, no se ha guardado la información del mismo", "");
                        SqlTran.Rollback();
                        if (var_sql_command == null)
                        {
                            sql_command.Dispose();
                            SqlConn.Close();
                        }
                        return;
                    }
                    if (var_numero_asiento_local == -2)
                    {
                        funciones_publicas.mensaje_error("Error, El tipo de asiento paralelo local retornó cero, no se ha guardado la información del mismo", "");
                        SqlTran.Rollback();
                        if (var_sql_command == null)
                        {
                            sql_command.Dispose();
                            SqlConn.Close();
                        }
                        return;
                    }
                    // Inicio -Guarda la relación del asiento principal y el asiento paralelo local
                    guarda_relacion_asientos_principal_paralelos(sql_command,Globales.var_id_empresa.ToString(),Globales.var_id_ejercicio.ToString(),this.drop_tipo_asiento.SelectedValue.ToString(),txt_fecha_asiento.Value,var_numero_asiento.ToString(),txt_fecha_asiento_local.Value,var_numero_asiento_local.ToString(),"0",DateTime.Now,"0");
                    // Fin -Guarda la relación del asiento principal y el asiento paralelo local
                }

                // The value from busca_codigo_empresa_remota_datatable_principal is used twice,
                // once to save the remote entry and once in the link row written after it, so both
                // refer to the same remote company.
                if (obj_datatable_asientos_remoto.Rows.Count > 0)
                {
                    string var_codigo_empresa_remoto = busca_codigo_empresa_remota_datatable_principal();
                    var_numero_asiento_remoto = guarda_asiento_remoto(var_cadena_fecha, sql_command, var_codigo_empresa_remoto, txt_fecha_asiento_remoto.Value.Month, txt_fecha_asiento_remoto.Text.Trim(), Convert.ToInt32(this.drop_tipo_asiento.SelectedValue), var_id_grupo_comprobantes, obj_datatable_asientos_remoto);
                    if (var_numero_asiento_remoto == -1)
                    {
                        funciones_publicas.mensaje_error("Error, El número de asiento remoto retornó cero, no se ha guardado la información del mismo", "");
                        SqlTran.Rollback();
                        if (var_sql_command == null)
                        {
                            sql_command.Dispose();
                            SqlConn.Close();
                        }
                        return;
                    }
                    if (var_numero_asiento_remoto == -2)
                    {
                        funciones_publicas.mensaje_error("Error, El tipo de asiento paralelo remoto retornó cero, no se ha guardado la información del mismo", "");
                        SqlTran.Rollback();
                        if (var_sql_command == null)
                        {
                            sql_command.Dispose();
                            SqlConn.Close();
                        }
                        return;
                    }
                    // Inicio -Guarda la relación del asiento principal y el asiento paralelo remoto
                    guarda_relacion_asientos_principal_paralelos(sql_command, Globales.var_id_empresa.ToString(), Globales.var_id_ejercicio.ToString(), this.drop_tipo_asiento.SelectedValue.ToString(), txt_fecha_asiento.Value,var_numero_asiento.ToString(),DateTime.Now,"0", var_codigo_empresa_remoto, txt_fecha_asiento_remoto.Value, var_numero_asiento_remoto.ToString());
                    // Fin -Guarda la relación del asiento principal y el asiento paralelo remoto
                }

                // Commit happens only on a transaction opened here; with a supplied command the
                // form just closes, leaving the commit and any message to the caller.
                if (var_sql_command == null)
                {
                    SqlTran.Commit();
                    SqlConn.Close();

                    string var_mensaje_galtenix = "El asiento ha sido guardado con éxito con el número " + var_numero_asiento.ToString().Trim();
                    // The success message reports one complementary number. If both parallel parts
                    // were saved, the remote number overwrites the local one because it is checked
                    // second.
                    if (obj_datatable_asientos_local.Rows.Count > 0 || obj_datatable_asientos_remoto.Rows.Count > 0)
                    {
                        int var_numero_asiento_complementario = 0;
                        string var_tipo_asiento = "";
                        if (var_numero_asiento_local > 0)
                        {
                            var_numero_asiento_complementario = var_numero_asiento_local;
                            var_tipo_asiento = "paralelo local";
                        }
                        if (var_numero_asiento_remoto > 0)
                        {
                            var_numero_asiento_complementario = var_numero_asiento_remoto;
                            var_tipo_asiento = "paralelo remoto";
                        }

                        var_mensaje_galtenix = "Los asientos han sido guardados con éxito, el principal con el número  " + var_numero_asiento.ToString().Trim() + " y el " + var_tipo_asiento.Trim() + " con el número " + var_numero_asiento_complementario.ToString().Trim();
                    }
                    funciones_publicas.mensaje_informacion(var_mensaje_galtenix, "");

                    // A plain entry, with no voucher group and no payment order, keeps the form
                    // open and reset for the next one; an entry made for a group or payment order
                    // closes the form instead.
                    if (var_id_grupo_comprobantes.Trim() == "0" && var_pto_vta_orden_pago == "0" && var_nro_orden_pago == "0")
                    {
                        limpia_principal();
                        limpia_local();
                        limpia_remoto();

                        // The type list is reloaded because consulta_tipos_de_asientos leaves out
                        // one-per-year types already used, so a type just saved may no longer be
                        // offered.
                        funciones_publicas.arma_datos_drop_downlist(drop_tipo_asiento, "codigo", "detalle", "Seleccione un tipo de asiento", "", consulta_tipos_de_asientos(), null, "");
                        drop_tipo_asiento.Enabled = true;
                        page_asientos.SelectedPage = subpagina_asiento_principal;
                        this.txt_fecha_asiento.Focus();
                    }
                    else
                    {
                        var_salir = false;
                        this.Close();
                    }
                }
                else
                {
                    var_salir = false;
                    this.Close();
                }
            }
            catch (System.Exception error)
            {
                // With a supplied command SqlTran and SqlConn are null, so this handler reports
                // the rollback error through the inner catch and leaves the caller's connection
                // open.
                funciones_publicas.mensaje_error(error.Message, "");
                try
                {
                    SqlTran.Rollback();
                }
                catch (System.Exception er)
                {
                    funciones_publicas.mensaje_error(er.Message, "");
                }
                if (SqlConn != null)
                {
                    SqlConn.Close();
                }
                return;
            }

        }

        // Modification asks for confirmation only once, even when parallel parts are also
        // rewritten.
        if (var_operacion == 3)
        {
            if (funciones_publicas.mensaje_pregunta("¿Está seguro en modificar el asiento seleccionado ?", "") == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            System.Data.SqlClient.SqlConnection SqlConn = null;
            System.Data.SqlClient.SqlCommand sql_command;
            System.Data.SqlClient.SqlTransaction SqlTran = null;

            if (var_sql_command == null)
            {
                SqlConn = funciones_publicas.abre_sql(false, "", "");
                sql_command = funciones_publicas.crea_command(SqlConn);
                // The transaction opened here is named differently from the insert path, but it is
                // used the same way: every modifica_* call runs on sql_command.
                SqlTran = funciones_publicas.crea_transaccion(SqlConn, "numeraciones");
                sql_command.Transaction = SqlTran;
            }
            else
            {
                sql_command = var_sql_command;
            }

            try
            {
                // A type of 0 is treated as invalid and rolls back before anything is written.
                int var_tipo_asiento = Convert.ToInt32(this.drop_tipo_asiento.SelectedValue);
                if (var_tipo_asiento == 0)
                {
                    funciones_publicas.mensaje_error("Error, El tipo de asiento principal retornó cero, no se ha modificado la información del mismo", "");
                    SqlTran.Rollback();
                    if (var_sql_command == null)
                    {
                        sql_command.Dispose();
                        SqlConn.Close();
                    }
                    return;
                }

                // The principal is rewritten first, then the local and remote parts, each only if
                // its table has lines; any exception rolls back all of them together.
                modifica_asiento_principal(sql_command, var_tipo_asiento, obj_datatable_asientos_principal, var_id_grupo_comprobantes);

                if (obj_datatable_asientos_local.Rows.Count > 0)
                {
                    modifica_asiento_local(sql_command, obj_datatable_asientos_local, var_id_grupo_comprobantes);
                }
                if (obj_datatable_asientos_remoto.Rows.Count > 0)
                {
                    int var_mes_remoto = txt_fecha_asiento_remoto.Value.Month;
                    string var_codigo_sucursal = busca_codigo_empresa_remota_datatable_principal();
                    string var_numero_asiento = obj_datatable_asientos_principal.Rows[0]["numero_asiento"].ToString().Trim();
                    modifica_asiento_remoto(sql_command, var_codigo_sucursal, obj_datatable_asientos_remoto, var_id_grupo_comprobantes);
                }

                // The commit here, like the connection cleanup, only applies when this method
                // opened the transaction.
                if (var_sql_command == null)
                {
                    SqlTran.Commit();
                    sql_command.Dispose();
                    SqlConn.Close();
                }

                // The success message is shown only for plain entries; an entry tied to a voucher
                // group or payment order closes silently.
                if (var_id_grupo_comprobantes == "0" && var_nro_orden_pago == "0")
                {
                    funciones_publicas.mensaje_informacion("El asiento ha sido modificado con éxito", "");
                }

                // After a successful modification the form is always cleared and closed, unlike
                // the insert path, which can stay open.
                limpia_principal();
                limpia_local();
                limpia_remoto();

                var_salir = false;
                this.Close();
            }
            catch (System.Exception error)
            {
                funciones_publicas.mensaje_error(error.Message, "");
                try
                {
                    SqlTran.Rollback();
                }
                catch (System.Exception er)
                {
                    funciones_publicas.mensaje_error(er.Message, "");
                }
                if (SqlConn != null)
                {
                    SqlConn.Close();
                }
            }
        }
    }

    /// <summary>
    /// The chosen path is kept only in txt_archivo_adjuntar; the file itself is read and stored
    /// later by guarda_comprobante during the insert.
    /// </summary>
    void click_cmd_adjuntar(Object sender, EventArgs e)
    {
        System.Windows.Forms.OpenFileDialog abrir_archivo = new System.Windows.Forms.OpenFileDialog();
        abrir_archivo.RestoreDirectory = false;
        abrir_archivo.Title = "Seleccione el archivo a adjuntar";
        abrir_archivo.DefaultExt = "pdf";
        abrir_archivo.Filter = "Archivos PDF (*.pdf)|*.pdf";
        abrir_archivo.FilterIndex = 1;
        abrir_archivo.CheckFileExists = true;
        abrir_archivo.CheckPathExists = true;
        abrir_archivo.Multiselect = false;
        // The dialog result is not examined; a cancelled dialog leaves FileName empty, and that
        // empty name is what clears the field below.
        abrir_archivo.ShowDialog();
        string var_archivo_adjuntar = abrir_archivo.FileName.Trim();
        if (var_archivo_adjuntar != string.Empty)
        {
            FileInfo fi = new FileInfo(var_archivo_adjuntar);
            long var_tamaño_archivo_bytes = fi.Length;
            // The limit is read in bytes from the system configuration and must parse as a long.
            // For example, with a limit of 2097152 a 3000000-byte file is rejected and the field
            // is emptied, while a 1500000-byte file is kept.
            long var_tamaño_maximo_permitido = long.Parse(funciones_publicas.lee_configuracion_sistema("tamaño_maximo_comprobantes_digitales").ToString().Trim());
            if (var_tamaño_archivo_bytes > var_tamaño_maximo_permitido)
            {
                this.txt_archivo_adjuntar.Text = "";
                funciones_publicas.mensaje_informacion("El archivo seleccionado supera el maximo permitido de " + var_tamaño_maximo_permitido.ToString().Trim(), "");
            }
            else
            {
                this.txt_archivo_adjuntar.Text = var_archivo_adjuntar;
            }
        }
        else
        {
            this.txt_archivo_adjuntar.Text = "";
        }
    }

    void click_cmd_limpiar_adjunto(Object sender, EventArgs e)
    {
        this.txt_archivo_adjuntar.Text = "";
    }

    /// <summary>
    /// Checks run in order and stop at the first failure: date present, a real type chosen, at
    /// least one line, a currency on every line, balanced totals, then the optional fixed total.
    /// </summary>
    private bool valida_campos_asiento_principal_guardar_modif()
    {
        if (txt_fecha_asiento.Text.Trim() == string.Empty)
        {
            funciones_publicas.mensaje_informacion("No puede estar vacía la fecha del asiento", "");
            return false;
        }

        // Index 0 is the prompt row that arma_datos_drop_downlist adds, so only indexes above 0
        // are real types.
        if (drop_tipo_asiento.SelectedIndex <= 0)
        {
            funciones_publicas.mensaje_informacion("Debe seleccionar un tipo de asiento", "");
            return false;
        }

        // This row check also keeps the Sum computations below from running on an empty table.
        if (obj_datatable_asientos_principal.Rows.Count <= 0)
        {
            funciones_publicas.mensaje_informacion("No hay datos para guardar en el asiento", "");
            return false;
        }

        // inicio - esta parte verifica que el código de moneda no sea cero
        for (int i = 0; i < obj_datatable_asientos_principal.Rows.Count; i++)
        {
            int var_cod_moneda = Convert.ToInt32(obj_datatable_asientos_principal.Rows[i]["cod_moneda"]);
            if (var_cod_moneda == 0)
            {
                funciones_publicas.mensaje_informacion("El campo moneda del asiento principal no puede estar vacio", "");
                return false;
            }
        }
        // fin - esta parte verifica que el código de moneda no sea cero

        decimal var_suma_credito;
        decimal var_suma_debito;

        // Balanced means total credits equal total debits. For example, credits 1500.00 and debits
        // 1500.00 give a difference of 0 and pass; debits 1400.00 give 100.00 and fail.
        var_suma_credito = Convert.ToDecimal(obj_datatable_asientos_principal.Compute("Sum(credito)", string.Empty));
        var_suma_debito = Convert.ToDecimal(obj_datatable_asientos_principal.Compute("Sum(debito)", string.Empty));

        if (var_suma_credito - var_suma_debito != new decimal(0))
        {
            funciones_publicas.mensaje_informacion("La sumatoria de los créditos y débitos del asiento principal debe ser igual que cero", "");
            return false;
        }

        // A non-zero var_importe_maximo_total_asiento requires the credit total to match it
        // exactly, not just stay under it: with a value of 1500.00, credits of 1500.00 pass and
        // 1400.00 fail.
        if (var_importe_maximo_total_asiento != new decimal(0))
        {
            if (var_suma_credito != var_importe_maximo_total_asiento)
            {
                funciones_publicas.mensaje_informacion("La sumatoria de los creditos y debitos del asiento principal debe ser igual que " + var_importe_maximo_total_asiento.ToString("#,##0.00").Trim(), "");
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same checks as the principal except the type and the fixed total, which belong to the
    /// principal only; the caller runs it only when the local table has lines.
    /// </summary>
    private bool valida_campos_asiento_local_guardar_modif()
    {
        if (txt_fecha_asiento_local.Text.Trim() == string.Empty)
        {
            funciones_publicas.mensaje_informacion("No puede estar vacía la fecha del asiento paralelo local", "");
            return false;
        }

        // inicio - esta parte verifica que el código de moneda no sea cero
        for (int i = 0; i < obj_datatable_asientos_local.Rows.Count; i++)
        {
            int var_cod_moneda = Convert.ToInt32(obj_datatable_asientos_local.Rows[i]["cod_moneda"]);
            if (var_cod_moneda == 0)
            {
                funciones_publicas.mensaje_informacion("El campo moneda del asiento paralelo local no puede estar vacio", "");
                return false;
            }
        }
        // fin - esta parte verifica que el código de moneda no sea cero

        decimal var_suma_credito;
        decimal var_suma_debito;

        var_suma_credito = Convert.ToDecimal(obj_datatable_asientos_local.Compute("Sum(credito)", string.Empty));
        var_suma_debito = Convert.ToDecimal(obj_datatable_asientos_local.Compute("Sum(debito)", string.Empty));

        // Each part must balance on its own; a balanced principal does not make up for an
        // unbalanced local part.
        if (var_suma_credito - var_suma_debito != new decimal(0))
        {
            funciones_publicas.mensaje_informacion("La sumatoria de los créditos y débitos del asiento paralelo local debe ser igual que cero", "");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Mirror of the local validator for the remote part; it is also run only when the remote table
    /// has lines.
    /// </summary>
    private bool valida_campos_asiento_remoto_guardar_modif()
    {
        if (txt_fecha_asiento_remoto.Text.Trim() == string.Empty)
        {
            funciones_publicas.mensaje_informacion("No puede estar vacía la fecha del asiento paralelo remoto", "");
            return false;
        }

        // inicio - esta parte verifica que el código de moneda no sea cero
        for (int i = 0; i < obj_datatable_asientos_remoto.Rows.Count; i++)
        {
            int var_cod_moneda = Convert.ToInt32(obj_datatable_asientos_remoto.Rows[i]["cod_moneda"]);
            if (var_cod_moneda == 0)
            {
                funciones_publicas.mensaje_informacion("El campo moneda del asiento paralelo remoto no puede estar vacio", "");
                return false;
            }
        }
        // fin - esta parte verifica que el código de moneda no sea cero

        decimal var_suma_credito;
        decimal var_suma_debito;

        var_suma_credito = Convert.ToDecimal(obj_datatable_asientos_remoto.Compute("Sum(credito)", string.Empty));
        var_suma_debito = Convert.ToDecimal(obj_datatable_asientos_remoto.Compute("Sum(debito)", string.Empty));

        if (var_suma_credito - var_suma_debito != new decimal(0))
        {
            funciones_publicas.mensaje_informacion("La sumatoria de los créditos y débitos del asiento paralelo remoto debe ser igual que cero", "");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the types offered in drop_tipo_asiento: every type not limited to one per year, plus
    /// each one-per-year type that has no non-annulled entry yet for the current company and year.
    /// </summary>
    private DataTable consulta_tipos_de_asientos()
    {
        System.Data.SqlClient.SqlConnection SqlConn = funciones_publicas.abre_sql(false, "", "");

        string eliminar_orden_pago = Globales.var_detalle_sistema.Trim();
        // The database names come from the configuration keys base_complementos and
        // base_obdazoidad, and each query switches database with a use statement before selecting.
        string var_seleccion = "use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + " select tipos_asientos_contables.* from tipos_asientos_contables where tipos_asientos_contables.solo_uno_por_ejercicio = 'false' ";
        // The subquery reads the other database's asientos table and filters it by
        // Globales.var_id_ejercicio and Globales.var_id_empresa, so a type used in another company
        // or year is still offered.
        string var_seleccion_2 = "use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + " select tipos_asientos_contables.* from tipos_asientos_contables where tipos_asientos_contables.solo_uno_por_ejercicio = 'true' and tipos_asientos_contables.codigo not in (select " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + "..asientos.tipo_asiento from " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + "..asientos where " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + "..asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + "..asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + "..asientos.anulado = 'false') ";

        DataTable var_todos_los_tipos_de_asientos = funciones_publicas.libcon1_a_datatable(SqlConn, var_seleccion, true);
        DataTable var_tipos_de_asientos_unicos = funciones_publicas.libcon1_a_datatable(SqlConn, var_seleccion_2, true);

        // Merging into an empty DataTable copies the first result's columns, so the two result
        // sets combine into one table even when either is empty.
        DataTable var_tipos_de_asientos_resultantes = new DataTable();

        if (var_todos_los_tipos_de_asientos.Rows.Count > 0)
        {
            var_tipos_de_asientos_resultantes.Merge(var_todos_los_tipos_de_asientos);
        }

        if (var_tipos_de_asientos_unicos.Rows.Count > 0)
        {
            var_tipos_de_asientos_resultantes.Merge(var_tipos_de_asientos_unicos);
        }

        // Sorting by detalle and rebuilding through ToTable gives the drop-down an alphabetical
        // order instead of the order of the two queries.
        var_tipos_de_asientos_resultantes.DefaultView.Sort = "detalle";
        var_tipos_de_asientos_resultantes = var_tipos_de_asientos_resultantes.DefaultView.ToTable();

        SqlConn.Close();

        return var_tipos_de_asientos_resultantes;
    }

    /// <summary>
    /// Returns true when the save must be blocked: the selected type is limited to one entry per
    /// year and a non-annulled entry of that type already exists for the current company and year.
    /// </summary>
    private bool verifica_tipos_de_asientos_uno_por_ejercicio()
    {
        System.Data.SqlClient.SqlConnection SqlConn = funciones_publicas.abre_sql(false, "", "");

        string eliminar_orden_pago = Globales.var_detalle_sistema.Trim();
        // The selected type code must exist in tipos_asientos_contables, because the first row of
        // this result is read without a count check.
        string var_seleccion = "use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + " select tipos_asientos_contables.* from tipos_asientos_contables where tipos_asientos_contables.codigo = " + Convert.ToInt32(drop_tipo_asiento.SelectedValue).ToString();
        DataTable var_dato = funciones_publicas.libcon1_a_datatable(SqlConn, var_seleccion, true);

        // Types not limited to one per year return false at once and skip the second query.
        if (Convert.ToBoolean(var_dato.Rows[0]["solo_uno_por_ejercicio"]) == false)
        {
            SqlConn.Close();
            return false;
        }

        // This repeats the condition used in consulta_tipos_de_asientos, but at save time, so an
        // entry saved from another terminal after the list was loaded is still caught.
        string var_seleccion_2 = "use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + " select tipos_asientos_contables.* from tipos_asientos_contables where tipos_asientos_contables.codigo = " + Convert.ToInt32(drop_tipo_asiento.SelectedValue).ToString() + " and tipos_asientos_contables.solo_uno_por_ejercicio = 'true' and tipos_asientos_contables.codigo in (select " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + "..asientos.tipo_asiento from " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + "..asientos where " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + "..asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + "..asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + "..asientos.anulado = 'false') ";
        DataTable var_verifica_registro = funciones_publicas.libcon1_a_datatable(SqlConn, var_seleccion_2, true);

        if (var_verifica_registro.Rows.Count > 0)
        {
            SqlConn.Close();
            funciones_publicas.mensaje_informacion("Ya se ha dado de galtenix en otra terminal un asiento de apertura o cierre, no se dara de galtenix este asiento", "");
            return true;
        }
        SqlConn.Close();
        return false;
    }

    /// <summary>
    /// Once the principal has lines the type can no longer be changed, so lines entered stay under
    /// the type that the validators and parallel checks read.
    /// </summary>
    private void habilita_deshabilida_tipo_asiento()
    {
        if (obj_datatable_asientos_principal.Rows.Count == 0)
        {
            this.drop_tipo_asiento.Enabled = true;
        }
        else
        {
            this.drop_tipo_asiento.Enabled = false;
        }
    }

    /// <summary>
    /// Returns 1 after building the local page, 2 after building the remote page, and 0 otherwise.
    /// par_tipo_asiento_paralelo is a semicolon-separated list of type codes: for "3;7" with type 7
    /// selected, the matching part is built.
    /// </summary>
    private int verifica_asiento_paralelos(string par_tipo_asiento_paralelo)
    {
        bool var_asiento_paralelo_local_principal = false;
        bool var_asiento_paralelo_remoto_principal = false;

        // A principal line marks a local parallel when its boolean asiento_paralelo_local is true
        // and a remote one when asiento_paralelo_remoto is above 0.
        for (int i = 0; i < obj_datatable_asientos_principal.Rows.Count; i++)
        {
            if (Convert.ToBoolean(obj_datatable_asientos_principal.Rows[i]["asiento_paralelo_local"]) == true)
            {
                var_asiento_paralelo_local_principal = true;
            }
            if (Convert.ToInt32(obj_datatable_asientos_principal.Rows[i]["asiento_paralelo_remoto"]) > 0)
            {
                var_asiento_paralelo_remoto_principal = true;
            }
        }

        // The local case is settled first and returns in every branch but one, so the remote check
        // is reached only when no line is marked local and no local page was present to remove.
        if (var_asiento_paralelo_local_principal == true)
        {
            int var_paralelo_cantidad = funciones_publicas.getwordcount(par_tipo_asiento_paralelo, ";");
            for (int i = 0; i < var_paralelo_cantidad; i++)
            {
                int var_tipo_asiento = Convert.ToInt32(funciones_publicas.getwordnum(par_tipo_asiento_paralelo, i, ";"));
                if (var_tipo_asiento == Convert.ToInt32(this.drop_tipo_asiento.SelectedValue))
                {
                    crea_objetos_asiento_local();
                    return 1;
                }
            }
            return 0;
        }
        else
        {
            // When no line asks for a local parallel, a local page left from earlier is removed
            // and its lines discarded, and the method returns 0 without checking remote.
            RadPageViewPage var_existe_pagina = this.page_asientos.Pages["subpagina_asiento_paralelo_local"];
            if (var_existe_pagina != null)
            {
                this.page_asientos.Pages.Remove(var_existe_pagina);
                obj_datatable_asientos_local.Clear();
                obj_datatable_asientos_local.AcceptChanges();
                return 0;
            }
        }

        // Same test as the local case, against the same type list, building the remote page
        // instead.
        if (var_asiento_paralelo_remoto_principal == true)
        {
            int var_paralelo_cantidad = funciones_publicas.getwordcount(par_tipo_asiento_paralelo, ";");
            for (int i = 0; i < var_paralelo_cantidad; i++)
            {
                int var_tipo_asiento = Convert.ToInt32(funciones_publicas.getwordnum(par_tipo_asiento_paralelo, i, ";"));
                if (var_tipo_asiento == Convert.ToInt32(this.drop_tipo_asiento.SelectedValue))
                {
                    crea_objetos_asiento_remoto();
                    return 2;
                }
            }
            return 0;
        }
        else
        {
            RadPageViewPage var_existe_pagina = this.page_asientos.Pages["subpagina_asiento_paralelo_remoto"];
            if (var_existe_pagina != null)
            {
                this.page_asientos.Pages.Remove(var_existe_pagina);
                obj_datatable_asientos_remoto.Clear();
                obj_datatable_asientos_local.AcceptChanges();
            }
        }
        return 0;
    }

    /// <summary>
    /// Restores the principal inputs to their starting values and drops every principal line; the
    /// clear also removes the attachment path and the parallel settings.
    /// </summary>
    private void limpia_principal()
    {
        txt_fecha_asiento.Text = DateTime.Now.ToString("dd/MM/yyyy");
        drop_tipo_asiento.SelectedIndex = 0;

        txt_numero_cuenta.Value = new decimal(0);
        txt_detalle_cuenta.Text = "";

        var_cod_moneda = 0;
        txt_detalle_moneda.Text = "";

        // The constructor is decimal(lo, mid, hi, isNegative, scale), so this value is 0.00, and
        // the quantity below, with lo 100 and scale 2, is 1.00.
        txt_tipo_cambio.Value = new decimal(00, 0, 0, false, 2);
        txt_descripcion.Text = "";
        txt_cantidad.Value = new decimal(100, 0, 0, false, 2);
        txt_debito.Value = new decimal(00, 0, 0, false, 2);
        txt_credito.Value = new decimal(00, 0, 0, false, 2);

        var_asiento_paralelo_local = false;
        var_asiento_paralelo_remoto = 0;
        var_tipo_asiento_paralelo = "";
        obj_datatable_asientos_principal.Clear();

        txt_archivo_adjuntar.Text = "";
    }

    /// <summary>
    /// Resets the local inputs and lines and removes the local page, so the form shows only the
    /// principal until a parallel part is requested again.
    /// </summary>
    private void limpia_local()
    {
        txt_fecha_asiento_local.Text = DateTime.Now.ToString("dd/MM/yyyy");

        txt_numero_cuenta_local.Value = new decimal(0);
        txt_detalle_cuenta_local.Text = "";

        var_cod_moneda_local = 0;
        txt_detalle_moneda_local.Text = "";

        txt_tipo_cambio_local.Value = new decimal(00, 0, 0, false, 2);
        txt_descripcion_local.Text = "";
        txt_cantidad_local.Value = new decimal(100, 0, 0, false, 2);
        txt_debito_local.Value = new decimal(00, 0, 0, false, 2);
        txt_credito_local.Value = new decimal(00, 0, 0, false, 2);

        obj_datatable_asientos_local.Clear();
        // AcceptChanges after Clear leaves the table with no pending changes, so only lines
        // entered afterwards are new.
        obj_datatable_asientos_local.AcceptChanges();

        RadPageViewPage var_existe_pagina = this.page_asientos.Pages["subpagina_asiento_paralelo_local"];
        if (var_existe_pagina != null)
        {
            this.page_asientos.Pages.Remove(var_existe_pagina);
        }
    }

    /// <summary>
    /// Remote counterpart of limpia_local: resets the inputs, drops the lines and removes the
    /// remote page if it is present.
    /// </summary>
    private void limpia_remoto()
    {
        txt_fecha_asiento_remoto.Text = DateTime.Now.ToString("dd/MM/yyyy");

        txt_numero_cuenta_remoto.Value = new decimal(0);
        txt_detalle_cuenta_remoto.Text = "";

        var_cod_moneda_remoto = 0;
        txt_detalle_moneda_remoto.Text = "";

        txt_tipo_cambio_remoto.Value = new decimal(00, 0, 0, false, 2);
        txt_descripcion_remoto.Text = "";
        txt_cantidad_remoto.Value = new decimal(100, 0, 0, false, 2);
        txt_debito_remoto.Value = new decimal(00, 0, 0, false, 2);
        txt_credito_remoto.Value = new decimal(00, 0, 0, false, 2);

        obj_datatable_asientos_remoto.Clear();

        RadPageViewPage var_existe_pagina = this.page_asientos.Pages["subpagina_asiento_paralelo_remoto"];
        if (var_existe_pagina != null)
        {
            this.page_asientos.Pages.Remove(var_existe_pagina);
        }
    }

    /// <summary>
    /// Gives the next line id as the highest id_movimiento plus one, or 1 for an empty table. For
    /// ids 1, 2 and 5 it returns 6, so gaps left by deleted lines are not reused.
    /// </summary>
    private int retorna_ultimo_id_movimiento(DataTable par_datatable_buscar_id)
    {
        int var_numero_filas = par_datatable_buscar_id.Rows.Count;
        if (var_numero_filas > 0)
        {
            // Max compares the raw column objects, so every id_movimiento value must be of the
            // same comparable type for the comparison to work.
            int ultimo_id = System.Convert.ToInt32(par_datatable_buscar_id.AsEnumerable().Max(row => row["id_movimiento"]));
            return ultimo_id + 1;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Enables the attachment buttons only for types listed in the configuration key
    /// tipos_asientos_permitidos_adjuntar_comp, a comma-separated list of type codes.
    /// </summary>
    private void drop_tipo_asiento_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
    {
        int var_tipo_asiento_seleccionado = Convert.ToInt32(this.drop_tipo_asiento.SelectedValue);
        string var_id_tipos_de_asientos = funciones_publicas.lee_configuracion_sistema("tipos_asientos_permitidos_adjuntar_comp").ToString().Trim();
        int var_cantidad_de_tipos_asiento = funciones_publicas.getwordcount(var_id_tipos_de_asientos, ",");

        bool var_proceso_adjunto = false;
        // The loop stops at the first match. For a list of "4,9" with type 9 selected, the second
        // item matches and attaching is allowed.
        for (int i = 0; i < var_cantidad_de_tipos_asiento; i++)
        {
            int var_tipo_asiento = Convert.ToInt32(funciones_publicas.getwordnum(var_id_tipos_de_asientos, i, ","));
            if (var_tipo_asiento == var_tipo_asiento_seleccionado)
            {
                var_proceso_adjunto = true;
                break;
            }
        }

        // Disabling also clears any chosen path, so a file picked under an allowed type is not
        // saved after the user switches to a type that does not allow one.
        if (var_proceso_adjunto == true)
        {
            this.cmd_adjuntar_comprobante.Enabled = true;
            this.cmd_limpiar_comprobante_adjunto.Enabled = true;
        }
        else
        {
            this.cmd_adjuntar_comprobante.Enabled = false;
            this.cmd_limpiar_comprobante_adjunto.Enabled = false;
            this.txt_archivo_adjuntar.Text = "";
        }
    }
}
}
