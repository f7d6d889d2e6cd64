/*
 * Turns a stream of tokens from a FontNameLookup source into calls on an HtmlBodyConverter,
 * writing header text before the first token and footer text at the end of the document.
 * ProcessTokens pulls tokens until EndDocument sets finished, and ProcessToken sends group opens
 * and closes, control words and text to their handlers. The nested RtfStateStack holds, for each
 * group depth, a result type and a text-suppression flag. An ignored destination is skipped by
 * saving its depth as a mark, and all words and text are dropped until that group closes. Field
 * instruction text is buffered and parsed when its group closes, giving hyperlinks, included
 * pictures or symbols.
 */
using System;
using System.Data;
using System.Runtime;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Resources;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

internal class RtfDocumentReader : MessageReader, System.IDisposable
{
 private bool finished;
 /// <summary>
 /// Set when a group opens, so that the first control word in the group is read as the group's
 /// destination.
 /// </summary>
 private bool atGroupStart;
 private bool inHyperlink;
 /// <summary>
 /// Set by a leading record of code 1, so that an unrecognised destination after it is skipped
 /// rather than handled as an ordinary word.
 /// </summary>
 private bool skipDestination;
 private string pictureSource;
 private bool hasIncludedPicture;
 private HeaderFooterWriterBase headerFooter;
 private bool breakSeen;
 private HtmlBodyConverter converter;
 private FontNameLookup source;
 private int pictureHeight;
 private int pictureWidth;
 private CharBuffer instruction;
 /// <summary>
 /// Set after a field instruction yields a symbol, so that the field's following code-268 group is
 /// skipped.
 /// </summary>
 private bool symbolWritten;
 private bool headerWritten;
 /// <summary>
 /// Starts with 128 entries and doubles when full.
 /// </summary>
 private RtfDocumentReader.RtfStateStack state;
 private bool rawText;
 private HyperlinkState hyperlink;
 internal RtfDocumentReader(FontNameLookup lookup,HtmlBodyConverter bodyConverter,HeaderFooterWriterBase headerFooterWriter,bool textMode,System.IO.Stream stream,bool ownsStream,int capacity) : base()
 {
  rawText=textMode;
  converter=bodyConverter;
  source=lookup;
  headerFooter=headerFooterWriter;
  state=new RtfDocumentReader.RtfStateStack(128);
 }
 /// <summary>
 /// Called by CloseGroup before Pop, so CurrentResultType is the closing group's type and
 /// PeekResultType is the type the enclosing group keeps after the pop.
 /// </summary>
 private void CloseDestination()
 {
  RenvoNex.Implementation.IO.Rtf.RtfResultType type=state.CurrentResultType();
  switch (type)
  {
  case RenvoNex.Implementation.IO.Rtf.RtfResultType.Field:
   // Nested groups of one field share the Field type, so only the outermost close finishes the
   // field.
   if (state.PeekResultType() == RenvoNex.Implementation.IO.Rtf.RtfResultType.Field)
   {
    return;
   }
   symbolWritten=false;
   // The dimensions start at zero and may be set by a picture group inside the field result. That
   // group's own close writes nothing while hasIncludedPicture is set, so the image is written
   // only once, here, with twips converted to pixels.
   if (hasIncludedPicture)
   {
    PropertyValue height=new PropertyValue(RenvoNex.Implementation.IO.Common.LengthUnits.Twip,pictureHeight);
    PropertyValue width=new PropertyValue(RenvoNex.Implementation.IO.Common.LengthUnits.Twip,pictureWidth);
    if (pictureSource != null && pictureSource.Length != 0)
    {
     converter.WriteImage(pictureSource,null,width.ToPixels(),height.ToPixels());
    }
    hasIncludedPicture=false;
    pictureSource=null;
    return;
   }
   if (inHyperlink)
   {
    // A hyperlink that received no text is cancelled rather than ended.
    if (hyperlink.HasContent())
    {
     converter.EndHyperlink();
    }
    else
    {
     converter.CancelHyperlink();
    }
    inHyperlink=false;
   }
   return;
  case RenvoNex.Implementation.IO.Rtf.RtfResultType.FieldResult:
   return;
  case RenvoNex.Implementation.IO.Rtf.RtfResultType.FieldInstruction:
   // The instruction is parsed only when the closing group sits directly in the field, so text
   // from inner groups keeps adding to the same buffer.
   if (state.PeekResultType() != RenvoNex.Implementation.IO.Rtf.RtfResultType.Field)
   {
    return;
   }
   bool isLocalLink;
   CharSpan target;
   if (RtfHelper.TryParseHyperlink(ref instruction,out isLocalLink,out target))
   {
    // A local link only clears the buffer, and any hyperlink already open stays open.
    if (isLocalLink)
    {
     instruction.Reset();
     return;
    }
    // Any hyperlink still open is closed before a new one starts, so hyperlinks never nest.
    if (inHyperlink)
    {
     if (hyperlink.HasContent())
     {
      converter.EndHyperlink();
     }
     else
     {
      converter.CancelHyperlink();
     }
     inHyperlink=false;
     hyperlink.Reset();
    }
    target.Trim();
    if (target.GetLength() != 0)
    {
     string url=target.ToString();
     // Spaces are escaped, so a target of "a b.htm" becomes "a%20b.htm".
     if (url.IndexOf(' ') != -1)
     {
      url=url.Replace(" ","%20");
     }
     converter.StartHyperlink(url);
     inHyperlink=true;
     if (hyperlink == null)
     {
      // Created once and reused, because Reset and Start reinitialise it.
      hyperlink=new HyperlinkState();
     }
     hyperlink.Start(url);
    }
    instruction.Reset();
    return;
   }
   CharSpan picturePath;
   if (RtfHelper.TryParseIncludePicture(ref instruction,out picturePath))
   {
    picturePath.Trim();
    if (picturePath.GetLength() != 0)
    {
     string path=picturePath.ToString();
     if (path.IndexOf(' ') != -1)
     {
      path=path.Replace(" ","%20");
     }
     hasIncludedPicture=true;
     pictureSource=path;
     pictureWidth=0;
     pictureHeight=0;
    }
    instruction.Reset();
    return;
   }
   RenvoNex.Implementation.IO.Plain.TextMapping mapping;
   char symbol;
   short symbolSize;
   // When no pattern matches, the buffered instruction is simply discarded.
   if (RtfHelper.TryParseSymbol(ref instruction,out mapping,out symbol,out symbolSize))
   {
    converter.WriteSymbol(symbol,mapping);
    symbolWritten=true;
   }
   instruction.Reset();
   return;
  default:
   // Only Picture groups reach this point. Closes of inner picture groups are ignored, and so are
   // pictures inside an included-picture field, which are written when the field closes.
   if (type != RenvoNex.Implementation.IO.Rtf.RtfResultType.Picture)
   {
    return;
   }
   if (state.PeekResultType() == RenvoNex.Implementation.IO.Rtf.RtfResultType.Picture)
   {
    return;
   }
   if (hasIncludedPicture)
   {
    return;
   }
   PropertyValue pictureHeightValue=new PropertyValue(RenvoNex.Implementation.IO.Common.LengthUnits.Twip,pictureHeight);
   PropertyValue pictureWidthValue=new PropertyValue(RenvoNex.Implementation.IO.Common.LengthUnits.Twip,pictureWidth);
   converter.WriteImage(null,null,pictureWidthValue.ToPixels(),pictureHeightValue.ToPixels());
   return;
  }
 }
 public override bool CheckFinished()
 {
  if (!finished)
  {
   ReadToEnd();
  }
  return finished;
 }
 private void ProcessToken(ushort token)
 {
  // The header is written once, before the first token is handled.
  if (!headerWritten)
  {
   converter.Begin();
   if (headerFooter != null && headerFooter.HasHeaderText())
   {
    headerFooter.Write(true,converter);
   }
   headerWritten=true;
  }
  switch (token)
  {
  case 1:
   EndDocument();
   break;
  case 2:
   OpenGroup();
   break;
  case 3:
   CloseGroup();
   break;
  case 4:
   ProcessBinary(source.TokenData());
   break;
  case 5:
   ProcessControlWord(source.TokenData());
   break;
  case 7:
   ProcessText(source.TokenData());
   break;
  }
 }
 private void OpenGroup()
 {
  // Inside a skipped region only the raw depth is counted and the state stack is left alone. This
  // lets CloseGroup find the brace that matches the marked group.
  if (state.mark != 0)
  {
   state.depth++;
   return;
  }
  state.IncrementDepth();
  atGroupStart=true;
  skipDestination=false;
 }
 private void ProcessBinary(ByteSegment data)
 {
 }
 private void CloseGroup()
 {
  if (state.mark != 0)
  {
   // Example: the mark is 3 and a group opens, so depth is 4. Its close brings depth back to 3.
   // The next close equals the mark, so the mark is cleared and the marked group is popped
   // normally.
   if (state.depth != state.mark)
   {
    state.depth--;
    return;
   }
   state.mark=0;
  }
  atGroupStart=false;
  if (state.depth > 0)
  {
   CloseDestination();
   state.Pop();
  }
 }
 private void EndDocument()
 {
  // Setting finished ends the ProcessTokens loop and makes CheckFinished return true.
  converter.CloseBlocks();
  if (headerFooter != null && headerFooter.HasFooterText())
  {
   headerFooter.Write(false,converter);
  }
  converter.Finish();
  finished=true;
 }
 private void ProcessControlWord(ByteSegment data)
 {
  // While a mark is active, control words in the skipped groups are ignored.
  if (state.mark != 0 && state.depth >= state.mark)
  {
   return;
  }
  ByteSegment.NodeInfo nodes=data.GetNodes();
  ByteSegment.NodeInfo iterator=nodes.GetIterator();
  while (iterator.MoveNext())
  {
   RecordView record=iterator.GetCurrent();
   // Only the first record of a new group is read as its destination, because atGroupStart is
   // cleared after it.
   if (atGroupStart)
   {
    if (record.Code() == 1)
    {
     skipDestination=true;
     continue;
    }
    atGroupStart=false;
    short destination=record.Code();
    switch (destination)
    {
    // These destinations are skipped in every context.
    case 15:
    case 24:
    case 200:
    case 245:
    case 314:
     state.SaveMark();
     return;
    case 29:
     // A field can start only in body text or inside a field result. In every case the rest of the
     // records in this segment are ignored.
     if (state.CurrentResultType() == RenvoNex.Implementation.IO.Rtf.RtfResultType.RTF || state.CurrentResultType() == RenvoNex.Implementation.IO.Rtf.RtfResultType.FieldResult)
     {
      state.SetResultType(RenvoNex.Implementation.IO.Rtf.RtfResultType.Field);
     }
     return;
    case 49:
     if (state.CurrentResultType() != RenvoNex.Implementation.IO.Rtf.RtfResultType.RTF && state.CurrentResultType() != RenvoNex.Implementation.IO.Rtf.RtfResultType.FieldResult)
     {
      state.SaveMark();
      return;
     }
     // Falls through to the second switch, so this same record is also handled as an ordinary
     // word.
     state.SetResultType(RenvoNex.Implementation.IO.Rtf.RtfResultType.Picture);
     pictureWidth=0;
     pictureHeight=0;
     break;
    case 174:
    case 251:
     // Outside body text these records are passed over entirely.
     if (state.CurrentResultType() != RenvoNex.Implementation.IO.Rtf.RtfResultType.RTF)
     {
      continue;
     }
     state.SaveMark();
     return;
    case 268:
     // A field result is entered only directly inside a field and only when no symbol was written
     // for it. Otherwise the result is skipped and the symbol flag is cleared.
     if (state.CurrentResultType() != RenvoNex.Implementation.IO.Rtf.RtfResultType.Field || symbolWritten)
     {
      symbolWritten=false;
      state.SaveMark();
      return;
     }
     state.SetResultType(RenvoNex.Implementation.IO.Rtf.RtfResultType.FieldResult);
     continue;
    case 305:
     if (state.CurrentResultType() != RenvoNex.Implementation.IO.Rtf.RtfResultType.Field)
     {
      state.SaveMark();
      return;
     }
     state.SetResultType(RenvoNex.Implementation.IO.Rtf.RtfResultType.FieldInstruction);
     continue;
    default:
     // An unknown destination is skipped only when a code-1 record came first, and otherwise falls
     // through as an ordinary word.
     if (skipDestination)
     {
      state.SaveMark();
      return;
     }
     break;
    }
   }
   short code=record.Code();
   switch (code)
   {
   case 6:
    if (state.CurrentResultType() == RenvoNex.Implementation.IO.Rtf.RtfResultType.Picture)
    {
     // Picture dimensions are in twips and are recorded only inside picture groups.
     pictureHeight=record.Span();
    }
    break;
   case 40:
   case 67:
    // A break also ends any open hyperlink, so link text never runs across a break.
    breakSeen=true;
    if (inHyperlink)
    {
     if (hyperlink.HasContent())
     {
      converter.EndHyperlink();
     }
     else
     {
      converter.CancelHyperlink();
     }
     inHyperlink=false;
     hyperlink.Reset();
    }
    converter.WriteBreak();
    break;
   case 47:
    converter.WriteBreak();
    break;
   case 118:
   case 125:
    converter.WriteSpaces(1);
    break;
   case 135:
    // A nonzero parameter sets the group flag, which stops ProcessText from writing body and
    // field-result text.
    state.SetFlag(!(record.Span()==0));
    break;
   case 141:
    // Blocks are closed only when the parameter is at least 75 and a code-40 or code-67 break has
    // been seen earlier in the document.
    if (record.Span() >= 75 && breakSeen)
    {
     converter.CloseBlocks();
    }
    break;
   case 153:
    if (state.CurrentResultType() == RenvoNex.Implementation.IO.Rtf.RtfResultType.Picture)
    {
     pictureWidth=record.Span();
    }
    break;
   }
  }
 }
 private void ProcessText(ByteSegment data)
 {
  if (state.mark != 0 && state.depth >= state.mark)
  {
   return;
  }
  RenvoNex.Implementation.IO.Rtf.RtfResultType type=state.CurrentResultType();
  if (type == RenvoNex.Implementation.IO.Rtf.RtfResultType.RTF)
  {
   // Body text is written unless the current group's flag is set.
   if (!state.IsFlagSet())
   {
    ByteSegment.ContextSnapshot snapshot=data.GetSnapshot();
    snapshot.WriteTo(converter,rawText);
   }
   return;
  }
  switch (type)
  {
  case RenvoNex.Implementation.IO.Rtf.RtfResultType.Field:
   atGroupStart=false;
   return;
  case RenvoNex.Implementation.IO.Rtf.RtfResultType.FieldResult:
   // While the hyperlink is pending, the text blocks are bound to the hyperlink state before the
   // text is written.
   if (inHyperlink && hyperlink.IsPending())
   {
    ByteSegment.BlockInfo block=data.GetBlockInfo();
    block.Bind((ContainerReference)hyperlink);
    ByteSegment.BlockInfo nextBlock=data.GetBlockInfo();
    nextBlock.Bind();
   }
   if (!state.IsFlagSet())
   {
    ByteSegment.ContextSnapshot resultSnapshot=data.GetSnapshot();
    resultSnapshot.WriteTo(converter,rawText);
   }
   return;
  case RenvoNex.Implementation.IO.Rtf.RtfResultType.FieldInstruction:
   atGroupStart=false;
   // Instruction text is only buffered here, and CloseDestination parses it when the instruction
   // group closes.
   instruction.AppendFrom(data,4096);
   return;
  default:
   atGroupStart=false;
   return;
  }
 }
 public override void ProcessTokens()
 {
  // Relies on a token that ends the document. Without one the loop does not stop.
  while (!finished)
  {
   ushort token=source.NextToken();
   ProcessToken(token);
  }
 }
 void System.IDisposable.Dispose()
 {
  if (source != null && source is System.IDisposable)
  {
   ((System.IDisposable)source).Dispose();
  }
  if (converter != null)
  {
   ((System.IDisposable)converter).Dispose();
  }
  source=null;
  converter=null;
  System.GC.SuppressFinalize(this);
 }

 /// <summary>
 /// A run-length stack: current is the top state, and its count is the number of consecutive depths
 /// that share it. Opening a group only raises the count. A change calls Normalize, which pushes a
 /// copy of the shared state and leaves current with a count of 1.
 /// </summary>
 internal struct RtfStateStack
 {
  internal int depth;
  internal int mark;
  internal RtfDocumentReader.RtfStateStack.RtfStateEntry current;
  private RtfDocumentReader.RtfStateStack.RtfStateEntry[] entries;
  private int entryCount;
  internal RtfStateStack(int capacity)
  {
   depth=0;
   mark=0;
   current=default(RtfDocumentReader.RtfStateStack.RtfStateEntry);
   entries=new RtfDocumentReader.RtfStateStack.RtfStateEntry[capacity];
   entryCount=0;
   current.count=1;
   current.resultType=RenvoNex.Implementation.IO.Rtf.RtfResultType.RTF;
  }
  internal RenvoNex.Implementation.IO.Rtf.RtfResultType CurrentResultType()
  {
   return current.resultType;
  }
  internal void SetResultType(RenvoNex.Implementation.IO.Rtf.RtfResultType resultType)
  {
   if (resultType != current.resultType)
   {
    Normalize();
    current.resultType=resultType;
   }
  }
  internal RenvoNex.Implementation.IO.Rtf.RtfResultType PeekResultType()
  {
   // When the count is above 1 or the depth is 0, the enclosing depth shares current. Otherwise it
   // is the top pushed entry.
   if (current.count > 1 || depth == 0)
   {
    return current.resultType;
   }
   return entries[entryCount - 1].resultType;
  }
  internal bool IsFlagSet()
  {
   return current.flag;
  }
  internal void SetFlag(bool value)
  {
   if (value != current.flag)
   {
    Normalize();
    current.flag=value;
   }
  }
  internal void IncrementDepth()
  {
   depth++;
   current.count=(short)(current.count+1);
  }
  internal void Normalize()
  {
   if (current.count > 1)
   {
    PushCurrent();
   }
  }
  internal void Pop()
  {
   // Depth 1 or less is left unchanged, so the outermost group's state is never popped.
   if (depth <= 1)
   {
    return;
   }
   current.count=(short)(current.count-1);
   if (current.count == 0)
   {
    entryCount--;
    current=entries[entryCount];
   }
   depth--;
  }
  internal void SaveMark()
  {
   mark=depth;
  }
  private void PushCurrent()
  {
   if (entryCount == entries.Length)
   {
    // Full arrays double in size, so with the initial 128 the next size is 256.
    RtfDocumentReader.RtfStateStack.RtfStateEntry[] grown=new RtfDocumentReader.RtfStateStack.RtfStateEntry[entryCount*2];
    System.Array.Copy(entries,0,grown,0,entryCount);
    entries=grown;
   }
   entries[entryCount]=current;
   // The pushed copy keeps the depths below the new one. Example: a count of 3 is pushed as 2, and
   // current restarts at 1 for the changed depth.
   entries[entryCount].count=(short)(entries[entryCount].count-1);
   entryCount++;
   current.count=1;
  }

  internal struct RtfStateEntry
  {
   /// <summary>
   /// The number of consecutive depths that share this state. Pop restores the previous entry when
   /// it reaches zero.
   /// </summary>
   internal short count;
   internal RenvoNex.Implementation.IO.Rtf.RtfResultType resultType;
   internal bool flag;
  }
 }
}
