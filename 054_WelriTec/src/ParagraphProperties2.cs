using System;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Core.Biff_Records;

[CLSCompliant(false)]
internal class ParagraphProperties2
{
	  internal const int MaxDepth = 6;
	  private ParagraphProperties2 _parent;
	  private ParagraphRecord _record;
	  private BorderRecord _widthFormat;
	  private BorderRecord _cellPadding;
	  private BorderRecord _cellWidth;
	  private BorderRecord _cellMargin;
	  private BorderRecord _preferredHeight;
	  private BorderRecord _tableWidth;
	  private bool _enabled = true;

	  internal ParagraphProperties2()
	  {
		  _record = new ParagraphRecord();
	  }

	  internal ParagraphProperties2( ParagraphRecord record )
	  {
		  _record = record;
	  }

	  internal ParagraphProperties2( ParagraphRecord record, ParagraphProperties2 parent )
	  {
		  _record = record;
		  _parent = parent;
	  }

	  internal short LeftIndent
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.LeftIndent : (short)0;
			  return Sprms.GetShortOrDefault(17495, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(17495, value);
		  }
	  }

	  internal short RightIndent
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.RightIndent : (short)0;
			  return Sprms.GetShortOrDefault(17494, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(17494, value);
		  }
	  }

	  internal short FirstLineIndent
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.FirstLineIndent : (short)0;
			  return Sprms.GetShortOrDefault(17493, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(17493, value);
		  }
	  }

	  internal ParagraphProperties2 Parent
	  {
		  get
		  {
			  return _parent;
		  }
		  set
		  {
			  _parent = value;
		  }
	  }

	  internal PropertyCollection Sprms
	  {
		  get
		  {
			  return _record.Sprms;
		  }
	  }

	  internal ParagraphRecord Container
	  {
		  get
		  {
			  return _record;
		  }
	  }

	  // The record under the name WordBinaryDocument.WriteStyles uses.
	  internal ParagraphRecord ToRecord() { return _record; }

	  internal ParagraphJustify Alignment
	  {
		  get
		  {
			  ParagraphJustify inherited = _parent != null ? _parent.Alignment : ParagraphJustify.Left;
			  return (ParagraphJustify)Sprms.GetByteOrDefault(9219, (byte)inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9219, (byte)value);
		  }
	  }

	  internal bool KeepTogether
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.KeepTogether;
			  return Sprms.GetBoolOrDefault(9221, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9221, value);
		  }
	  }

	  internal bool WidowControl
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.WidowControl;
			  return Sprms.GetBoolOrDefault(9222, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9222, value);
		  }
	  }

	  internal bool PageBreakBefore
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.PageBreakBefore;
			  return Sprms.GetBoolOrDefault(9223, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9223, value);
		  }
	  }

	  internal short SpaceBefore
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.SpaceBefore : (short)0;
			  return Sprms.GetShortOrDefault(33809, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(33809, value);
		  }
	  }

	  internal short SpaceAfter
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.SpaceAfter : (short)0;
			  return Sprms.GetShortOrDefault(33807, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(33807, value);
		  }
	  }

	  internal short LineSpacing
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.LineSpacing : (short)0;
			  return Sprms.GetShortOrDefault(33806, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(33806, value);
		  }
	  }

	  internal ushort LineHeight
	  {
		  get
		  {
			  ushort inherited = _parent != null ? _parent.LineHeight : (ushort)0;
			  return Sprms.GetUShortOrDefault(42003, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(42003, value);
		  }
	  }

	  internal ushort HeightRuleFlags
	  {
		  get
		  {
			  ushort inherited = _parent != null ? _parent.HeightRuleFlags : (ushort)0;
			  return Sprms.GetUShortOrDefault(42004, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(42004, value);
		  }
	  }

	  internal short TabPosition
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.TabPosition : (short)0;
			  return Sprms.GetShortOrDefault(17453, inherited);
		  }
	  }

	  internal ShadingRecord TabDefinition
	  {
		  get
		  {
			  return new ShadingRecord(TabPosition);
		  }
		  set
		  {
			  Sprms.SetValue(17453, value.ToInt16());
		  }
	  }

	  internal byte[] ShadingData
	  {
		  get
		  {
			  byte[] inherited = _parent != null ? _parent.ShadingData : null;
			  byte[] data = Sprms.GetBytes(50765);
			  if ( data != null )
				  return data;
			  return inherited;
		  }
	  }

	  internal ShadingRecord Shading
	  {
		  get
		  {
			  byte[] data = ShadingData;
			  ShadingRecord shading = new ShadingRecord();
			  if ( data != null )
				  shading.Parse(data, 0);
			  return shading;
		  }
		  set
		  {
			  Sprms.SetValue(50765, value.ToBytes());
		  }
	  }

	  internal bool IsBidirectional
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.IsBidirectional;
			  return Sprms.GetBoolOrDefault(9265, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9265, value);
		  }
	  }

	  internal bool SuppressAutoHyphens
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.SuppressAutoHyphens;
			  return Sprms.GetBoolOrDefault(9272, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9272, value);
		  }
	  }

	  internal bool ContextualSpacing
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.ContextualSpacing;
			  return Sprms.GetBoolOrDefault(9271, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9271, value);
		  }
	  }

	  internal bool MirrorIndents
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.MirrorIndents;
			  return Sprms.GetBoolOrDefault(9287, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9287, value);
		  }
	  }

	  internal bool SuppressLineNumbers
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.SuppressLineNumbers;
			  return Sprms.GetBoolOrDefault(9288, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9288, value);
		  }
	  }

	  internal bool IsEnabled
	  {
		  get
		  {
			  return _enabled;
		  }
		  set
		  {
			  _enabled = value;
		  }
	  }

	  internal short FrameHeight
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.FrameHeight : (short)-1;
			  return Sprms.GetShortOrDefault(17931, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(17931, value);
		  }
	  }

	  internal short ResolvedFrameHeight
	  {
		  get
		  {
			  WordSprm sprm = FindSprm(17931);
			  if ( sprm == null )
				  return 32767;
			  return sprm.GetOperandInt16();
		  }
	  }

	  internal byte CellVerticalMerge
	  {
		  get
		  {
			  byte inherited = _parent != null ? _parent.CellVerticalMerge : (byte)255;
			  return Sprms.GetByteOrDefault(9792, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9792, value);
		  }
	  }

	  internal byte TableCellSpacing
	  {
		  get
		  {
			  byte inherited = _parent != null ? _parent.TableCellSpacing : (byte)0;
			  return Sprms.GetByteOrDefault(9738, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9738, value);
		  }
	  }

	  internal byte TableCellSpacingOrDefault
	  {
		  get
		  {
			  WordSprm sprm = FindSprm(9738);
			  if ( sprm == null )
				  return 255;
			  return sprm.GetOperandByte();
		  }
	  }

	  internal bool HasCellSpacing
	  {
		  get
		  {
			  if ( FrameHeight > 0 )
				  return TableCellSpacing >= 0;
			  return false;
		  }
	  }

	  internal byte[] TableBorderData
	  {
		  get
		  {
			  return Sprms.GetBytes(50701);
		  }
		  set
		  {
			  Sprms.SetValue(50701, value);
		  }
	  }

	  internal byte[] TableShadingData
	  {
		  get
		  {
			  return Sprms.GetBytes(50709);
		  }
		  set
		  {
			  Sprms.SetValue(50709, value);
		  }
	  }

	  internal SprmOperand TableBorders
	  {
		  get
		  {
			  return new SprmOperand(Sprms, 50701);
		  }
		  set
		  {
			  value.SaveTo(Sprms, 50701);
		  }
	  }

	  internal ushort TableCellMargin
	  {
		  get
		  {
			  ushort inherited = _parent != null ? _parent.TableCellMargin : (ushort)4;
			  return Sprms.GetUShortOrDefault(17465, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(17465, value);
		  }
	  }

	  internal SprmOperand TableShadingObject
	  {
		  get
		  {
			  return new SprmOperand(Sprms, 50709);
		  }
	  }

	  internal ByteArrayOperand TableBorderRecord
	  {
		  get
		  {
			  byte[] data = Sprms.GetBytes(25618);
			  ByteArrayOperand operand = new ByteArrayOperand();
			  if ( data != null )
				  operand.Data = data;
			  return operand;
		  }
		  set
		  {
			  Sprms.SetValue(25618, value.Data);
		  }
	  }

	  internal byte TableOverlap
	  {
		  get
		  {
			  byte inherited = _parent != null ? _parent.TableOverlap : (byte)0;
			  return Sprms.GetByteOrDefault(9307, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9307, value);
		  }
	  }

	  internal byte TableJustification
	  {
		  get
		  {
			  byte inherited = _parent != null ? _parent.TableJustification : (byte)0;
			  return Sprms.GetByteOrDefault(9308, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9308, value);
		  }
	  }

	  internal byte CellVerticalMergeValue
	  {
		  get
		  {
			  byte inherited = _parent != null ? _parent.CellVerticalMergeValue : (byte)255;
			  return Sprms.GetByteOrDefault(9792, inherited);
		  }
	  }

	  internal bool AllowAutoFit
	  {
		  get
		  {
			  return Sprms.GetBoolOrDefault(9269, true);
		  }
		  set
		  {
			  Sprms.SetValue(9269, value);
		  }
	  }

	  internal bool CellNoWrap
	  {
		  get
		  {
			  byte[] data = Sprms.GetBytes(50751);
			  if ( data == null )
				  data = Sprms.GetBytes(50799);
			  if ( data == null )
				  return false;
			  return data[0] == 1;
		  }
		  set
		  {
			  byte[] data = new byte[7];
			  data[0] = 1;
			  Sprms.SetValue(50799, data);
		  }
	  }

	  internal bool TableHeaderRow
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.TableHeaderRow;
			  return Sprms.GetBoolOrDefault(9325, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9325, value);
		  }
	  }

	  internal bool TableHeaderRepeat
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.TableHeaderRepeat;
			  return Sprms.GetBoolOrDefault(9258, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9258, value);
		  }
	  }

	  internal bool CantSplitRow
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.CantSplitRow;
			  return Sprms.GetBoolOrDefault(9281, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9281, value);
		  }
	  }

	  internal ParagraphJustify RowAlignment
	  {
		  get
		  {
			  ParagraphJustify inherited = _parent != null ? _parent.RowAlignment : ParagraphJustify.Left;
			  return (ParagraphJustify)Sprms.GetByteOrDefault(9313, (byte)inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9313, (byte)value);
		  }
	  }

	  internal short RowIndent
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.RowIndent : (short)0;
			  return Sprms.GetShortOrDefault(33888, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(33888, value);
		  }
	  }

	  internal short CellSpacing
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.CellSpacing : (short)0;
			  return Sprms.GetShortOrDefault(33886, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(33886, value);
		  }
	  }

	  internal short ColumnWidth
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.ColumnWidth : (short)0;
			  return Sprms.GetShortOrDefault(33885, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(33885, value);
		  }
	  }

	  internal BorderRecord PreferredWidth
	  {
		  get
		  {
			  byte[] data = Sprms.GetBytes(25636);
			  if ( data == null )
				  _widthFormat = new BorderRecord();
			  else
				  _widthFormat = new BorderRecord(data, 0);
			  return _widthFormat;
		  }
		  set
		  {
			  if ( value == null )
				  return;
			  _widthFormat = value;
			  byte[] data = new byte[4];
			  value.WriteCompact(data, 0);
			  Sprms.SetValue(25636, data);
		  }
	  }

	  internal BorderRecord PreferredHeight
	  {
		  get
		  {
			  byte[] data = Sprms.GetBytes(25640);
			  if ( data == null )
				  _preferredHeight = new BorderRecord();
			  else
				  _preferredHeight = new BorderRecord(data, 0);
			  return _preferredHeight;
		  }
		  set
		  {
			  if ( value == null )
				  return;
			  _preferredHeight = value;
			  byte[] data = new byte[4];
			  value.WriteCompact(data, 0);
			  Sprms.SetValue(25640, data);
		  }
	  }

	  internal BorderRecord TableWidthValue
	  {
		  get
		  {
			  byte[] data = Sprms.GetBytes(26153);
			  if ( data == null )
				  _tableWidth = new BorderRecord();
			  else
				  _tableWidth = new BorderRecord(data, 0);
			  return _tableWidth;
		  }
		  set
		  {
			  if ( value == null )
				  return;
			  _tableWidth = value;
			  byte[] data = new byte[4];
			  value.WriteCompact(data, 0);
			  Sprms.SetValue(26153, data);
		  }
	  }

	  internal BorderRecord CellWidthValue
	  {
		  get
		  {
			  byte[] data = Sprms.GetBytes(25638);
			  if ( data == null )
				  _cellWidth = new BorderRecord();
			  else
				  _cellWidth = new BorderRecord(data, 0);
			  return _cellWidth;
		  }
		  set
		  {
			  if ( value == null )
				  return;
			  _cellWidth = value;
			  byte[] data = new byte[4];
			  value.WriteCompact(data, 0);
			  Sprms.SetValue(25638, data);
		  }
	  }

	  internal BorderRecord CellPaddingValue
	  {
		  get
		  {
			  byte[] data = Sprms.GetBytes(25637);
			  if ( data == null )
				  _cellPadding = new BorderRecord();
			  else
				  _cellPadding = new BorderRecord(data, 0);
			  return _cellPadding;
		  }
		  set
		  {
			  if ( value == null )
				  return;
			  _cellPadding = value;
			  byte[] data = new byte[4];
			  value.WriteCompact(data, 0);
			  Sprms.SetValue(25637, data);
		  }
	  }

	  internal BorderRecord CellMarginValue
	  {
		  get
		  {
			  byte[] data = Sprms.GetBytes(25639);
			  if ( data == null )
				  _cellMargin = new BorderRecord();
			  else
				  _cellMargin = new BorderRecord(data, 0);
			  return _cellMargin;
		  }
		  set
		  {
			  if ( value == null )
				  return;
			  _cellMargin = value;
			  byte[] data = new byte[4];
			  value.WriteCompact(data, 0);
			  Sprms.SetValue(25639, data);
		  }
	  }

	  internal BorderRecord ShadingFill
	  {
		  get
		  {
			  byte[] data = Sprms.GetBytes(50766);
			  _widthFormat = new BorderRecord();
			  if ( data != null )
				  _widthFormat.ReadExtended(data, 0);
			  return _widthFormat;
		  }
		  set
		  {
			  if ( value == null )
				  return;
			  _widthFormat = value;
			  byte[] data = new byte[8];
			  value.WriteExtended(data, 0);
			  Sprms.SetValue(50766, data);
		  }
	  }

	  internal BorderRecord ShadingBackground
	  {
		  get
		  {
			  byte[] data = Sprms.GetBytes(50768);
			  _widthFormat = new BorderRecord();
			  if ( data != null )
				  _widthFormat.ReadExtended(data, 0);
			  return _widthFormat;
		  }
		  set
		  {
			  if ( value == null )
				  return;
			  _widthFormat = value;
			  byte[] data = new byte[8];
			  value.WriteExtended(data, 0);
			  Sprms.SetValue(50768, data);
		  }
	  }

	  internal BorderRecord ShadingForeground
	  {
		  get
		  {
			  byte[] data = Sprms.GetBytes(50767);
			  _widthFormat = new BorderRecord();
			  if ( data != null )
				  _widthFormat.ReadExtended(data, 0);
			  return _widthFormat;
		  }
		  set
		  {
			  if ( value == null )
				  return;
			  _widthFormat = value;
			  byte[] data = new byte[8];
			  value.WriteExtended(data, 0);
			  Sprms.SetValue(50767, data);
		  }
	  }

	  internal BorderRecord ShadingPattern
	  {
		  get
		  {
			  byte[] data = Sprms.GetBytes(50769);
			  _widthFormat = new BorderRecord();
			  if ( data != null )
				  _widthFormat.ReadExtended(data, 0);
			  return _widthFormat;
		  }
		  set
		  {
			  if ( value == null )
				  return;
			  _widthFormat = value;
			  byte[] data = new byte[8];
			  value.WriteExtended(data, 0);
			  Sprms.SetValue(50769, data);
		  }
	  }

	  internal bool Bold
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.Bold;
			  return Sprms.GetBoolOrDefault(9238, inherited);
		  }
		  set
		  {
			  if ( value )
				  Sprms.SetValue(9238, value);
			  else
				  Sprms.RemoveById(9238);
		  }
	  }

	  internal bool BoldInherited
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.BoldInherited;
			  if ( !Sprms.GetBoolOrDefault(9239, inherited) )
				  return false;
			  return Sprms.GetBoolOrDefault(9238, inherited);
		  }
	  }

	  internal bool BoldCs
	  {
		  set
		  {
			  Sprms.SetValue(9239, value);
		  }
	  }

	  internal ushort ShapeId
	  {
		  get
		  {
			  ushort inherited = _parent != null ? _parent.ShapeId : (ushort)0;
			  return Sprms.GetUShortOrDefault(38401, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(38401, value);
		  }
	  }

	  internal ushort Spacing
	  {
		  get
		  {
			  ushort inherited = _parent != null ? _parent.Spacing : (ushort)0;
			  short spacing = (short)Sprms.GetUShortOrDefault(37895, inherited);
			  return (ushort)(spacing < 0 ? -spacing : spacing);
		  }
		  set
		  {
			  Sprms.SetValue(37895, value);
		  }
	  }

	  internal ushort ShapeFlags
	  {
		  get
		  {
			  ushort inherited = _parent != null ? _parent.ShapeFlags : (ushort)0;
			  return Sprms.GetUShortOrDefault(38402, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(38402, value);
		  }
	  }

	  internal StyleSet Borders
	  {
		  get
		  {
			  return new StyleSet(Sprms);
		  }
		  set
		  {
			  byte[] data = new byte[24];
			  for ( int i = 0; i < 6; i++ )
				  value[i].WriteCompact(data, i * 4);
			  Sprms.SetValue(54789, data);
		  }
	  }

	  internal StyleSet CellBorders
	  {
		  get
		  {
			  byte[] data = Sprms.GetBytes(54803);
			  StyleSet borders = new StyleSet();
			  if ( data == null )
				  data = new byte[48];
			  for ( int i = 0; i < 6; i++ )
			  {
				  borders[i] = new BorderRecord();
				  borders[i].ReadExtended(data, i * 8);
			  }
			  return borders;
		  }
		  set
		  {
			  byte[] data = new byte[48];
			  for ( int i = 0; i < 6; i++ )
				  value[i].WriteExtended(data, i * 8);
			  Sprms.SetValue(54803, data);
		  }
	  }

	  internal TableLayout Outline
	  {
		  get
		  {
			  return Sprms.GetCursor();
		  }
#if WELRITEC_DOC_WRITER_UNUSED // set only by the out .doc writer (ChunkWriter.WriteRowEnd/WriteChunk); PropertyCollection.SetCursor is under the same #if
		  set
		  {
			  Sprms.SetCursor(value);
		  }
#endif
	  }

	  internal int TabCount
	  {
		  get
		  {
			  return Sprms.GetInt32OrDefault(26185, 1);
		  }
		  set
		  {
			  if ( value > 0 )
				  Sprms.SetValue(26185, value);
			  else
				  Sprms.RemoveById(26185);
		  }
	  }

	  internal bool Hidden
	  {
		  get
		  {
			  return Sprms.GetByteOrDefault(9291, 0) == 1;
		  }
		  set
		  {
			  Sprms.SetValue(9291, value);
		  }
	  }

	  internal bool Vanish
	  {
		  get
		  {
			  return Sprms.GetBoolOrDefault(9292, false);
		  }
		  set
		  {
			  Sprms.SetValue(9292, value);
		  }
	  }

	  internal bool KeepLines
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.KeepLines;
			  return Sprms.GetBoolOrDefault(13315, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(13315, value);
		  }
	  }

	  internal bool PageBreakInside
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.PageBreakInside;
			  return Sprms.GetBoolOrDefault(13414, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(13414, value);
		  }
	  }

	  internal ParagraphJustify CharacterAlignment
	  {
		  get
		  {
			  ParagraphJustify inherited = _parent != null ? _parent.CharacterAlignment : ParagraphJustify.Left;
			  return (ParagraphJustify)Sprms.GetShortOrDefault(21504, (short)inherited);
		  }
		  set
		  {
			  Sprms.SetValue(21504, (short)value);
		  }
	  }

	  internal ParagraphJustify TextAlignment
	  {
		  get
		  {
			  ParagraphJustify inherited = _parent != null ? _parent.TextAlignment : ParagraphJustify.Left;
			  return (ParagraphJustify)Sprms.GetShortOrDefault(21642, (short)inherited);
		  }
		  set
		  {
			  Sprms.SetValue(21642, (short)value);
		  }
	  }

	  internal bool Collapsed
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.Collapsed;
			  return Sprms.GetBoolOrDefault(22027, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(22027, value);
		  }
	  }

	  internal bool SnapToGrid
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.SnapToGrid;
			  return Sprms.GetBoolOrDefault(21860, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(21860, value);
		  }
	  }

	  internal short OffsetValue
	  {
		  get
		  {
			  byte[] data = Sprms.GetBytes(63073);
			  if ( data != null && data.Length == 3 )
				  return BitConverter.ToInt16(data, 1);
			  if ( _parent != null )
				  return _parent.OffsetValue;
			  return 0;
		  }
		  set
		  {
			  byte[] bytes = BitConverter.GetBytes(value);
			  byte[] data = new byte[3];
			  data[0] = 3;
			  data[1] = bytes[0];
			  data[2] = bytes[1];
			  Sprms.SetValue(63073, data);
		  }
	  }

	  private short DropCapData
	  {
		  get
		  {
			  short inherited = _parent != null ? (short)_parent.DropCapPosition : (short)8;
			  return Sprms.GetShortOrDefault(17452, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(17452, value);
		  }
	  }

	  internal DropCapPosition2 DropCapPosition
	  {
		  get
		  {
			  return (DropCapPosition2)(DropCapData & 7);
		  }
		  set
		  {
			  int lines = DropCapLines;
			  DropCapData = (short)((int)value | lines << 3);
		  }
	  }

	  internal int DropCapLines
	  {
		  get
		  {
			  return (DropCapData & 248) >> 3;
		  }
		  set
		  {
			  int position = (int)DropCapPosition;
			  DropCapData = (short)(position | value << 3);
		  }
	  }

	  internal short AbsoluteSize
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.AbsoluteSize : (short)0;
			  return Sprms.GetShortOrDefault(33816, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(33816, value);
		  }
	  }

	  internal short RelativeSize
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.RelativeSize : (short)0;
			  return Sprms.GetShortOrDefault(33817, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(33817, value);
		  }
	  }

	  internal short MarginTop
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.MarginTop : (short)0;
			  return Sprms.GetShortOrDefault(33818, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(33818, value);
		  }
	  }

	  internal short Height
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.Height : (short)0;
			  return Sprms.GetShortOrDefault(17451, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(17451, value);
		  }
	  }

	  internal FrameSizeRule FrameHeightRule
	  {
		  get
		  {
			  if ( MarginTop == 0 )
				  return FrameSizeRule.Auto;
			  return FrameSizeRule.Exact;
		  }
		  set
		  {
			  if ( value == FrameSizeRule.Auto )
				  MarginTop = 0;
		  }
	  }

	  internal FrameSizeRule FrameHeightRuleDetailed
	  {
		  get
		  {
			  short height = Height;
			  if ( height == 0 )
				  return FrameSizeRule.Auto;
			  if ( (ushort)(height & 32768) != 0 )
				  return FrameSizeRule.AtLeast;
			  return FrameSizeRule.Exact;
		  }
		  set
		  {
			  switch ( value )
			  {
				  case FrameSizeRule.Auto:
					  Height = 0;
					  break;
				  case FrameSizeRule.AtLeast:
					  short atLeast = Height;
					  if ( atLeast > 0 )
						  Height = (short)(atLeast ^ 32768);
					  break;
				  case FrameSizeRule.Exact:
					  short exact = Height;
					  if ( exact < 0 )
						  Height = (short)((ushort)exact & 32767);
					  break;
			  }
		  }
	  }

	  internal byte PositionFlags
	  {
		  get
		  {
			  byte inherited = _parent != null ? _parent.PositionFlags : (byte)0;
			  return Sprms.GetByteOrDefault(9755, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9755, value);
		  }
	  }

	  internal byte HorizontalFlags
	  {
		  get
		  {
			  return (byte)(PositionFlags >> 4 & 3);
		  }
		  set
		  {
			  byte low = (byte)(PositionFlags & 15);
			  byte vertical = (byte)(PositionFlags >> 6 & 3);
			  PositionFlags = (byte)(vertical << 6 | value << 4 | low);
		  }
	  }

	  internal byte VerticalFlags
	  {
		  get
		  {
			  return (byte)(PositionFlags >> 6);
		  }
		  set
		  {
			  byte low = (byte)(PositionFlags & 15);
			  byte horizontal = (byte)(PositionFlags >> 4 & 3);
			  PositionFlags = (byte)(value << 6 | horizontal << 4 | low);
		  }
	  }

	  internal short FramePosition
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.FramePosition : (short)0;
			  if ( inherited == -2 )
				  inherited = 0;
			  bool isDefault = true;
			  byte position = Sprms.GetByte(9251, (byte)inherited, ref isDefault);
			  if ( AbsoluteSize != 0 || RelativeSize != 0 )
				  return position;
			  if ( position <= 0 )
				  return -2;
			  return position;
		  }
		  set
		  {
			  Sprms.SetValue(9251, (byte)(value < 0 ? 2 : value));
		  }
	  }

	  internal bool IsPositionPredefined
	  {
		  get
		  {
			  switch ( FramePosition )
			  {
				  case -1:
				  case 0:
				  case 2:
				  case 4:
					  return true;
				  default:
					  return false;
			  }
		  }
		  set
		  {
			  if ( value )
				  FramePosition = 2;
			  else
				  FramePosition = 1;
		  }
	  }

	  internal FrameTextWrap FrameWrap
	  {
		  get
		  {
			  short position = FramePosition;
			  return (FrameTextWrap)(position == -2 ? 0 : position);
		  }
		  set
		  {
			  FramePosition = (short)value;
		  }
	  }

	  internal bool AllowOverlap
	  {
		  get
		  {
			  bool inherited = _parent != null && _parent.AllowOverlap;
			  return Sprms.GetBoolOrDefault(9264, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(9264, value);
		  }
	  }

	  internal bool HasFramePosition
	  {
		  get
		  {
			  return FramePosition >= 0;
		  }
	  }

	  internal bool FrameAnchor
	  {
		  set
		  {
			  FramePosition = (short)(value ? 2 : 0);
		  }
	  }

	  internal short HorizontalOffset
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.HorizontalOffset : (short)0;
			  return Sprms.GetShortOrDefault(33839, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(33839, value);
		  }
	  }

	  internal short VerticalOffset
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.VerticalOffset : (short)0;
			  return Sprms.GetShortOrDefault(33838, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(33838, value);
		  }
	  }

	  internal short HorizontalDistance
	  {
		  get
		  {
			  short inherited = _parent != null ? _parent.HorizontalDistance : (short)0;
			  return Sprms.GetShortOrDefault(33839, inherited);
		  }
		  set
		  {
			  Sprms.SetValue(33839, value);
		  }
	  }

	  internal ushort DefaultFlags
	  {
		  get
		  {
			  return Sprms.GetUShortOrDefault(17920, 0);
		  }
		  set
		  {
		  }
	  }

	  internal bool HasRowProperties
	  {
		  get
		  {
			  return Sprms[54792] != null;
		  }
	  }

	  internal bool HasTableProperties
	  {
		  get
		  {
			  return Sprms[54789] != null;
		  }
	  }

	  internal int MaxRows
	  {
		  get
		  {
			  return Sprms.GetInt32OrDefault(25707, int.MaxValue);
		  }
		  set
		  {
			  if ( value == int.MaxValue )
				  throw new ArgumentOutOfRangeException(ClipboardData.b("", 5));
			  Sprms.SetValue(25707, value);
		  }
	  }

	  internal bool ContainsSprm( int id )
	  {
		  return Sprms[id] != null;
	  }

	  internal PropertyCollection CollectSprms()
	  {
		  PropertyCollection result = new PropertyCollection();
		  int count = Sprms.Items.Count;
		  for ( int i = 0; i < count; i++ )
		  {
			  WordSprm sprm = Sprms.GetAt(i);
			  switch ( sprm.GetRawValue() )
			  {
				  case 9238:
				  case 9239:
				  case 17920:
				  case 54792:
				  case 54803:
				  case 54789:
				  case 54793:
				  case 37895:
				  case 54834:
				  case 54836:
				  case 50701:
				  case 54810:
				  case 54811:
				  case 54812:
				  case 54813:
				  case 25703:
				  case 0:
				  case 42003:
				  case 42004:
				  case 17496:
				  case 17497:
				  case 9219:
				  case 26185:
				  case 9291:
				  case 33806:
				  case 61956:
					  continue;
			  }
			  result.Items.Add(sprm);
		  }
		  return result;
	  }

	  internal PropertyCollection CollectSprmsFiltered()
	  {
		  PropertyCollection result = new PropertyCollection();
		  int count = Sprms.Items.Count;
		  for ( int i = 0; i < count; i++ )
		  {
			  WordSprm sprm = Sprms.GetAt(i);
			  if ( sprm.GetSprmType() != WordSprmType.TableProperties )
				  continue;
			  switch ( sprm.GetRawValue() )
			  {
				  case 9238:
				  case 9239:
				  case 17920:
				  case 54792:
				  case 54803:
				  case 54789:
				  case 54793:
				  case 37895:
				  case 54834:
				  case 54836:
				  case 54810:
				  case 54811:
				  case 54812:
				  case 54813:
				  case 25703:
				  case 0:
				  case 54896:
				  case 54835:
				  case 26185:
				  case 13315:
				  case 9291:
				  case 13845:
					  continue;
			  }
			  result.Items.Add(sprm);
		  }
		  return result;
	  }

	  internal SprmOperand WrapSprm( WordSprm sprm )
	  {
		  return new SprmOperand(sprm);
	  }

	  internal BorderRecord ReadDwordOperand( WordSprm sprm )
	  {
		  BorderRecord format;
		  byte[] data = sprm.GetOperandBytes();
		  if ( data.Length != 4 )
		  {
			  format = new BorderRecord();
			  format.ReadExtended(data, 0);
		  }
		  else
			  format = new BorderRecord(sprm.GetOperandBytes(), 0);
		  return format;
	  }

	  internal ShadingRecord ReadWordOperand( WordSprm sprm )
	  {
		  ShadingRecord shading;
		  byte[] data = sprm.GetOperandBytes();
		  if ( data.Length != 2 )
		  {
			  shading = new ShadingRecord();
			  shading.Parse(data, 0);
		  }
		  else
			  shading = new ShadingRecord(sprm.GetOperandInt16());
		  return shading;
	  }

	  internal ByteArrayOperand ReadByteArrayOperand( WordSprm sprm )
	  {
		  byte[] data = sprm.GetOperandBytes();
		  ByteArrayOperand operand = new ByteArrayOperand();
		  if ( data != null )
			  operand.Data = data;
		  return operand;
	  }

	  internal void RemoveTableSprms()
	  {
		  int count = Sprms.Items.Count;
		  int i = 0;
		  while ( i < count )
		  {
			  WordSprm sprm = Sprms.Items[i];
			  if ( sprm.GetRawValue() == 17931 || sprm.GetRawValue() == 9738 )
			  {
				  Sprms.Items.Remove(sprm);
				  count--;
			  }
			  else
				  i++;
		  }
	  }

	  internal void EnsureRowSprms()
	  {
		  WordSprm sprm = Sprms[17931];
		  if ( sprm == null )
		  {
			  sprm = new WordSprm(17931);
			  Sprms.Items.Add(sprm);
		  }
		  sprm.SetOperandInt16(0);
		  sprm = Sprms[9738];
		  if ( sprm == null )
		  {
			  sprm = new WordSprm(9738);
			  Sprms.Items.Add(sprm);
		  }
		  sprm.SetOperandInt16(0);
	  }

	  internal ParagraphRecord CloneSprmStore()
	  {
		  ParagraphRecord previous = _record;
		  _record = new ParagraphRecord();
		  if ( !IsEnabled || previous == null )
			  return previous;
		  int count = previous.SprmCount;
		  for ( int i = 0; i < count; i++ )
		  {
			  switch ( previous.Sprms.GetAt(i).GetRawValue() )
			  {
				  case 54792:
				  case 54789:
				  case 38402:
				  case 38401:
				  case 37895:
				  case 9239:
				  case 9291:
				  case 9292:
					  continue;
			  }
			  WordSprm copy = previous.Sprms.GetAt(i).Clone();
			  if ( copy != null )
				  _record.Sprms.Add(copy);
		  }
		  return previous;
	  }

	  internal bool HasSprmInChain( int id )
	  {
		  bool inherited = _parent != null && _parent.HasSprmInChain(id);
		  if ( Sprms[id] != null )
			  return true;
		  return inherited;
	  }

	  private WordSprm FindSprm( int id )
	  {
		  int start = FindStartIndex();
		  if ( start == -1 )
			  return null;
		  int count = _record.SprmCount;
		  for ( int i = start; i < count; i++ )
		  {
			  WordSprm sprm = _record.Sprms.GetAt(i);
			  if ( (int)sprm.GetOptionType() == id )
				  return sprm;
		  }
		  return null;
	  }

	  private int FindStartIndex()
	  {
		  WordSprm marker = _record.Sprms[9828];
		  if ( marker != null )
			  return _record.Sprms.Items.IndexOf(marker) + 1;
		  return -1;
	  }

	  public override string ToString()
	  {
		  return base.ToString();
	  }
}
