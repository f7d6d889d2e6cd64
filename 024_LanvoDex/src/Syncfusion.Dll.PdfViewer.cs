/*
 * Converts subsampled YCbCr component rows into interleaved 8-bit RGB rows, holds a paragraph's
 * spacing and line-spacing properties, and parses textual code-point ranges for membership tests.
 * The decoder's constructor builds fixed-point chroma tables and picks a one-row or two-row mode.
 * StartPass resets the per-pass counters, and each Upsample call then fills output rows from one
 * input row group. ParagraphFormat fields are filled by ApplySprm from binary property records and
 * read back by WriteSpacing and GetAttributes. The three types share no state.
 */
#pragma warning disable

using System.Collections;

/// <summary>
/// Does chroma upsampling and YCbCr-to-RGB conversion in one step, so each chroma sample is turned
/// into colour offsets once and reused for every luma sample it covers.
/// </summary>
internal class YCbCrDecoder : DecoderBase2 {
 /// <summary>
 /// Fixed-point scale used by the tables: 16 fractional bits, with 32768 standing for one half when
 /// rounding.
 /// </summary>
 private const int ScaleBits = 16;
 private const int OneHalf = 32768;
 private FrameInfo frameInfo;
 private bool twoRowUpsampling;
 /// <summary>
 /// Lookup tables indexed by a raw 0..255 chroma sample; each entry already has the 128 centring
 /// applied.
 /// </summary>
 private int[] crToRed;
 private int[] cbToBlue;
 private int[] crToGreen;
 private int[] cbToGreen;
 /// <summary>
 /// Holds the lower half of a two-row merge when only one output row could be delivered.
 /// </summary>
 private byte[] spareRow;
 private bool spareFull;
 private int outRowWidth;
 /// <summary>
 /// Output rows still owed in this pass, so the last merge never writes past the image height.
 /// </summary>
 private int rowsToGo;
 /// <summary>
 /// A vertical sampling factor of 2 selects two-row merging, which needs the spare row; any other
 /// value produces one output row per input row group.
 /// </summary>
 public YCbCrDecoder(FrameInfo frame) {
  frameInfo = frame;
  NeedContextRows = false;
  outRowWidth = frame.OutputWidth * frame.OutColorComponents;
  if(frame.MaxVSampFactor==2) {
   twoRowUpsampling = true;
   spareRow = new byte[outRowWidth];
  }else {
   twoRowUpsampling = false;
  }
  BuildColorTables();
 }
 /// <summary>
 /// Must run before the first Upsample of a pass, because the two-row path depends on rowsToGo and
 /// on spareFull.
 /// </summary>
 public override void StartPass() {
  spareFull = false;
  rowsToGo = frameInfo.OutputHeight;
 }
 public override void Upsample(BlockReader[] inputBuffer, ref int inRowGroup, int inRowGroupsAvailable, byte[][] outputBuffer, ref int outRow, int outRowsAvailable) {
  if(twoRowUpsampling) {
   this.UpsampleTwoRows(inputBuffer, ref inRowGroup, outputBuffer, ref outRow, outRowsAvailable);
  }else {
   this.UpsampleOneRow(inputBuffer, ref inRowGroup, outputBuffer, ref outRow);
  }
 }
 private void UpsampleOneRow(BlockReader[] inputBuffer, ref int inRowGroup, byte[][] outputBuffer, ref int outRow) {
  this.MergeRowH2V1(inputBuffer, inRowGroup, outputBuffer, outRow);
  outRow++;
  inRowGroup++;
 }
 /// <summary>
 /// If room or remaining height allows only one row, the lower row goes into spareRow and is
 /// emitted on the next call without reading new input. Example: outRowsAvailable 4 and outRow 3
 /// leave room for one row, so the lower half is kept as spare.
 /// </summary>
 private void UpsampleTwoRows(BlockReader[] inputBuffer, ref int inRowGroup, byte[][] outputBuffer, ref int outRow, int outRowsAvailable) {
  int numRows;
  byte[][] workRows;
  if(spareFull) {
   MathHelper.CopySampleRows(new byte[][]{spareRow}, 0, outputBuffer, outRow, 1, outRowWidth);
   numRows=1;
   spareFull=false;
  }else {
   numRows=2;
   if(numRows>rowsToGo) {
    numRows=rowsToGo;
   }
   // Turns the caller's buffer size into the number of rows still free after outRow.
   outRowsAvailable-=outRow;
   if(numRows>outRowsAvailable) {
    numRows=outRowsAvailable;
   }
   workRows=new byte[2][];
   workRows[0]=outputBuffer[outRow];
   if(numRows>1) {
    workRows[1]=outputBuffer[outRow+1];
   }else {
    workRows[1]=spareRow;
    spareFull=true;
   }
   this.MergeRowsH2V2(inputBuffer, inRowGroup, workRows);
  }
  outRow+=numRows;
  rowsToGo-=numRows;
  // The row group is consumed only once both of its output rows have been delivered, so a pending
  // spare keeps inRowGroup where it is.
  if(!spareFull) {
   inRowGroup++;
  }
 }
 /// <summary>
 /// Each Cb/Cr pair is shared by two horizontally adjacent pixels, and every pixel takes 3 output
 /// bytes.
 /// </summary>
 private void MergeRowH2V1(BlockReader[] inputBuffer, int inRowGroup, byte[][] outputBuffer, int outRow) {
  int lumaIndex;
  int cbIndex;
  int crIndex;
  int outIndex;
  byte[] rangeLimit;
  int rangeOffset;
  int columnPairs;
  int cb;
  int cr;
  int redOffset;
  int greenOffset;
  int blueOffset;
  int luma;
  lumaIndex=0;
  cbIndex=0;
  crIndex=0;
  outIndex=0;
  rangeLimit=frameInfo.SampleRangeLimit;
  rangeOffset=frameInfo.SampleRangeLimitOffset;
  // Width 7 gives 3 full pairs, and the odd last pixel is handled after the loop.
  columnPairs=frameInfo.OutputWidth>>1;
  while(columnPairs>0) {
   cb=inputBuffer[1].GetRow(inRowGroup)[cbIndex++];
   cr=inputBuffer[2].GetRow(inRowGroup)[crIndex++];
   redOffset=crToRed[cr];
   // Both green terms are summed before one shift, so the rounding half carried by cbToGreen is
   // applied only once.
   greenOffset=MathHelper.RightShift(cbToGreen[cb]+crToGreen[cr], 16);
   blueOffset=cbToBlue[cb];
   luma=inputBuffer[0].GetRow(inRowGroup)[lumaIndex++];
   // The sum is looked up in the frame's range-limit table at its offset instead of being stored
   // directly, so any sum outside 0..255 is mapped by that table.
   outputBuffer[outRow][outIndex]=rangeLimit[rangeOffset+luma+redOffset];
   outputBuffer[outRow][outIndex+1]=rangeLimit[rangeOffset+luma+greenOffset];
   outputBuffer[outRow][outIndex+2]=rangeLimit[rangeOffset+luma+blueOffset];
   outIndex+=3;
   luma=inputBuffer[0].GetRow(inRowGroup)[lumaIndex++];
   outputBuffer[outRow][outIndex]=rangeLimit[rangeOffset+luma+redOffset];
   outputBuffer[outRow][outIndex+1]=rangeLimit[rangeOffset+luma+greenOffset];
   outputBuffer[outRow][outIndex+2]=rangeLimit[rangeOffset+luma+blueOffset];
   outIndex+=3;
   --columnPairs;
  }
  // An odd width uses the next chroma sample for a single final pixel, without advancing the
  // indexes.
  if(0!=(frameInfo.OutputWidth&1)) {
   cb=inputBuffer[1].GetRow(inRowGroup)[cbIndex];
   cr=inputBuffer[2].GetRow(inRowGroup)[crIndex];
   redOffset=crToRed[cr];
   greenOffset=MathHelper.RightShift(cbToGreen[cb]+crToGreen[cr], 16);
   blueOffset=cbToBlue[cb];
   luma=inputBuffer[0].GetRow(inRowGroup)[lumaIndex];
   outputBuffer[outRow][outIndex]=rangeLimit[rangeOffset+luma+redOffset];
   outputBuffer[outRow][outIndex+1]=rangeLimit[rangeOffset+luma+greenOffset];
   outputBuffer[outRow][outIndex+2]=rangeLimit[rangeOffset+luma+blueOffset];
  }
 }
 /// <summary>
 /// Each chroma sample covers a 2x2 block, and the two luma rows of a group sit at rows 2g and 2g+1
 /// of the luma buffer.
 /// </summary>
 private void MergeRowsH2V2(BlockReader[] inputBuffer, int inRowGroup, byte[][] outputRows) {
  int upperRow, upperIndex, lowerRow, lowerIndex, cbIndex, crIndex, upperOut, lowerOut;
  byte[] rangeLimit;
  int rangeOffset, columnPairs, cb, cr, redOffset, greenOffset, blueOffset, luma;
  upperRow=inRowGroup*2;
  upperIndex=0;
  lowerRow=inRowGroup*2+1;
  lowerIndex=0;
  cbIndex=0;
  crIndex=0;
  upperOut=0;
  lowerOut=0;
  rangeLimit=frameInfo.SampleRangeLimit;
  rangeOffset=frameInfo.SampleRangeLimitOffset;
  columnPairs=frameInfo.OutputWidth>>1;
  while(columnPairs>0) {
   cb=inputBuffer[1].GetRow(inRowGroup)[cbIndex++];
   cr=inputBuffer[2].GetRow(inRowGroup)[crIndex++];
   redOffset=crToRed[cr];
   greenOffset=MathHelper.RightShift(cbToGreen[cb]+crToGreen[cr], 16);
   blueOffset=cbToBlue[cb];
   luma=inputBuffer[0].GetRow(upperRow)[upperIndex++];
   outputRows[0][upperOut]=rangeLimit[rangeOffset+luma+redOffset];
   outputRows[0][upperOut+1]=rangeLimit[rangeOffset+luma+greenOffset];
   outputRows[0][upperOut+2]=rangeLimit[rangeOffset+luma+blueOffset];
   upperOut+=3;
   luma=inputBuffer[0].GetRow(upperRow)[upperIndex++];
   outputRows[0][upperOut]=rangeLimit[rangeOffset+luma+redOffset];
   outputRows[0][upperOut+1]=rangeLimit[rangeOffset+luma+greenOffset];
   outputRows[0][upperOut+2]=rangeLimit[rangeOffset+luma+blueOffset];
   upperOut+=3;
   luma=inputBuffer[0].GetRow(lowerRow)[lowerIndex++];
   outputRows[1][lowerOut]=rangeLimit[rangeOffset+luma+redOffset];
   outputRows[1][lowerOut+1]=rangeLimit[rangeOffset+luma+greenOffset];
   outputRows[1][lowerOut+2]=rangeLimit[rangeOffset+luma+blueOffset];
   lowerOut+=3;
   luma=inputBuffer[0].GetRow(lowerRow)[lowerIndex++];
   outputRows[1][lowerOut]=rangeLimit[rangeOffset+luma+redOffset];
   outputRows[1][lowerOut+1]=rangeLimit[rangeOffset+luma+greenOffset];
   outputRows[1][lowerOut+2]=rangeLimit[rangeOffset+luma+blueOffset];
   lowerOut+=3;
   --columnPairs;
  }
  if(0!=(frameInfo.OutputWidth&1)) {
   cb=inputBuffer[1].GetRow(inRowGroup)[cbIndex];
   cr=inputBuffer[2].GetRow(inRowGroup)[crIndex];
   redOffset=crToRed[cr];
   greenOffset=MathHelper.RightShift(cbToGreen[cb]+crToGreen[cr], 16);
   blueOffset=cbToBlue[cb];
   luma=inputBuffer[0].GetRow(upperRow)[upperIndex];
   outputRows[0][upperOut]=rangeLimit[rangeOffset+luma+redOffset];
   outputRows[0][upperOut+1]=rangeLimit[rangeOffset+luma+greenOffset];
   outputRows[0][upperOut+2]=rangeLimit[rangeOffset+luma+blueOffset];
   luma=inputBuffer[0].GetRow(lowerRow)[lowerIndex];
   outputRows[1][lowerOut]=rangeLimit[rangeOffset+luma+redOffset];
   outputRows[1][lowerOut+1]=rangeLimit[rangeOffset+luma+greenOffset];
   outputRows[1][lowerOut+2]=rangeLimit[rangeOffset+luma+blueOffset];
  }
 }
 /// <summary>
 /// Example for crToRed: ToFixed(1.402) is 91881. At index 255, centered is 127, and
 /// (91881*127+32768)&gt;&gt;16 gives 178. At index 128, centered is 0, so the entry is 0.
 /// </summary>
 private void BuildColorTables() {
  int index;
  int centered;
  crToRed=new int[256];
  cbToBlue=new int[256];
  crToGreen=new int[256];
  cbToGreen=new int[256];
  index=0;
  centered=-128;
  while(index<=255) {
   crToRed[index]=MathHelper.RightShift(ToFixed(1.402)*centered+32768, 16);
   cbToBlue[index]=MathHelper.RightShift(ToFixed(1.772)*centered+32768, 16);
   // The green entries stay at 16-bit scale and are shifted only after the Cb and Cr terms are
   // added in the merge methods.
   crToGreen[index]=-ToFixed(0.71414)*centered;
   cbToGreen[index]=-ToFixed(0.34414)*centered+32768;
   index++;
   centered++;
  }
 }
 /// <summary>
 /// Rounds to the nearest 16.16 fixed-point integer. For example, 1.772*65536+0.5 truncates to
 /// 116130.
 /// </summary>
 private static int ToFixed(double value) {
  return (int)(value*65536+0.5);
 }
}

/// <summary>
/// Paragraph spacing settings. Any field may stay null, and null means not set.
/// </summary>
internal class ParagraphFormat : ContentSpec {
 private TwipValue spacingBefore;
 private PointValue lineSpacingMultiple;
 private ToggleValue spacingBeforeAuto;
 private TwipValue spacingAfter;
 private PointValue firstLineIndent;
 private ToggleValue spacingAfterAuto;
 private LengthValue2 lineSpacingAmount;
 /// <summary>
 /// NullValue stays in place until a line-spacing record sets Exact or At_least.
 /// </summary>
 private ParagraphFormat.WlineSpacingRuleValue lineSpacingRule = ParagraphFormat.WlineSpacingRuleValue.NullValue;
 internal enum WlineSpacingRuleValue : int {
  /// <summary>auto</summary>
  [System.ComponentModel.Description("auto")]
  Auto,
  /// <summary>exact</summary>
  [System.ComponentModel.Description("exact")]
  Exact,
  /// <summary>at-least</summary>
  [System.ComponentModel.Description("at-least")]
  At_least,
  /// <summary>null value</summary>
  [System.ComponentModel.Description("null value")]
  NullValue,
 }
 public TwipValue SpacingBefore {
  get {
   return spacingBefore;
  }
  set {
   spacingBefore=value;
  }
 }
 public PointValue LineSpacingMultiple {
  get {
   return lineSpacingMultiple;
  }
  set {
   lineSpacingMultiple=value;
  }
 }
 public ToggleValue SpacingBeforeAuto {
  get {
   return spacingBeforeAuto;
  }
  set {
   spacingBeforeAuto=value;
  }
 }
 public TwipValue SpacingAfter {
  get {
   return spacingAfter;
  }
  set {
   spacingAfter=value;
  }
 }
 public PointValue FirstLineIndent {
  get {
   return firstLineIndent;
  }
  set {
   firstLineIndent=value;
  }
 }
 public ToggleValue SpacingAfterAuto {
  get {
   return spacingAfterAuto;
  }
  set {
   spacingAfterAuto=value;
  }
 }
 public LengthValue2 LineSpacingAmount {
  get {
   return lineSpacingAmount;
  }
  set {
   lineSpacingAmount=value;
  }
 }
 public ParagraphFormat.WlineSpacingRuleValue LineSpacingRule {
  get {
   return lineSpacingRule;
  }
  set {
   lineSpacingRule=value;
  }
 }
 /// <summary>
 /// Returns true if the record's code was recognised, so the caller can pass unhandled records on
 /// elsewhere.
 /// </summary>
 internal bool ApplySprm(Sprm sprm) {
  short amount = default;
  bool isMultiple = default;
  bool handled = true;
  LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum code = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)sprm.Descriptor.GetCode();
  switch (code) {
  case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFDyaBeforeAuto:
   SpacingBeforeAuto=new ToggleValue(sprm.Payload[0]);
   break;
  case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaBefore:
   SpacingBefore=new TwipValue(System.BitConverter.ToUInt16(sprm.Payload, 0));
   break;
  // The payload holds a signed 16-bit amount followed by a 16-bit flag, where 1 means multiple.
  // Example: amount -240 with flag 0 stores 240 and Exact, and amount 360 stores At_least. A
  // multiple flag leaves the rule unchanged.
  case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaLine:
   amount=System.BitConverter.ToInt16(sprm.Payload, 0);
   isMultiple=System.BitConverter.ToInt16(sprm.Payload, 2)==1;
   LineSpacingAmount=new LengthValue2(System.Math.Abs(amount));
   if(!isMultiple) {
    if(amount>0) {
     LineSpacingRule=ParagraphFormat.WlineSpacingRuleValue.At_least;
     break;
    }
    LineSpacingRule=ParagraphFormat.WlineSpacingRuleValue.Exact;
   }
   break;
  case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFDyaAfterAuto:
   SpacingAfterAuto=new ToggleValue(sprm.Payload[0]);
   break;
  case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaAfter:
   SpacingAfter=new TwipValue(System.BitConverter.ToUInt16(sprm.Payload, 0));
   break;
  default:
   handled=false;
   break;
  }
  return handled;
 }
 /// <summary>
 /// The before and after groups are skipped when parentName matches their respective names. Line
 /// spacing is written whatever the parent.
 /// </summary>
 internal void WriteSpacing(WriteContext writer, string parentName) {
  int c = 13;
  if(parentName!=LanvoDex.Actions.PdfNamedAction.b("", c)) {
   if(spacingBefore!=null) {
    writer.WriteAttribute(new XmlAttribute2(LanvoDex.Actions.PdfNamedAction.b("", c), UnitConverter.FormatLength(spacingBefore.GetValue())));
   }
   if(lineSpacingMultiple!=null) {
    // lineSpacingMultiple and firstLineIndent are scaled by 0.12 before formatting as lengths,
    // while the twip fields are formatted unscaled.
    writer.WriteAttribute(new XmlAttribute2(LanvoDex.Actions.PdfNamedAction.b("", c), UnitConverter.FormatLength(lineSpacingMultiple.GetValue()*0.12f)));
   }
   // The auto attribute is written when the toggle is absent or off.
   if(spacingBeforeAuto==null||!spacingBeforeAuto.IsOn()) {
    writer.WriteAttribute(new XmlAttribute2(LanvoDex.Actions.PdfNamedAction.b("", c), LanvoDex.Actions.PdfNamedAction.b("", c)));
   }
  }
  if(parentName!=LanvoDex.Actions.PdfNamedAction.b("", c)) {
   if(spacingAfter!=null) {
    writer.WriteAttribute(new XmlAttribute2(LanvoDex.Actions.PdfNamedAction.b("", c), UnitConverter.FormatLength(spacingAfter.GetValue())));
   }
   if(firstLineIndent!=null) {
    writer.WriteAttribute(new XmlAttribute2(LanvoDex.Actions.PdfNamedAction.b("", c), UnitConverter.FormatLength(firstLineIndent.GetValue()*0.12f)));
   }
   if(spacingAfterAuto==null||!spacingAfterAuto.IsOn()) {
    writer.WriteAttribute(new XmlAttribute2(LanvoDex.Actions.PdfNamedAction.b("", c), LanvoDex.Actions.PdfNamedAction.b("", c)));
   }
  }
  // Exact writes the amount as a length, At_least writes nothing, and Auto or NullValue write a
  // plain number.
  if(lineSpacingAmount!=null) {
   switch (lineSpacingRule) {
   case ParagraphFormat.WlineSpacingRuleValue.Exact:
    writer.WriteAttribute(new XmlAttribute2(LanvoDex.Actions.PdfNamedAction.b("", c), UnitConverter.FormatLength(lineSpacingAmount.GetValue())));
    break;
   case ParagraphFormat.WlineSpacingRuleValue.At_least:
    break;
   default:
    // Example: an amount of 240 gives 240*0.0956 = 22.944.
    writer.WriteAttribute(new XmlAttribute2(LanvoDex.Actions.PdfNamedAction.b("", c), UnitConverter.FormatNumber(lineSpacingAmount.GetValue()*0.0956f)));
    break;
   }
  }
 }
 /// <summary>
 /// Always returns the eight entries in a fixed order, null values included. Several names depend
 /// on whether the configured namespace type is OpenXml.
 /// </summary>
 public AttributeEntry[] GetAttributes() {
  bool isOpenXml;
  System.Collections.ArrayList entries;
  int c = 13;
  isOpenXml=DefaultSettings.GetInstance().GetNamespacesType()==DefaultSettings.NamespacesType.OpenXml;
  entries=new System.Collections.ArrayList();
  entries.Add(new AttributeEntry(LanvoDex.Actions.PdfNamedAction.b("", c), spacingBefore));
  entries.Add(new AttributeEntry(isOpenXml?LanvoDex.Actions.PdfNamedAction.b("", c):LanvoDex.Actions.PdfNamedAction.b("", c), lineSpacingMultiple));
  entries.Add(new AttributeEntry(isOpenXml?LanvoDex.Actions.PdfNamedAction.b("", c):LanvoDex.Actions.PdfNamedAction.b("", c), spacingBeforeAuto));
  entries.Add(new AttributeEntry(LanvoDex.Actions.PdfNamedAction.b("", c), spacingAfter));
  entries.Add(new AttributeEntry(isOpenXml?LanvoDex.Actions.PdfNamedAction.b("", c):LanvoDex.Actions.PdfNamedAction.b("", c), firstLineIndent));
  entries.Add(new AttributeEntry(isOpenXml?LanvoDex.Actions.PdfNamedAction.b("", c):LanvoDex.Actions.PdfNamedAction.b("", c), spacingAfterAuto));
  entries.Add(new AttributeEntry(LanvoDex.Actions.PdfNamedAction.b("", c), lineSpacingAmount));
  entries.Add(new AttributeEntry(isOpenXml?LanvoDex.Actions.PdfNamedAction.b("", c):LanvoDex.Actions.PdfNamedAction.b("", c), lineSpacingRule));
  return (AttributeEntry[])entries.ToArray(typeof(AttributeEntry));
 }
 /// <summary>
 /// The format has no child elements.
 /// </summary>
 public ChildElement[] GetChildElements() {
  return new ChildElement[0];
 }
}

/// <summary>
/// Inclusive range of code points. A range that could not be parsed keeps -1..-1, which no char
/// value can match.
/// </summary>
internal class UnicodeRange {
 private int first;
 private int last;
 /// <summary>
 /// Only a one-character string is tested. A surrogate pair has length 2 and so returns false.
 /// </summary>
 public virtual bool Contains(string text) {
  if(text.Length==1) {
   return Contains(text[0]);
  }
  return false;
 }
 public virtual bool Contains(int codePoint) {
  if(codePoint>=first) {
   return codePoint<=last;
  }
  return false;
 }
 /// <summary>
 /// Input without the expected prefix, or with nothing after its first two characters, gives the
 /// -1..-1 range.
 /// </summary>
 public UnicodeRange(string range) {
  int dashIndex;
  string startText, endText;
  if(!range.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 12))) {
   first=-1;
   last=-1;
  }else {
   if(range.Length<=2) {
    first=-1;
    last=-1;
   }else {
    range=range.Substring(2);
    dashIndex=range.IndexOf('-');
    // Without a dash, '?' acts as a hex wildcard. For example, "4??" gives 0x400..0x4FF, and "41"
    // gives the single point 0x41.
    if(dashIndex==-1) {
     startText=range;
     endText=range;
     if(range.IndexOf('?')!=-1) {
      startText=startText.Replace('?', '0');
      endText=endText.Replace('?', 'F');
     }
    }else {
     // With a dash, the two sides are parsed as they stand, so "41-5A" gives 0x41..0x5A.
     startText=range.Substring(0, dashIndex);
     endText=range.Substring(dashIndex+1);
    }
    // Any hex parse failure, such as a '?' in a dashed range, resets both bounds to -1.
    try {
     first=System.Convert.ToInt32(startText, 16);
     last=System.Convert.ToInt32(endText, 16);
    }catch (System.Exception) {
     first=-1;
     last=-1;
    }
   }
  }
 }
}
