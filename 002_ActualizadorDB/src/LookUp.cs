/*
 * Shows a fixed-size dialog that lists idContrato and descripcionContrato from the Contratos table
 * and lets the user pick one contract. On load, a SqlDataAdapter fills the grid and FormatGrid
 * styles it. Typing a printable character in the grid opens a search panel seeded with that
 * character. Pressing Enter there runs FILTRAR, which queries again with a LIKE filter on the
 * column where typing began. Enter or a double-click in the grid stores the row's first cell in
 * contratos and closes the form, while Escape closes it without storing. Each query opens and
 * disposes its own connection and shows any error in a message box.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace ActualizadorDB
{
    public class LookUp : Form
    {
        private DataGridView dgvcontratos;

        internal Panel Pn_Buscar;

        internal TextBox txtBuscar;
        /// <summary>
        /// Column index of the current cell when the search panel opened; FILTRAR uses it to choose
        /// which column the WHERE clause tests.
        /// </summary>
        private int colum = 0;
        private string connectionString = Properties.Settings.Default.LookUpConn;
        /// <summary>
        /// Public result of the lookup: the chosen idContrato. It stays 0 until Enter or a
        /// double-click picks a row.
        /// </summary>
        public int contratos = 0;
        private IContainer components = null;

        public LookUp()
        {
            InitializeComponent();
        }

        private void LookUp_Load(object sender, EventArgs e)
        {
            SqlConnection sql = new SqlConnection();
            try
            {
                // Conexion a BD
                SqlDataAdapter adap = new SqlDataAdapter();
                DataSet dts = new DataSet();
                SqlCommand scd = new SqlCommand();

                string strsql = "";

                // The connection made above is replaced here, so the finally block disposes this
                // one, or the empty one if the constructor or Open throws.
                sql = new SqlConnection(connectionString);
                sql.Open();

                // SIN FILTROS aun
                strsql = "Select idContrato, descripcionContrato from Contratos";

                scd = new SqlCommand(strsql, sql);

                adap = new SqlDataAdapter();
                adap.SelectCommand = scd;
                dts = new DataSet();
                adap.Fill(dts);
                dgvcontratos.DataSource = dts.Tables[0];

                // Must run after DataSource is set, because FormatGrid looks up the columns by
                // name and they exist only once the table is bound.
                FormatGrid();

                sql.Close();
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);

            }
            finally
            {
                sql.Dispose();
            }


        }
        private void FormatGrid()
        {
            // Limpiar formato
            dgvcontratos.AllowUserToAddRows = false;
            dgvcontratos.AllowUserToDeleteRows = false;
            dgvcontratos.AllowUserToOrderColumns = true;
            dgvcontratos.AllowUserToResizeRows = false;
            
            dgvcontratos.AlternatingRowsDefaultCellStyle.BackColor = Color.Beige;
            dgvcontratos.BackColor = Color.White;
            dgvcontratos.BackgroundColor = Color.White;
            dgvcontratos.BorderStyle = BorderStyle.None;
            dgvcontratos.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvcontratos.Dock = DockStyle.Fill;
            dgvcontratos.Font = new Font("Tahoma", 8f);

            dgvcontratos.MultiSelect = false;
            dgvcontratos.ReadOnly = true;
            dgvcontratos.RowHeadersVisible = false;
            dgvcontratos.RowsDefaultCellStyle.BackColor = Color.LightSteelBlue;
            // Cell selection keeps CurrentCell meaningful, so the column the user is in decides
            // what the search filters on.
            dgvcontratos.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dgvcontratos.ShowEditingIcon = false;

            // Ancho de columnas
            dgvcontratos.Columns["idContrato"].Width = 70;
            dgvcontratos.Columns["idContrato"].HeaderText = "Contrato";

            dgvcontratos.Columns["descripcionContrato"].Width = 230;
            dgvcontratos.Columns["descripcionContrato"].HeaderText = "Descripcion";
        }

        private void Pn_Buscar_Paint(object sender, PaintEventArgs e)
        {

        }
        private void dgvcontratos_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape)
            {
                if (dgvcontratos != null && dgvcontratos.CurrentRow != null)
                {
                    // Cells[0] is idContrato as long as the user has not reordered columns, which
                    // AllowUserToOrderColumns permits; the cast assumes the value is a non-null
                    // int.
                    DataGridViewRow dgvr = dgvcontratos.Rows[dgvcontratos.CurrentRow.Index];
                    if (e.KeyCode == Keys.Return)
                    {
                        contratos = (int)dgvr.Cells[0].Value;
                    }
                    // Escape also reaches this line but skips the assignment, so contratos keeps
                    // whatever it held before.
                    this.Close();
                }
            }
        }

        private void dgvcontratos_KeyPress(object sender, KeyPressEventArgs e)
        {

            if (dgvcontratos.CurrentCell == null)
            {
                return;
            }
            DataGridViewRow dgvr = dgvcontratos.CurrentRow;
            int col = dgvcontratos.CurrentCell.ColumnIndex;

            switch (e.KeyChar)
            {
                case '\t':
                    {
                        // Tab and space are returned early so they keep their normal grid
                        // behaviour instead of opening the search.
                        return;
                    }
                case ' ':
                    {
                        return;
                    }

                default:
                    {
                        // Only printable ASCII starts a search; since space was already handled,
                        // the effective range is 33–126.
                        if ((e.KeyChar >= 32) && (e.KeyChar <= 126))
                        {
                            colum = col;
                            Pn_Buscar.Visible = true;
                            txtBuscar.Text = e.KeyChar.ToString();
                            this.txtBuscar.Focus();
                            // Puts the caret after the seeded character so further keystrokes
                            // append to it.
                            this.txtBuscar.SelectionStart = 1;
                            return;
                        }

                        break;
                    }
            }
        }

        private void FILTRAR()
        {
            string strsql;
            SqlConnection sql = new SqlConnection(connectionString);

            strsql = "";
            try
            {
                sql.Open();

                // CONSULTA CON FILTROS
                strsql = "Select idContrato, descripcionContrato from Contratos";

                // A blank or whitespace-only search adds no WHERE clause, so the full list is
                // reloaded; the @buscar parameter is still added but unused.
                if (txtBuscar.Text.Trim() != "")
                {
                    switch (colum)
                    {
                        // Filtro por contrato
                        case 0:
                            {
                                strsql = strsql + " WHERE idContrato LIKE @buscar";
                                break;
                            }
                        // Filtro por descripcion
                        case 1:
                            {
                                strsql = strsql + " WHERE descripcionContrato LIKE @buscar";
                                break;
                            }
                    }
                }

                SqlCommand scd = new SqlCommand(strsql, sql);
                // Wraps the trimmed text in wildcards for a contains-match. For example, typing AB
                // while in column 1 gives WHERE descripcionContrato LIKE '%AB%'.
                scd.Parameters.AddWithValue("@buscar", "%" + txtBuscar.Text.Trim() + "%");

                SqlDataAdapter adap = new SqlDataAdapter();
                adap.SelectCommand = scd;
                DataSet dts = new DataSet();
                adap.Fill(dts);

                // Mostrar y darle formato
                dgvcontratos.DataSource = dts.Tables[0];
                FormatGrid();

                Pn_Buscar.Visible = false;
                dgvcontratos.Focus();

                sql.Close();
            }
            catch (Exception ex)
            {                
                MessageBox.Show(ex.Message);

            }
            finally
            {
                sql.Dispose();
            }
        }

        private void txtBuscar_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                FILTRAR();
                // Hides the panel again here because FILTRAR hides it only when the query
                // succeeds; after an error the panel would otherwise stay visible.
                Pn_Buscar.Visible = false;
            }
        }

        private void dgvcontratos_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Resets first so an earlier pick does not survive a double-click that selects
            // nothing.
            contratos = 0;
            if (dgvcontratos != null && dgvcontratos.CurrentRow != null)
            {
                DataGridViewRow dgvr = dgvcontratos.Rows[dgvcontratos.CurrentRow.Index];

                contratos = (int)dgvr.Cells[0].Value;
                // An id of 0 is treated as no selection, so the form stays open.
                if (contratos != 0)
                {
                    this.Close();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dgvcontratos = new DataGridView();
            this.Pn_Buscar = new Panel();
            this.txtBuscar = new TextBox();
            ((ISupportInitialize)(this.dgvcontratos)).BeginInit();
            this.Pn_Buscar.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvcontratos
            // 
            this.dgvcontratos.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvcontratos.Location = new Point(2, 0);
            this.dgvcontratos.Name = "dgvcontratos";
            this.dgvcontratos.Size = new Size(294, 169);
            this.dgvcontratos.TabIndex = 0;
            this.dgvcontratos.CellDoubleClick += new DataGridViewCellEventHandler(this.dgvcontratos_CellDoubleClick);
            this.dgvcontratos.KeyDown += new KeyEventHandler(this.dgvcontratos_KeyDown);
            this.dgvcontratos.KeyPress += new KeyPressEventHandler(this.dgvcontratos_KeyPress);
            // 
            // Pn_Buscar
            // 
            this.Pn_Buscar.BorderStyle = BorderStyle.Fixed3D;
            this.Pn_Buscar.Controls.Add(this.txtBuscar);
            this.Pn_Buscar.Location = new Point(41, 64);
            this.Pn_Buscar.Name = "Pn_Buscar";
            this.Pn_Buscar.Size = new Size(214, 40);
            this.Pn_Buscar.TabIndex = 3;
            this.Pn_Buscar.Visible = false;
            this.Pn_Buscar.Paint += new PaintEventHandler(this.Pn_Buscar_Paint);
            // 
            // txtBuscar
            // 
            this.txtBuscar.CharacterCasing = CharacterCasing.Upper;
            this.txtBuscar.Location = new Point(7, 10);
            this.txtBuscar.Name = "txtBuscar";
            this.txtBuscar.Size = new Size(200, 20);
            this.txtBuscar.TabIndex = 0;
            this.txtBuscar.KeyPress += new KeyPressEventHandler(this.txtBuscar_KeyPress);
            // 
            // LookUp
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(297, 169);
            this.Controls.Add(this.Pn_Buscar);
            this.Controls.Add(this.dgvcontratos);
            this.MaximizeBox = false;
            this.MaximumSize = new Size(313, 208);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(313, 208);
            this.Name = "LookUp";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "LookUp";
            this.Load += new EventHandler(this.LookUp_Load);
            ((ISupportInitialize)(this.dgvcontratos)).EndInit();
            this.Pn_Buscar.ResumeLayout(false);
            this.Pn_Buscar.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
