// Interfaces held by no folder: the sheet's object collections as IWorksheet/ITabSheet hand them out, written from
// what their callers use of them (the counts the writers test, the pictures the exporters walk, ListObjects.Create
// for the table readers and its indexer for the table writer, the auto filter range; the page breaks and OLE objects
// are cast to their collections).
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core
{
    public interface ICheckBoxes
    {
        int Count { get; }
    }

    public interface IComboBoxes
    {
        int Count { get; }
    }

    public interface IRadioButtons
    {
        int Count { get; }
    }

    public interface ITextBoxes
    {
        int Count { get; }
    }

    public interface IPictures : System.Collections.Generic.IEnumerable<IPictureShape>
    {
        int Count { get; }
        IPictureShape this[int index] { get; }
    }

    public interface IOleObjects
    {
        int Count { get; }
    }

    public interface IComments
    {
        int Count { get; }
    }

    public interface IListObjects : System.Collections.Generic.IEnumerable<IListObject>
    {
        int Count { get; }
        IListObject this[int index] { get; }
        IListObject Create(string name, IXLSRange range);
    }

    public interface IAutoFilters
    {
        int Count { get; }
        IXLSRange Range { get; set; }
        object this[int index] { get; }
    }

    public interface IHPageBreaks : System.Collections.IEnumerable
    {
        int Count { get; }
    }

    public interface IVPageBreaks : System.Collections.IEnumerable
    {
        int Count { get; }
    }
}
