// Written from the formula parser's calls: a name looked up among the names of the external books (FormulaUtil's
// TryResolveName, and ParseCustomFunction for a function defined in another book).
namespace MellaRio.Core.Spreadsheet.Collections
{
    public partial class XlsExternBookCollection
    {
        // True when an external book lists that name; gives the book's place and the name's index in it.
        internal bool ContainsExternName(string name, ref int bookIndex, ref int nameIndex)
        {
            int index;
            int book = GetNameIndexes(name, out index);
            if (book < 0)
            {
                return false;
            }
            bookIndex = book;
            nameIndex = index;
            return true;
        }

        // The place of the first external book that lists the name (its index there in nameIndex), -1 when none does.
        internal int GetNameIndexes(string name, out int nameIndex)
        {
            foreach (XlsExternWorkbook book in InnerList)
            {
                nameIndex = book.ExternNames.GetIndexByName(name);
                if (nameIndex >= 0)
                {
                    return book.Index;
                }
            }
            nameIndex = -1;
            return -1;
        }
    }
}
