/*
 * Builds the main menu bar of a form from a menu definition stored as XML in the resources, and
 * shows only the entries the current user may use. crea_menu sorts the definition rows by level
 * and indices and loads the user's permission rows for the current company. For each definition
 * row that matches a permission row (or every row, when running as the user module), it checks an
 * optional condition against system configuration. subproceso_crea_menu places each accepted item
 * in a six-dimension array keyed by level and indices and attaches it to its parent. Clicking an
 * item calls, by reflection, the method named in the row's "ejecutar" column.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using System.Reflection;
using System.Security.Cryptography;
using System.IO;

namespace obdazoidad
{
//***********************************************************************************************
// CREA EL MENU DEL SISTEMA
//***********************************************************************************************
class menu
{
    funciones_publicas funciones_publicas;

    /// <summary>
    /// Holds every created item, indexed as [level, indice_1 … indice_5]; each index must be 0–19.
    /// Unused trailing positions are 0, so a level-2 item lives at [2, i1, i2, 0, 0, 0].
    /// </summary>
    RadMenuItem[,,,,,] obj_rad_menu_item;
    RadForm var_rad_form;
    RadMenu obj_menu_principal;
    string var_base_configuracion;
    /// <summary>
    /// When true, the menu bar is disabled while a menu action runs and enabled again afterwards.
    /// </summary>
    bool var_deshabilita_menu_al_seleccionar;

    public void crea_menu(RadForm par_rad_form, string par_base_configuracion, Boolean par_deshabilita_menu_al_seleccionar)
    {
        DataTable dt_data;

        //*************************************************************************
        var_rad_form = par_rad_form;
        var_base_configuracion = par_base_configuracion.Trim();
        var_deshabilita_menu_al_seleccionar = par_deshabilita_menu_al_seleccionar;

        // The menu bar is added to the form before any items are built, so the form holds it even
        // when the method later closes the application.
        obj_menu_principal = funciones_publicas.crea_rad_menu("obj_menu_principal", Orientation.Horizontal, true);
        par_rad_form.Controls.Add(obj_menu_principal);

        String var_texto = funciones_publicas.lee_recursos("xmenu").ToString().Trim();

        DataSet dt = new DataSet();
        // The resource text is parsed as a DataSet, and only its first table is used as the menu
        // definition.
        dt.ReadXml(new StringReader(var_texto));

        DataTable dv;
        dv = dt.Tables[0];
        // Sorting by level first means every parent row is processed before its children, so a
        // child finds its parent's array slot already filled.
        dv.DefaultView.Sort = "nivel, indice_0, indice_1, indice_2, indice_3, indice_4, indice_5";
        dt_data = dv.DefaultView.ToTable();

        System.Data.SqlClient.SqlConnection cn_sql = this.funciones_publicas.abre_sql(false, "", "");
        String var_consulta;
        // Reads this user's permission rows for the current company from the configuration
        // database, leaving out level 0. The rows are ordered the same way as the definition.
        var_consulta =
        "SET DATEFORMAT dmy " +
        "use " + var_base_configuracion + " " +
        "select permisos.* from permisos where permisos.id_usuario = " + Globales.var_id_usuario.ToString().Trim() + " and permisos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and permisos.nivel > 0 " +
        "order by permisos.nivel, permisos.indice_0, permisos.indice_1, permisos.indice_2, permisos.indice_3, permisos.indice_4, permisos.indice_5 ";

        DataTable dt_permisos;
        try
        {
            dt_permisos = this.funciones_publicas.abre_sql_consulta_a_datatable_cierra_sql(var_consulta);
        }
        finally
        {
            // The connection opened above is closed even if the query throws.
            cn_sql.Close();
        }

        String var_nombre;
        int var_indice_0;
        int var_indice_1;
        int var_indice_2;
        int var_indice_3;
        int var_indice_4;
        int var_indice_5;
        int var_nivel;
        string var_texto_menu;
        string var_condicion;
        string var_ventana_a_ejecutar;

        // An empty definition table shows a message and starts the close process instead of
        // building anything.
        if (dt_data.Rows.Count == 0)
        {
            funciones_publicas.mensaje_informacion("No hay elementos para mostrar en el menu", "");
            funciones_publicas.proceso_de_cierre(var_rad_form);
        }
        else
        {
            try
            {
                for (int i = 0; i < dt_data.Rows.Count; i++)
                {
                    var_indice_0 = System.Convert.ToInt32(dt_data.Rows[i]["indice_0"]);
                    var_indice_1 = System.Convert.ToInt32(dt_data.Rows[i]["indice_1"]);
                    var_indice_2 = System.Convert.ToInt32(dt_data.Rows[i]["indice_2"]);
                    var_indice_3 = System.Convert.ToInt32(dt_data.Rows[i]["indice_3"]);
                    var_indice_4 = System.Convert.ToInt32(dt_data.Rows[i]["indice_4"]);
                    var_indice_5 = System.Convert.ToInt32(dt_data.Rows[i]["indice_5"]);
                    var_nivel = System.Convert.ToInt32(dt_data.Rows[i]["nivel"]);

                    var_texto_menu = dt_data.Rows[i]["texto"].ToString().Trim();
                    var_ventana_a_ejecutar = dt_data.Rows[i]["ejecutar"].ToString().Trim();

                    // The name joins the six indices with no separator. For example, indices
                    // 0,2,1,0,0,0 give "n_021000".
                    var_nombre = "n_" + var_indice_0.ToString().Trim() + var_indice_1.ToString().Trim() + var_indice_2.ToString().Trim() + var_indice_3.ToString().Trim() + var_indice_4.ToString().Trim() + var_indice_5.ToString().Trim();
                    
                    // When running as the user module, every definition row is added without
                    // checking permissions or conditions.
                    if (Globales.var_ejecucion_modulo_usuario == false)
                    {
                        // A definition row is used only when some permission row has the same
                        // level and all six indices.
                        for (int j = 0; j < dt_permisos.Rows.Count; j++)
                        {
                            var_condicion = dt_data.Rows[i]["condicion"].ToString().Trim();

                            int var_permiso_indice_0 = System.Convert.ToInt32(dt_permisos.Rows[j]["indice_0"]);
                            int var_permiso_indice_1 = System.Convert.ToInt32(dt_permisos.Rows[j]["indice_1"]);
                            int var_permiso_indice_2 = System.Convert.ToInt32(dt_permisos.Rows[j]["indice_2"]);
                            int var_permiso_indice_3 = System.Convert.ToInt32(dt_permisos.Rows[j]["indice_3"]);
                            int var_permiso_indice_4 = System.Convert.ToInt32(dt_permisos.Rows[j]["indice_4"]);
                            int var_permiso_indice_5 = System.Convert.ToInt32(dt_permisos.Rows[j]["indice_5"]);
                            int var_permiso_nivel = System.Convert.ToInt32(dt_permisos.Rows[j]["nivel"]);

                            if (var_indice_0 == var_permiso_indice_0 && var_indice_1 == var_permiso_indice_1 && var_indice_2 == var_permiso_indice_2 && var_indice_3 == var_permiso_indice_3 && var_indice_4 == var_permiso_indice_4 && var_indice_5 == var_permiso_indice_5 && var_nivel == var_permiso_nivel)
                            {
                                // An empty "condicion" column means the item is added as soon as
                                // the permission matches.
                                if (var_condicion == string.Empty)
                                {
                                    subproceso_crea_menu(var_nivel, var_indice_1, var_indice_2, var_indice_3, var_indice_4, var_indice_5, var_nombre, var_texto_menu, var_ventana_a_ejecutar);
                                }
                                else
                                {
                                    string var_parametro1;
                                    string var_comparacion;
                                    String var_parametro2;

                                    // The condition has the form "key|operator|value", and its
                                    // three parts are split on "|". The key is looked up with
                                    // lee_configuracion_sistema.
                                    var_parametro1 = funciones_publicas.getwordnum(var_condicion, 0, "|").Trim();
                                    var_comparacion = funciones_publicas.getwordnum(var_condicion, 1, "|").Trim();
                                    var_parametro2 = funciones_publicas.getwordnum(var_condicion, 2, "|").Trim();

                                    // If any of the three parts is empty, the condition is ignored
                                    // and the item is added. If the operator matches none of the
                                    // six handled below, the item is not added.
                                    if (var_parametro1.Trim() != string.Empty & var_comparacion.Trim() != string.Empty & var_parametro2.Trim() != string.Empty)
                                    {
                                        // Each operator below names the case in which the item is
                                        // left out, and the item is added only when that case does
                                        // not hold. Here, "p|==|true" adds the item only when
                                        // configuration value p is false.
                                        if (var_comparacion.Trim() == "==")
                                        {
                                            // Values "true" or "false" (in any case) are compared
                                            // as booleans. Any other value is converted to an
                                            // integer, and a value that can't be converted throws
                                            // into the outer catch.
                                            if (var_parametro2.ToLower().Trim() == "true" || var_parametro2.ToLower().Trim() == "false")
                                            {
                                                if (System.Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema(var_parametro1)) != System.Convert.ToBoolean(var_parametro2))
                                                {
                                                    subproceso_crea_menu(var_nivel, var_indice_1, var_indice_2, var_indice_3, var_indice_4, var_indice_5, var_nombre, var_texto_menu, var_ventana_a_ejecutar);
                                                }
                                            }
                                            else
                                            {
                                                if (System.Convert.ToInt32(funciones_publicas.lee_configuracion_sistema(var_parametro1)) != System.Convert.ToInt32(var_parametro2))
                                                {
                                                    subproceso_crea_menu(var_nivel, var_indice_1, var_indice_2, var_indice_3, var_indice_4, var_indice_5, var_nombre, var_texto_menu, var_ventana_a_ejecutar);
                                                }
                                            }
                                        }

                                        // Example: with "p|>=|3", a configuration value of 2 adds
                                        // the item (2 < 3), while 3 or 5 leaves it out.
                                        if (var_comparacion.Trim() == ">=")
                                        {
                                            if (System.Convert.ToInt32(funciones_publicas.lee_configuracion_sistema(var_parametro1)) < System.Convert.ToInt32(var_parametro2))
                                            {
                                                subproceso_crea_menu(var_nivel, var_indice_1, var_indice_2, var_indice_3, var_indice_4, var_indice_5, var_nombre, var_texto_menu, var_ventana_a_ejecutar); ;
                                            }
                                        }

                                        // Example: with "p|<=|3", a configuration value of 4 adds
                                        // the item, while 3 or 1 leaves it out.
                                        if (var_comparacion.Trim() == "<=")
                                        {
                                            if (System.Convert.ToInt32(funciones_publicas.lee_configuracion_sistema(var_parametro1)) > System.Convert.ToInt32(var_parametro2))
                                            {
                                                subproceso_crea_menu(var_nivel, var_indice_1, var_indice_2, var_indice_3, var_indice_4, var_indice_5, var_nombre, var_texto_menu, var_ventana_a_ejecutar);
                                            }
                                        }

                                        // Example: with "p|<|3", a configuration value of 3 or 4
                                        // adds the item, while 2 leaves it out.
                                        if (var_comparacion.Trim() == "<")
                                        {
                                            if (System.Convert.ToInt32(funciones_publicas.lee_configuracion_sistema(var_parametro1)) < System.Convert.ToInt32(var_parametro2))
                                            {
                                            }
                                            else
                                            {
                                                subproceso_crea_menu(var_nivel, var_indice_1, var_indice_2, var_indice_3, var_indice_4, var_indice_5, var_nombre, var_texto_menu, var_ventana_a_ejecutar);
                                            }
                                        }

                                        // Example: with "p|>|3", a configuration value of 3 or 1
                                        // adds the item, while 4 leaves it out.
                                        if (var_comparacion.Trim() == ">")
                                        {
                                            if (System.Convert.ToInt32(funciones_publicas.lee_configuracion_sistema(var_parametro1)) > System.Convert.ToInt32(var_parametro2))
                                            {
                                            }
                                            else
                                            {
                                                subproceso_crea_menu(var_nivel, var_indice_1, var_indice_2, var_indice_3, var_indice_4, var_indice_5, var_nombre, var_texto_menu, var_ventana_a_ejecutar);
                                            }
                                        }

                                        // The reverse of "==": the item is added only when the
                                        // configuration value equals the given value. For example,
                                        // "p|!=|0" adds it only when p is 0.
                                        if (var_comparacion.Trim() == "!=")
                                        {
                                            if (var_parametro2.ToLower().Trim() == "true" || var_parametro2.ToLower().Trim() == "false")
                                            {
                                                if (System.Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema(var_parametro1)) == System.Convert.ToBoolean(var_parametro2))
                                                {
                                                    subproceso_crea_menu(var_nivel, var_indice_1, var_indice_2, var_indice_3, var_indice_4, var_indice_5, var_nombre, var_texto_menu, var_ventana_a_ejecutar);
                                                }
                                            }
                                            else
                                            {
                                                if (System.Convert.ToInt32(funciones_publicas.lee_configuracion_sistema(var_parametro1)) == System.Convert.ToInt32(var_parametro2))
                                                {
                                                    subproceso_crea_menu(var_nivel, var_indice_1, var_indice_2, var_indice_3, var_indice_4, var_indice_5, var_nombre, var_texto_menu, var_ventana_a_ejecutar);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        subproceso_crea_menu(var_nivel, var_indice_1, var_indice_2, var_indice_3, var_indice_4, var_indice_5, var_nombre, var_texto_menu, var_ventana_a_ejecutar);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        subproceso_crea_menu(var_nivel, var_indice_1, var_indice_2, var_indice_3, var_indice_4, var_indice_5, var_nombre, var_texto_menu, var_ventana_a_ejecutar);
                    }
                }

                // If no top-level item was added (for example, the user has no level-1
                // permission), the user is told they have no access and the close process starts.
                if (obj_menu_principal.Items.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("EL usuario " + Globales.var_det_usuario.Trim() + " no tiene acceso a " + Globales.var_det_nombre_fantasia.Trim(), "");
                    funciones_publicas.proceso_de_cierre(var_rad_form);
                    return;
                }
            }
            catch (Exception ex)
            {
                this.funciones_publicas.mensaje_error(ex.Message, "");
            }
        }
    }

    /// <summary>
    /// Creates one item and links it to the tree. indice_0 is not part of the array key, so the
    /// level and indices 1–5 must identify each item. A level outside 1–5 creates nothing.
    /// </summary>
    private void subproceso_crea_menu(int par_nivel, int par_indice_1, int par_indice_2, int par_indice_3, int par_indice_4, int par_indice_5, string par_nombre, string par_texto, string par_ejecutar)
    {
        try
        {
            // Level-1 items go straight onto the menu bar. Deeper levels are added to the item one
            // level up with the same leading indices.
            if (par_nivel == 1)
            {
                obj_rad_menu_item[1, par_indice_1, 0, 0, 0, 0] = funciones_publicas.crea_rad_menu_item(par_nombre, par_texto, false, new System.Drawing.Font("Arial", 10), Orientation.Horizontal);
                if (par_ejecutar != string.Empty)
                {
                    // The click handler captures the item's own action name, and only items with
                    // an action get a handler.
                    obj_rad_menu_item[1, par_indice_1, 0, 0, 0, 0].Click += (Object sender, EventArgs e) => menu_item_click(sender, e, this.obj_menu_principal, par_ejecutar);
                }
                obj_menu_principal.Items.Add(obj_rad_menu_item[1, par_indice_1, 0, 0, 0, 0]);
            }

            if (par_nivel == 2)
            {
                obj_rad_menu_item[2, par_indice_1, par_indice_2, 0, 0, 0] = funciones_publicas.crea_rad_menu_item(par_nombre, par_texto, false, new System.Drawing.Font("Arial", 10), Orientation.Horizontal);
                if (par_ejecutar != string.Empty)
                {
                    obj_rad_menu_item[2, par_indice_1, par_indice_2, 0, 0, 0].Click += (Object sender, EventArgs e) => menu_item_click(sender, e, this.obj_menu_principal, par_ejecutar);
                }
                // The parent slot is filled only if the parent itself passed the permission and
                // condition checks. Otherwise the slot is null and the child is not added.
                if (obj_rad_menu_item[1, par_indice_1, 0, 0, 0, 0] != null)
                {
                    obj_rad_menu_item[1, par_indice_1, 0, 0, 0, 0].Items.Add(obj_rad_menu_item[2, par_indice_1, par_indice_2, 0, 0, 0]);
                }
            }

            if (par_nivel == 3)
            {
                obj_rad_menu_item[3, par_indice_1, par_indice_2, par_indice_3, 0, 0] = funciones_publicas.crea_rad_menu_item(par_nombre, par_texto, false, new System.Drawing.Font("Arial", 10), Orientation.Horizontal);
                if (par_ejecutar != string.Empty)
                {
                    obj_rad_menu_item[3, par_indice_1, par_indice_2, par_indice_3, 0, 0].Click += (Object sender, EventArgs e) => menu_item_click(sender, e, this.obj_menu_principal, par_ejecutar);
                }
                // A parent slot holds an item only if that parent was accepted earlier in the
                // sorted run. Otherwise the child is created but stays unattached.
                if (obj_rad_menu_item[2, par_indice_1, par_indice_2, 0, 0, 0] != null)
                {
                    obj_rad_menu_item[2, par_indice_1, par_indice_2, 0, 0, 0].Items.Add(obj_rad_menu_item[3, par_indice_1, par_indice_2, par_indice_3, 0, 0]);
                }
            }

            if (par_nivel == 4)
            {
                obj_rad_menu_item[4, par_indice_1, par_indice_2, par_indice_3, par_indice_4, 0] = funciones_publicas.crea_rad_menu_item(par_nombre, par_texto, false, new System.Drawing.Font("Arial", 10), Orientation.Horizontal);
                if (par_ejecutar != string.Empty)
                {
                    obj_rad_menu_item[4, par_indice_1, par_indice_2, par_indice_3, par_indice_4, 0].Click += (Object sender, EventArgs e) => menu_item_click(sender, e, this.obj_menu_principal, par_ejecutar);
                }
                if (obj_rad_menu_item[3, par_indice_1, par_indice_2, par_indice_3, 0, 0] != null)
                {
                    obj_rad_menu_item[3, par_indice_1, par_indice_2, par_indice_3, 0, 0].Items.Add(obj_rad_menu_item[4, par_indice_1, par_indice_2, par_indice_3, par_indice_4, 0]);
                }
            }

            if (par_nivel == 5)
            {
                obj_rad_menu_item[5, par_indice_1, par_indice_2, par_indice_3, par_indice_4, par_indice_5] = funciones_publicas.crea_rad_menu_item(par_nombre, par_texto, false, new System.Drawing.Font("Arial", 10), Orientation.Horizontal);
                if (par_ejecutar != string.Empty)
                {
                    obj_rad_menu_item[5, par_indice_1, par_indice_2, par_indice_3, par_indice_4, par_indice_5].Click += (Object sender, EventArgs e) => menu_item_click(sender, e, this.obj_menu_principal, par_ejecutar);
                }
                if (obj_rad_menu_item[4, par_indice_1, par_indice_2, par_indice_3, par_indice_4, 0] != null)
                {
                    obj_rad_menu_item[4, par_indice_1, par_indice_2, par_indice_3, par_indice_4, 0].Items.Add(obj_rad_menu_item[5, par_indice_1, par_indice_2, par_indice_3, par_indice_4, par_indice_5]);
                }
            }
        }
        catch (Exception ex)
        {
            this.funciones_publicas.mensaje_error(ex.Message, "");
        }
    }

    /// <summary>
    /// Runs the action tied to a clicked item: "salir_sistema" closes the application. Any other
    /// name is called as a public method on a new instance of the type
    /// "&lt;var_detalle_sistema&gt;.ejecucion_menu", with the form as its only argument.
    /// </summary>
    private void menu_item_click(object sender, EventArgs e, RadMenu par_RadMenu, string par_ejecutar)
    {
        // Pending window messages are processed before the action starts.
        Application.DoEvents();
        RadMenuItem myRadMenuItem = sender as RadMenuItem;

        if (par_ejecutar != string.Empty)
        {
            if (var_deshabilita_menu_al_seleccionar == true)
            {
                par_RadMenu.Enabled = false;
            }

            // The close action returns at once without re-enabling the menu bar.
            if (par_ejecutar == "salir_sistema")
            {
                funciones_publicas.proceso_de_cierre(var_rad_form);
                return;
            }

            try
            {
                // If the type name is not found, GetType returns null and CreateInstance throws.
                // That error is caught below.
                Type myType = Assembly.GetExecutingAssembly().GetType(Globales.var_detalle_sistema.Trim() + ".ejecucion_menu");
                object myObject = Activator.CreateInstance(myType);

                // If no public method has this name, GetMethod returns null and Invoke throws a
                // NullReferenceException, which is reported below.
                MethodInfo myMethod = myType.GetMethod(par_ejecutar);
                // Exceptions thrown inside the action come back wrapped in a
                // TargetInvocationException, so the inner exception is the one reported.
                myMethod.Invoke(myObject, new object[] { var_rad_form });
            }
            catch (Exception ex)
            {
                // After an error is reported, the menu bar is enabled again if it was disabled, so
                // the user can choose another item.
                this.funciones_publicas.mensaje_error((ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex).Message, "");
                if (var_deshabilita_menu_al_seleccionar == true)
                {
                    par_RadMenu.Enabled = true;
                }
                return;
            }
        }

        // After a successful action the menu bar is enabled again. This runs only once the invoked
        // method has returned.
        if (var_deshabilita_menu_al_seleccionar == true)
        {
            par_RadMenu.Enabled = true;
        }
    }

    public menu()
    {

        this.funciones_publicas = new funciones_publicas();
        // Each of the six array dimensions holds 20 slots, which limits the level and every index
        // to 0–19.
        obj_rad_menu_item = new RadMenuItem[20, 20, 20, 20, 20, 20];
        // A placeholder form, which crea_menu replaces with the form it is given.
        var_rad_form = new RadForm();
        obj_menu_principal = new RadMenu();
        var_base_configuracion = "";
        var_deshabilita_menu_al_seleccionar = false;
    }
}
}
