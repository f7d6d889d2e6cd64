/*
 * Reads and writes the row-level table properties of a binary document as sprms. When reading, an
 * UpdateSprm overload points gxi at a RowFormat or a conditional-style target and hands a grpprl
 * to rowSprmEmitter. The handler method then switches on each Tap sprm code: it stores decoded
 * values as numbered attributes on gxi, or passes per-cell values to sprmSink. ValidPadding
 * afterwards restores gxi and corrects the grid-before width. When writing, WriteRow first puts
 * the cell formats under key 5100. BuildRowSprms then sets the fields that the protected override
 * reads to choose the row-definition or row-property sequence, and a PTableProps block points back
 * to the written bytes.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Documents.Converters.BinaryDoc.Tables;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class TableRowWriter : PropertyMapperBase, ISprmHandler, ISprmSetter
{
  /// <summary>
  /// Shared, read-only defaults passed to WriteCellSprmsSorted when cell TSetBrc sprms are written
  /// in WriteRowDefinition.
  /// </summary>
  private static readonly CellSprmDefaults defaultBorderSettings = new CellSprmDefaults();
  /// <summary>
  /// Shared defaults passed to WriteAlignedSprms when a conditional style's default cell padding is
  /// written.
  /// </summary>
  private static readonly CellSprmDefaultsFactory defaultCellSettings = new CellSprmDefaultsFactory();

  /// <summary>
  /// The row that an UpdateSprm overload targeted. ValidPadding resets gxi to it, because a TWall
  /// sprm can redirect gxi to a revision RowFormat during parsing.
  /// </summary>
  private RowFormat currentRowFormat;
  /// <summary>
  /// Raw TDxaLeft value in twips. It is reset to 0 per row, and AdjustGridBeforeWidth acts only
  /// when it is positive.
  /// </summary>
  private short leftIndent;
  private NFibEnum nFib;
  private ParagraphSprmBuffer rowSprmEmitter;
  /// <summary>
  /// Set by BuildRowSprms and read by the protected override. True selects WriteRowDefinition;
  /// false selects WriteRowProperties.
  /// </summary>
  private bool emitRowAttributes;
  /// <summary>
  /// The unfiltered RowFormat passed to BuildRowSprms. WriteRowDefinition takes its key-5100 cell
  /// list, even when the sprms come from SysDirectAttrs.
  /// </summary>
  private RowFormat sourceRowFormat;
  /// <summary>
  /// The filter from the latest BuildRowSprms call. Its pql() and pqm() supply the offsets used
  /// when cell positions and TDxaLeft are written.
  /// </summary>
  private IRowSprmFilter tableOffsets;
  private SprmSink sprmSink;
  /// <summary>
  /// A single empty CellFormat that is shared as the revision entry for every cell without a format
  /// revision. It keeps the revision cell list the same length as the cell collection.
  /// </summary>
  private CellFormat defaultCellFormat;

  /// <summary>
  /// Builds rowSprmEmitter around this instance and the given reader. fileType is kept as nFib,
  /// which IsNewFormat and the TDxaGapHalf case test.
  /// </summary>
  internal TableRowWriter(BinaryReader reader, NameTable nameTable, NFibEnum fileType, ConverterOptions options)
    : base(nameTable, options)
  {
    defaultCellFormat = new CellFormat();
    rowSprmEmitter = new ParagraphSprmBuffer(this, reader);
    nFib = fileType;
    sprmSink = new SprmSink();
  }

  #region ISprmSetter Members

  /// <summary>
  /// Maps one padding side to the row attribute key for that side. For example, CellAlign.Left
  /// gives 4020, the key ApplyCellPaddingDefault uses for a row's left padding. Box, combined flags
  /// or any other value give 0.
  /// </summary>
  int ISprmSetter.__n5feceb66ffc86f38d952786c(SprmCode sprm, CellAlign value)
  {
    switch (value)
    {
      case CellAlign.Top: return 4300;
      case CellAlign.Left: return 4020;
      case CellAlign.Bottom: return 4310;
      case CellAlign.Right: return 4320;
    }
    return 0;
  }

  /// <summary>
  /// Delegates to CellFormatSerializer, which writes an aligned TCellPaddingDefault sprm range into
  /// gxk. Only sprmIds and value are forwarded; the offsets passed here are fixed at 0 and 1.
  /// </summary>
  void ISprmSetter.__n5feceb66ffc86f38d952786c(SprmCode sprm, int grpprlOffset, int valueOffset, CellAlign sprmIds, object value)
  {
    CellFormatSerializer.WriteCellAlignSprmRange(gxk, SprmCode.TCellPaddingDefault, 0, 1, sprmIds, value);
  }

  #endregion

  #region Reading

  /// <summary>
  /// Order matters here. The target is set first so parsed sprms land on rowFormat, and
  /// ValidPadding runs last to undo any TWall redirection and adjust the grid-before width.
  /// </summary>
  internal void UpdateSprm(byte[] grpprl, RowFormat rowFormat, int parentStyleID)
  {
    UpdateSprm(rowFormat, parentStyleID);
    rowSprmEmitter.mtf(grpprl);
    ValidPadding();
  }

  /// <summary>
  /// Parses a conditional style's table properties. gxm keeps the style so that TCellShdStyle can
  /// reach it when gyk() is false. Entry 4005 is removed from parentStyle's collection after
  /// parsing.
  /// </summary>
  internal void UpdateSprm(byte[] grpprl, ConditionalFormatSource parentStyle)
  {
    gxm = parentStyle;
    gxi = parentStyle.__n4e07408562bedb8b60ce05c1();
    rowSprmEmitter.mtf(grpprl);
    parentStyle.__nd4735e3a265e16eee03f5971().Remove(4005);
  }

  /// <summary>
  /// Resets per-row state before parsing. Key 4140 is preset to Default2003, so a row without TTlp
  /// keeps that value, and WriteTableLook skips exactly that value on output.
  /// </summary>
  internal void UpdateSprm(RowFormat rowFormat, int parentStyleID)
  {
    gxi = rowFormat;
    currentRowFormat = rowFormat;
    leftIndent = 0;
    Row.SetAttr(4140, TableStyleOptions.Default2003);
  }

  /// <summary>
  /// Sets all six row borders to None and clears each IsChanged flag, so the borders read as
  /// untouched rather than explicitly removed.
  /// </summary>
  internal void ChangeTableBorders(RowFormat row)
  {
    row.Borders.Top.BorderType = BorderStyle.None;
    row.Borders.Top.IsChanged = false;
    row.Borders.Bottom.BorderType = BorderStyle.None;
    row.Borders.Bottom.IsChanged = false;
    row.Borders.Left.BorderType = BorderStyle.None;
    row.Borders.Left.IsChanged = false;
    row.Borders.Right.BorderType = BorderStyle.None;
    row.Borders.Right.IsChanged = false;
    row.Borders.Horizontal.BorderType = BorderStyle.None;
    row.Borders.Horizontal.IsChanged = false;
    row.Borders.Vertical.BorderType = BorderStyle.None;
    row.Borders.Vertical.IsChanged = false;
  }

  /// <summary>
  /// Runs after parsing. Nothing is adjusted when the row has no cell list or an empty one.
  /// </summary>
  internal void ValidPadding()
  {
    gxi = currentRowFormat;
    if (Cells == null)
      return;
    if (Cells.Count != 0)
    {
      AdjustGridBeforeWidth();
    }
  }

  /// <summary>
  /// Handles one sprm at the reader's current position. Non-Tap sprms return true without reading
  /// anything. Recognised Tap codes consume their operand and return true, and any other Tap code
  /// returns false. The reader is kept in gxj so that helpers such as GetCellWidth consume the same
  /// operand bytes.
  /// </summary>
  public bool __n5feceb66ffc86f38d952786c(SprmCode sprmCode, SprmType sprmType, int grpprlOffset, BinaryReader reader)
  {
    if (sprmType != SprmType.Tap)
      return true;

    gxj = reader;
    sprmSink.aalp(reader);
    // sprmSink is given the row's cell list only when gyk() is false. Otherwise it gets null.
    sprmSink.__n5feceb66ffc86f38d952786c(gyk() ? null : Cells);

    switch (sprmCode)
    {
      case SprmCode.TCellShdExRaw:
      case SprmCode.TCellShdExRaw2:
      case SprmCode.TCellShdExRaw3:
        {
          sprmSink.aalp(sprmCode, grpprlOffset);
        }
        break;

      case SprmCode.TJc:
        {
          // TJc writes key 5101 on whatever gxi currently is. TJcEx below sets HorizontalAlignment
          // only when gxi is a RowFormat.
          gxi.SetAttr(5101, (RowAlignment)reader.ReadInt16());
        }
        break;

      case SprmCode.TJcEx:
        {
          if (gxi is RowFormat)
            Row.HorizontalAlignment = (RowAlignment)reader.ReadInt16();
        }
        break;

      case SprmCode.TIstd:
        {
          Row.Istd = reader.ReadUInt16();
        }
        break;

      case SprmCode.TWall:
        {
          // A true operand switches gxi to the row's revision format, so every later sprm in this
          // grpprl applies to the revision.
          ApplyFormatRevision();
        }
        break;

      case SprmCode.TInsert:
        {
          sprmSink.__n5feceb66ffc86f38d952786c(Row);
        }
        break;

      case SprmCode.TMerge:
        {
          sprmSink.aalm();
        }
        break;

      case SprmCode.TSetBrc80:
      case SprmCode.TSetBrc:
        {
          sprmSink.aalm(sprmCode);
        }
        break;

      case SprmCode.TVertMerge:
        {
          sprmSink.aaln();
        }
        break;

      case SprmCode.TCellPadding:
        {
          sprmSink.aalo();
        }
        break;

      case SprmCode.TCellSpacingDefault:
        {
          ApplyCellSpacingDefault();
        }
        break;

      case SprmCode.TCellPaddingDefault:
        {
          ApplyCellPaddingDefault();
        }
        break;

      case SprmCode.TCellBrcType:
        {
          sprmSink.__n5feceb66ffc86f38d952786c(grpprlOffset);
        }
        break;

      case SprmCode.TCHorzBands:
        {
          // The single-byte band size is widened to long before storing. WriteStyleSprms unboxes
          // it as long before narrowing to int.
          gxi.SetAttr(4500, (long)reader.ReadByte());
        }
        break;

      case SprmCode.TCVertBands:
        {
          gxi.SetAttr(4510, (long)reader.ReadByte());
        }
        break;

      case SprmCode.TCellVertAlignStyle:
        {
          gxi.SetAttr(3060, (VerticalAlignment)reader.ReadByte());
        }
        break;

      // Per-cell sprm: a cell index followed by the value. The value is stored under the cell key
      // 3060 through sprmSink, not on gxi.
      case SprmCode.TVertAlign:
        {
          int index = reader.ReadUInt16();
          VerticalAlignment alignment = (VerticalAlignment)reader.ReadByte();
          sprmSink.__n5feceb66ffc86f38d952786c(index, 3060, (object)alignment);
        }
        break;

      case SprmCode.TPropRMark:
        {
          // A TPropRMark sprm starts a fresh RowFormat for the owning document. It is handed to
          // gxu together with false.
          this.gxu((WordAttrCollection)new RowFormat((IDocument)gxn), false);
        }
        break;

      case SprmCode.TCnf:
        {
          this.gxu((ISprmHandler)this, reader, grpprlOffset, TableStylePrType.Cell);
        }
        break;

      case SprmCode.TTableHeader:
        {
          gxi.SetAttr(4040, reader.ReadByte() == 1);
        }
        break;

      case SprmCode.TCellHideMark:
        {
          int index = reader.ReadUInt16();
          bool value = reader.ReadBoolean();
          sprmSink.__n5feceb66ffc86f38d952786c(index, 3220, (object)value);
        }
        break;

      case SprmCode.TFitText:
        {
          int index = reader.ReadUInt16();
          bool value = reader.ReadBoolean();
          sprmSink.__n5feceb66ffc86f38d952786c(index, 3190, (object)value);
        }
        break;

      case SprmCode.TFCellNoWrap:
        {
          int index = reader.ReadUInt16();
          // The stored attribute 3180 is the inverse of the operand byte. A true no-wrap flag
          // becomes false under 3180.
          bool value = !reader.ReadBoolean();
          sprmSink.__n5feceb66ffc86f38d952786c(index, 3180, (object)value);
        }
        break;

      case SprmCode.TTextFlow:
        {
          int index = reader.ReadUInt16();
          TextDirection direction = ScreenSizeConverter.tbe((int)reader.ReadUInt16());
          sprmSink.__n5feceb66ffc86f38d952786c(index, 3050, (object)direction);
        }
        break;

      case SprmCode.TCellWidth:
        {
          // Index is read as a signed Int16 here, while TVertAlign and the other per-cell sprms
          // read UInt16.
          int index = reader.ReadInt16();
          PreferredWidth2 width = GetCellWidth();
          // Percentages are stored in fiftieths and point widths in twips. For example, 5000 gives
          // 100 under key 3012 and 1440 gives 72. None and Auto store 0.
          switch (width.aewr())
          {
            case FtsWidth.None:
              sprmSink.__n5feceb66ffc86f38d952786c(index, 3014, (object)FtsWidth.None);
              sprmSink.__n5feceb66ffc86f38d952786c(index, 3012, (object)0f);
              break;
            case FtsWidth.Auto:
              sprmSink.__n5feceb66ffc86f38d952786c(index, 3014, (object)FtsWidth.Auto);
              sprmSink.__n5feceb66ffc86f38d952786c(index, 3012, (object)0f);
              break;
            case FtsWidth.Percentage:
              sprmSink.__n5feceb66ffc86f38d952786c(index, 3014, (object)FtsWidth.Percentage);
              sprmSink.__n5feceb66ffc86f38d952786c(index, 3012, (object)(width.aewp() / 50f));
              break;
            case FtsWidth.Point:
              sprmSink.__n5feceb66ffc86f38d952786c(index, 3014, (object)FtsWidth.Point);
              sprmSink.__n5feceb66ffc86f38d952786c(index, 3012, (object)(width.aewp() / 20f));
              break;
          }
        }
        break;

      // The eight cell-border style codes share one path. GetBorderKey picks the attribute key,
      // and gyf reads the operand.
      case SprmCode.TCellBrcTopStyle:
      case SprmCode.TCellBrcBottomStyle:
      case SprmCode.TCellBrcLeftStyle:
      case SprmCode.TCellBrcRightStyle:
      case SprmCode.TCellBrcInsideHStyle:
      case SprmCode.TCellBrcInsideVStyle:
      case SprmCode.TCellBrcTL2BRStyle:
      case SprmCode.TCellBrcTR2BLStyle:
        {
          gyf(GetBorderKey(sprmCode));
        }
        break;

      case SprmCode.TCellShdStyle:
        {
          // The shading goes onto gxi when gyk() is true. Otherwise it goes onto the conditional
          // style's collection, if UpdateSprm(grpprl, ConditionalFormatSource) set gxm.
          CellShading shading = WidthReader.wjy(reader, (CellShading)null);
          if (gyk())
            gxi.SetAttr(3170, shading);
          else if (gxm != null)
            gxm.__n4e07408562bedb8b60ce05c1().SetAttr(3170, shading);
        }
        break;

      case SprmCode.TPositionCode:
        {
          gyi(63, 64);
        }
        break;
      case SprmCode.TFrameTop:
        {
          gyg(62, 60);
        }
        break;
      case SprmCode.TFrameLeft:
        {
          gxx(61, 59);
        }
        break;
      case SprmCode.TFromTextTop:
        {
          (gxi as RowFormat).Positioning.SetAttr(65, reader.ReadInt16() / 20f);
        }
        break;
      case SprmCode.TFromTextLeft:
        {
          (gxi as RowFormat).Positioning.SetAttr(67, reader.ReadInt16() / 20f);
        }
        break;
      case SprmCode.TFromTextBottom:
        {
          (gxi as RowFormat).Positioning.SetAttr(66, reader.ReadInt16() / 20f);
        }
        break;
      case SprmCode.TFromTextRight:
        {
          (gxi as RowFormat).Positioning.SetAttr(68, reader.ReadInt16() / 20f);
        }
        break;

      case SprmCode.TFCantOverlap:
        {
          // The stored value is true when the byte is 0, so key 69 holds the inverse of the
          // operand. WriteRowDefinition inverts it back.
          bool overlap = reader.ReadByte() == 0;
          (gxi as RowFormat).Positioning.SetAttr(69, overlap);
        }
        break;

      case SprmCode.TLeftIndent:
        {
          ApplyAnyPropertyValueDxa(4340);
        }
        break;

      case SprmCode.TFCantSplit:
        {
          // Key 4360 stores the inverse of the operand byte.
          bool result = !reader.ReadBoolean();
          gxi.SetAttr(4360, result);
        }
        break;

      case SprmCode.TFCantSplit90:
        {
          bool result = !reader.ReadBoolean();
          // The older TFCantSplit90 sprm is honoured only when nFib is below 0x0101. For newer
          // files the TFCantSplit value governs key 4360.
          if (!IsNewFormat)
            gxi.SetAttr(4360, result);
        }
        break;

      case SprmCode.TRsidTr:
        {
          gxi.SetAttr(4400, reader.ReadInt32());
        }
        break;

      case SprmCode.TTlp:
        {
          // The first Int16 of the operand is skipped. Only the second is converted into the table
          // style option.
          reader.ReadInt16();
          gxi.SetAttr(4140, TableOptionConverter.vef((int)reader.ReadInt16()));
        }
        break;

      case SprmCode.TFBiDi:
        {
          gxi.SetAttr(4380, reader.ReadInt16() != 0);
        }
        break;

      case SprmCode.TTableBorders80:
      case SprmCode.TTableBorders:
        {
          // TTableBorders80 and TTableBorders share one path. ApplyTableBordersWW8 picks the
          // border reader by code.
          ApplyTableBordersWW8(sprmCode);
        }
        break;

      case SprmCode.TDefTable:
        {
          sprmSink.__n5feceb66ffc86f38d952786c(Row, grpprlOffset, nFib);
          // After the row definition is read, both row paddings are forced to 0 unless key 4020 or
          // 4320 (left or right padding) was already set on the row.
          if (!Row.uyt(4020) && !Row.uyt(4320))
          {
            Row.Paddings.Left = 0f;
            Row.Paddings.Right = 0f;
          }
        }
        break;

      case SprmCode.TCellShd:
      case SprmCode.TCellShdEx:
      case SprmCode.TCellShdEx2:
      case SprmCode.TCellShdEx3:
        {
          // The plain shading sprms are read only for files with nFib below 0x0101. The raw
          // variants above are always routed to sprmSink.
          if (!IsNewFormat)
            sprmSink.aalp(sprmCode, grpprlOffset);
        }
        break;

      case SprmCode.TBrcTopCv:
      case SprmCode.TBrcLeftCv:
      case SprmCode.TBrcBottomCv:
      case SprmCode.TBrcRightCv:
        {
          sprmSink.aalq(sprmCode, grpprlOffset);
        }
        break;

      case SprmCode.TDxaCol:
        {
          int index = reader.ReadInt16();
          // Column positions are stored in points. For example, an operand of 2880 twips becomes
          // 144.
          sprmSink.__n5feceb66ffc86f38d952786c(index, (object)(reader.ReadInt16() / 20f));
        }
        break;

      case SprmCode.TTableWidth:
        {
          // Mutates the PreferredWidth2 already stored under 4230 in place. It does not store a
          // new object.
          AddCellWidth(gxi.ebh(4230) as PreferredWidth2);
        }
        break;
      case SprmCode.TWidthBefore:
        {
          ApplyWidthValue(4250);
        }
        break;
      case SprmCode.TWidthAfter:
        {
          ApplyWidthValue(4260);
        }
        break;

      case SprmCode.TFAllowAutoFit:
        {
          gxi.SetAttr(4240, reader.ReadByte() == 1 ? LayoutType.AutoFit : LayoutType.Fixed);
        }
        break;

      case SprmCode.TDxaLeft:
        {
          leftIndent = reader.ReadInt16();
        }
        break;

      case SprmCode.TDxaGapHalf:
        {
          int gapHalf = reader.ReadInt16();
          // Applied only for Word97 files. The half gap becomes each side's padding, so 108 twips
          // gives 5.4 pt left and 5.4 pt right. WriteRowDefinition sums the two sides back to 108.
          if (nFib == NFibEnum.Word97)
          {
            Row.Paddings.Left = gapHalf / 20f;
            Row.Paddings.Right = gapHalf / 20f;
          }
        }
        break;

      case SprmCode.TDyaRowHeight:
        {
          int height = reader.ReadInt16();
          TableRowHeightType heightType;
          // Zero means Auto, negative means Exactly and positive means AtLeast. The magnitude is
          // kept in points: -300 gives Exactly at 15, and 360 gives AtLeast at 18.
          if (height == 0)
            heightType = TableRowHeightType.Auto;
          else if (height <= 0)
            heightType = TableRowHeightType.Exactly;
          else
            heightType = TableRowHeightType.AtLeast;
          gxi.SetAttr(4110, heightType);
          gxi.SetAttr(4120, Math.Abs(height) / 20f);
        }
        break;

      case SprmCode.TTableShd:
        {
          gxz(4330);
        }
        break;

      // Consumed with no effect, but still reported as handled.
      case SprmCode.TIpgp:
        break;

      default:
        {
          return false;
        }
    }
    return true;
  }

  /// <summary>
  /// isFirst selects gyf. Otherwise gya reads the border value for key.
  /// </summary>
  private void ApplyBorderSprmValue(int key, bool isFirst)
  {
    if (isFirst)
      gyf(key);
    else
      gya(key);
  }

  private void ApplyTableBordersWW8(SprmCode sprmCode)
  {
    // TTableBorders goes through gyf and TTableBorders80 through gya. The six keys are applied in
    // a fixed sequence, matching the six borders that WriteTableBorders writes one after another.
    bool isInside = sprmCode == SprmCode.TTableBorders;
    ApplyBorderSprmValue(4050, isInside);
    ApplyBorderSprmValue(4060, isInside);
    ApplyBorderSprmValue(4070, isInside);
    ApplyBorderSprmValue(4080, isInside);
    ApplyBorderSprmValue(4090, isInside);
    ApplyBorderSprmValue(4100, isInside);
  }

  private void ApplyFormatRevision()
  {
    // Reads the TWall operand. A false operand leaves gxi on the current row.
    if (!gxj.ReadBoolean())
      return;

    RowFormat revision = (RowFormat)Row.FormatRevision.egv();
    // The revision row gets its own cell list only if it has none. The list holds one empty
    // CellFormat per current cell, so per-cell revision sprms have indices to land on.
    if (!revision.uyt(5100))
    {
      CellFormatList revisionCells = new CellFormatList();
      revision.SetAttr(5100, revisionCells);
      CellFormatList cells = (CellFormatList)Row.ebg(5100);
      for (int i = 0; i < cells.Count; i++)
      {
        revisionCells.Add(new CellFormat());
      }
    }
    gxi = revision;
  }

  /// <summary>
  /// The operand bytes are two skipped bytes, a side mask, then a width (type byte plus Int16).
  /// Only a Box mask with a width for which aewq() is true is stored. For example, 40 twips becomes
  /// 2 pt spacing under 4290.
  /// </summary>
  private void ApplyCellSpacingDefault()
  {
    gxj.ReadByte();
    gxj.ReadByte();
    CellAlign align = (CellAlign)gxj.ReadByte();
    PreferredWidth2 width = GetCellWidth();
    if (align != CellAlign.Box || !width.aewq())
      return;
    gxi.SetAttr(4290, width.aewp() / 20f);
  }

  private void ApplyCellPaddingDefault()
  {
    gxj.ReadByte();
    gxj.ReadByte();
    CellAlign sides = (CellAlign)gxj.ReadByte();
    PreferredWidth2 width = GetCellWidth();
    int padding;
    // When aewq() is false, the side mask is cut down to Left and Right and the padding is 0. The
    // top and bottom values are then left untouched, while the left and right values are reset to
    // zero.
    if (width.aewq())
    {
      padding = (int)width.aewp();
    }
    else
    {
      sides &= CellAlign.Left | CellAlign.Right;
      padding = 0;
    }

    // The padding is marked as non-default on the cell or the row, depending on gyk(). The cast
    // matches the same choice.
    if (gyk())
      (gxi as CellFormat).Paddings.IsDefault = false;
    else
      (gxi as RowFormat).Paddings.IsDefault = false;

    // Each flagged side is stored in points, using cell keys when gyk() is true and row keys
    // otherwise. For example, Left|Right with 108 twips sets both sides to 5.4.
    if ((sides & CellAlign.Left) != 0)
      gxi.SetAttr(gyk() ? 3090 : 4020, padding / 20f);
    if ((sides & CellAlign.Top) != 0)
      gxi.SetAttr(gyk() ? 3070 : 4300, padding / 20f);
    if ((sides & CellAlign.Bottom) != 0)
      gxi.SetAttr(gyk() ? 3080 : 4310, padding / 20f);
    if ((sides & CellAlign.Right) != 0)
      gxi.SetAttr(gyk() ? 3100 : 4320, padding / 20f);
  }

  /// <summary>
  /// Maps each cell-border style sprm to its cell attribute key. Any other code gives 0.
  /// </summary>
  private static int GetBorderKey(SprmCode sprm)
  {
    switch (sprm)
    {
      case SprmCode.TCellBrcTopStyle: return 3110;
      case SprmCode.TCellBrcBottomStyle: return 3130;
      case SprmCode.TCellBrcLeftStyle: return 3120;
      case SprmCode.TCellBrcRightStyle: return 3140;
      case SprmCode.TCellBrcInsideHStyle: return 3200;
      case SprmCode.TCellBrcInsideVStyle: return 3210;
      case SprmCode.TCellBrcTL2BRStyle: return 3150;
      case SprmCode.TCellBrcTR2BLStyle: return 3160;
    }
    return 0;
  }

  /// <summary>
  /// Consumes three bytes from gxj: a width-type byte, then a signed 16-bit value.
  /// </summary>
  private PreferredWidth2 GetCellWidth()
  {
    FtsWidth fts = (FtsWidth)gxj.ReadByte();
    short width = gxj.ReadInt16();
    return new PreferredWidth2(fts, width);
  }

  /// <summary>
  /// Fills an existing PreferredWidth2 from gxj. Percentages are divided by 50 (5000 becomes 100),
  /// and every other type keeps the raw Int16. WritePreferredWidth reverses this by multiplying
  /// percentages by 50.
  /// </summary>
  private void AddCellWidth(PreferredWidth2 width)
  {
    FtsWidth fts = (FtsWidth)gxj.ReadByte();
    width.aewq(fts);
    float value;
    if (fts == FtsWidth.Percentage)
      value = gxj.ReadInt16() / 50f;
    else
      value = gxj.ReadInt16();
    width.aewq(value);
  }

  /// <summary>
  /// Reads a width operand and stores it in points under key, but only when aewq() is true. For
  /// example, 720 twips becomes 36.
  /// </summary>
  private void ApplyAnyPropertyValueDxa(int key)
  {
    PreferredWidth2 width = GetCellWidth();
    if (width.aewq())
      gxi.SetAttr(key, width.aewp() / 20f);
  }

  /// <summary>
  /// Overwrites the PreferredWidth2 already stored under key, with the raw Int16 and no division by
  /// 20. WriteDxaValue writes such widths back raw.
  /// </summary>
  private void ApplyWidthValue(int key)
  {
    PreferredWidth2 width = gxi.ebh(key) as PreferredWidth2;
    width.aewq((FtsWidth)gxj.ReadByte());
    width.aewq((float)gxj.ReadInt16());
  }

  /// <summary>
  /// Applies only to rows with a point-typed preferred width. The grid-before, grid-after and cell
  /// widths are summed, and when the preferred width exceeds that total and leftIndent is positive,
  /// grid-before is set to the gap. For example, preferred 9000 with two 3000-twip cells and empty
  /// grids gives grid-before 3000.
  /// </summary>
  private void AdjustGridBeforeWidth()
  {
    if (Row.PreferredWidth.aewr() != FtsWidth.Point)
      return;

    int totalWidth = (int)(Row.GridBeforeWidth.aewp() + Row.GridAfterWidth.aewp());
    CellFormatList cellFormats = (CellFormatList)Row.ebg(5100);
    for (int i = 0; i < cellFormats.Count; i++)
    {
      totalWidth += cellFormats.aadz(i).TwipCellWidth;
    }

    if (Row.PreferredWidth.aewp() > totalWidth && leftIndent > 0)
      Row.GridBeforeWidth.aewq(Row.PreferredWidth.aewp() - totalWidth);
  }

  #endregion

  #region Writing

  /// <summary>
  /// Writes one row's length-prefixed sprms and returns the set that points to them. The cell lists
  /// under key 5100 must exist before BuildRowSprms runs, because the row-definition path reads
  /// them. They are removed again at the end so they do not stay on the model.
  /// </summary>
  internal RowSprmSet WriteRow(TableRow row, RowSprmSet cellSprms, BinaryWriter writer, IRowSprmFilter filter)
  {
    CellCollection cells = row.Cells;
    RowFormat rowFormat = row.RowFormat;
    CollectCellFormats(cells, rowFormat, false);
    CollectRevisionCellFormats(cells, rowFormat);
    // When pqn() is false, direct attributes are also collected into SysDirectAttrs, which is the
    // format BuildRowSprms uses in that case.
    if (!filter.pqn())
    {
      rowFormat = (RowFormat)row.RowFormat.SysDirectAttrs;
      CollectCellFormats(cells, rowFormat, true);
      CollectRevisionCellFormats(cells, rowFormat);
    }

    SprmBlock rowSprms = BuildRowSprms(row.RowFormat, true, filter);
    // The offset is taken before the length prefix is written. BuildTablePropsBlock stores it in
    // PTableProps.
    int offset = (int)writer.BaseStream.Position;
    // The ushort prefix counts the cell and row sprm bytes that follow, in that order. A total
    // above 65535 does not fit in the prefix.
    int length = rowSprms.gww().Length + cellSprms.gww().Length;
    writer.Write((ushort)length);
    writer.Write(cellSprms.gww());
    writer.Write(rowSprms.gww());

    SprmBlock tableProps = BuildTablePropsBlock(offset);
    RowSprmSet result = new RowSprmSet(0, tableProps.gww());
    // The returned set starts with the PTableProps sprm. The cell sprms follow, and then a second
    // BuildRowSprms pass with emitRowAttributes false, which produces the row-property sprms.
    result.__n5feceb66ffc86f38d952786c((SprmBlock)cellSprms);
    SprmBlock revisionSprms = BuildRowSprms(row.RowFormat, false, filter);
    result.__n5feceb66ffc86f38d952786c(revisionSprms);

    row.RowFormat.Remove(5100);
    CellAttributes revision = row.RowFormat.FormatRevision;
    if (revision != null)
      revision.egv().Remove(5100);
    return result;
  }

  /// <summary>
  /// Sets the state that the protected override reads: the branch flag, the filter and the
  /// unfiltered source row. The sprms are then produced through gxu. When row attributes are
  /// emitted and pqn() is false, the format passed is the direct-attribute view.
  /// </summary>
  internal SprmBlock BuildRowSprms(RowFormat rowFormat, bool emitRowAttributes, IRowSprmFilter filter)
  {
    this.emitRowAttributes = emitRowAttributes;
    tableOffsets = filter;
    sprmSink.__n5feceb66ffc86f38d952786c(gxk);
    sourceRowFormat = rowFormat;
    RowFormat format = emitRowAttributes && !filter.pqn() ? (RowFormat)rowFormat.SysDirectAttrs : rowFormat;
    return new SprmBlock(this.gxu((WordAttrCollection)format));
  }

  internal CellSprmSet WriteStyleSprms(ConditionalFormatSource source)
  {
    // Rewinds gxk to position 0 and serializes one conditional table style. TIstd is written only
    // when Istd is at least 15.
    gxk.BaseStream.Position = 0L;
    gxi = source.__n4e07408562bedb8b60ce05c1();
    if (source.Istd >= 15)
      gxk.msv(SprmCode.TIstd, source.Istd);

    WriteTableBorders(true);
    WriteDxaValue(SprmCode.TWidthBefore, 4250);
    TableCellSprmWriter.WriteAlignedSprms(Row, SprmCode.TCellPaddingDefault, this, defaultCellSettings);
    WriteDxaValue(SprmCode.TLeftIndent, 4340);

    // For each conditional format code that has a cell format, the value returned by
    // gxu(SprmCode.TCnf, code) is passed back to gxu after that cell's vertical alignment, eight
    // borders and shading are written.
    foreach (ConditionalFormattingCode code in source.jwj().Keys)
    {
      CellFormat cellFormat = source.jwj()[code].adbl();
      if (cellFormat == null)
        continue;

      long cnf = this.gxu(SprmCode.TCnf, code);
      if (cellFormat.uyt(3060))
        gxk.msu(SprmCode.TCellVertAlignStyle, (byte)cellFormat.VerticalAlignment);
      gya(SprmCode.TCellBrcTopStyle, (object)cellFormat.Borders.Top);
      gya(SprmCode.TCellBrcBottomStyle, (object)cellFormat.Borders.Bottom);
      gya(SprmCode.TCellBrcLeftStyle, (object)cellFormat.Borders.Left);
      gya(SprmCode.TCellBrcRightStyle, (object)cellFormat.Borders.Right);
      gya(SprmCode.TCellBrcInsideHStyle, (object)cellFormat.Borders.Horizontal);
      gya(SprmCode.TCellBrcInsideVStyle, (object)cellFormat.Borders.Vertical);
      gya(SprmCode.TCellBrcTL2BRStyle, (object)cellFormat.Borders.DiagonalUp);
      gya(SprmCode.TCellBrcTR2BLStyle, (object)cellFormat.Borders.DiagonalDown);
      gyc(SprmCode.TCellShdStyle, cellFormat.ebg(3170));
      this.gxu(cnf);
    }

    // Band sizes are stored as long by the reader, so they are unboxed as long before narrowing to
    // int.
    if (gxi.uyt(4500))
      gxk.msu(SprmCode.TCHorzBands, (int)(long)gxi.ebg(4500));
    if (gxi.uyt(4510))
      gxk.msu(SprmCode.TCVertBands, (int)(long)gxi.ebg(4510));

    gyc(SprmCode.TCellShdStyle, source.__n4e07408562bedb8b60ce05c1().ebg(3170));
    return new CellSprmSet(gxv());
  }

  protected override void __n5feceb66ffc86f38d952786c()
  {
    // Chooses the sprm sequence from the flag that BuildRowSprms set.
    if (emitRowAttributes)
    {
      WriteRowDefinition();
      return;
    }
    WriteRowProperties();
  }

  private void WriteRowProperties()
  {
    sprmSink.__n5feceb66ffc86f38d952786c(Cells);
    // Writes TDxaGapHalf only when the row has key 4020 and gym() is false. The half gap is the
    // average of both paddings in twips: 5.4 + 5.4 gives 108.
    WriteJustification(false);
    if (Row.uyt(4020) && !gym())
      gxk.msv(SprmCode.TDxaGapHalf, (int)((Row.Paddings.Left + Row.Paddings.Right) * 20f / 2f));

    WriteCantSplit90();
    gxw(SprmCode.TTableHeader, 4040);
    WriteTableBorders(false);
    ProcessRowHeight();
    // Passes sprmSink the gym() flag, both filter offsets and the grid-before width as an integer.
    sprmSink.__n5feceb66ffc86f38d952786c(gym(), tableOffsets.pql(), tableOffsets.pqm(), (int)Row.GridBeforeWidth.aewp());
    sprmSink.aalq(SprmCode.TCellShd);
    WriteTableLook();
    gyb(SprmCode.TFBiDi, 4380);
    gyg(SprmCode.TPositionCode, 63, 64);
    this.gxu(SprmCode.TFrameLeft, 61, 59);
    gxx(SprmCode.TFrameTop, 62, 60);
    if (Row.Positioning.HasKey(67))
      gyf(SprmCode.TFromTextLeft, (object)(short)Math.Round(Row.Positioning.DistanceFromLeft * 20f, 2));
    if (Row.Positioning.HasKey(65))
      gyf(SprmCode.TFromTextTop, (object)(short)Math.Round(Row.Positioning.DistanceFromTop * 20f, 2));

    sprmSink.aalq(SprmCode.TCellShdEx3);
    sprmSink.aalq(SprmCode.TCellShdEx);
    WriteTableBorders(true);
    WritePreferredWidth(SprmCode.TTableWidth, 4230);
    gxy(SprmCode.TFAllowAutoFit, gxi.ebg(4240));
    sprmSink.aalq(SprmCode.TCellShdEx2);
    WriteDxaValue(SprmCode.TWidthBefore, 4250);
    WriteDxaValue(SprmCode.TWidthAfter, 4260);
    sprmSink.aals();
    if (Row.Positioning.HasKey(68))
      gyf(SprmCode.TFromTextRight, (object)(short)Math.Round(Row.Positioning.DistanceFromRight * 20f, 2));
    if (Row.Positioning.HasKey(66))
      gyf(SprmCode.TFromTextBottom, (object)(short)Math.Round(Row.Positioning.DistanceFromBottom * 20f, 2));

    TableCellSprmWriter.WriteCellSprmsDefault(Cells, SprmCode.TCellPadding, sprmSink);
    CellFormatSerializer.WriteCellAlignSprm(gxk, SprmCode.TCellSpacingDefault, CellAlign.Box, Row.ebg(4290));
    if (!gym())
      TableCellSprmWriter.WriteSprmsSorted(Row, SprmCode.TCellPaddingDefault, this);

    sprmSink.__n5feceb66ffc86f38d952786c();
    gyf(SprmCode.TTableShd, 4330);
    WriteDxaValue(SprmCode.TLeftIndent, 4340);
    gxz(SprmCode.TFCantOverlap, 4350);
    gxz(SprmCode.TFCantSplit, 4360);
    sprmSink.aalq(SprmCode.TCellShdExRaw);
    sprmSink.aalq(SprmCode.TCellShdExRaw2);
    sprmSink.aalq(SprmCode.TCellShdExRaw3);
    gxy(SprmCode.TRsidTr, 4400);
    gyb(SprmCode.TJcEx, 4010);

    // When the row carries a format change, gxi is temporarily switched to the revision format so
    // the TPropRMark/TWall pair describes the revision. gxi is then restored.
    if ((gxi as RowFormat).IsChangedFormat)
    {
      WordAttrCollection current = gxi;
      gxi = gxi.FormatRevision.egv();
      this.gxu(SprmCode.TPropRMark, SprmCode.TWall);
      gxi = current;
    }
  }

  /// <summary>
  /// Writes the row definition: left edge, cell positions, style index, height, cell shading and
  /// per-cell flags. Cell values come from the key-5100 lists built in WriteRow.
  /// </summary>
  private void WriteRowDefinition()
  {
    sprmSink.__n5feceb66ffc86f38d952786c((CellFormatList)Row.ebg(5100));
    int gapHalf = (int)((Row.Paddings.Left + Row.Paddings.Right) * 20f / 2f);
    // TDxaLeft is the filter offset plus the half gap plus the grid-before width. For example,
    // offset 0, paddings 5.4 + 5.4 and grid-before 0 give 108.
    gxk.msv(SprmCode.TDxaLeft, tableOffsets.pql() + gapHalf + (int)Row.GridBeforeWidth.aewp());
    sprmSink.__n5feceb66ffc86f38d952786c(gym());
    // aalp(false) before the cell column sprms and aalp(true) later bracket the two groups of
    // per-cell sprms written in between.
    sprmSink.aalp(false);
    TableCellSprmWriter.WriteCellSprms((CellFormatList)Row.ebg(5100), 3010, SprmCode.TDxaCol, sprmSink);

    if (CanWriteIstd())
    {
      // The default istd is 11. The table style's index from mwc replaces it unless mwc returns
      // 4095.
      int istd = 11;
      if (Row.OwnerRow.OwnerTable.TableStyle is Style)
      {
        int styleIndex = Row.Document.Styles.DocStyleCollection.mwc(Row.OwnerRow.OwnerTable.TableStyle as Style);
        if (styleIndex != 4095)
          istd = styleIndex;
      }
      gxk.msv(SprmCode.TIstd, istd);
    }

    if (!gym() && gapHalf != 0)
      gxk.msv(SprmCode.TDxaGapHalf, gapHalf);

    WriteCantSplit90();
    gxw(SprmCode.TTableHeader, 4040);
    ProcessRowHeight();
    CellFormatList cellFormats = (CellFormatList)sourceRowFormat.ebg(5100);
    sprmSink.__n5feceb66ffc86f38d952786c(cellFormats, SprmCode.TCellShd);
    gyb(SprmCode.TFBiDi, 4380);
    WriteTableLook();
    gyg(SprmCode.TPositionCode, 63, 64);
    this.gxu(SprmCode.TFrameLeft, 61, 59);
    gxx(SprmCode.TFrameTop, 62, 60);
    if (Row.Positioning.HasKey(67))
      gyf(SprmCode.TFromTextLeft, (object)(short)Math.Round(Row.Positioning.DistanceFromLeft * 20f, 2));
    if (Row.Positioning.HasKey(65))
      gyf(SprmCode.TFromTextTop, (object)(short)Math.Round(Row.Positioning.DistanceFromTop * 20f, 2));

    sprmSink.__n5feceb66ffc86f38d952786c(cellFormats, SprmCode.TCellShdEx3);
    sprmSink.__n5feceb66ffc86f38d952786c(cellFormats, SprmCode.TCellShdEx);
    sprmSink.aalq();
    WriteTableBorders(true);
    WritePreferredWidth(SprmCode.TTableWidth, 4230);
    gxy(SprmCode.TFAllowAutoFit, gxi.ebh(4240));
    sprmSink.__n5feceb66ffc86f38d952786c(cellFormats, SprmCode.TCellShdEx2);
    WriteDxaValue(SprmCode.TWidthBefore, 4250);
    WriteDxaValue(SprmCode.TWidthAfter, 4260);
    TableCellSprmWriter.WriteCellSprms(cellFormats, 3050, SprmCode.TTextFlow, sprmSink);
    TableCellSprmWriter.WriteCellSprms(cellFormats, 3060, SprmCode.TVertAlign, sprmSink);
    if (Row.Positioning.HasKey(68))
      gyf(SprmCode.TFromTextRight, (object)(short)Math.Round(Row.Positioning.DistanceFromRight * 20f, 2));
    if (Row.Positioning.HasKey(66))
      gyf(SprmCode.TFromTextBottom, (object)(short)Math.Round(Row.Positioning.DistanceFromBottom * 20f, 2));

    sprmSink.aalr();
    sprmSink.aalp(true);
    TableCellSprmWriter.WriteCellSprms(cellFormats, 3190, SprmCode.TFitText, sprmSink);
    TableCellSprmWriter.WriteCellSprms(cellFormats, 3180, SprmCode.TFCellNoWrap, sprmSink);
    TableCellSprmWriter.WriteCellSprmsSorted(cellFormats, SprmCode.TSetBrc, sprmSink, defaultBorderSettings);
    TableCellSprmWriter.WriteCellSprms(cellFormats, 3220, SprmCode.TCellHideMark, sprmSink);
    sprmSink.__n5feceb66ffc86f38d952786c();

    object cantOverlap = null;
    if (Row.Positioning.uyt(69))
      cantOverlap = !(bool)Row.Positioning.ebh(69);
    gxx(SprmCode.TFCantOverlap, cantOverlap);

    if ((gxi as RowFormat).IsChangedFormat)
    {
      WordAttrCollection current = gxi;
      gxi = gxi.FormatRevision.egv();
      this.gxu(SprmCode.TPropRMark, SprmCode.TWall);
      gxi = current;
    }

    TableCellSprmWriter.WriteCellSprmsDefault(cellFormats, SprmCode.TCellPadding, sprmSink);
    CellFormatSerializer.WriteCellAlignSprm(gxk, SprmCode.TCellSpacingDefault, CellAlign.Box, Row.ebg(4290));
    gyf(SprmCode.TTableShd, 4330);
    TableCellSprmWriter.WriteSprmsSorted(Row, SprmCode.TCellPaddingDefault, this);
    gxz(SprmCode.TFCantSplit, 4360);
    sprmSink.aalq(SprmCode.TCellShdExRaw);
    sprmSink.aalq(SprmCode.TCellShdExRaw2);
    sprmSink.aalq(SprmCode.TCellShdExRaw3);
    WriteDxaValue(SprmCode.TLeftIndent, 4340);
    gxy(SprmCode.TRsidTr, 4400);
    WriteJustification(true);
  }

  /// <summary>
  /// Returns true as soon as any cell has a horizontal or vertical merge other than None.
  /// </summary>
  private bool HasMergedCells()
  {
    for (int i = 0; i < Cells.Count; i++)
    {
      if (Cells.aadz(i).HorizontalMerge != CellMerge.None)
        return true;
      if (Cells.aadz(i).VerticalMerge != CellMerge.None)
        return true;
    }
    return false;
  }

  private void WriteCantSplit90()
  {
    // Any merged cell forces TFCantSplit90 to true, whatever key 4360 holds. Otherwise the sprm is
    // written only when 4360 is set.
    if (HasMergedCells())
    {
      gxk.msw(SprmCode.TFCantSplit90, true);
      return;
    }
    if (gxi.HasKey(4360))
      gxz(SprmCode.TFCantSplit90, 4360);
  }

  private bool CanWriteIstd()
  {
    return !gym();
  }

  /// <summary>
  /// Stores a new cell list under key 5100 on each call, replacing any earlier one. With
  /// directOnly, each cell contributes its SysDirectAttrs instead of its full format.
  /// </summary>
  private static void CollectCellFormats(CellCollection cells, RowFormat rowFormat, bool directOnly)
  {
    CellFormatList cellFormats = new CellFormatList();
    rowFormat.SetAttr(5100, cellFormats);
    foreach (TableCell cell in cells)
    {
      cellFormats.Add(directOnly ? cell.CellFormat.SysDirectAttrs : cell.CellFormat);
    }
  }

  /// <summary>
  /// Only rows with a format revision get a revision cell list. Cells without their own revision
  /// contribute the shared defaultCellFormat, so indices line up with the cells.
  /// </summary>
  private void CollectRevisionCellFormats(CellCollection cells, RowFormat rowFormat)
  {
    if (!rowFormat.HasFormatRevision)
      return;

    CellAttributes revision = rowFormat.FormatRevision;
    RowFormat revisionRow = (RowFormat)revision.egv();
    CellFormatList cellFormats = new CellFormatList();
    revisionRow.SetAttr(5100, cellFormats);
    foreach (TableCell cell in cells)
    {
      CellAttributes cellRevision = cell.CellFormat.FormatRevision;
      WordAttrCollection format = cellRevision != null ? cellRevision.egv() : defaultCellFormat;
      cellFormats.Add(format);
    }
  }

  /// <summary>
  /// Rewinds gxk to position 0 and writes a single PTableProps sprm carrying the offset of the
  /// row's length prefix.
  /// </summary>
  private SprmBlock BuildTablePropsBlock(int offset)
  {
    gxk.BaseStream.Position = 0L;
    gxk.msx(SprmCode.PTableProps, offset);
    return new SprmBlock(gxv());
  }

  /// <summary>
  /// Nothing is written unless key 4010 is present and non-null. The flag selects between the two
  /// sprm codes 0x548A and 0x5400.
  /// </summary>
  private void WriteJustification(bool isExtended)
  {
    if (!Row.HasKey(4010))
      return;
    object alignment = Row.ebg(4010);
    if (alignment == null)
      return;
    gxk.msv(isExtended ? (SprmCode)0x548A : (SprmCode)0x5400, (int)alignment);
  }

  /// <summary>
  /// Falls back to the owning table's format when the row's borders are default and an owner row
  /// exists. Nothing is written if those borders are default too.
  /// </summary>
  private void WriteTableBorders(bool isNew)
  {
    RowFormat border = Row;
    if (Row.Borders.IsDefault && Row.OwnerRow != null)
      border = Row.OwnerRow.OwnerTable.TableFormat;
    if (border.Borders.IsDefault)
      return;

    gxk.msw(isNew ? SprmCode.TTableBorders : SprmCode.TTableBorders80);
    // The length byte is six times BorderSerializer.afho(isNew). Six border records follow in the
    // order Top, Left, Bottom, Right, Horizontal, Vertical.
    gxk.Write((byte)(BorderSerializer.afho(isNew) * 6));
    BorderSerializer.afho(border.Borders.Top, (BinaryWriter)gxk, false, isNew);
    BorderSerializer.afho(border.Borders.Left, (BinaryWriter)gxk, false, isNew);
    BorderSerializer.afho(border.Borders.Bottom, (BinaryWriter)gxk, false, isNew);
    BorderSerializer.afho(border.Borders.Right, (BinaryWriter)gxk, false, isNew);
    BorderSerializer.afho(border.Borders.Horizontal, (BinaryWriter)gxk, false, isNew);
    BorderSerializer.afho(border.Borders.Vertical, (BinaryWriter)gxk, false, isNew);
  }

  void ProcessRowHeight()
  {
    // Writes a height only when the height type or the height value is set. The height is in
    // twips, negated for Exactly, matching the reader's sign rule. For example, 15 pt exactly is
    // written as -300. A zero height reads back as Auto whatever its type.
    if (!Row.uyt(4110) && !Row.uyt(4120))
      return;

    int dxaRow = FloatComparer.aayf(Row.Height * 20f, 0);
    if (Row.HeightType == TableRowHeightType.Exactly && dxaRow > 0)
      dxaRow = -dxaRow;

    gxk.msv(SprmCode.TDyaRowHeight, dxaRow);
  }

  private void WriteTableLook()
  {
    // The table look is skipped when gym() is true or the option still equals Default2003, the
    // value UpdateSprm presets. The leading zero short mirrors the one the TTlp reader skips.
    if (gym() || Row.TableOption == TableStyleOptions.Default2003)
      return;
    gxk.msw(SprmCode.TTlp);
    gxk.Write((short)0);
    gxk.Write((short)TableOptionConverter.vef(Row.TableOption));
  }

  private void WritePreferredWidth(SprmCode sprm, int key)
  {
    // A default width falls back to the owning table's preferred width. A null result writes
    // nothing.
    PreferredWidth2 width = (PreferredWidth2)Row.ebh(key);
    if (width.IsDefault)
    {
      Table table = Row.OwnerRow.OwnerTable;
      if (table != null)
        width = table.PreferredTableWidth;
    }
    if (width == null)
      return;

    gxk.msw(sprm);
    gxk.Write((byte)width.aewr());
    short value;
    // Percentages are written in fiftieths (100 becomes 5000), and every other type writes the
    // stored value unchanged.
    if (width.aewr() != FtsWidth.Percentage)
      value = (short)width.aewp();
    else
      value = (short)(width.aewp() * 50f);
    gxk.Write(value);
  }

  private void WriteDxaValue(SprmCode sprm, int key)
  {
    object value = Row.ebg(key);
    // Requires a non-null value and the key present. A PreferredWidth2 value is written raw. A
    // float value is treated as points and rounded to twips, so 36 becomes 720. The width-type
    // byte is always 3.
    if (value == null || !Row.HasKey(key))
      return;

    gxk.msw(sprm);
    gxk.Write((byte)3);
    int dxa;
    if (value is PreferredWidth2)
      dxa = (int)(value as PreferredWidth2).aewp();
    else
      dxa = (int)Math.Round((float)value * 20f);
    gxk.Write((short)dxa);
  }

  #endregion

  private RowFormat Row
  {
    // An explicit cast, so it throws InvalidCastException whenever gxi currently holds a non-null
    // CellFormat or any other non-RowFormat collection.
    get { return (RowFormat)gxi; }
  }

  private CellFormatList Cells
  {
    get { return Row.CellsPr; }
  }

  internal bool BufferMode
  {
    // Forwards the flag to rowSprmEmitter.mtf(bool).
    set { rowSprmEmitter.mtf(value); }
  }

  private bool IsNewFormat
  {
    // True when nFib is at least 0x0101. This decides whether TFCantSplit90 and the plain shading
    // sprms are applied when reading.
    get { return (int)nFib >= 0x0101; }
  }
}
