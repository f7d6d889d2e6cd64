using System;
using System.Collections;
using System.Text;
internal class ExternalLink
{
    /// <summary>
    /// Decides how target is read: as a two-part string for Dde and Ole, and as a plain or encoded
    /// path otherwise. The Is* properties also test it.
    /// </summary>
    private RecordKind kind;
    /// <summary>
    /// Both constructors create this list, so FindOrAddName and CopyFrom can append to it without a
    /// null check.
    /// </summary>
    private ArrayList externalNames;
    /// <summary>
    /// Stays null until the first AddSheetName call or assignment, and every lookup treats null as
    /// having no sheets.
    /// </summary>
    private string[] sheetNames;
    /// <summary>
    /// Indexed the same as sheetNames, and may hold null slots for sheets whose entry has not been
    /// created yet.
    /// </summary>
    private ArrayList sheetEntries;
    private string target;
    internal ExternalLink()
    {
        this.externalNames = new ArrayList();
    }
    internal ExternalLink(RecordKind kind)
    {
        this.kind = kind;
        this.externalNames = new ArrayList();
    }
    internal RecordKind Kind
    {
        get
        {
            return this.kind;
        }
        set
        {
            this.kind = value;
        }
    }
    internal ArrayList ExternalNames()
    {
        return this.externalNames;
    }

    internal void ExternalNames(ArrayList value)
    {
        this.externalNames = value;
    }
    /// <summary>
    /// Returns a 1-based position, matching names without regard to case. With names "A" and "B",
    /// looking up "b" returns 2. If nothing matches, a new FormulaRecord owned by this link is
    /// appended and the new count is returned, so a third name gives 3.
    /// </summary>
    internal int FindOrAddName(Workbook2 workbook, string name)
    {
        int result = -1;
        bool flag = false;
        for (int i = 0; i < this.ExternalNames().Count; i++)
        {
            FormulaRecord record = (FormulaRecord)this.ExternalNames()[i];
            if (record.SourceText.ToUpper() == name.ToUpper())
            {
                result = i + 1;
                flag = true;
                break;
            }
        }
        if (!flag)
        {
            FormulaRecord added = new FormulaRecord(this);
            this.ExternalNames().Add(added);
            result = this.ExternalNames().Count;
        }
        return result;
    }
    /// <summary>
    /// Each call copies the whole array into a new one that is one slot longer. The order of calls
    /// fixes the index that sheet entries use.
    /// </summary>
    internal void AddSheetName(string name)
    {
        if (this.sheetNames == null)
        {
            this.sheetNames = new string[]
            {
                name
            };
            return;
        }
        string[] array = new string[this.sheetNames.Length + 1];
        for (int i = 0; i < this.sheetNames.Length; i++)
        {
            array[i] = this.sheetNames[i];
        }
        array[array.Length - 1] = name;
        this.sheetNames = array;
    }
    internal string[] SheetNames
    {
        get
        {
            return this.sheetNames;
        }
        set
        {
            this.sheetNames = value;
        }
    }
    /// <summary>
    /// Compares names with string.Compare ignoring case and returns the 0-based position of the
    /// first match. It returns -1 when there are no names or no match.
    /// </summary>
    internal int IndexOfSheetName(string name)
    {
        int result;
        if (this.sheetNames == null)
        {
            result = -1;
        }
        else if (this.sheetNames.Length == 0)
        {
            result = -1;
        }
        else
        {
            for (int i = 0; i < this.sheetNames.Length; i++)
            {
                if (string.Compare(this.sheetNames[i], name, true) == 0)
                {
                    result = i;
                    return result;
                }
            }
            result = -1;
        }
        return result;
    }
    internal ArrayList GetSheetEntries()
    {
        return this.sheetEntries;
    }
    internal void SetSheetEntries(ArrayList entries)
    {
        this.sheetEntries = entries;
    }
    /// <summary>
    /// Pads the list with nulls up to index, then fills that slot if it is empty. For example,
    /// index 3 on an empty list adds four nulls and puts a new SortedEntryList at position 3.
    /// Repeated calls return the same object.
    /// </summary>
    internal SortedEntryList EnsureSheetEntry(int index)
    {
        if (this.sheetEntries == null)
        {
            this.sheetEntries = new ArrayList();
        }
        for (int i = this.sheetEntries.Count; i < index + 1; i++)
        {
            this.sheetEntries.Add(null);
        }
        SortedEntryList entry = (SortedEntryList)this.sheetEntries[index];
        if (entry == null)
        {
            entry = new SortedEntryList();
            this.sheetEntries[index] = entry;
        }
        return entry;
    }
    /// <summary>
    /// Never creates anything: it returns null when the list is missing, the index lies past the
    /// end, or the slot is still unfilled.
    /// </summary>
    internal SortedEntryList GetSheetEntry(int index)
    {
        SortedEntryList result;
        if (this.sheetEntries == null)
        {
            result = null;
        }
        else if (index >= this.sheetEntries.Count)
        {
            result = null;
        }
        else
        {
            result = (SortedEntryList)this.sheetEntries[index];
        }
        return result;
    }
    /// <summary>
    /// Matches by upper-casing both strings, so a null name throws. It returns null when the sheet
    /// is unknown or its entry has not been created yet.
    /// </summary>
    internal SortedEntryList FindSheetEntry(string name)
    {
        SortedEntryList result;
        name = name.ToUpper();
        if (this.sheetNames == null)
        {
            result = null;
        }
        else
        {
            int i = 0;
            while (i < this.sheetNames.Length)
            {
                if (this.sheetNames[i].ToUpper() == name)
                {
                    result = this.GetSheetEntry(i);
                    return result;
                }
                i++;
            }
            result = null;
        }
        return result;
    }
    /// <summary>
    /// Does the same lookup as FindSheetEntry, but creates the entry through EnsureSheetEntry when
    /// the name is found. An unknown name still gives null.
    /// </summary>
    internal SortedEntryList EnsureSheetEntryByName(string name)
    {
        SortedEntryList result;
        name = name.ToUpper();
        if (this.sheetNames == null)
        {
            result = null;
        }
        else
        {
            int i = 0;
            while (i < this.sheetNames.Length)
            {
                if (this.sheetNames[i].ToUpper() == name)
                {
                    result = this.EnsureSheetEntry(i);
                    return result;
                }
                i++;
            }
            result = null;
        }
        return result;
    }
    internal bool IsSelf
    {
        get
        {
            return this.kind == RecordKind.Self;
        }
        set
        {
            this.kind = RecordKind.Self;
        }
    }
    internal bool IsAddIn
    {
        get
        {
            return this.kind == RecordKind.AddIn;
        }
    }
    internal bool IsNone
    {
        get
        {
            return this.kind == RecordKind.None;
        }
    }
    /// <summary>
    /// Copies sheet names and sheet entries into new containers, so later changes to the source do
    /// not reach them. Names, however, are appended to this link's existing list rather than
    /// replacing it.
    /// </summary>
    internal void CopyFrom(ExternalLink source)
    {
        this.kind = source.kind;
        this.target = source.target;
        if (source.sheetNames != null)
        {
            this.sheetNames = new string[source.sheetNames.Length];
            for (int i = 0; i < source.sheetNames.Length; i++)
            {
                this.sheetNames[i] = source.sheetNames[i];
            }
        }
        if (source.sheetEntries != null)
        {
            this.sheetEntries = new ArrayList();
            for (int j = 0; j < source.sheetEntries.Count; j++)
            {
                // Null slots are copied as null so that entries stay aligned with sheetNames.
                if (source.sheetEntries[j] != null)
                {
                    SortedEntryList sourceEntry = (SortedEntryList)source.sheetEntries[j];
                    SortedEntryList copiedEntry = new SortedEntryList();
                    copiedEntry.CopyFrom(sourceEntry);
                    this.sheetEntries.Add(copiedEntry);
                }
                else
                {
                    this.sheetEntries.Add(null);
                }
            }
        }
        if (source.externalNames != null && source.externalNames.Count > 0)
        {
            for (int k = 0; k < source.externalNames.Count; k++)
            {
                FormulaRecord sourceRecord = (FormulaRecord)source.externalNames[k];
                // Each copy is constructed with this link as its owner, not the source link.
                FormulaRecord copiedRecord = new FormulaRecord(this);
                copiedRecord.CopyFrom(sourceRecord);
                this.externalNames.Add(copiedRecord);
            }
        }
    }
    internal string Target
    {
        get
        {
            return this.target;
        }
        set
        {
            this.target = value;
        }
    }
    /// <summary>
    /// Decodes the target through EscapeSheetName, but gives null for a null or empty target where
    /// EscapeSheetName would give "".
    /// </summary>
    internal string GetEncodedTarget()
    {
        string result;
        if (this.target == null)
        {
            result = null;
        }
        else if (this.target == "")
        {
            result = null;
        }
        else
        {
            result = ExternalLink.EscapeSheetName(this.target);
        }
        return result;
    }
    internal string FormatReference(EvaluationContext context)
    {
        if (this.target == null)
        {
            return null;
        }
        if (this.target == "")
        {
            return null;
        }
        string text = this.target;
        StringBuilder stringBuilder = new StringBuilder();
        char[] array = text.ToCharArray();
        switch (array[0])
        {
            case '\0':
            case '\u0002':
                return "";
            case '\u0001':
                break;
            default:
                if (context.ahho() != null)
                {
                    stringBuilder.Append(context.ahho());
                }
                stringBuilder.Append(text);
                return stringBuilder.ToString();
        }
        for (int i = 1; i < array.Length; i++)
        {
            switch (array[i])
            {
                case '\u0001':
                    // Expects a character after the marker. When that character is '@', it is
                    // skipped; otherwise it is copied and skipped.
                    if (array[i + 1] == '@')
                    {
                        i++;
                        stringBuilder.Append("");
                    }
                    else
                    {
                        stringBuilder.Append(array[i + 1]);
                        i++;
                        stringBuilder.Append("");
                    }
                    break;
                // Writes only the root of ahho(), as given by PathHelper.GetPathRoot.
                case '\u0002':
                    if (context.ahho() != null)
                    {
                        stringBuilder.Append(PathHelper.GetPathRoot(context.ahho()));
                    }
                    else
                    {
                        stringBuilder.Append("");
                    }
                    break;
                case '\u0003':
                    // Writes ahho() only when nothing has been written yet.
                    if (context.ahho() != null && stringBuilder.Length == 0)
                    {
                        stringBuilder.Append(context.ahho());
                    }
                    else
                    {
                        stringBuilder.Append("");
                    }
                    break;
                case '\u0004':
                    if (context.ahho() == null)
                    {
                        stringBuilder.Append("");
                    }
                    else
                    {
                        // Keeps ahho() up to and including its last backslash, so
                        // "D:\Work\Book.xls" gives "D:\Work\". A value with no backslash, or one
                        // ending in a backslash, is written whole.
                        int lastIndex = context.ahho().LastIndexOf('\\');
                        if (lastIndex == -1 || lastIndex == context.ahho().Length - 1)
                        {
                            stringBuilder.Append(context.ahho());
                        }
                        else
                        {
                            stringBuilder.Append(context.ahho().Substring(0, lastIndex + 1));
                        }
                    }
                    break;
                case '\u0005':
                    // Directly after the leading marker, the code returns the raw target from
                    // index 3 onward and stops decoding.
                    if (i == 1)
                    {
                        return this.target.Substring(i + 2);
                    }
                    stringBuilder.Append(array[i]);
                    break;
                case '\u0006':
                    if (DateConverter.anfd() != null)
                    {
                        stringBuilder.Append(DateConverter.anfd());
                    }
                    break;
                case '\a':
                    if (DateConverter.anfe() != null)
                    {
                        stringBuilder.Append(DateConverter.anfe());
                    }
                    break;
                case '\b':
                    if (DateConverter.anff() != null)
                    {
                        stringBuilder.Append(DateConverter.anff());
                    }
                    break;
                case '\'':
                    if (i + 1 < array.Length && array[i + 1] != '\'')
                    {
                        stringBuilder.Append("");
                    }
                    break;
                default:
                    // When the first decoded character is ordinary text, ahho() is placed before
                    // it.
                    if (i == 1 && context.ahho() != null)
                    {
                        stringBuilder.Append(context.ahho());
                    }
                    stringBuilder.Append(array[i]);
                    break;
            }
        }
        return stringBuilder.ToString();
    }
    internal void SplitTarget(out string first, out string second)
    {
        first = (second = "");
        if (this.kind == RecordKind.Dde || this.kind == RecordKind.Ole)
        {
            string[] array = this.target.Split(new char[]
            {
                '\u0003'
            });
            first = array[0];
            second = array[1];
        }
    }
    /// <summary>
    /// Reverses SplitTarget but does not check the kind.
    /// </summary>
    internal void JoinTargetParts(string first, string second)
    {
        this.target = first + '\u0003' + second;
    }
    /// <summary>
    /// Uses the same split and kind check as SplitTarget.
    /// </summary>
    internal void SplitTargetResolved(out string first, out string second)
    {
        second = (first = "");
        if (this.kind != RecordKind.Dde && this.kind != RecordKind.Ole)
        {
            return;
        }
        string[] array = this.target.Split(new char[]
        {
            '\u0003'
        });
        first = array[0];
        second = array[1];
        if (second != null && second.Length > 2)
        {
            if (second[1] == ':')
            {
                second = "" + second;
            }
            else if (second[0] == '\\' && second[1] == '\\')
            {
                second = "" + second;
            }
        }
    }
    /// <summary>
    /// When second starts with "FMLA_", its first eight characters are dropped before the parts are
    /// joined.
    /// </summary>
    internal void SetTargetParts(string first, string second)
    {
        if (second.StartsWith("FMLA_"))
        {
            second = second.Substring(8);
        }
        this.target = first + '\u0003' + second;
    }
    /// <summary>
    /// A null or empty path clears target and leaves sheetNames as it was. Otherwise the path is
    /// encoded and the names array is stored as given, without a copy.
    /// </summary>
    internal void SetPathAndSheets(string path, string[] names, CalcMode mode)
    {
        if (path == "" || path == null)
        {
            this.target = null;
            return;
        }
        this.target = ExternalLink.NormalizePath(path, mode);
        this.sheetNames = names;
    }
    internal string Path
    {
        get
        {
            string result;
            if (this.kind != RecordKind.Dde && this.kind != RecordKind.Ole)
            {
                result = ExternalLink.EscapeSheetName(this.target);
            }
            else
            {
                string[] array = this.target.Split(new char[]
                {
                    '\u0003'
                });
                result = array[0];
            }
            return result;
        }
        set
        {
            string text = value;
            // Drops the first eight characters after a "FMLA_" prefix. Encoding then uses
            // CalcMode.None, so a bare file name with no separators is stored verbatim.
            if (text.StartsWith("FMLA_"))
            {
                text = text.Substring(8);
            }
            this.target = ExternalLink.NormalizePath(text, CalcMode.None);
        }
    }
    /// <summary>
    /// Picks the same text as Path: the first Dde/Ole part, or the decoded target for other kinds.
    /// </summary>
    internal string NormalizedPath
    {
        get
        {
            string text;
            if (this.kind == RecordKind.Dde || this.kind == RecordKind.Ole)
            {
                string[] array = this.target.Split(new char[]
                {
                    '\u0003'
                });
                text = array[0];
            }
            else
            {
                text = ExternalLink.EscapeSheetName(this.target);
            }
            if (text != null && text.Length > 2)
            {
                if (text[1] == ':')
                {
                    text = "" + text;
                }
                else if (text[0] == '\\' && text[1] == '\\')
                {
                    text = "" + text;
                }
            }
            return text;
        }
    }
    internal static string NormalizePath(string path, CalcMode mode)
    {
        path = path.Replace('/', '\\');
        // With CalcMode.None and no separator after the slash conversion, the path is kept as
        // plain text with no marker.
        if (mode == CalcMode.None && path.IndexOf('\\') == -1)
        {
            return path;
        }
        char[] array = path.ToCharArray();
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append('\u0001');
        int i = 0;
        bool flag = false;
        // Only the first two characters are checked to classify the start. The index i then skips
        // the characters that the prefix code replaces.
        if (array.Length >= 2)
        {
            if (array[0] == '\\')
            {
                if (array[1] == '\\')
                {
                    flag = true;
                    stringBuilder.Append(ExternalLink.PathSegmentToChar(CalcMode.Volume));
                    stringBuilder.Append('@');
                    i = 2;
                }
                else
                {
                    stringBuilder.Append(ExternalLink.PathSegmentToChar(CalcMode.SameVolume));
                    i = 1;
                }
            }
            else if (array[0] == '.' && array[1] == '.')
            {
                stringBuilder.Append(ExternalLink.PathSegmentToChar(CalcMode.UpDirectory));
                i = 3;
            }
            else if (array[1] == ':')
            {
                flag = true;
                stringBuilder.Append(ExternalLink.PathSegmentToChar(CalcMode.Volume));
                stringBuilder.Append(array[0]);
                i = 3;
            }
        }
        if (!flag)
        {
            switch (mode)
            {
                case CalcMode.Startup:
                case CalcMode.AltStartup:
                case CalcMode.Library:
                    if (stringBuilder.Length < 2)
                    {
                        stringBuilder.Append(ExternalLink.PathSegmentToChar(mode));
                    }
                    else
                    {
                        stringBuilder.Insert(1, ExternalLink.PathSegmentToChar(mode));
                    }
                    break;
            }
        }
        // Each remaining backslash becomes the DownDirectory code, and all other characters are
        // copied.
        while (i < array.Length)
        {
            if (array[i] == '\\')
            {
                stringBuilder.Append(ExternalLink.PathSegmentToChar(CalcMode.DownDirectory));
            }
            else
            {
                stringBuilder.Append(array[i]);
            }
            i++;
        }
        return stringBuilder.ToString();
    }
    internal static string EscapeSheetName(string value)
    {
        if (value == null)
        {
            return "";
        }
        if (value == "")
        {
            return "";
        }
        StringBuilder stringBuilder = new StringBuilder();
        char[] array = value.ToCharArray();
        switch (array[0])
        {
            case '\0':
            case '\u0002':
                return "";
            case '\u0001':
                break;
            default:
                return value;
        }
        for (int i = 1; i < array.Length; i++)
        {
            switch (array[i])
            {
                case '\u0001':
                    if (array[i + 1] == '@')
                    {
                        i++;
                        stringBuilder.Append("");
                    }
                    else
                    {
                        stringBuilder.Append(array[i + 1]);
                        i++;
                        stringBuilder.Append("");
                    }
                    break;
                case '\u0002':
                    stringBuilder.Append("-");
                    break;
                case '\u0003':
                    stringBuilder.Append("\\");
                    break;
                case '\u0004':
                    stringBuilder.Append("-");
                    break;
                case '\u0005':
                    i++;
                    break;
                case '\u0006':
                case '\a':
                case '\b':
                    break;
                default:
                    stringBuilder.Append(array[i]);
                    break;
            }
        }
        return stringBuilder.ToString();
    }
    /// <summary>
    /// The enum's numeric value becomes the character, so the codes that NormalizePath writes
    /// depend on the values CalcMode declares.
    /// </summary>
    internal static char PathSegmentToChar(CalcMode mode)
    {
        return (char)mode;
    }
}
