/*
 * Holds four optional width settings for a table (overall width, cell spacing, left padding and
 * right padding) and fills them from cell-padding property entries in ReadSprm. ReadSprm also sets
 * a flag that GetFlag reports once any such entry has been read. GetChildren exposes all four
 * settings as named child items. WriteSprms emits one formatted entry per setting that is present.
 * The fields start null, so they must be filled by ReadSprm or the setters before GetChildren or
 * WriteSprms has anything to show.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class TableProperties2 : IFlagProvider, PropertyBase
{
    /// <summary>
    /// Backing fields are named apart from their properties: ohtableWidth backs TableWidth,
    /// firstPropertyType backs CellSpacing, endPropertyType backs LeftPadding and leftPropertyType
    /// backs RightPadding.
    /// </summary>
    TableWidthProperty ohtableWidth;
    TableWidthProperty firstPropertyType;

    TableWidthProperty endPropertyType;

    TableWidthProperty leftPropertyType;
    /// <summary>
    /// Becomes true the first time ReadSprm recognizes an entry, is never reset in this class, and
    /// is what GetFlag returns.
    /// </summary>
    bool _isNewTableInRowLevel = false;

    #region Properties

    public TableWidthProperty TableWidth
    {
      get
      {
        return ohtableWidth;
      }

      set
      { 
        ohtableWidth = value;  
      }
    }

    public TableWidthProperty CellSpacing
    {
      get
      {
        return firstPropertyType;
      }

      set
      {
        firstPropertyType = value;
      }
    }

    public TableWidthProperty LeftPadding
    {
      get
      {
        return endPropertyType;
      }

      set
      {
        endPropertyType = value;
      }
    }

    public TableWidthProperty RightPadding
    {
      get
      {
        return leftPropertyType;
      }

      set
      {
        leftPropertyType = value;
      }
    }

    #endregion

    /// <summary>
    /// Returns true and raises the flag only for the two cell-padding codes; any other code returns
    /// false and leaves every field and the flag as they were.
    /// </summary>
    internal bool ReadSprm(PrlEntry aNewProperty)
    {
      bool flag = true;

      SprmEnum sprm =
        (SprmEnum)aNewProperty.Sprm.aafc();

      switch (sprm)
      {
        case SprmEnum.sprmTCellPadding:
        case SprmEnum.sprmTCellPaddingDefault:
          {
            // Byte 3 is a bit mask choosing which fields get the value, byte 4 is the width type
            // and bytes 5 and 6 are the signed 16-bit width, so RawData needs at least seven bytes
            // or the indexing throws. For example, a mask of 3 gives TableWidth and CellSpacing
            // separate objects built from the same type and width.
            byte operand = aNewProperty.RawData[3];

            if ((operand & 1) == 1)
            {
              ohtableWidth = new TableWidthProperty((TableWidthProperty.OmltableWidthPropertyType)(int)aNewProperty.RawData[4],
                BitConverter.ToInt16(aNewProperty.RawData, 5));
            }

            if ((operand & 2) == 2)
            {
              firstPropertyType = new TableWidthProperty((TableWidthProperty.OmltableWidthPropertyType)(int)aNewProperty.RawData[4],
                BitConverter.ToInt16(aNewProperty.RawData, 5));
            }

            if ((operand & 4) == 4)
            {
              endPropertyType = new TableWidthProperty((TableWidthProperty.OmltableWidthPropertyType)(int)aNewProperty.RawData[4],
                BitConverter.ToInt16(aNewProperty.RawData, 5));
            }

            if ((operand & 8) == 0)
            {
              leftPropertyType = new TableWidthProperty((TableWidthProperty.OmltableWidthPropertyType)(int)aNewProperty.RawData[4],
                BitConverter.ToInt16(aNewProperty.RawData, 5));
            }

            break;
          }

        default:
          {
            flag = false;

            break;
          }
      }

      if (flag)
      {
        _isNewTableInRowLevel = true;
      }

      return flag;
    }

    public bool GetFlag()
    {
      return _isNewTableInRowLevel;
    }

    public ChildNode[] GetDefaultActions()
    {
      return (new ChildNode[0]);
    }

    /// <summary>
    /// Always returns four items in the fixed order TableWidth, CellSpacing, LeftPadding,
    /// RightPadding, including any that are still null, each named through PdfNamedAction.b with
    /// 13.
    /// </summary>
    public NamedActionItem[] GetChildren()
    {
      ArrayList arrayList = new ArrayList();
      int tabType = 13;

      arrayList.Add(new NamedActionItem(PdfNamedAction.
        b("", (tabType)), (PropertyBase)ohtableWidth));
      arrayList.Add(new NamedActionItem(PdfNamedAction.
        b("", (tabType)), (PropertyBase)firstPropertyType));
      arrayList.Add(new NamedActionItem(PdfNamedAction.
        b("",(tabType)), (PropertyBase)endPropertyType));
      arrayList.Add(new NamedActionItem(PdfNamedAction.
        b("", (tabType)), (PropertyBase)leftPropertyType));

      return
        (NamedActionItem[])arrayList.ToArray(typeof(NamedActionItem));
    }

    /// <summary>
    /// Adds entries in the same order as GetChildren, all named through PdfNamedAction.b with 19,
    /// and skips null widths, so the target receives between zero and four entries.
    /// </summary>
    internal void WriteSprms(ElementContainer2 wTarget)
    {
      int index = 19;

      if (ohtableWidth != null)
      {
        wTarget.AddDrawing(new PdfEntry(PdfNamedAction.
          b("", (index)), TableLayoutProperties.
          FormatWidth(ohtableWidth.WidthType(), ohtableWidth.Width().amne())));
      }

      if (firstPropertyType != null)
      {
        wTarget.AddDrawing(new PdfEntry(PdfNamedAction.
          b("", (index)), TableLayoutProperties.
          FormatWidth(firstPropertyType.WidthType(), firstPropertyType.Width().amne())));
      }

      if (endPropertyType != null)
      {
        wTarget.AddDrawing(new PdfEntry(PdfNamedAction.
          b("", (index)), TableLayoutProperties.
          FormatWidth(endPropertyType.WidthType(), endPropertyType.Width().amne())));
      }

      if (leftPropertyType != null)
      {
        wTarget.AddDrawing(new PdfEntry(PdfNamedAction.
          b("", (index)), TableLayoutProperties.
          FormatWidth(leftPropertyType.WidthType(), leftPropertyType.Width().amne())));
      }
    }
}
