// Class held by no folder: the arguments of the sheet and chart change events (XlsEventHandler): the value
// before and after and the name of what changed. The sheet's RowHeightChanged / ColumnWidthChanged give the row
// or column in oldValue (the shapes compare it with their anchor rows and columns) and the new size in newValue.
namespace MellaRio.Core.Spreadsheet
{
    public class XlsEventArgs : System.EventArgs
    {
        public readonly object oldValue;
        public readonly object newValue;
        public readonly string Name;

        public XlsEventArgs(object oldValue, object newValue, string name)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
            this.Name = name;
        }
    }
}
