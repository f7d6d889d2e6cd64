/*
 * A formula token that refers to a defined name by two 16-bit values: an extern-sheet index and a
 * 1-based name index. The values are read from a data provider by InfillPTG or set by the
 * constructors, and ToByteArray writes them back into the token's bytes. ToString resolves them
 * through the parser's parent workbook into formula text, and GetRange returns the matching name
 * object. Local names and names in external workbooks take separate paths, chosen by whether the
 * extern-sheet index is a local reference.
 */
using System;
using System.Drawing;
using System.Globalization;
using MellaRio.Core.Spreadsheet.CondFormat;
using MellaRio;
using MellaRio.Core;
using System.Text;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

	[CLSCompliant(false)]
	[FormulaTokenAttribute(FormulaToken.tNameX1)]
	[FormulaTokenAttribute(FormulaToken.tNameX2)]
	[FormulaTokenAttribute(FormulaToken.tNameX3)]
internal class NameXPtg : Ptg, ExternSheetPtg, IRangeResolver
  {
    #region Fields
    /// <summary>
    /// Extern-sheet index, used to choose between the local and external lookup paths.
    /// </summary>
    private ushort externSheet; // IXTI => 2 bytes [rgce]
    /// <summary>
    /// Stored 1-based, so every lookup subtracts one; 0 means no valid name.
    /// </summary>
    private ushort nameIndex; // 2	Index to defined name
    #endregion

    #region CTOR

    public NameXPtg()
      : base()
    {

    }
    /// <summary>
    /// Main constructor.
    /// </summary>
    /// <param name="provider"></param>
    /// <param name="arrayOffset"></param>
    public NameXPtg(DataProvider provider, int arrayOffset, ExcelVersion version)
      : base(provider, arrayOffset, version)
    {
    }
    /// <summary>
    /// Looks the name up in the workbook and stores its zero-based Index plus one, so Index 4
    /// becomes 5. The extern-sheet index is taken from the first token of the name's formula only
    /// when that token is an Area3dToken or NameRefPtg; otherwise it stays 0. An unknown name
    /// throws.
    /// </summary>
    public NameXPtg(string name, IWorkbook book)
    {
      var xlsName = book.Names[name];
      if (xlsName != null)
      {
        nameIndex = (ushort)(xlsName.Index + 1);
        Ptg ptg = ((XlsName)xlsName).Record.Formula[0];
        if (ptg is Area3dToken)
        {
          externSheet = ((Area3dToken)ptg).SheetIndex;
        }
        else if (ptg is NameRefPtg)
        {
          externSheet = ((NameRefPtg)ptg).ExternIndex;
        }
      }
      else
      {
        throw new ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15) + name + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
      }
    }
    /// <summary>
    /// The name index argument is zero-based and is shifted to the stored 1-based form, so 0 is
    /// stored as 1.
    /// </summary>
    public NameXPtg(int externalSheet, int nameIndex)
    {
      this.externSheet = (ushort)externalSheet;
      this.nameIndex = (ushort)(nameIndex + 1);
    }

    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the name index.
    /// </summary>
    public ushort NameIndex
    {
      get { return nameIndex; }
      set { nameIndex = value; }
    }
    public ushort ExternIndex
    {
      get { return externSheet; }
      set { externSheet = value; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Gets the size of the PTG.
    /// </summary>
    /// <param name="version">Excel version.</param>
    /// <returns>Size in bytes.</returns>
    public override int GetSize(ExcelVersion version)
    {
      // Seven bytes in all: the leading byte, two for the extern-sheet index, two for the name
      // index and two more. InfillPTG reads the middle bytes and skips the rest to match this
      // size.
      return 7;
    }
    public override string ToString(FormulaUtil parser, int row, int column, bool isRangeInStr, NumberFormatInfo formatInfo, bool relativeRef)
    {
      return ToString(parser, row, column, isRangeInStr, formatInfo, relativeRef, null);
    }
    /// <summary>
    /// Casts the PTG to a string.
    /// </summary>
    /// <param name="parser">Formula string and PTG interpreter.</param>
    /// <param name="row">Row of the PTG's parent BIFF record.</param>
    /// <param name="column">Column of the PTG's parent BIFF record.</param>
    /// <param name="formatInfo">Culture info to be used in number formating.</param>
    /// <returns>Formula string representing the PTG.</returns>
    public override string ToString(FormulaUtil parser, int row, int column, bool isRangeInStr, NumberFormatInfo formatInfo, bool relativeRef, IWorksheet sheet)
    {
      // Without a parser there is no workbook to resolve against, so the raw name index and
      // extern-sheet index are printed instead.
      if (parser == null)
        return string.Format("{0}!{1}", nameIndex, externSheet);

      XlsWorkbook wbook = (XlsWorkbook)parser.ParentWorkbook;
      if (!wbook.IsLocalReference(externSheet))
      {
        // The extern-sheet index is mapped to a workbook index, and the extern name is fetched at
        // the zero-based position nameIndex - 1.
        int index = wbook.GetBookIndex(externSheet);
        XlsExternWorkbook externWbook = wbook.ExternWorkbooks[index];
        ExternName externName = externWbook.ExternNames.GetEntryAt(nameIndex - 1);
        if (externWbook.Workbook.Version == ExcelVersion.Version97to2003 || externWbook.Workbook.Version == ExcelVersion.Version2007)
        {
          return string.Format("{0}!{1}", externWbook.URL, externName.Name);
        }
        if (externWbook.IsAddInFunctions)
        {
          return string.Format("{0}!{1}", externWbook.URL, externName.Name);
        }
        else if (externWbook.Worksheets.Count == 0)
        {
          return string.Format("{0}!{1}", externWbook.URL, externName.Name);
        }
        else
        {
          return string.Format("{0}!{1}", externWbook.URL, externName.Name);
        }
      }
      else
      {
        // Rejects a name index of 0 and any index past the end of the workbook's name collection,
        // so the indexing below stays in range.
        if (wbook.InnerNamesColection.Count <= nameIndex - 1 || nameIndex < 1)
          throw new FormulaException2();

        INamedRange name = (parser.ParentWorkbook as XlsWorkbook).InnerNamesColection[nameIndex - 1];
        IWorksheet scope = name.Worksheet;
        // A name is written bare when its scope is the sheet passed in, or when it is
        // workbook-level (null scope). Otherwise it is formatted together with the scope sheet's
        // name.
        if (scope == sheet || scope == null) return name.Name;
        else return string.Format(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9), scope.Name, name.Name);
      }
    }

    public string ToFormulaString(FormulaUtil parser, int row, int column, bool isRangeInStr)
    {
      return ToString(parser, row, column, isRangeInStr);
    }
    /// <summary>
    /// please see the parent method
    /// </summary>
    public override byte[] ToByteArray(ExcelVersion version)
    {
      // Bytes 1–2 receive the extern-sheet index and bytes 3–4 the name index. BitConverter uses
      // the machine's byte order.
      byte[] retValue = base.ToByteArray(version);

      BitConverter.GetBytes(externSheet).CopyTo(retValue, 1);

      BitConverter.GetBytes(nameIndex).CopyTo(retValue, 3);

      return retValue;
    }
    /// <summary>
    /// Gets the NameX token for the given token class index.
    /// </summary>
    /// <param name="index">1, 2 or 3.</param>
    /// <returns></returns>
    public static FormulaToken GetNameXToken(int index)
    {
      // Only the values 1, 2 and 3 have a token; any other index throws.
      switch (index)
      {
        case 1:
          return FormulaToken.tNameX1;
        case 2:
          return FormulaToken.tNameX2;
        case 3:
          return FormulaToken.tNameX3;
      }

      throw new ArgumentOutOfRangeException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));


    }

    public IXLSRange GetRange(IWorkbook wbook, IWorksheet sheet)
    {
      if (wbook == null)
        throw new ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1));

      XlsWorkbook wb = (XlsWorkbook)wbook;
      // The reference is checked as internal before the workbook's own Names list is indexed with
      // the zero-based NameIndex - 1.
      wb.CheckForInternalReference(externSheet);
      XlsName name = (XlsName)wb.Names[this.NameIndex - 1];
      return name;
    }

    #region IPtgRange

    /// <summary>
    /// A name reference has no rectangle form, so both range members reject the call.
    /// </summary>
    public Rectangle GetRange()
    {
      throw new NotSupportedException();
    }

    public Ptg SetRange(Rectangle range)
    {
      throw new NotSupportedException();
    }

    #endregion

    /// <summary>
    /// Infills current Ptg with data or array.
    /// </summary>
    /// <param name="data">Data array.</param>
    /// <param name="arrayIndex">Offset in the array.</param>
    public override void InfillPTG(DataProvider data, ref int arrayIndex, ExcelVersion version)
    {
      // arrayIndex starts just after the leading byte. It advances 2 after the extern-sheet index,
      // then GetSize - 3 = 4 after the name index, so six bytes are consumed in total.
      externSheet = data.ReadUInt16(arrayIndex);
      arrayIndex += 2;
      nameIndex = data.ReadUInt16(arrayIndex);
      arrayIndex += (GetSize(version) - 3);
    }
    #endregion
  }
