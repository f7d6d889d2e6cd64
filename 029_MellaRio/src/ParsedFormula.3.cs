/*
 * Keeps one formula record tied to a FormatDescriptor: its text, its compiled token bytes and a
 * token stream with one ColumnRange item whose Options combine Index with 0x0400. ParseFormula
 * compiles text through the owning workbook's parser, and Formula renders the tokens back; during
 * both calls this object is registered as the workbook's active formula. The reference helpers
 * read the CellEntryRef at parentBook.Entries[Index] and translate between positions in its Values
 * and slots in _extXFCollection, adding a slot when a value has none.
 */
using System;
using System.Text;
using System.Collections;


internal partial class ParsedFormula
{
    #region Methods

    #region Constructors
    internal ParsedFormula(FormatDescriptor sheet, SheetEntry format, string strFormatCode, string postfix, CellOptionFlags type, int extId)
    {
        parentBook = sheet;
        _extXFCollection = new ReferenceTable();
        // _format is set here because the Options computation below reads it through Index.
        _format = format.GetIndex();

        TokenStream = new CellPropertySet();
        TokenStream.Kind = (byte)format.GetKind();

        ColumnRange ext = new ColumnRange();
        TokenStream.Items.Add(ext);

        // Only Hidden and Locked set Flags, to 2 and 0; any other type leaves the value
        // ColumnRange was created with.
        switch (type)
        {
            case CellOptionFlags.Hidden:
                ext.Flags = 2;
                break;
            case CellOptionFlags.Locked:
                ext.Flags = 0;
                break;
        }

        // Index is OR-ed with 0x0400 and cast to 16 bits, so Index 5 gives Options 0x0405.
        ext.Options = (ushort)(Index | 0x0400);
        ext.SetMode(1);
        ext.Values = new ArrayList
        {
            extId
        };
        formatCode = strFormatCode;
    }


    internal ParsedFormula(FormatDescriptor parentBook)
    {
        this.parentBook = parentBook;
        this.TokenStream = new CellPropertySet();
        this._extXFCollection = new ReferenceTable();
        ColumnRange ext = new ColumnRange();
        TokenStream.Items.Add(ext);

        // _format is still zero here, so Options is exactly 0x0400; a later Index change does not
        // update it.
        ext.Options = (ushort)(Index | 0x0400);
        ext.SetMode(1);
    }
    #endregion


    #region Formula
    internal int Index
    {
        get { return _format; }
        set { _format = value; }
    }

    internal void ParseFormula(int index, string formula)
    {
        Workbook2 workbook = parentBook.Owner.Workbook;
        workbook.SetActiveFormula(this);
        // Index changes before parsing, but _strFormat changes only after Parse returns, so a
        // throwing parse keeps the old text.
        _format = index;
        compiledTokens = workbook.GetFormulaParser().Parse(formula, 0, 0, ParseFlags.None, ValueKind2.Reference, false, false);
        workbook.SetActiveFormula(null);
        _strFormat = formula;
    }

    internal string QuoteSheetName(int referenceIndex, int mode)
    {
        // The value is read at the first position recorded in slot referenceIndex of
        // _extXFCollection.
        CellEntryRef element = (CellEntryRef)parentBook.Entries[Index];
        ItemIndex point = _extXFCollection.Get(referenceIndex);
        CellValueHolder codePart = (CellValueHolder)element.Values[(int)point.GetOrCreateNodeList().GetAt(0).Position];

        object value = codePart.Value;
        string code = "";
        if (value != null)
            code = value.ToString();
        else
            code = "NULL";

        if (ValueConverter.NeedsQuotes(code))
            code = '\'' + code + '\'';

        // Any mode except 1 returns just the value; mode 1 puts the entry name in front, quoted by
        // the same rule, so name Sales and value Q1 give SalesQ1 when neither needs quotes.
        if (mode != 1)
            return code;

        string strUpperFormat = element.Name;
        if (ValueConverter.NeedsQuotes(strUpperFormat))
            strUpperFormat = '\'' + strUpperFormat + '\'';

        return strUpperFormat + "" + code + "";
    }

    internal void AppendReference(StringBuilder strBuilder, int index, bool includeAsterisk)
    {
        CellEntryRef element = (CellEntryRef)parentBook.Entries[Index];
        ItemIndex point = _extXFCollection.Get(index);
        CellValueHolder codePart = (CellValueHolder)element.Values[(int)point.GetOrCreateNodeList().GetAt(0).Position];

        // With includeAsterisk the result has the form Name[value]; names and values that
        // IsSimpleName accepts are single-quoted, so Book and X give 'Book'['X'] when both are
        // accepted.
        if (includeAsterisk)
        {
            string strUpperFormat = element.Name;
            if (ReferenceFormatter.IsSimpleName(strUpperFormat))
            {
                strBuilder.Append('\'');
                strBuilder.Append(strUpperFormat);
                strBuilder.Append('\'');
            }
            else
            {
                strBuilder.Append(strUpperFormat);
            }
            strBuilder.Append('[');
        }

        string tempCode = "";
        if (codePart.Value != null)
            tempCode = codePart.Value.ToString();
        else
            tempCode = "NULL";

        if (ReferenceFormatter.IsSimpleName(tempCode))
        {
            strBuilder.Append('\'');
            strBuilder.Append(tempCode);
            strBuilder.Append('\'');
        }
        else
        {
            strBuilder.Append(tempCode);
        }

        if (includeAsterisk)
            strBuilder.Append(']');
    }

    internal int FindReferenceIndex(string name)
    {
        // Matching ignores case because the name and every value are upper-cased; name must be
        // non-empty, since its last character is read.
        string upperFormatCode = name.ToUpper();
        if (upperFormatCode[upperFormatCode.Length - 1] == ']')
        {
            int posFirstOpenSW = upperFormatCode.LastIndexOf('[');
            if (posFirstOpenSW != -1)
                upperFormatCode = upperFormatCode.Substring(posFirstOpenSW + 1, (upperFormatCode.Length - 2) - posFirstOpenSW);
        }
        if (upperFormatCode != null && upperFormatCode[0] == '\'')
            upperFormatCode = upperFormatCode.Substring(1, upperFormatCode.Length - 2);

        ReferenceTable format = _extXFCollection;
        int extXFIndexinLoc = -1;
        CellEntryRef element = (CellEntryRef)parentBook.Entries[Index];
        // The result stays -1 when there is no entry or no value equals the name.
        if (element == null)
            return extXFIndexinLoc;

        ArrayList codes = element.Values;
        for (int ncodeID = 0; ncodeID < codes.Count; ncodeID++)
        {
            CellValueHolder codeSpecific = (CellValueHolder)codes[ncodeID];
            string code;
            if (codeSpecific.Value != null)
                code = codeSpecific.Value.ToString().ToUpper();
            else
                code = "NULL";

            // Only the first value equal to the name is used, because the method returns inside
            // this loop.
            if (!code.Equals(upperFormatCode))
                continue;

            // Slots are searched in order for one whose node list records this value's position;
            // the outer condition stops after the first hit.
            for (int tempGeneralPos = 0; tempGeneralPos < format.Count && extXFIndexinLoc == -1; tempGeneralPos++)
            {
                ItemIndex point = format.Get(tempGeneralPos);
                for (int i = 0; i < point.GetOrCreateNodeList().Count; i++)
                {
                    IndexPair codeIDInfo = point.GetOrCreateNodeList().GetAt(i);
                    if (codeIDInfo.Position == ncodeID)
                    {
                        extXFIndexinLoc = tempGeneralPos;
                        break;
                    }
                }
            }

            if (extXFIndexinLoc == -1)
            {
                // A value without a slot gets one appended, and its new index is returned, so
                // later calls find and reuse it.
                extXFIndexinLoc = format.Count;
                format.Add(new ItemIndex(Index, ncodeID));
            }
            return extXFIndexinLoc;
        }

        return extXFIndexinLoc;
    }

    public string Formula
    {
        get
        {
            string resultStr;
            try
            {
                if (compiledTokens == null)
                {
                    resultStr = _strFormat;
                }
                else
                {
                    Workbook2 workbook = parentBook.Owner.Workbook;
                    workbook.SetActiveFormula(this);
                    string text = workbook.GetFormulaWriter().ToText(0, compiledTokens, 0, 0, false);
                    workbook.SetActiveFormula(null);
                    resultStr = text;
                }
            }
            catch
            {
                // Any failure while rendering falls back to the stored text.
                resultStr = _strFormat;
            }
            return resultStr;
        }
        internal set
        {
            // Setting only replaces the stored text; while compiledTokens is non-null, the getter
            // still returns text rendered from the tokens.
            _strFormat = value;
        }
    }

    internal string FormulaText()
    {
        return _strFormat;
    }
    #endregion

    #region Data
    internal int extXfId = -1;
    #endregion
    #endregion

    #region Fields
    /// <summary>
    /// Slots of ItemIndex objects, each recording positions in the Values of the entry that Index
    /// selects.
    /// </summary>
    internal ReferenceTable _extXFCollection;
    internal FormatDescriptor parentBook;
    private int _format;

    internal string formatCode;
    private string _strFormat;
    internal byte[] compiledTokens;
    internal CellPropertySet TokenStream;

    #endregion
}
