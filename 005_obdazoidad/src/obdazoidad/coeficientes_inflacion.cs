/*
 * Shows a Telerik form where one inflation coefficient per month is edited and saved for the
 * current company and fiscal year, taken from Globales.var_id_empresa and
 * Globales.var_id_ejercicio. The constructor reads the month list from the database configured as
 * base_complementos and builds a label and a spin editor for each month row, stacked vertically,
 * with an accept button below them. When the form is shown, the stored coefficients are loaded
 * into the editors by position. Accepting writes every month to coeficientes_inflacion inside one
 * transaction, inserting rows when none exist for the company and year and updating them
 * otherwise.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;

using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Localization;

namespace obdazoidad
{
	public class coeficientes_inflacion : Telerik.WinControls.UI.RadForm
    {
		#region Variables Globales

		//VARIABLES GLOBALES EN FORM
		int var_tab_index = 0;
		/// <summary>
		/// Top coordinate of the next row, advanced by var_sep_arriba per month: rows sit at 10,
		/// 40, 70 and so on, so after 12 months it is 370, and the extra 15 puts the button at 385;
		/// its 30 px height ends at 415, inside the 455 px form.
		/// </summary>
		int var_arriba = 10;
		int var_izquierda_lbl = 10;
		/// <summary>
		/// The label is 110 px wide starting at 10, so it ends exactly where the editor column
		/// begins at 120.
		/// </summary>
		int var_izquierda_txt = 120;
		int var_sep_arriba = 30;

		// Instancio Clases
		funciones_publicas funciones_publicas = new funciones_publicas();

        // Variables para las Tablas
        DataTable obj_datatable_meses = new DataTable();

		// Variables en Forms
        private Telerik.WinControls.UI.RadLabel[] lbl_mes = new Telerik.WinControls.UI.RadLabel[12];
        /// <summary>
        /// Both arrays are indexed by row position in obj_datatable_meses; the same index ties a
        /// month row to its label and editor in the constructor, evento_shown and click_aceptar,
        /// and each array holds twelve entries.
        /// </summary>
        private Telerik.WinControls.UI.RadSpinEditor[] txt_coeficiente = new Telerik.WinControls.UI.RadSpinEditor[12];
        private Telerik.WinControls.UI.RadButton btn_aceptar;

        private System.ComponentModel.IContainer components = null;

		#endregion

		#region Constructor
        /// <summary>
        /// par_titulo becomes the window caption.
        /// </summary>
        public coeficientes_inflacion(string par_titulo)
        {
            InitializeComponent();
            // Stored values are loaded on Shown, after the constructor has created every editor
            // they are written into.
            this.Shown += new System.EventHandler(this.evento_shown);

            funciones_publicas.propiedades_generales_formulario(this,Globales.var_icono);

            this.Size = new System.Drawing.Size(250, 455);
            this.CenterToScreen();
            this.Name = "coeficientes_inflacion";
            this.Text = par_titulo;

            // Months are ordered by codigo, so editor i belongs to the i-th month code;
            // evento_shown relies on this matching its own order by mes.
            string var_consulta = "use " + funciones_publicas.lee_configuracion_sistema("base_complementos")?.ToString() +
                        " select meses.* from meses order by meses.codigo";

            //OBTENGO LA LISTA DE MESES PARA FORMAR LAS FICHAS MEDIANTE DATOS TIPO DATATABLE
            obj_datatable_meses = this.funciones_publicas.abre_sql_consulta_a_datatable_cierra_sql(var_consulta);

            // Each month takes two tab stops, label then editor, so tab order runs down the rows
            // and ends on the button.
            for (int var_ficha = 0; var_ficha < obj_datatable_meses.Rows.Count; var_ficha++)
            {
                //LABELS
                this.lbl_mes[var_ficha] = this.funciones_publicas.crea_rad_label("lbl_mes_" + var_ficha.ToString().Trim(),
                                                        var_tab_index++,
                                                        110,
                                                        24,
                                                        var_arriba,
                                                        var_izquierda_lbl,
                                                        obj_datatable_meses.Rows[var_ficha]["detalle"].ToString().Trim()+ ":",
                                                        "Arial",
                                                        10,
                                                        FontStyle.Bold,
                                                        ContentAlignment.MiddleRight
                                                        );
                this.Controls.Add(this.lbl_mes[var_ficha]);

                this.txt_coeficiente[var_ficha] = this.funciones_publicas.crea_rad_spineditor("txt_coeficiente" + var_ficha.ToString().Trim(),
                                                        var_tab_index++,
                                                        100,
                                                        24,
                                                        var_arriba,
                                                        var_izquierda_txt,
                                                        0.0000M,
                                                        0.0000M,
                                                        9.9999M,
                                                        4,
                                                        "Arial",
                                                        10,
                                                        FontStyle.Regular,
                                                        true,
                                                        HorizontalAlignment.Right,
                                                        false
                                                        );
                // These handlers select the whole value when an editor gains focus and clear the
                // selection when it loses focus.
                this.txt_coeficiente[var_ficha].GotFocus += new EventHandler(this.txt_coeficiente_gotgocus);
                this.txt_coeficiente[var_ficha].LostFocus += new EventHandler(this.txt_coeficiente_lostfocus);
                this.Controls.Add(this.txt_coeficiente[var_ficha]);

                var_arriba = var_arriba + var_sep_arriba;
            }

            // An extra 15 px gap separates the last month row from the button.
            var_arriba = var_arriba + 15;
            //BOTONES
            this.btn_aceptar = this.funciones_publicas.crea_rad_button("btn_aceptar",
                                                        var_tab_index++,
                                                        220,
                                                        30,
                                                        var_arriba,
                                                        var_izquierda_lbl,
                                                        "&Aceptar",
                                                        "Arial",
                                                        10,
                                                        FontStyle.Bold,
                                                        ContentAlignment.MiddleCenter,
                                                        null  //imagenes  
                                                        );
            this.btn_aceptar.Click += new EventHandler(this.click_aceptar);
            this.Controls.Add(this.btn_aceptar);
        }
		#endregion

		#region Eventos_Click
        /// <summary>
        /// Asks for confirmation, decides between insert and update, then writes all months on one
        /// command and transaction, committing on success or rolling back and showing the error
        /// message on any exception.
        /// </summary>
        private void click_aceptar(object sender, EventArgs e)
        {
            if (this.funciones_publicas.mensaje_pregunta("¿Está seguro en actualizar los indices de inflacion seleccionados?", "") == DialogResult.No)
            {
                return;
            }
            // The existence check covers the company and year as a whole, so this one flag selects
            // INSERT or UPDATE for every month alike.
            var var_ya_hay_que_actualizar = this.funciones_publicas.verifica_existencia_datos(this.funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim(),
                        "coeficientes_inflacion",
                        "empresa = " + Globales.var_id_empresa.ToString().Trim() + " and id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim()
                        );
            // All statements share this connection, command and transaction, so the month writes
            // are committed together or undone together.
            SqlConnection con_ajustes = this.funciones_publicas.abre_sql(false, "", "");
            SqlCommand cmd_ajustes = this.funciones_publicas.crea_command(con_ajustes);
            SqlTransaction transaccion_ajustes = this.funciones_publicas.crea_transaccion(con_ajustes, "coeficientes");
            cmd_ajustes.Transaction = transaccion_ajustes;

            try
            {
                for (int var_id = 0; var_id < this.obj_datatable_meses.Rows.Count; var_id++)
                {
                    string var_sql;
                    var var_codigo_mes = this.obj_datatable_meses.Rows[var_id]["codigo"].ToString().Trim();
                    // Value is a decimal; it is formatted with the invariant culture so the SQL
                    // always gets a dot separator, e.g. 1.2345 rather than a locale form like
                    // 1,2345, which would split into two values in the insert list.
                    var var_valor_coeficiente = this.txt_coeficiente[var_id].Value;

                    if (!var_ya_hay_que_actualizar)
                    {
                        //INSERT
                        var_sql = "use " + this.funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
                            " insert into coeficientes_inflacion ( empresa, id_ejercicio, mes, coeficiente ) values ( " + Globales.var_id_empresa.ToString().Trim() + 
                            ", " + Globales.var_id_ejercicio.ToString().Trim() + ", " + var_codigo_mes.ToString().Trim() + ", " + var_valor_coeficiente.ToString(CultureInfo.InvariantCulture).Trim() + " ) ";
                        this.funciones_publicas.libins1_transaction(cmd_ajustes, var_sql);
                    }
                    else
                    {
                        //UPDATE
                        var_sql = "use " + this.funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
                            " update coeficientes_inflacion set coeficiente = " + var_valor_coeficiente.ToString(CultureInfo.InvariantCulture).Trim() +
                            " where empresa = " + Globales.var_id_empresa.ToString().Trim() + " and id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() +
                            " and mes = " + var_codigo_mes.ToString().Trim();
                        this.funciones_publicas.libins1_transaction(cmd_ajustes, var_sql);
                    }
                }

                // The success message appears only once the commit has returned.
                transaccion_ajustes.Commit();
                con_ajustes.Close();

                this.funciones_publicas.mensaje_informacion("Los coeficientes de inflacion han sido modificados con exito", "");
            }
            catch (Exception ex)
            {
                // Rollback undoes any months the loop had already written before the failing
                // statement.
                transaccion_ajustes.Rollback();
                con_ajustes.Close();

                this.funciones_publicas.mensaje_error(ex.Message.Trim(),"");
            }

        }
        /// <summary>
        /// Reads this company and year's stored coefficients ordered by mes and copies them into
        /// the editors; when no rows exist the editors keep the values they were created with, and
        /// finally the first editor gets focus with its text selected.
        /// </summary>
        private void evento_shown(object sender, EventArgs e)
        {
            string var_sql = "use " + this.funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
                " select coeficientes_inflacion.* from coeficientes_inflacion where empresa = " + Globales.var_id_empresa.ToString().Trim() + 
                " and id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " order by mes";

            //OBTENGO LOS COEFICIENTES GUARDADOS DEL EJERCICIO
            DataTable obj_datatable = this.funciones_publicas.abre_sql_consulta_a_datatable_cierra_sql(var_sql);

            if (obj_datatable.Rows.Count > 0)
            {
                for (int var_id = 0; var_id < obj_datatable.Rows.Count; var_id++)
                {
                    // Row k goes into editor k by position, not by its mes value, so this relies
                    // on the stored months sorting in the same order as the month list.
                    this.txt_coeficiente[var_id].Value = Convert.ToDecimal(obj_datatable.Rows[var_id]["coeficiente"]);
                }
            }
            // With HideSelection off the selected text stays highlighted.
            this.txt_coeficiente[0].SpinElement.TextBoxItem.HideSelection = false;
            this.txt_coeficiente[0].SpinElement.TextBoxItem.SelectAll();
            this.txt_coeficiente[0].SpinElement.TextBoxItem.Focus();

        }

        /// <summary>
        /// Collapses the selection to the start of the text when the editor loses focus; senders
        /// that are not RadSpinEditor are ignored by the null-conditional.
        /// </summary>
        private void txt_coeficiente_lostfocus(object sender, EventArgs e)
        {
            var obj_txt_coeficiente = sender as RadSpinEditor;
            obj_txt_coeficiente?.SpinElement.TextBoxItem.Select(0, 0);
        }
        /// <summary>
        /// Selecting the whole value on entry makes typing replace the previous coefficient instead
        /// of appending to it.
        /// </summary>
        private void txt_coeficiente_gotgocus(object sender, EventArgs e)
        {
            var obj_txt_coeficiente = sender as RadSpinEditor;
            if (obj_txt_coeficiente != null)
            {
                obj_txt_coeficiente.SpinElement.TextBoxItem.HideSelection = false;
                obj_txt_coeficiente.SpinElement.TextBoxItem.SelectAll();
            }

        }
		#endregion

        /// <summary>
        /// Disposes the components container only during an explicit dispose, then lets the base
        /// form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets font-based autoscaling; the Name and Text set here are later overwritten by the
        /// constructor, which sets the caption to par_titulo.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "coeficientes_inflacion";
            this.Text = "coeficientes_inflacion";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
	}
}
