// Workbook reading context: the name tables the xml readers fill and look up (column settings, defined names, font faces).
using System.Collections;

internal partial class WorkbookContext2
{
    internal Hashtable avwe = new Hashtable();

    internal Hashtable avwn = new Hashtable();

    internal Hashtable avwr = new Hashtable();
}
