/*
 * Writes accounting entry rows into the asientos table of the database named by the
 * "base_obdazoidad" system setting, for a main entry and for its local and remote parallel copies.
 * New entries get a number from numeracion_asientos.consulta_numero, while edits delete the stored
 * rows and insert the grid rows again. Every statement is built as text that starts with SET
 * DATEFORMAT dmy and a use of that database, and it runs through the SqlCommand the caller passes
 * in, so the caller chooses the connection and any transaction the calls share. The guarda_
 * methods return the entry number, which a caller can pass on to
 * guarda_relacion_asientos_principal_paralelos and guarda_comprobante. calcula_totales sums the
 * main table's debits and credits into the two total fields.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Data.SqlClient;
using System.Security;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.Paint;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI.Data;
using Telerik.WinControls.Layouts;
using Telerik.WinControls.Enumerations;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;



namespace obdazoidad
{
public partial class galtenix_modificacion_asientos_contables : RadForm
{
	/// <summary>
	/// Inserts one asientos row per DataTable row, all under a single newly obtained entry number,
	/// with copia, local, remoto and anulado all stored as 'false'. It returns -2 when the type is
	/// 0, -1 when numbering yields 0, and otherwise the number. The form fields
	/// var_pto_vta_orden_pago, var_nro_orden_pago and var_nro_efectivizacion go into every row, so
	/// they must hold valid SQL literals before the call.
	/// </summary>
	public int guarda_asiento_principal(string par_fecha_hora_actual, SqlCommand par_sql_command, int par_mes_asiento, string par_fecha_asiento, int par_tipo_asiento, string par_id_grupo_comprobantes, DataTable par_obj_datatable_asientos_principal)
	{
		// A type of 0 is rejected before consulta_numero is called, so no numbering query is made
		// for it.
		if (par_tipo_asiento == 0)
		{
			return -2;
		}
		int month = par_mes_asiento;
		string fecha_asiento = par_fecha_asiento;
		int tipo_asiento = par_tipo_asiento;
		string id_grupo_comprobantes = par_id_grupo_comprobantes.Trim();
		// The number is asked for the current company and fiscal year from Globales, together with
		// the given type and month. A result of 0 is taken as failure, and nothing has been
		// inserted by then.
		int numero_asiento = numeracion_asientos.consulta_numero(par_sql_command, Globales.var_id_empresa.ToString().Trim(), Globales.var_id_ejercicio, tipo_asiento, month, true);
		if (numero_asiento == 0)
		{
			return -1;
		}
		// With an empty table the loop does not run and the number is still returned, so a caller
		// can get a number that has no rows behind it.
		for (int i = 0; i < par_obj_datatable_asientos_principal.Rows.Count; i++)
		{
			string id_movimiento = par_obj_datatable_asientos_principal.Rows[i]["id_movimiento"].ToString().Trim();
			string numero_cuenta = par_obj_datatable_asientos_principal.Rows[i]["numero_cuenta"].ToString().Trim();
			string tipo_cambio = par_obj_datatable_asientos_principal.Rows[i]["tipo_cambio"].ToString().Trim();
			string cod_moneda = par_obj_datatable_asientos_principal.Rows[i]["cod_moneda"].ToString().Trim();
			// Only the description passes through reemplaza_caracteres_especiales_sql and is
			// quoted. The numeric columns are pasted in unquoted, so each cell's text becomes the
			// SQL literal exactly as ToString produced it.
			string descripcion = funciones_publicas.reemplaza_caracteres_especiales_sql(par_obj_datatable_asientos_principal.Rows[i]["descripcion"].ToString().Trim());
			string cantidad = par_obj_datatable_asientos_principal.Rows[i]["cantidad"].ToString().Trim();
			string debito = par_obj_datatable_asientos_principal.Rows[i]["debito"].ToString().Trim();
			string credito = par_obj_datatable_asientos_principal.Rows[i]["credito"].ToString().Trim();
			// The two quoted dates are read under SET DATEFORMAT dmy, so a value like 05/03 means
			// the fifth day of the third month. The values follow the column list position by
			// position, so a new column needs a matching value at the same place.
			string cadena_conexion = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " insert into asientos ( fecha_procesado, empresa, id_ejercicio, id_movimiento, fecha_asiento, numero_asiento, tipo_cambio, tipo_asiento, numero_cuenta, moneda, descripcion, cantidad, debito, credito, id_grupo_comprobantes_compras, punto_venta_orden_pago_compras, numero_orden_pago_compras, numero_efectivizacion_compras, copia, local, remoto, anulado )  values ( '" + par_fecha_hora_actual + "', " + Globales.var_id_empresa.ToString().Trim() + ", " + Globales.var_id_ejercicio.ToString().Trim() + ", " + id_movimiento + ", '" + fecha_asiento + "', " + numero_asiento.ToString().Trim() + ", " + tipo_cambio + ", " + tipo_asiento.ToString().Trim() + ", " + numero_cuenta + ", " + cod_moneda + ", '" + descripcion + "', " + cantidad + ", " + debito + ", " + credito + ", " + id_grupo_comprobantes + ", " + var_pto_vta_orden_pago + ", " + var_nro_orden_pago + ", " + var_nro_efectivizacion + ", 'false', 'false', 'false', 'false' ) ";
			// Each row is sent as its own statement on the shared command, one call per row.
			funciones_publicas.libins1_transaction(par_sql_command, cadena_conexion);
		}
		return numero_asiento;
	}

	/// <summary>
	/// Works like guarda_asiento_principal, except that copia is taken from each row and the row is
	/// flagged local 'true', remoto 'false'. The -2 and -1 return codes mean the same, and the
	/// number comes from the current company's sequence.
	/// </summary>
	public int guarda_asiento_local(string par_fecha_hora_actual, SqlCommand par_sql_command, int par_mes_asiento, string par_fecha_asiento, int par_tipo_asiento, string par_id_grupo_comprobantes, DataTable par_obj_datatable_asientos_local)
	{
		if (par_tipo_asiento == 0)
		{
			return -2;
		}
		int month = par_mes_asiento;
		string fecha_asiento = par_fecha_asiento;
		int tipo_asiento = par_tipo_asiento;
		string id_grupo_comprobantes = par_id_grupo_comprobantes.Trim();
		int numero_asiento = numeracion_asientos.consulta_numero(par_sql_command, Globales.var_id_empresa.ToString().Trim(), Globales.var_id_ejercicio, tipo_asiento, month, true);
		if (numero_asiento == 0)
		{
			return -1;
		}
		for (int i = 0; i < par_obj_datatable_asientos_local.Rows.Count; i++)
		{
			string id_movimiento = par_obj_datatable_asientos_local.Rows[i]["id_movimiento"].ToString().Trim();
			string numero_cuenta = par_obj_datatable_asientos_local.Rows[i]["numero_cuenta"].ToString().Trim();
			string tipo_cambio = par_obj_datatable_asientos_local.Rows[i]["tipo_cambio"].ToString().Trim();
			string cod_moneda = par_obj_datatable_asientos_local.Rows[i]["cod_moneda"].ToString().Trim();
			string descripcion = funciones_publicas.reemplaza_caracteres_especiales_sql(par_obj_datatable_asientos_local.Rows[i]["descripcion"].ToString().Trim());
			string cantidad = par_obj_datatable_asientos_local.Rows[i]["cantidad"].ToString().Trim();
			string debito = par_obj_datatable_asientos_local.Rows[i]["debito"].ToString().Trim();
			string credito = par_obj_datatable_asientos_local.Rows[i]["credito"].ToString().Trim();
			// copia is taken as the cell text and wrapped in quotes, so it must read as a value
			// the copia column accepts, such as true or false.
			string copia = par_obj_datatable_asientos_local.Rows[i]["copia"].ToString().Trim();
			string cadena_conexion = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " insert into asientos ( fecha_procesado, empresa, id_ejercicio, id_movimiento, fecha_asiento, numero_asiento, tipo_cambio, tipo_asiento, numero_cuenta, moneda, descripcion, cantidad, debito, credito, id_grupo_comprobantes_compras, punto_venta_orden_pago_compras, numero_orden_pago_compras, numero_efectivizacion_compras, copia, local, remoto, anulado )  values ( '" + par_fecha_hora_actual + "', " + Globales.var_id_empresa.ToString().Trim() + ", " + Globales.var_id_ejercicio.ToString().Trim() + ", " + id_movimiento + ", '" + fecha_asiento + "', " + numero_asiento.ToString().Trim() + ", " + tipo_cambio + ", " + tipo_asiento.ToString().Trim() + ", " + numero_cuenta + ", " + cod_moneda + ", '" + descripcion + "', " + cantidad + ", " + debito + ", " + credito + ", " + id_grupo_comprobantes + ", " + var_pto_vta_orden_pago + ", " + var_nro_orden_pago + ", " + var_nro_efectivizacion + ", '" + copia + "', 'true', 'false', 'false' ) ";
			funciones_publicas.libins1_transaction(par_sql_command, cadena_conexion);
		}
		return numero_asiento;
	}

	/// <summary>
	/// Works like the local version, but the company id is the par_id_empresa_remota argument. That
	/// id is used both to get the number, so the remote company's sequence is used, and as the
	/// empresa value of each row, which is flagged remoto 'true'.
	/// </summary>
	public int guarda_asiento_remoto(string par_fecha_hora_actual, SqlCommand par_sql_command, string par_id_empresa_remota, int par_mes_asiento, string par_fecha_asiento, int par_tipo_asiento, string par_id_grupo_comprobantes, DataTable par_obj_datatable_asientos_remoto)
	{
		if (par_tipo_asiento == 0)
		{
			return -2;
		}
		string id_empresa_remota = par_id_empresa_remota;
		int month = par_mes_asiento;
		string fecha_asiento = par_fecha_asiento;
		int tipo_asiento = par_tipo_asiento;
		string id_grupo_comprobantes = par_id_grupo_comprobantes.Trim();
		// Only the company differs from the other two numbering calls. Fiscal year, type and month
		// still come from the current context and the arguments.
		int numero_asiento = numeracion_asientos.consulta_numero(par_sql_command, id_empresa_remota, Globales.var_id_ejercicio, tipo_asiento, month, true);
		if (numero_asiento == 0)
		{
			return -1;
		}
		for (int i = 0; i < par_obj_datatable_asientos_remoto.Rows.Count; i++)
		{
			string id_movimiento = par_obj_datatable_asientos_remoto.Rows[i]["id_movimiento"].ToString().Trim();
			string numero_cuenta = par_obj_datatable_asientos_remoto.Rows[i]["numero_cuenta"].ToString().Trim();
			string tipo_cambio = par_obj_datatable_asientos_remoto.Rows[i]["tipo_cambio"].ToString().Trim();
			string cod_moneda = par_obj_datatable_asientos_remoto.Rows[i]["cod_moneda"].ToString().Trim();
			string descripcion = funciones_publicas.reemplaza_caracteres_especiales_sql(par_obj_datatable_asientos_remoto.Rows[i]["descripcion"].ToString().Trim());
			string cantidad = par_obj_datatable_asientos_remoto.Rows[i]["cantidad"].ToString().Trim();
			string debito = par_obj_datatable_asientos_remoto.Rows[i]["debito"].ToString().Trim();
			string credito = par_obj_datatable_asientos_remoto.Rows[i]["credito"].ToString().Trim();
			string copia = par_obj_datatable_asientos_remoto.Rows[i]["copia"].ToString().Trim();
			// id_empresa_remota is inserted untrimmed and unquoted, so it must already be plain
			// numeric text.
			string cadena_conexion = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " insert into asientos ( fecha_procesado, empresa, id_ejercicio, id_movimiento, fecha_asiento, numero_asiento, tipo_cambio, tipo_asiento, numero_cuenta, moneda, descripcion, cantidad, debito, credito, id_grupo_comprobantes_compras, punto_venta_orden_pago_compras, numero_orden_pago_compras, numero_efectivizacion_compras, copia, local, remoto, anulado )  values ( '" + par_fecha_hora_actual + "', " + id_empresa_remota + ", " + Globales.var_id_ejercicio.ToString().Trim() + ", " + id_movimiento + ", '" + fecha_asiento + "', " + numero_asiento.ToString().Trim() + ", " + tipo_cambio + ", " + tipo_asiento.ToString().Trim() + ", " + numero_cuenta + ", " + cod_moneda + ", '" + descripcion + "', " + cantidad + ", " + debito + ", " + credito + ", " + id_grupo_comprobantes + ", " + var_pto_vta_orden_pago + ", " + var_nro_orden_pago + ", " + var_nro_efectivizacion + ", '" + copia + "', 'false', 'true', 'false' ) ";
			funciones_publicas.libins1_transaction(par_sql_command, cadena_conexion);
		}
		return numero_asiento;
	}

	/// <summary>
	/// Stores one row that links a main entry to its local and remote parallel entries by company,
	/// fiscal year, type, date and number. It inserts a single statement and returns nothing.
	/// </summary>
	public void guarda_relacion_asientos_principal_paralelos(SqlCommand par_sql_command, string par_id_empresa, string par_id_ejercicio, string par_tipo_asiento, DateTime par_fecha_asiento_principal, string par_numero_asiento_principal, DateTime par_fecha_asiento_paralelo_local, string par_numero_asiento_paralelo_local, string par_empresa_asiento_paralelo_remoto, DateTime par_fecha_asiento_paralelo_remoto, string par_numero_asiento_remoto)
	{
		// Each DateTime is written with ToString(), which uses the current culture's format, and
		// is then read back under SET DATEFORMAT dmy. The culture therefore has to print day
		// before month for the dates to round-trip. The number and id strings are pasted unquoted.
		string cadena_conexion = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " insert into relacion_asiento_principal_paralelos ( empresa, id_ejercicio, tipo_asiento, fecha_asiento_principal, numero_asiento_principal, fecha_asiento_paralelo_local, numero_asiento_paralelo_local, empresa_asiento_paralelo_remoto, fecha_asiento_paralelo_remoto, numero_asiento_paralelo_remoto ) values ( " + par_id_empresa + ", " + par_id_ejercicio + ", " + par_tipo_asiento + ", '" + par_fecha_asiento_principal.ToString() + "', " + par_numero_asiento_principal + ", '" + par_fecha_asiento_paralelo_local.ToString() + "', " + par_numero_asiento_paralelo_local + ", " + par_empresa_asiento_paralelo_remoto + ", '" + par_fecha_asiento_paralelo_remoto.ToString() + "', " + par_numero_asiento_remoto + " ) ";
		funciones_publicas.libins1_transaction(par_sql_command, cadena_conexion);
	}

	/// <summary>
	/// Stores the bytes of the file at par_archivo_digitalizar as the scanned voucher for an entry,
	/// keyed by the current company, fiscal year, entry number, month and type. It returns -2 for
	/// type 0 and 1 once the insert call has been made.
	/// </summary>
	public int guarda_comprobante(SqlCommand par_sql_command, int par_numero_asiento, int par_mes_asiento, int par_tipo_asiento, string par_archivo_digitalizar)
	{
		if (par_tipo_asiento == 0)
		{
			return -2;
		}
		// The whole file is read into memory, and File.ReadAllBytes throws if the path is missing
		// or cannot be read.
		byte[] value = File.ReadAllBytes(par_archivo_digitalizar);
		// The bytes travel as a typed Binary parameter whose size is the file length, not inside
		// the SQL text. Parameters.Add appends to the command's collection, so the parameter stays
		// on the shared command for later statements.
		par_sql_command.Parameters.Add("@archivo_digitalizado", SqlDbType.Binary, value.Length).Value = value;
		string cadena_conexion = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " insert into comprobantes_digitalizados ( id_empresa, id_ejercicio, numero_asiento, mes_asiento, tipo_asiento, digitalizado )  values ( " + Globales.var_id_empresa.ToString().Trim() + ", " + Globales.var_id_ejercicio.ToString().Trim() + ", " + par_numero_asiento.ToString().Trim() + ", " + par_mes_asiento.ToString().Trim() + ", " + par_tipo_asiento.ToString().Trim() + ", @archivo_digitalizado ) ";
		funciones_publicas.libins1_transaction(par_sql_command, cadena_conexion);
		return 1;
	}

	/// <summary>
	/// Replaces a stored main entry. The number, date, processed timestamp and month are taken from
	/// the first DataTable row, every matching asientos row is deleted, and then each table row is
	/// inserted again with those shared values. The table must have at least one row, because
	/// Rows[0] throws on an empty table.
	/// </summary>
	public void modifica_asiento_principal(SqlCommand par_sql_command, int par_tipo_asiento, DataTable par_obj_datatable_asientos_principal, string par_id_grupo_comprobantes)
	{
		string numero_asiento = par_obj_datatable_asientos_principal.Rows[0]["numero_asiento"].ToString().Trim();
		string fecha_asiento = par_obj_datatable_asientos_principal.Rows[0]["fecha_asiento"].ToString().Trim();
		// The month comes from converting the first row's fecha_asiento. For example, a date in
		// March gives 3, and the delete then matches month(fecha_asiento) = 3.
		int month = Convert.ToDateTime(par_obj_datatable_asientos_principal.Rows[0]["fecha_asiento"]).Month;
		string fecha_procesado = par_obj_datatable_asientos_principal.Rows[0]["fecha_procesado"].ToString().Trim();
		int tipo_asiento = par_tipo_asiento;
		string filtro_grupo_comprobantes = "";
		// The group filter is added only when a non-blank group id is given. With a blank id,
		// every row matching company, year, number, type and month is deleted, whatever its group.
		if (par_id_grupo_comprobantes.Trim() != string.Empty)
		{
			filtro_grupo_comprobantes = " and asientos.id_grupo_comprobantes_compras = " + par_id_grupo_comprobantes.Trim() + " ";
		}
		string cadena_conexion = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " delete from asientos where asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.numero_asiento = " + numero_asiento.ToString().Trim() + " and asientos.tipo_asiento = " + tipo_asiento.ToString().Trim() + " and month(asientos.fecha_asiento) = " + month.ToString().Trim() + filtro_grupo_comprobantes;
		// The delete goes through libins1, while the inserts below go through libins1_transaction.
		funciones_publicas.libins1(par_sql_command, cadena_conexion);
		// A blank group becomes "0" only after the delete has been built without a group filter,
		// and the reinserted rows then store 0. Moving this before the delete would narrow the
		// delete to rows with group 0.
		if (par_id_grupo_comprobantes.Trim() == string.Empty)
		{
			par_id_grupo_comprobantes = "0";
		}
		for (int i = 0; i < par_obj_datatable_asientos_principal.Rows.Count; i++)
		{
			// id_movimiento is converted to an int here, so a non-numeric or DBNull cell throws
			// before its row is inserted.
			int id_movimiento = Convert.ToInt32(par_obj_datatable_asientos_principal.Rows[i]["id_movimiento"]);
			string numero_cuenta = par_obj_datatable_asientos_principal.Rows[i]["numero_cuenta"].ToString().Trim();
			string tipo_cambio = par_obj_datatable_asientos_principal.Rows[i]["tipo_cambio"].ToString().Trim();
			string cod_moneda = par_obj_datatable_asientos_principal.Rows[i]["cod_moneda"].ToString().Trim();
			string descripcion = funciones_publicas.reemplaza_caracteres_especiales_sql(par_obj_datatable_asientos_principal.Rows[i]["descripcion"].ToString().Trim());
			string cantidad = par_obj_datatable_asientos_principal.Rows[i]["cantidad"].ToString().Trim();
			string debito = par_obj_datatable_asientos_principal.Rows[i]["debito"].ToString().Trim();
			string credito = par_obj_datatable_asientos_principal.Rows[i]["credito"].ToString().Trim();
			// The original fecha_procesado from the first row is kept instead of a new timestamp,
			// and every row reuses the first row's number and date.
			string cadena_conexion2 = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " insert into asientos ( fecha_procesado, empresa, id_ejercicio, id_movimiento, fecha_asiento, numero_asiento, tipo_cambio, tipo_asiento, numero_cuenta, moneda, descripcion, cantidad, debito, credito, id_grupo_comprobantes_compras, punto_venta_orden_pago_compras, numero_orden_pago_compras, numero_efectivizacion_compras, copia, local, remoto, anulado )  values ( '" + fecha_procesado + "', " + Globales.var_id_empresa.ToString().Trim() + ", " + Globales.var_id_ejercicio.ToString().Trim() + ", " + id_movimiento.ToString() + ", '" + fecha_asiento + "', " + numero_asiento.ToString().Trim() + ", " + tipo_cambio + ", " + tipo_asiento.ToString().Trim() + ", " + numero_cuenta + ", " + cod_moneda + ", '" + descripcion + "', " + cantidad + ", " + debito + ", " + credito + ", " + par_id_grupo_comprobantes.Trim() + ", " + var_pto_vta_orden_pago + ", " + var_nro_orden_pago + ", " + var_nro_efectivizacion + ", 'false', 'false', 'false', 'false' ) ";
			funciones_publicas.libins1_transaction(par_sql_command, cadena_conexion2);
		}
	}

	/// <summary>
	/// Replaces a stored local parallel entry in the same delete-then-insert way as
	/// modifica_asiento_principal. Here the type is read from the first row instead of a parameter,
	/// and each row keeps its own copia value with local set to 'true'. An empty table throws on
	/// Rows[0].
	/// </summary>
	public void modifica_asiento_local(SqlCommand par_sql_command, DataTable par_obj_datatable_asientos_local, string par_id_grupo_comprobantes)
	{
		string numero_asiento = par_obj_datatable_asientos_local.Rows[0]["numero_asiento"].ToString().Trim();
		string fecha_asiento = par_obj_datatable_asientos_local.Rows[0]["fecha_asiento"].ToString().Trim();
		string mes_asiento = Convert.ToDateTime(par_obj_datatable_asientos_local.Rows[0]["fecha_asiento"]).Month.ToString();
		string fecha_procesado = par_obj_datatable_asientos_local.Rows[0]["fecha_procesado"].ToString().Trim();
		// The type here is the cell text, pasted unquoted into both the delete filter and the
		// inserts.
		string tipo_asiento = par_obj_datatable_asientos_local.Rows[0]["tipo_asiento"].ToString().Trim();
		string filtro_grupo_comprobantes = "";
		if (par_id_grupo_comprobantes.Trim() != string.Empty)
		{
			filtro_grupo_comprobantes = " and asientos.id_grupo_comprobantes_compras = " + par_id_grupo_comprobantes.Trim() + " ";
		}
		string cadena_conexion = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " delete from asientos where asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.numero_asiento = " + numero_asiento.Trim() + " and asientos.tipo_asiento = " + tipo_asiento.Trim() + " and month(asientos.fecha_asiento) = " + mes_asiento.Trim() + filtro_grupo_comprobantes;
		funciones_publicas.libins1(par_sql_command, cadena_conexion);
		// As in the main version, the "0" default is applied only after the delete, so a blank
		// group deletes across all groups.
		if (par_id_grupo_comprobantes.Trim() == string.Empty)
		{
			par_id_grupo_comprobantes = "0";
		}
		for (int i = 0; i < par_obj_datatable_asientos_local.Rows.Count; i++)
		{
			string id_movimiento = par_obj_datatable_asientos_local.Rows[i]["id_movimiento"].ToString().Trim();
			string numero_cuenta = par_obj_datatable_asientos_local.Rows[i]["numero_cuenta"].ToString().Trim();
			string tipo_cambio = par_obj_datatable_asientos_local.Rows[i]["tipo_cambio"].ToString().Trim();
			string cod_moneda = par_obj_datatable_asientos_local.Rows[i]["cod_moneda"].ToString().Trim();
			string descripcion = funciones_publicas.reemplaza_caracteres_especiales_sql(par_obj_datatable_asientos_local.Rows[i]["descripcion"].ToString().Trim());
			string cantidad = par_obj_datatable_asientos_local.Rows[i]["cantidad"].ToString().Trim();
			string debito = par_obj_datatable_asientos_local.Rows[i]["debito"].ToString().Trim();
			string credito = par_obj_datatable_asientos_local.Rows[i]["credito"].ToString().Trim();
			string copia = par_obj_datatable_asientos_local.Rows[i]["copia"].ToString().Trim();
			string cadena_conexion2 = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " insert into asientos ( fecha_procesado, empresa, id_ejercicio, id_movimiento, fecha_asiento, numero_asiento, tipo_cambio, tipo_asiento, numero_cuenta, moneda, descripcion, cantidad, debito, credito, id_grupo_comprobantes_compras, punto_venta_orden_pago_compras, numero_orden_pago_compras, numero_efectivizacion_compras, copia, local, remoto, anulado )  values ( '" + fecha_procesado + "', " + Globales.var_id_empresa.ToString().Trim() + ", " + Globales.var_id_ejercicio.ToString().Trim() + ", " + id_movimiento + ", '" + fecha_asiento + "', " + numero_asiento.Trim() + ", " + tipo_cambio + ", " + tipo_asiento.Trim() + ", " + numero_cuenta + ", " + cod_moneda + ", '" + descripcion + "', " + cantidad + ", " + debito + ", " + credito + ", " + par_id_grupo_comprobantes + ", " + var_pto_vta_orden_pago + ", " + var_nro_orden_pago + ", " + var_nro_efectivizacion + ", '" + copia.Trim() + "', 'true', 'false', 'false' ) ";
			funciones_publicas.libins1_transaction(par_sql_command, cadena_conexion2);
		}
	}

	/// <summary>
	/// Replaces a stored remote parallel entry. The trimmed par_id_empresa_remota is the company in
	/// both the delete filter and the inserted rows, and the rows are flagged remoto 'true'. The
	/// number, date, month, processed timestamp and type come from the first row, so an empty table
	/// throws.
	/// </summary>
	public void modifica_asiento_remoto(SqlCommand par_sql_command, string par_id_empresa_remota, DataTable par_obj_datatable_asientos_remoto, string par_id_grupo_comprobantes)
	{
		string id_empresa_remota = par_id_empresa_remota.Trim();
		string numero_asiento = par_obj_datatable_asientos_remoto.Rows[0]["numero_asiento"].ToString().Trim();
		string fecha_asiento = par_obj_datatable_asientos_remoto.Rows[0]["fecha_asiento"].ToString().Trim();
		string mes_asiento = Convert.ToDateTime(par_obj_datatable_asientos_remoto.Rows[0]["fecha_asiento"]).Month.ToString();
		string fecha_procesado = par_obj_datatable_asientos_remoto.Rows[0]["fecha_procesado"].ToString().Trim();
		string tipo_asiento = par_obj_datatable_asientos_remoto.Rows[0]["tipo_asiento"].ToString().Trim();
		string filtro_grupo_comprobantes = "";
		if (par_id_grupo_comprobantes.Trim() != string.Empty)
		{
			filtro_grupo_comprobantes = " and asientos.id_grupo_comprobantes_compras = " + par_id_grupo_comprobantes.Trim() + " ";
		}
		// The fiscal year still comes from Globales, so the remote entry is matched in the current
		// fiscal year id.
		string cadena_conexion = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " delete from asientos where asientos.empresa = " + id_empresa_remota + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.numero_asiento = " + numero_asiento.Trim() + " and asientos.tipo_asiento = " + tipo_asiento.Trim() + " and month(asientos.fecha_asiento) = " + mes_asiento.Trim() + filtro_grupo_comprobantes;
		funciones_publicas.libins1(par_sql_command, cadena_conexion);
		// Blank becomes "0" only after the delete, the same order the other two modifica_ methods
		// follow.
		if (par_id_grupo_comprobantes.Trim() == string.Empty)
		{
			par_id_grupo_comprobantes = "0";
		}
		for (int i = 0; i < par_obj_datatable_asientos_remoto.Rows.Count; i++)
		{
			string id_movimiento = par_obj_datatable_asientos_remoto.Rows[i]["id_movimiento"].ToString().Trim();
			string numero_cuenta = par_obj_datatable_asientos_remoto.Rows[i]["numero_cuenta"].ToString().Trim();
			string tipo_cambio = par_obj_datatable_asientos_remoto.Rows[i]["tipo_cambio"].ToString().Trim();
			string cod_moneda = par_obj_datatable_asientos_remoto.Rows[i]["cod_moneda"].ToString().Trim();
			string descripcion = funciones_publicas.reemplaza_caracteres_especiales_sql(par_obj_datatable_asientos_remoto.Rows[i]["descripcion"].ToString().Trim());
			string cantidad = par_obj_datatable_asientos_remoto.Rows[i]["cantidad"].ToString().Trim();
			string debito = par_obj_datatable_asientos_remoto.Rows[i]["debito"].ToString().Trim();
			string credito = par_obj_datatable_asientos_remoto.Rows[i]["credito"].ToString().Trim();
			string copia = par_obj_datatable_asientos_remoto.Rows[i]["copia"].ToString().Trim();
			string cadena_conexion2 = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " insert into asientos ( fecha_procesado, empresa, id_ejercicio, id_movimiento, fecha_asiento, numero_asiento, tipo_cambio, tipo_asiento, numero_cuenta, moneda, descripcion, cantidad, debito, credito, id_grupo_comprobantes_compras, punto_venta_orden_pago_compras, numero_orden_pago_compras, numero_efectivizacion_compras, copia, local, remoto, anulado )  values ( '" + fecha_procesado + "', " + id_empresa_remota + ", " + Globales.var_id_ejercicio.ToString().Trim() + ", " + id_movimiento + ", '" + fecha_asiento + "', " + numero_asiento.Trim() + ", " + tipo_cambio + ", " + tipo_asiento.Trim() + ", " + numero_cuenta + ", " + cod_moneda + ", '" + descripcion + "', " + cantidad + ", " + debito + ", " + credito + ", " + par_id_grupo_comprobantes + ", " + var_pto_vta_orden_pago + ", " + var_nro_orden_pago + ", " + var_nro_efectivizacion + ", '" + copia.Trim() + "', 'false', 'true', 'false' ) ";
			funciones_publicas.libins1_transaction(par_sql_command, cadena_conexion2);
		}
	}

	/// <summary>
	/// Fills the credit and debit total fields from obj_datatable_asientos_principal. An empty
	/// table sets both to zero.
	/// </summary>
	private void calcula_totales()
	{
		// DataTable.Compute with Sum over no rows returns DBNull, and Convert.ToDecimal throws on
		// DBNull. This early return keeps that conversion from ever seeing an empty table.
		if (obj_datatable_asientos_principal.Rows.Count == 0)
		{
			txt_total_creditos.Value = decimal.Zero;
			txt_total_debitos.Value = decimal.Zero;
			return;
		}
		// The sums cover every row, since the filter is empty, and they use the credito and debito
		// columns as stored in the table.
		txt_total_creditos.Value = Convert.ToDecimal(obj_datatable_asientos_principal.Compute("Sum(credito)", ""));
		txt_total_debitos.Value = Convert.ToDecimal(obj_datatable_asientos_principal.Compute("Sum(debito)", ""));
	}

	/// <summary>
	/// The components container is disposed only on an explicit Dispose, not from a finalizer, and
	/// then the base form's disposal always runs.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Sets only font-based autoscaling and the form's Name and Text, inside a BeginInit/EndInit
	/// and SuspendLayout/ResumeLayout pair so layout runs once at the end.
	/// </summary>
	private void InitializeComponent()
	{
		((ISupportInitialize)this).BeginInit();
		this.SuspendLayout();
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.Name = "galtenix_asientos_contables";
		this.Text = "galtenix_asientos_contables";
		((ISupportInitialize)this).EndInit();
		this.ResumeLayout(false);
	}
}
}
