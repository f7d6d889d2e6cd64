/*
 * A templated content control whose default style key is its own type, so its theme style supplies
 * the template. Applying the template looks up the part named PART_GridControl and exposes it as
 * InternalGrid.
 */
using Spire.Spreadsheet.Grid;
using System.Windows;
using System.Windows.Controls;

namespace Spire.Spreadsheet.Grid
{
    [TemplatePart(Name = "PART_GridControl", Type = typeof(GridControl))]
    internal class SpreadCellsControl : ContentControl
    {
        public const string GridControlPartName = "PART_GridControl";

        static SpreadCellsControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SpreadCellsControl), new FrameworkPropertyMetadata(typeof(SpreadCellsControl)));
        }

        public SpreadCellsControl()
        {
        }

        GridControl m_internalGrid;
        public GridControl InternalGrid
        {
            get
            {
                return m_internalGrid;
            }
            set
            {
                m_internalGrid = value;
            }
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // InternalGrid stays null until the template is applied, and is set to null when the
            // template has no such part or the part is not a GridControl, because of the as cast.
            this.InternalGrid = this.GetTemplateChild(GridControlPartName) as GridControl;
        }
    }
}
