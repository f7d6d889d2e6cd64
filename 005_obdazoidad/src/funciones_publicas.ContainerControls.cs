/*
 * Builds Telerik WinForms controls with a preset setup, and also searches DataTable rows for a
 * value. Each crea_ factory makes a new control and sets its name, tab index, location, size and a
 * new Font from the caller's values. It then applies fixed defaults and the shared theme from
 * Globales.var_tema, and returns the control without adding it to any container. The group box and
 * combo box send KeyDown to General_KeyDown in the same partial class.
 * crea_rad_MultiColumnComboBoxElement does not create a control: it adjusts the element of a combo
 * box that already exists, such as one returned by crea_rad_MultiColumnComboBox.
 */
using Telerik.WinControls.UI;
using System.Windows.Forms;
using System.Drawing;
using System;
using System.Data;
using Telerik.WinControls;
using System.Data.SqlClient;

namespace obdazoidad
{
public partial class funciones_publicas
{
    /// <summary>
    /// Returns true at the first row whose par_campo cell matches par_valor, and false for an empty
    /// table or no match. How cells are compared depends on the runtime type of par_valor. For an
    /// int, the cell goes through Convert.ToInt32; for a bool, through Convert.ToBoolean; for a
    /// string, both sides are trimmed first, so " ab " matches a cell holding "ab ". Any other
    /// type, such as long or decimal, never matches. A null par_valor throws when GetType is
    /// called.
    /// </summary>
    public bool verifica_existencia_datos_datatable(DataTable par_datatable, string par_campo, dynamic par_valor)
    {
        for (int c = 0; c<par_datatable.Rows.Count; c=c+1)
        {
            if (par_valor.GetType() == typeof(int))
            {
                // Convert.ToInt32 throws on a DBNull or non-numeric cell, so one bad row aborts
                // the whole search instead of being skipped.
                if (Convert.ToInt32(par_datatable.Rows[c][par_campo]) == par_valor)
                {
                    return true;
                }
            }
            if (par_valor.GetType() == typeof(bool))
            {
                if (Convert.ToBoolean(par_datatable.Rows[c][par_campo]) == par_valor)
                {
                    return true;
                }
            }
            if (par_valor.GetType() == typeof(string))
            {
                // par_valor is dynamic, so Trim is bound at run time; it is reached only when the
                // value is known to be a string.
                if (par_datatable.Rows[c][par_campo].ToString().Trim() == par_valor.Trim())
                {
                    return true;
                }
            }            
        }
        return false;
    }

    /// <summary>
    /// Creates a tree view that can't be dragged from, with lines, sorting, keyboard search,
    /// selection, add/edit/remove rights, expand mode, path separator and tooltips taken from the
    /// arguments. Expand and collapse animations are off and the view scrolls automatically.
    /// </summary>
    public RadTreeView crea_rad_treeview(
        string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda,
        string par_nombre_fte, float par_tamaño_fte, FontStyle par_estilo_fte,
        System.Windows.Forms.SortOrder par_forma_ordenacion, Color par_color_lineas, TreeLineStyle par_estilo_linea,
        Boolean par_mostrar_lineas, Boolean par_mostrar_lineas_en_raiz, Boolean par_habilita_busqueda_teclado,
        Boolean par_mulpiple_seleccion, Boolean par_fullrowselect,
        Boolean par_habilita_altas, Boolean par_habilita_edicion, Boolean par_habilita_baja,
        ExpandMode par_modo_expansion, string par_separacion_ruta, Boolean par_muestra_tooltips_en_nodos
        )
    {
        RadTreeView obj_RadTReeView = new RadTreeView();
        obj_RadTReeView.Name = par_name;
        obj_RadTReeView.TabIndex = par_tabindex;
        obj_RadTReeView.Location = new Point(par_izquierda, par_arriba);
        obj_RadTReeView.Size = new Size(par_ancho, par_alto);
        obj_RadTReeView.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
        obj_RadTReeView.EnableTheming = true;
        obj_RadTReeView.ThemeName = Globales.var_tema;
        obj_RadTReeView.AutoSize = false;
        obj_RadTReeView.SortOrder = par_forma_ordenacion;
        obj_RadTReeView.LineColor = par_color_lineas;
        obj_RadTReeView.LineStyle = par_estilo_linea;
        obj_RadTReeView.ShowLines = par_mostrar_lineas;
        obj_RadTReeView.ShowRootLines = par_mostrar_lineas_en_raiz;
        obj_RadTReeView.KeyboardSearchEnabled = par_habilita_busqueda_teclado;
        // Keyboard search starts over when 300 ms pass without a keystroke, so typing "ab" quickly
        // searches "ab", while a pause between the keys searches "b".
        obj_RadTReeView.KeyboardSearchResetInterval = 300; //300 ms desde la ultima celda
        obj_RadTReeView.MultiSelect = par_mulpiple_seleccion;
        obj_RadTReeView.FullRowSelect = par_fullrowselect;
        obj_RadTReeView.AllowAdd = par_habilita_altas;
        obj_RadTReeView.AllowDragDrop = false;
        obj_RadTReeView.AllowEdit = par_habilita_edicion;
        obj_RadTReeView.AllowRemove = par_habilita_baja;
        obj_RadTReeView.AllowShowFocusCues = true;
        obj_RadTReeView.ExpandMode = par_modo_expansion;
        obj_RadTReeView.PathSeparator = par_separacion_ruta;
        obj_RadTReeView.ShowNodeToolTips = par_muestra_tooltips_en_nodos;
        obj_RadTReeView.ShowExpandCollapse = true;
        obj_RadTReeView.AllowPlusMinusAnimation = false;
        obj_RadTReeView.AutoScroll = true;
        obj_RadTReeView.ExpandAnimation = ExpandAnimation.None;

        // Nodes get their own Font instance rather than the control's Font, so the handler below
        // always holds a font whose lifetime is tied to this tree.
        Font obj_fuente_nodos = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
        // The lambda captures obj_fuente_nodos, so every formatting pass of any node in this tree
        // sets the same font instance.
        obj_RadTReeView.NodeFormatting += (sender, e) => evento_obj_RadTReeView_NodeFormatting(sender, e, obj_fuente_nodos);
        // Disposes the node font together with the tree; until then the handler must keep it
        // alive.
        obj_RadTReeView.Disposed += (sender, e) => obj_fuente_nodos.Dispose();

        return obj_RadTReeView;
    }

    /// <summary>
    /// Runs on each node formatting pass and sets the node content font, so each displayed node
    /// shows the captured font.
    /// </summary>
    private void evento_obj_RadTReeView_NodeFormatting(object sender, TreeNodeFormattingEventArgs e, Font Par_Font)
    {
        e.NodeElement.ContentElement.Font = Par_Font;
    }

    /// <summary>
    /// Creates a group box with the shared theme, IME off, fixed size and the shared KeyDown
    /// handler.
    /// </summary>
    public RadGroupBox crea_rad_groupbox(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_nombre_fte, float par_tamaño_fte, FontStyle par_estilo_fte)
    {
        RadGroupBox obj_Rad_groupbox = new RadGroupBox();
        obj_Rad_groupbox.Location = new Point(par_izquierda, par_arriba);
        obj_Rad_groupbox.Size = new Size(par_ancho, par_alto);
        obj_Rad_groupbox.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
        obj_Rad_groupbox.ThemeName = Globales.var_tema;
        obj_Rad_groupbox.Name = par_name;
        obj_Rad_groupbox.TabIndex = par_tabindex;
        obj_Rad_groupbox.ImeMode = ImeMode.Off;        
        obj_Rad_groupbox.AutoSize = false;
        // Keys pressed while the group box has focus go to the shared General_KeyDown handler.
        obj_Rad_groupbox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.General_KeyDown);

        return obj_Rad_groupbox;
    }

    public RadMultiColumnComboBox crea_rad_MultiColumnComboBox(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_texto, string par_nombre_fte, float par_tamaño_fte, FontStyle par_estilo_fte)
    {
        RadMultiColumnComboBox obj_Rad_MultiColumnComboBox = new RadMultiColumnComboBox();
        obj_Rad_MultiColumnComboBox.Location = new Point(par_izquierda, par_arriba);
        obj_Rad_MultiColumnComboBox.Size = new Size(par_ancho, par_alto);
        obj_Rad_MultiColumnComboBox.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);        
        obj_Rad_MultiColumnComboBox.ThemeName = Globales.var_tema;
        obj_Rad_MultiColumnComboBox.Text = par_texto;
        obj_Rad_MultiColumnComboBox.Name = par_name;
        // DropDownList allows choosing only from the list; free text can't be typed.
        obj_Rad_MultiColumnComboBox.DropDownStyle = RadDropDownStyle.DropDownList;
        obj_Rad_MultiColumnComboBox.TabIndex = par_tabindex;
        obj_Rad_MultiColumnComboBox.ImeMode = ImeMode.Off;        
        obj_Rad_MultiColumnComboBox.AutoSize = false;
        // The drop-down widens to fit the width of its columns.
        obj_Rad_MultiColumnComboBox.AutoSizeDropDownToBestFit = true;
        obj_Rad_MultiColumnComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.General_KeyDown);
        return obj_Rad_MultiColumnComboBox;
    }

    /// <summary>
    /// Works on the combo's own element, not a copy, so the changes apply to the control passed in.
    /// With AutoGenerateColumns off, the caller must add grid columns itself before data shows.
    /// </summary>
    public RadMultiColumnComboBoxElement crea_rad_MultiColumnComboBoxElement(RadMultiColumnComboBox par_rad_multicolumn_cbo, string par_name, SizingMode par_SizingMode)
    {
        RadMultiColumnComboBoxElement obj_Rad_MultiColumnComboBoxElement = par_rad_multicolumn_cbo.MultiColumnComboBoxElement;
        obj_Rad_MultiColumnComboBoxElement.Name = par_name;
        obj_Rad_MultiColumnComboBoxElement.DropDownSizingMode = par_SizingMode;        
        obj_Rad_MultiColumnComboBoxElement.EditorControl.MasterTemplate.AutoGenerateColumns = false;
        obj_Rad_MultiColumnComboBoxElement = par_rad_multicolumn_cbo.MultiColumnComboBoxElement;
        return obj_Rad_MultiColumnComboBoxElement;
    }

    public RadPageView crea_rad_pageview(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_nombre_fte, float par_tamaño_fte, FontStyle par_estilo_fte)
    {

        RadPageView obj_RadPageView = new RadPageView();
        obj_RadPageView.Name = par_name;
        obj_RadPageView.Location = new Point(par_izquierda, par_arriba);
        obj_RadPageView.Size = new Size(par_ancho, par_alto);
        obj_RadPageView.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
        obj_RadPageView.AutoSize = false;
        // The following three lines cast child 0 to a strip element, which holds only while the
        // page view uses strip mode. They hide the pin and close buttons on every page item and
        // show all strip buttons.
        obj_RadPageView.TabIndex = par_tabindex;
        ((RadPageViewStripElement)obj_RadPageView.GetChildAt(0)).ShowItemPinButton = false;
        ((RadPageViewStripElement)obj_RadPageView.GetChildAt(0)).StripButtons = Telerik.WinControls.UI.StripViewButtons.All;
        ((RadPageViewStripElement)obj_RadPageView.GetChildAt(0)).ShowItemCloseButton = false;
        obj_RadPageView.ThemeName = Globales.var_tema;
        return obj_RadPageView;
    }
}
}
