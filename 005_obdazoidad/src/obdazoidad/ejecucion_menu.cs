/*
 * Maps each menu option of the main MDI form to the child form that carries it out. Most options
 * call funciones_publicas.hab_des_form with the MDI form, a new form instance, true and a caption.
 * Many of them also pass the opened form a dotted string such as "emision_informes.libro_diario".
 * The permisos option first checks a password against the configuration database before it opens
 * its form, and three options open their forms modally with ShowDialog. The instance constructor
 * builds the helper objects that every option relies on, while a static constructor preallocates
 * field matrices shared by all instances.
 */
#pragma warning disable 1591

using System;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace obdazoidad
{
   /// <summary>
   ///Centraliza la ejecución de los diversos procesos del sistema desde el menú del mdi
   /// </summary>
   internal class ejecucion_menu
   {
		/// <summary>
		/// Helper for opening child forms, reading the registry value "base_configuracion", running
		/// queries and showing messages; the constructor creates it, so every menu method depends
		/// on the instance having been constructed.
		/// </summary>
		private funciones_publicas funciones_publicas;
		private informes_tel_clase informes_tel_clase;
		/// <summary>
		/// Source of the field-definition matrices used by the employee to accounting-account
		/// relation options.
		/// </summary>
		private matrices_compartidas matrices_compartidas;
		/// <summary>
		/// Static, so it is shared by every instance; each relation option overwrites it with a
		/// freshly built matrix, replacing the array allocated by the static constructor.
		/// </summary>
		private static string[,] var_matriz_campos;
		private static string[,] var_matriz_campos_1;
		private static string[,] var_matriz_campos_2;
		/// <summary>
		///Carga cambio_clave
		/// </summary>
		public void cambio_clave(RadForm par_radform_mdi)
		{
			// Passes the configuration database name, read from the registry and trimmed, to the
			// password-change form.
			funciones_publicas.hab_des_form(par_radform_mdi, new cambio_clave(funciones_publicas.lee_registro("base_configuracion").Trim()), true, "Cambio de clave");
		}
		/// <summary>
		///Carga seleccionar_tema
		/// </summary>
		public void seleccionar_tema(RadForm par_radform_mdi)
		{
         // The theme form gets the MDI form itself as well as the trimmed configuration database
         // name.
         funciones_publicas.hab_des_form(par_radform_mdi, new seleccionar_tema(par_radform_mdi, funciones_publicas.lee_registro("base_configuracion").Trim()), true, "Seleccionar tema");
		}
		/// <summary>
		///Chequeo de permisos
		/// </summary>
		public void permisos(RadForm par_radform_mdi)
		{
			System.Data.DataTable var_datatable_sql;
			string var_sql;
			ingresa_texto_1 var_objeto_form;
			// ShowDialog blocks until the prompt closes, so valor_retornado is read only after the
			// user has finished typing.
			var_objeto_form = new ingresa_texto_1("Ingrese la contraseña", 20, true, false);
			var_objeto_form.ShowDialog();

			string var_texto_ingresado;
			var_texto_ingresado = var_objeto_form.valor_retornado.Trim();
			
			// Empty or whitespace-only input (after Trim) cancels quietly, with no query and no
			// message.
			if (var_texto_ingresado == "")
			{
				return;
			}
			
			var_sql = "";
			
			// Builds one batch: it sets day-month-year date format, switches to the configuration
			// database, then selects permission rows for the current company whose password
			// matches. Single quotes are doubled, so O'Neil becomes O''Neil and stays inside the
			// literal. The case-sensitive collation makes "Abc" fail to match "abc".
			var_sql=var_sql + "SET DATEFORMAT dmy " + "use " + funciones_publicas.lee_registro("base_configuracion").ToString().Trim() + " " +
			   "select root_permisos.* from root_permisos where root_permisos.id_empresa = " + Globales.var_id_empresa.ToString().Trim() + " and root_permisos.contraseña = '" + var_texto_ingresado.Trim().Replace("'", "''") + "' COLLATE SQL_Latin1_General_CP1_CS_AS";
			
			// The helper opens the connection, fills a DataTable with the result and closes the
			// connection again.
			var_datatable_sql = funciones_publicas.abre_sql_consulta_a_datatable_cierra_sql(var_sql);

			// Any matching row is enough; with zero rows the user sees "Contraseña incorrecta" and
			// the permissions form is never opened.
			if (var_datatable_sql.Rows.Count == 0)
			{
				funciones_publicas.mensaje_informacion("Contraseña incorrecta", "");
				return;
			}

			permisos var_permisos;
			// Shown modally with ShowDialog rather than through hab_des_form, so it blocks the MDI
			// form until it is closed.
			var_permisos = new permisos(par_radform_mdi);
			var_permisos.ShowDialog();
		}
		/// <summary>
		///Editor del menu del sistema
		/// </summary>
		public void genera_menu(RadForm par_radform_mdi)
		{
			funciones_publicas.hab_des_form(par_radform_mdi, new genera_menu(), true, "Editor del menu");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void altas_bajas_modificaciones_cuentas_contables(RadForm par_radform_mdi)
		{
			funciones_publicas.hab_des_form(par_radform_mdi, new altas_bajas_modificaciones_cuentas_contables(), true, "Galtenix, bajas y modificaciones de cuentas contables");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void consulta_cuentas_contables(RadForm par_radform_mdi)
		{
			funciones_publicas.hab_des_form(par_radform_mdi, new consulta_cuentas_contables(false, Globales.var_id_empresa.ToString().Trim(), false), true, "Consulta cuentas contables");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void galtenix_asientos_contables(RadForm par_radform_mdi)
		{
			// Opens the entry form with mode 1, four "0" strings, a count of 0, four new
			// 100-element arrays holding default values, and null.
			funciones_publicas.hab_des_form(par_radform_mdi, new galtenix_modificacion_asientos_contables(1, "0", "0", "0", "0", 0, new int[100], new string[100], new int[100], new decimal[100], null), true, "Galtenix de asientos contables");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void anulacion_asientos_contables(RadForm par_radform_mdi)
		{

			// Annulment and modification share consulta_asientos_contables; only the prompt, the
			// button text and the dotted action string differ, with both using true for the first
			// flag and true,false for the last pair.
			funciones_publicas.hab_des_form(par_radform_mdi, new consulta_asientos_contables(par_radform_mdi, true, "Seleccione el asiento a anular", "Anular", "modificaciones.anulacion_asientos_contables", true, false), true, "Seleccione el asiento a anular");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void modificacion_asientos_contables(RadForm par_radform_mdi)
		{
			funciones_publicas.hab_des_form(par_radform_mdi, new consulta_asientos_contables(par_radform_mdi, true, "Seleccione el asiento a modificar", "Modificar", "modificaciones.modificacion_asientos_contables", true, false), true, "Seleccione el asiento a modificar");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void consulta_asientos_contables(RadForm par_radform_mdi)
		{
			// The plain query passes false, an empty button text and an empty action string, and
			// reverses the last pair to false,true.
			funciones_publicas.hab_des_form(par_radform_mdi, new consulta_asientos_contables(par_radform_mdi, false, "Consulta de asientos", "", "", false, true), true, "Consulta de asientos");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void imprimir_comprobante_asientos(RadForm par_radform_mdi)
		{
			// The print variant sets the button to "Previsualizar" and passes the comprobante
			// report action string.
			funciones_publicas.hab_des_form(par_radform_mdi, new consulta_asientos_contables(par_radform_mdi, true, "Consulta de asientos a imprimir", "Previsualizar", "emision_informes.comprobante_asiento", false, true), true, "Consulta de asientos a imprimir");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void imprimir_libro_diario(RadForm par_radform_mdi)
		{
			// Opens the month selector with the libro diario action string and two true flags.
			funciones_publicas.hab_des_form(par_radform_mdi, new selecciona_meses(par_radform_mdi, "Emision de libro diario", "emision_informes.libro_diario", true, true), true, "Emision de libro diario");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void imprimir_libro_mayor(RadForm par_radform_mdi)
		{
			// The libro mayor family, sumas y saldos and inflation adjustment all open
			// selecciona_cuenta_moneda_fecha; only the caption and the action string change.
			funciones_publicas.hab_des_form(par_radform_mdi, new selecciona_cuenta_moneda_fecha(par_radform_mdi, "Emision de libro mayor", "emision_informes.libro_mayor"), true, "Emision de libro mayor");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void imprimir_libro_mayor_sin_saldo_anterior(RadForm par_radform_mdi)
		{
			funciones_publicas.hab_des_form(par_radform_mdi, new selecciona_cuenta_moneda_fecha(par_radform_mdi, "Emision de libro mayor sin saldo anterior", "emision_informes.libro_mayor_sin_saldo_anterior"), true, "Emision de libro mayor sin saldo anterior");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void imprimir_libro_mayor_con_proveedor(RadForm par_radform_mdi)
		{
			funciones_publicas.hab_des_form(par_radform_mdi, new selecciona_cuenta_moneda_fecha(par_radform_mdi, "Emision de libro mayor con columna de proveedor", "emision_informes.libro_mayor_con_proveedor"), true, "Emision de libro mayor con columna de proveedor");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void imprimir_sumas_y_saldos(RadForm par_radform_mdi)
		{
			funciones_publicas.hab_des_form(par_radform_mdi, new selecciona_cuenta_moneda_fecha(par_radform_mdi, "Emision de sumas y saldos", "emision_informes.sumas_y_saldos"), true, "Emision de sumas y saldos");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void exporta_excel_sumas_y_saldos_anual(RadForm par_radform_mdi)
		{
			funciones_publicas.hab_des_form(par_radform_mdi, new selecciona_cuenta_moneda(par_radform_mdi, "Emision de sumas y saldos anual", "emision_informes.sumas_y_saldos_anual"), true, "Emision de sumas y saldos");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void imprimir_cuadro_resultados(RadForm par_radform_mdi)
		{
			// Cuadro de resultados, egresos and balance patrimonial all open
			// selecciona_subcuenta_fecha with their own action string.
			funciones_publicas.hab_des_form(par_radform_mdi, new selecciona_subcuenta_fecha(par_radform_mdi, "Emision de cuadro de resultados", "emision_informes.cuadro_resultados"), true, "Emision de cuadro de resultados");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void impimir_egresos_por_grupo_gastos(RadForm par_radform_mdi)
		{
			funciones_publicas.hab_des_form(par_radform_mdi, new selecciona_subcuenta_fecha(par_radform_mdi, "Emision de egresos por grupo de gastos", "emision_informes.egresos_por_grupo_gastos"), true, "Emision de egresos por grupo de gastos");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void imprimir_balance_patrimonial(RadForm par_radform_mdi)
		{
			funciones_publicas.hab_des_form(par_radform_mdi, new selecciona_subcuenta_fecha(par_radform_mdi, "Emision de balance patrimonial", "emision_informes.balance_patrimonial"), true, "Emision de balance patrimonial");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void importacion_asientos(RadForm par_radform_mdi)
		{
			funciones_publicas.hab_des_form(par_radform_mdi, new importar_asientos(), true, "Importación de asientos");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void egresos_por_grupo_gastos(RadForm par_radform_mdi)
		{
			// Opens the same selector with the same action string as
			// impimir_egresos_por_grupo_gastos; only the caption differs, by the accent in
			// "Emisión".
			funciones_publicas.hab_des_form(par_radform_mdi, new selecciona_subcuenta_fecha(par_radform_mdi, "Emisión de egresos por grupo de gastos", "emision_informes.egresos_por_grupo_gastos"), true, "Emisión de egresos por grupo de gastos");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void galtenix_relacion_empleados_cuentas_contables(RadForm par_radform_mdi)
		{
			// Rebuilds the matrix on every call and stores it in the shared static field before
			// the form is created.
			var_matriz_campos = matrices_compartidas.matriz_relacion_empleados_cuentas_contables();
			// Opens lib_altas_modif with mode 1 and the column name "empresa" paired with the
			// trimmed current company id.
			funciones_publicas.hab_des_form(par_radform_mdi, new lib_altas_modif("Galtenix relacion empleados - cuentas contables", var_matriz_campos, 1, "", new string[] { "empresa" }, new string[] { Globales.var_id_empresa.ToString().Trim() }), true, "Galtenix relacion empleados - cuentas contables");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void modificacion_relacion_empleados_cuentas_contables(RadForm par_radform_mdi)
		{
			var_matriz_campos = matrices_compartidas.matriz_relacion_empleados_cuentas_contables();
			// Mode 3 with a where-clause string that limits rows to
			// relacion_empleados_cuentas_contables.empresa equal to the current company; here the
			// id is not trimmed, unlike the other calls.
			funciones_publicas.hab_des_form(par_radform_mdi, new lib_consultas(par_radform_mdi, 3, "Seleccione la relacion empleados - cuentas contables a modificar", "Modificación de relaciones empleados - cuentas contables a modificar", var_matriz_campos, true, false, "", "relacion_empleados_cuentas_contables.empresa = " + Globales.var_id_empresa.ToString(), "", "", false, ""), true, "Seleccione la relacion empleados - cuentas contables a modificar");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void consulta_relacion_empleados_cuentas_contables(RadForm par_radform_mdi)
		{
			var_matriz_campos = matrices_compartidas.matriz_relacion_empleados_cuentas_contables();
			// Mode 4 for read-only consultation, with the same company filter and both selection
			// flags false.
			funciones_publicas.hab_des_form(par_radform_mdi, new lib_consultas(par_radform_mdi, 4, "Consulta relacion empleados - cuentas contables", "", var_matriz_campos, false, false, "", "relacion_empleados_cuentas_contables.empresa = " + Globales.var_id_empresa.ToString(), "", "", false, ""), true, "Consulta relacion empleados - cuentas contables");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void coeficientes_de_inflacion(RadForm par_radform_mdi)
		{
			// The same uppercase text is used both as the form's argument and as its caption.
			funciones_publicas.hab_des_form(par_radform_mdi, new coeficientes_inflacion("COEFICIENTES INFLACIÓN"), true, "COEFICIENTES INFLACIÓN");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void imprimir_ajuste_por_inflacion(RadForm par_radform_mdi)
		{
			funciones_publicas.hab_des_form(par_radform_mdi, new selecciona_cuenta_moneda_fecha(par_radform_mdi, "Emision de ajustes por inflación", "emision_informes.ajuste_por_inflacion"), true, "Emision de ajustes por inflación");
		}
		/// <summary>
		///Opción de menú
		/// </summary>
		public void digitalizacion(RadForm par_radform_mdi)
		{
			digitalizacion_comprobantes var_objeto_form;
			// The digitalization form is opened modally with ShowDialog instead of through
			// hab_des_form, and it receives the MDI form.
			var_objeto_form = new digitalizacion_comprobantes(par_radform_mdi);
			var_objeto_form.ShowDialog();
		}
		/// <summary>
		///Crea los objetos auxiliares
		/// </summary>
		public ejecucion_menu()
		{
			// Each instance gets its own helpers, created here before any menu method can use
			// them.
			funciones_publicas = new funciones_publicas();
			informes_tel_clase = new informes_tel_clase();
			matrices_compartidas = new matrices_compartidas();
		}
		static ejecucion_menu()
		{
			// Runs once, before the class is first used, and allocates three 100-row by 25-column
			// string arrays shared by all instances.
			var_matriz_campos = new string[100, 25];
			var_matriz_campos_1 = new string[100, 25];
			var_matriz_campos_2 = new string[100, 25];
		}
	}
   /// <summary>
   ///Llama a los diversos módulos que contiene el sistema
   /// </summary>
   internal static class ejecucion_modulo
   {
		/// <summary>
		///Ejecuta cada uno de los módulos dependiendo de la selección del usuario
		/// </summary>
		public static void ejecutar(RadForm par_radform_mdi)
		{

		}
	}
}
