using System;

#if WELRITEC_ILSP_KEYEDMAP_UNUSED // KeyedMap<TKey,TValue>: sorted keyed map named by no built file
internal class KeyedMap<TKey, TValue> : SortedArrayDictionary<TKey, TValue> where TKey : System.IComparable
{
 public KeyedMap()
 {
 }
}
#endif
internal class EquationSdtProperties : WelriTec.Documents.SdtControlProperties
{
 internal override WelriTec.Documents.SdtType GetSdtType()
 {
  return WelriTec.Documents.SdtType.Equation;
 }
}
#if WELRITEC_ILSP_CELLFORMATLIST_UNUSED // CellFormatList: cell-format list host named by no built file
internal class CellFormatList : SynchronizedListHost, ICellFormatList
{
 public WelriTec.Formatting.CellFormat this[int index]
 {
  get
  {
   return (WelriTec.Formatting.CellFormat)base[index];
  }
  set
  {
   base[index] = (object)value;
  }
 }

 internal bool ContainsCell(int key)
 {
  for (var i = 0; i < this.Count; i++)
  {
   if (this[i].HasKey(key))
   {
    return true;
   }
  }
  return false;
 }

 public bool IsReadOnly
 {
  get
  {
   return false;
  }
 }

 public ICellFormatList CloneCells()
 {
  var clone = new CellFormatList();
  for (var i = 0; i < this.Count; i++)
  {
   clone.Add((object)this[i].Clone());
  }
  return clone;
 }
}
#endif
#if WELRITEC_ILSP_FORMATITEMLIST_UNUSED // FormatItemList: format list host named by no built file
internal class FormatItemList : SynchronizedListHost
{
 public CellProperties this[int index]
 {
  get
  {
   return (CellProperties)base[index];
  }
 }
}
#endif
#if WELRITEC_ILSP_DEFAULTKEYEDTABLE_UNUSED // DefaultKeyedTable: keyed table named by no built file
internal partial class DefaultKeyedTable : KeyedTableBase
{
 public DefaultKeyedTable() : this(true)
 {
 }
}
#endif
#if WELRITEC_ILSP_FOOTNOTECHUNKWRITER_UNUSED // FootnoteChunkWriter: .doc footnote subdocument writer named by no built file (the built footnote path does not construct it)
[System.CLSCompliantAttribute(false)]
internal class FootnoteChunkWriter : SubdocumentWriter
{
 internal FootnoteChunkWriter(WordBinaryWriter writer) : base(writer)
 {
  this.m_subdocument = WelriTec.Core.WordSubdocument.Footnote;
 }

 public override void WriteEnd()
 {
  this.m_writer.GetTables().GetFootnotePositions().Add(this.m_writer.GetDocumentData().ImageCount);
  this.m_writer.GetTables().GetFootnotePositions().Add(this.m_writer.GetDocumentData().ImageCount + 3);
  WriteChar('\r');
 }

 public override void WriteStart()
 {
  this.m_writer.GetTables().GetFootnotePositions().Add(this.m_writer.GetDocumentData().ImageCount);
 }

 protected override void AdvancePosition(int length)
 {
  var data = this.m_writer.GetDocumentData();
  data.ImageCount = data.ImageCount + length;
 }
}
#endif
#if WELRITEC_ILSP_DOCSAVEWRITERS_UNUSED // HeaderFooterWriter/EndnoteWriter/TextBoxWriter/HeaderTextBoxWriter: .doc save subdocument writers over a global SubdocumentWriter no folder holds; WordDocumentWriter.GetSubdocument builds the 055 SubdocumentWriters.cs family over SubdocumentWriter2, so nothing built names these
[System.CLSCompliantAttribute(false)]
internal partial class HeaderFooterWriter : SubdocumentWriter
{
 internal HeaderFooterWriter(WordDocumentWriter writer) : base(writer)
 {
  this.m_subdocument = WelriTec.Core.WordSubdocument.HeaderFooter;
 }

 internal WelriTec.Core.HeaderType CurrentHeaderType
 {
  get
  {
   return this.m_headerType;
  }
  set
  {
   var messageKey = 14;
   if ((int)value < (int)this.m_headerType)
   {
    throw new System.ArgumentOutOfRangeException(string.Format(WelriTec.Collections.ColumnCollection.DecodeString("", messageKey), (object)this.m_headerType));
   }
   WriteHeadersUpTo(value);
  }
 }

 internal void StartNextSection()
 {
  this.CurrentHeaderType = WelriTec.Core.HeaderType.InvalidValue;
  this.m_sectionIndex++;
  this.m_headerIndex = (this.m_sectionIndex + 1) * 6 + 1;
  this.m_headerType = WelriTec.Core.HeaderType.EvenHeader;
 }

 protected override void AdvancePosition(int length)
 {
  var data = this.m_writer.GetDocumentData();
  data.HeaderLength = data.HeaderLength + length;
 }

 protected override void Initialize()
 {
  base.Initialize();
  var sectionCount = this.m_writer.GetSourceDocument().GetSectionCount();
  this.m_writer.GetTables().SetHeaderPositions(new int[7 + sectionCount * 6 + 1]);
  ResetHeaderPositions();
  this.m_headerType = WelriTec.Core.HeaderType.EvenHeader;
  this.m_lowThreshold = 4050;
  this.m_midThreshold = 4500;
  this.m_highThreshold = 5000;
 }

 private void ResetHeaderPositions()
 {
  for (var i = 0; i < 6; i++)
  {
   this.m_writer.GetTables().GetHeaderPositions()[i] = 0;
  }
  this.m_headerIndex = 7;
 }
}
#if WELRITEC_ILSP_ANNOTATIONWRITER_UNUSED // AnnotationWriter: .doc comment subdocument writer named by no built file
[System.CLSCompliantAttribute(false)]
internal class AnnotationWriter : SubdocumentWriter
{
 internal AnnotationWriter(WordBinaryWriter writer) : base(writer)
 {
  this.m_subdocument = WelriTec.Core.WordSubdocument.Annotation;
 }

 public override void WriteEnd()
 {
  this.m_writer.GetTables().GetAnnotationPositions().Add(this.m_writer.GetDocumentData().ParagraphCount);
  this.m_writer.GetTables().GetAnnotationPositions().Add(this.m_writer.GetDocumentData().ParagraphCount + 3);
  WriteChar('\r');
 }

 public override void WriteStart()
 {
  this.m_writer.GetTables().GetAnnotationPositions().Add(this.m_writer.GetDocumentData().ParagraphCount);
  base.WriteChunk(WelriTec.Core.WordChunkType.Annotation);
 }

 protected override void AdvancePosition(int length)
 {
  var data = this.m_writer.GetDocumentData();
  data.ParagraphCount = data.ParagraphCount + length;
 }
}
#endif
[System.CLSCompliantAttribute(false)]
internal class EndnoteWriter : SubdocumentWriter
{
 internal EndnoteWriter(WordDocumentWriter writer) : base(writer)
 {
  this.m_subdocument = WelriTec.Core.WordSubdocument.Endnote;
 }

 public override void WriteStart()
 {
  this.m_writer.GetTables().GetEndnotePositions().Add(this.m_writer.GetDocumentData().RunCount);
 }

 public override void WriteEnd()
 {
  this.m_writer.GetTables().GetEndnotePositions().Add(this.m_writer.GetDocumentData().RunCount);
  this.m_writer.GetTables().GetEndnotePositions().Add(this.m_writer.GetDocumentData().RunCount + 3);
  WriteChar('\r');
 }

 protected override void AdvancePosition(int length)
 {
  var data = this.m_writer.GetDocumentData();
  data.RunCount = data.RunCount + length;
 }
}
[System.CLSCompliantAttribute(false)]
internal partial class TextBoxWriter : SubdocumentWriter
{
 internal TextBoxWriter(WordDocumentWriter writer) : base(writer)
 {
  this.m_subdocument = WelriTec.Core.WordSubdocument.TextBox;
 }

 public override void WriteEnd()
 {
  for (var i = 0; i < 2; i++)
  {
   base.WriteChar('\r');
  }
  this.WriteTextBoxChunk(true, 0);
 }

 public override void CloseTextBox()
 {
  base.EndChunk();
  this.WriteTextBoxChunk(false, 0);
 }

 internal void WriteTextBoxParagraphEnd(int position)
 {
  base.WriteChunk(WelriTec.Core.WordChunkType.ParagraphEnd);
  this.WriteTextBoxChunk(false, position);
 }

 protected override void AdvancePosition(int length)
 {
  var data = this.m_writer.GetDocumentData();
  data.BookmarkCount = data.BookmarkCount + length;
 }

 protected virtual void WriteTextBoxChunk(bool isLast, int position)
 {
  var modifier = new PropertyModifier();
  var value = new PropertyValue();
  modifier.SetVersion((ushort)1);
  if (isLast)
  {
   value.SetIndex((short)-1);
   value.SetKind((byte)0);
   modifier.SetPosition(0);
  }
  else
  {
   value.SetIndex((short)this.m_textBoxIndex);
   value.SetKind((byte)16);
   modifier.SetPosition(position);
   modifier.SetMask(uint.MaxValue);
  }
  this.m_writer.GetTables().GetTextBoxTable().AddEntry(WelriTec.Core.WordSubdocument.Main, modifier, value, this.m_lastPosition);
  this.m_lastPosition = this.m_writer.GetDocumentData().BookmarkCount;
  this.m_textBoxIndex++;
 }
}
[System.CLSCompliantAttribute(false)]
internal class HeaderTextBoxWriter : TextBoxWriter
{
 internal HeaderTextBoxWriter(WordDocumentWriter writer) : base(writer)
 {
  this.m_subdocument = WelriTec.Core.WordSubdocument.HeaderTextBox;
 }

 internal void WriteHeaderTextBoxEnd(int position)
 {
  base.WriteChunk(WelriTec.Core.WordChunkType.ParagraphEnd);
  base.WriteChunk(WelriTec.Core.WordChunkType.ParagraphEnd);
  this.WriteTextBoxChunk(false, position);
 }

 protected override void AdvancePosition(int length)
 {
  var data = this.m_writer.GetDocumentData();
  data.FieldCount = data.FieldCount + length;
 }

 protected override void WriteTextBoxChunk(bool isLast, int position)
 {
  var modifier = new PropertyModifier();
  var value = new PropertyValue();
  modifier.SetVersion((ushort)1);
  if (isLast)
  {
   value.SetIndex((short)-1);
   value.SetKind((byte)0);
  }
  else
  {
   value.SetIndex((short)this.m_textBoxIndex);
   value.SetKind((byte)16);
   modifier.SetPosition(position);
   modifier.SetMask(uint.MaxValue);
  }
  this.m_writer.GetTables().GetTextBoxTable().AddEntry(WelriTec.Core.WordSubdocument.HeaderFooter, modifier, value, this.m_lastPosition);
  this.m_lastPosition = this.m_writer.GetDocumentData().FieldCount;
  this.m_textBoxIndex++;
 }
}
#endif
#if WELRITEC_ILSP_CUSTOMXMLPART_UNUSED // CustomXmlPart: repeat of the custom XML node BookmarkSource (element name, namespace, prefix, properties, markup level, children; VisitSpan/LeaveSpan), the one built; its fields, properties class and marker interface stand nowhere
internal partial class CustomXmlPart : WelriTec.DocumentObject, IMarkupHolder, WelriTec.Interface.IDocumentObject
{
 public CustomXmlPart(WelriTec.Document document, WelriTec.Documents.Markup.MarkupLevel level) : base(document, document)
 {
  this.m_elementName = "";
  this.m_namespaceUri = "";
  this.m_prefix = "";
  this.m_properties = new CustomXmlProperties();
  this.m_markupLevel = level;
 }

 public override WelriTec.Collections.DocumentObjectCollection ChildObjects
 {
  get { return this.m_children; }
 }

 public override WelriTec.Documents.DocumentObjectType DocumentObjectType
 {
  get { return WelriTec.Documents.DocumentObjectType.CustomXml; }
 }

 internal CustomXmlPart CloneCustomXml(bool deep)
 {
  var clone = (CustomXmlPart)this.Clone();
  clone.m_properties = this.m_properties.CloneProperties();
  return clone;
 }

 internal override bool Accept(DocumentVisitor2 visitor)
 {
  return base.Accept(visitor);
 }

 internal override WelriTec.VisitorAction AcceptStart(DocumentVisitor2 visitor)
 {
  return visitor.VisitCustomXmlStart(this);
 }

 internal override WelriTec.VisitorAction AcceptEnd(DocumentVisitor2 visitor)
 {
  return visitor.VisitCustomXmlEnd(this);
 }

 public string GetNamespace()
 {
  return this.m_namespaceUri;
 }

 public void SetNamespace(string value)
 {
  var messageKey = 19;
  if (value == null)
  {
   throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.DecodeString("", messageKey));
  }
  this.m_namespaceUri = value;
 }

 public string GetElementName()
 {
  return this.m_elementName;
 }

 public void SetElementName(string value)
 {
  var messageKey = 13;
  if (value == null)
  {
   throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.DecodeString("", messageKey));
  }
  this.m_elementName = value;
 }

 public string GetPrefix()
 {
  return this.m_prefix;
 }

 public void SetPrefix(string value)
 {
  var messageKey = 13;
  if (value == null)
  {
   throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.DecodeString("", messageKey));
  }
  this.m_prefix = value;
 }

 public CustomXmlProperties GetProperties()
 {
  return this.m_properties;
 }

 public WelriTec.Documents.Markup.MarkupLevel GetDocumentMarkupLevel()
 {
  return this.m_markupLevel;
 }

 WelriTec.Documents.Markup.MarkupLevel IMarkupHolder.GetMarkupLevel()
 {
  return GetDocumentMarkupLevel();
 }
}
#endif
#if WELRITEC_ILSP_STYLELINKLIST_UNUSED // StyleLinkList: style link list host named by no built file
internal class StyleLinkList : SynchronizedListHost
{
 internal void ResolveLinks(StyleNameMap nameMap)
 {
  System.Collections.IEnumerator enumerator = GetEnumerator();
  try
  {
   while (enumerator.MoveNext())
   {
    var link = (StyleLinkInfo)enumerator.Current;
    var style = (object)link.Style as WelriTec.Documents.Style;
    if (link.BasedOnName != null)
    {
     style.BasedOnIstd = nameMap.GetIndex(link.BasedOnName, 4095);
    }
    if (link.NextName != null)
    {
     style.NextIstd = nameMap.GetIndex(link.NextName, style.Istd);
    }
    if (link.LinkedName != null)
    {
     style.LinkedIstd = nameMap.GetIndex(link.LinkedName, 4095);
    }
   }
  }
  finally
  {
   var disposable = (object)enumerator as System.IDisposable;
   if (disposable != null)
   {
    disposable.Dispose();
   }
  }
 }
}
#endif
internal partial class TableStyle2 : WelriTec.Documents.Style, WelriTec.Interface.IStyle
{
 internal override WelriTec.Formatting.ParagraphFormat GetParagraphFormat()
 {
  return this.m_ParaPr;
 }

 internal WelriTec.Formatting.ParagraphFormat GetOwnParagraphFormat()
 {
  return this.m_ParaPr;
 }

 internal ExtendedCellFormat GetCharacterFormat()
 {
  return this.m_cellFormat;
 }

 internal WelriTec.Formatting.ListFormat GetListFormat()
 {
  return this.m_listFormat;
 }

 internal WelriTec.Formatting.RowFormat GetTableFormat()
 {
  return this.m_tableFormat;
 }

 internal WelriTec.Documents.ConditionalFormattingCode GetConditionalFormatting()
 {
  return this.m_conditionalCode;
 }

 public override WelriTec.Documents.StyleType GetStyleType()
 {
  return WelriTec.Documents.StyleType.TableStyle;
 }

 internal TableStyle2(WelriTec.Documents.ConditionalFormattingCode code, WelriTec.Interface.IDocument document) : base((WelriTec.Document)document)
 {
  this.m_conditionalCode = code;
  this.m_ParaPr = new WelriTec.Formatting.ParagraphFormat(this.Document);
  this.m_ParaPr.SetOwner(this);
  this.m_cellFormat = new ExtendedCellFormat(this.Document);
  this.m_cellFormat.SetOwner(this);
  this.m_listFormat = new WelriTec.Formatting.ListFormat(this.Document);
  this.m_listFormat.SetOwner(this);
  this.m_tableFormat = new WelriTec.Formatting.RowFormat(this.Document);
  this.m_tableFormat.SetOwner(this);
 }

 public override WelriTec.Interface.IStyle Clone()
 {
  return (TableStyle2)this.CloneImpl();
 }

 WelriTec.Interface.IStyle WelriTec.Interface.IStyle.Clone()
 {
  return this.Clone();
 }

 protected override object CloneImpl()
 {
  var clone = (TableStyle2)base.CloneImpl();
  if (this.m_conditionalStyles != null)
  {
   clone.m_conditionalStyles = new System.Collections.Generic.Dictionary<WelriTec.Documents.ConditionalFormattingCode, TableStyle2>(this.m_conditionalStyles);
  }
  clone.m_ParaPr = new WelriTec.Formatting.ParagraphFormat(this.Document);
  clone.m_ParaPr.ImportContainer(this.GetOwnParagraphFormat());
  clone.m_ParaPr.SetOwner(clone);
  clone.m_cellFormat = new ExtendedCellFormat(this.Document);
  clone.m_cellFormat.ImportContainer(this.GetCharacterFormat());
  clone.m_cellFormat.SetOwner(clone);
  clone.m_listFormat = new WelriTec.Formatting.ListFormat(this.Document);
  clone.m_listFormat.ImportContainer(this.GetListFormat());
  clone.m_listFormat.SetOwner(clone);
  clone.m_tableFormat = new WelriTec.Formatting.RowFormat(this.Document);
  clone.m_tableFormat.ImportContainer(this.GetTableFormat());
  clone.m_tableFormat.SetOwner(clone);
  return clone;
 }

 internal override void Close()
 {
  base.Close();
  if (this.m_ParaPr != null)
  {
   this.m_ParaPr.Close();
   this.m_ParaPr = null;
  }
  if (this.m_cellFormat != null)
  {
   this.m_cellFormat.Close();
   this.m_cellFormat = null;
  }
  if (this.m_listFormat != null)
  {
   this.m_listFormat.Close();
   this.m_listFormat = null;
  }
  if (this.m_tableFormat != null)
  {
   this.m_tableFormat.Close();
   this.m_tableFormat = null;
  }
 }
}
#if WELRITEC_ILSP_SUBDOCUMENTPARAGRAPH_UNUSED // SubDocumentParagraph: paragraph-base subdocument item named by no built file
internal partial class SubDocumentParagraph : WelriTec.Fields.ParagraphBase, WelriTec.Interface.IDocumentObject
{
 internal SubDocumentParagraph(WelriTec.Document document, string text) : base(document)
 {
  this.SetSubDocumentText(text);
 }

 internal string GetSubDocumentText()
 {
  return this.m_subDocumentText;
 }

 internal void SetSubDocumentText(string value)
 {
  var messageKey = 6;
  ArgumentGuard.CheckNotNull(value, WelriTec.Collections.ColumnCollection.DecodeString("", messageKey));
  this.m_subDocumentText = value;
 }

 public override WelriTec.Documents.DocumentObjectType DocumentObjectType
 {
  get { return WelriTec.Documents.DocumentObjectType.SubDocument; }
 }

 internal override bool Accept(DocumentVisitor2 visitor)
 {
  return ((WelriTec.DocumentObject)this).IsVisitContinued(visitor.VisitSubDocument(this));
 }
}
#endif
#if WELRITEC_ILSP_SHOWOPTIONS_UNUSED // ShowOptions: keyed option table named by no built file
internal partial class ShowOptions : KeyedTableBase
{
 public ShowOptions() : this(true)
 {
 }
}
#endif
