// Written from the formula parser's calls: the external book of a DDE link, and the external book a reference names.
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public partial class XlsExternBookCollection
    {
        // Adds a book for the DDE link ("application|topic") and gives its place.
        internal int AddDDEFile(string linkName)
        {
            XlsExternWorkbook book = new XlsExternWorkbook(AppImplementation, this);
            book.URL = linkName;
            return Add(book);
        }

        // The book of "[name]" (with its folder when one was written), added with no sheets when none is listed yet.
        internal XlsExternWorkbook FindWorkbook(string bookName, string bookPath)
        {
            XlsExternWorkbook book = this[string.Concat(bookPath, bookName)];
            if (book == null && bookPath == null)
            {
                book = GetBookByShortName(bookName);
            }
            if (book == null)
            {
                book = this[Add(bookPath, bookName, new List<string>(), null)];
            }
            return book;
        }
    }
}
