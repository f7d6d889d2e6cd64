/*
 * Writes a document into a compound file through a single forward pass. The constructors create
 * empty built-in and custom property sets, open the output and run setup. Begin must be called
 * before any text, chunk or subdocument call, because those methods throw while the prd flag is
 * false. Text and chunks go into the main stream, and each section end resets the per-section
 * WriterState. SaveDocument then finishes the text and writes the format tables, style header and
 * property sets in that order, with an optional password step around them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Core;
using WelriTec.Fields;
using Spire.CompoundFile.Doc;

	[System.CLSCompliant (false)]
internal partial class DocumentWriter : PictureWriterBase, ChunkState
{
/// <summary>
/// The current section's state, which EndSection replaces with a new instance after every section.
/// </summary>
public WriterState State{get{return prf;}}
public WelriTec.BuiltinDocumentProperties BuiltinProperties{get{return prh;}set{prh = value;}}
public WelriTec.CustomDocumentProperties CustomProperties{get{return pri;}set{pri = value;}}
public DocumentSettings SummaryInfo{get{return Context.GetPageBuilder().fey();}set{Context.GetPageBuilder().feo(value);}}
public DocumentContent ContentInfo{get{return Context.GetPageBuilder().ffk();}set{Context.GetPageBuilder().feo(value);}}
public System.IO.MemoryStream MainStream{get{return Output.duv();}set{Output.duw(value);}}
public System.IO.MemoryStream DataStream{get{return Output.duy();}set{Output.duz(value);}}
public byte[] HeaderBytes{get{return Context.GetPageBuilder().ffe();}set{Context.GetPageBuilder().fff(value);}}
public byte[] TrailerBytes{get{return Context.GetPageBuilder().ffl();}set{Context.GetPageBuilder().feo(value);}}
public string FileName{get{return Context.GetPageBuilder().ffh();}set{Context.GetPageBuilder().fff(value);}}
public string Title{get{return Context.GetPageBuilder().ffi();}set{Context.GetPageBuilder().feo(value);}}
public string Author{get{return Context.GetPageBuilder().ffj();}set{Context.GetPageBuilder().fex(value);}}
public string Password{get{return Context.GetPageBuilder().fff();}set{Context.GetPageBuilder().fep(value);}}
internal bool IsDirty{get{return prj;}set{prj = value;}}
public byte[] SignatureBytes{get{return Context.GetPageBuilder().ffm();}set{Context.GetPageBuilder().fep(value);}}
internal bool IsTemplateFlag{get{return prk;}set{prk = value;}}
internal bool ShowRevisions{get{return prl;}set{prl = value;}}

/// <summary>
/// Creates both property sets before opening the output over the stream, then runs the
/// parameterless setup call.
/// </summary>
public DocumentWriter(System.IO.Stream inputstream)
{
	this.prh = new BuiltinDocumentProperties();
	this.pri = new CustomDocumentProperties();
	this.Output = new CompoundFile3(inputstream, true);
	this.__n4b227777d4dd1fc61c6f884f();
}

/// <summary>
/// Same setup as the stream constructor, with the output opened from a file name.
/// </summary>
public DocumentWriter(string filename)
{
	this.prh = new BuiltinDocumentProperties();
	this.pri = new CustomDocumentProperties();
	this.Output = new CompoundFile3(filename, true);
	this.__n4b227777d4dd1fc61c6f884f();
}



#region Methods
/// <summary>
/// Sets the begun flag that the write methods check, copies two values from the current state into
/// the summary info and closes the opening section, so the first section's state is already
/// recorded.
/// </summary>
public void Begin()
{
    this.prd = true;
	this.SummaryInfo.rca(this.State.fje());
	this.SummaryInfo.rck(this.State.fkc());
	this.EndSection();

}

/// <summary>
/// Requires Begin. The first call writes one paragraph end into the main text and sets pre so it is
/// not repeated here or in FinishText. Only the most recently returned writer is kept in prg, and
/// FinishText closes it. An unlisted subdocument type returns null and leaves prg unchanged.
/// </summary>
public BodyWriter GetSubdocumentWriter(WordSubdocument subDocType)
{
    if (!this.prd)
        throw new InvalidOperationException(ClipboardData.b("", 1));
    if (!this.pre)
    {
        this.__n5feceb66ffc86f38d952786c(WordChunkType.ParagraphEnd);
        this.pre = true;
    }
    switch (subDocType)
    {
        case WordSubdocument.Annotation:
        {
            AnnotationWriter writer = new AnnotationWriter(this);
            this.prg = writer;
            return writer;
        }
        case WordSubdocument.Footnote:
        {
            FootnoteWriter writer = new FootnoteWriter(this);
            this.prg = writer;
            return writer;
        }
        case WordSubdocument.HeaderFooter:
        {
            HeaderPart writer = new HeaderPart(this);
            this.prg = writer;
            return writer;
        }
        case WordSubdocument.TextBox:
        {
            ChunkWriter2 writer = new ChunkWriter2(this);
            this.prg = writer;
            return writer;
        }
        case WordSubdocument.Endnote:
        {
            EndnoteWriter writer = new EndnoteWriter(this);
            this.prg = writer;
            return writer;
        }
        case WordSubdocument.HeaderTextBox:
        {
            HeaderTextBoxWriter writer = new HeaderTextBoxWriter(this);
            this.prg = writer;
            return writer;
        }
    }
    return null;
}

/// <summary>
/// Throws until Begin has run, then hands the text to the base writer.
/// </summary>
public override void AppendText(string insertText)
{
    if (!this.prd)
        throw new InvalidOperationException(ClipboardData.b("", 14));
    base.__n4e07408562bedb8b60ce05c1(insertText);
}

/// <summary>
/// Same Begin guard as AppendText, for raw text.
/// </summary>
public override void WriteRaw(string insertText)
{
    if (!this.prd)
        throw new InvalidOperationException(ClipboardData.b("", 3));
    base.__nd4735e3a265e16eee03f5971(insertText);
}

/// <summary>
/// The base call records the chunk first. A column break then adds character 0x0E, and a section
/// end adds 0x0C and closes the section. Other chunk types get only the base call.
/// </summary>
public override void WriteChunk(WordChunkType wordChunkType)
{
	if (!this.prd)
		throw new InvalidOperationException(ClipboardData.b("", 1));
	base.__n5feceb66ffc86f38d952786c(wordChunkType);
	switch (wordChunkType)
	{
		case WordChunkType.ColumnBreak:
			this.__n4b227777d4dd1fc61c6f884f('\u000E');
			break;
		case WordChunkType.SectionEnd:
			this.__n4b227777d4dd1fc61c6f884f('\u000C');
			this.EndSection();
			return;
	}
}

/// <summary>
/// The dirty and template flags must reach the style cache before FinishText. The password path
/// runs only when the password is non-empty and protectOnlyMacros is true; otherwise no header
/// block is written and ChunkWriter3 is never created. The final call on Output comes after every
/// stream has been written.
/// </summary>
public void SaveDocument(string password, bool protectOnlyMacros)
{
	this.Context.GetStyleCache().omr(this.prj);
	this.Context.GetStyleCache().osk(this.IsTemplateFlag);
	this.FinishText();
	if (!string.IsNullOrEmpty(password) && protectOnlyMacros)
	{
		// After these 52 zero bytes are written at position 0, the stream is left at offset 52, so
		// the format tables written next follow the block.
		byte[] header = new byte[52];
		this.Output.dut().Position = 0L;
		this.Output.dut().Write(header, 0, header.Length);
		this.Context.GetStyleCache().oqt(true);
	}
	this.WriteFormatTables();
	this.WriteStyleHeader();
	this.WriteProperties();
	if (!string.IsNullOrEmpty(password) && protectOnlyMacros)
	{
		ChunkWriter3 encryptor = new ChunkWriter3(this.Output.dut(), this.Output.dus(), this.Output.duu(), this.Context.GetStyleCache());
		encryptor.ven(password);
		this.Output.dvb(encryptor.veo(), encryptor.ven(), encryptor.vep());
	}
	this.Output.dvo();
}

/// <summary>
/// The author is looked up in a table and the returned index is stored as a short. The marked range
/// is measured from the last added character: with last 120, start offset 5 and end offset 3, the
/// range runs from 115 to 123. The Annotation chunk is written last.
/// </summary>
public void WriteComment(CommentFormat commentProp)
{
	CommentMarkInfo markInfo = new CommentMarkInfo();
	int ibst = this.Context.GetPageBuilder().fej().__n5feceb66ffc86f38d952786c(commentProp.Author);
	int lastaddedchar = this.__n59e19706d51d39f66711c265();
	markInfo.qaz(commentProp.Initial);
	markInfo.qax((short) ibst);
	markInfo.qaz(commentProp.TagBkmk);
	this.Context.GetPageBuilder().fej().__n5feceb66ffc86f38d952786c(markInfo, lastaddedchar, lastaddedchar - commentProp.BookmarkStartOffset, lastaddedchar + commentProp.BookmarkEndOffset);
	base.__n5feceb66ffc86f38d952786c(WordChunkType.Annotation);
}

/// <summary>
/// The current position goes to the footnote table only for FootnoteType.Footnote, and to the
/// second table for every other type. Auto-numbered notes need only the Footnote chunk. A custom
/// marker is written either as a symbol (font name, then code and font index) or as plain text.
/// </summary>
public void WriteFootnote(Footnote footnote)
{
	int num = this.__n59e19706d51d39f66711c265();
	if (footnote.FootnoteType == FootnoteType.Footnote)
		this.Context.GetPageBuilder().fek().dzw(num, footnote.IsAutoNumbered);
	else
		this.Context.GetPageBuilder().fel().dzw(num, footnote.IsAutoNumbered);
	if (footnote.IsAutoNumbered)
	{
		base.__n5feceb66ffc86f38d952786c(WordChunkType.Footnote);
		return;
	}
	if (footnote.CustomMarkerIsSymbol)
	{
		this.__nd4735e3a265e16eee03f5971().efc(footnote.SymbolFontName);
		ByteBlob symbolData = new ByteBlob();
		symbolData.mfn(footnote.SymbolCode);
		symbolData.mfo((short) this.__n44cb730c420480a0477b505a().nhq(footnote.SymbolFontName));
		this.__nd4735e3a265e16eee03f5971().efc(symbolData);
		base.__n5feceb66ffc86f38d952786c(WordChunkType.Symbol);
	}
	else
		this.jrc(footnote.CustomMarker);
}

/// <summary>
/// Writes the encoded bytes of BlankText.vdp straight into the stream from dus(), then records a
/// Character chunk for them.
/// </summary>
public void WriteSignature()
{
	System.IO.Stream dataStream = this.Output.dus();
	byte[] bytes = this.Context.GetStyleCache().omq().GetBytes(BlankText.vdp);
	dataStream.Write(bytes, 0, bytes.Length);
	this.__nef2d127de37b942baad06145(false);
	this.__n5feceb66ffc86f38d952786c(WordChunkType.Character);
}

/// <summary>
/// Closes the last subdocument writer and, if still open, the main paragraph. It then pads with
/// zero bytes up to the offset the style cache reports. The fcLcb value is StartPosition plus oog()
/// times oms(): with 1536, 100 and 2 it is 1736. The stream's final position is stored back into
/// the style cache.
/// </summary>
private void FinishText()
{
	if (this.prg != null)
		((ChunkSink) this.prg).__n5feceb66ffc86f38d952786c(WordChunkType.ParagraphEnd);
	if (!this.pre)
	{
		this.__n5feceb66ffc86f38d952786c(WordChunkType.ParagraphEnd);
		this.pre = true;
	}
	this.Context.GetStyleCache().orp();
	while (this.Output.dus().Position < (long) this.Context.GetStyleCache().ono())
		this.Output.dvi().Write((byte) 0);
	uint fcLcb = (uint) ((int) this.StartPosition + this.Context.GetStyleCache().oog() * this.Context.GetStyleCache().oms());
	this.Context.GetLayoutBuilder().pew(fcLcb);
	this.Context.GetLayoutBuilder().pet(fcLcb);
	this.Context.GetLayoutBuilder().pex((System.IO.Stream) this.Output.dus());
	if (this.__nef2d127de37b942baad06145() != null)
		this.__nef2d127de37b942baad06145().mfa((System.IO.Stream) this.Output.dus());
	this.Context.GetStyleCache().oob((int) this.Output.dus().Position);
}

/// <summary>
/// Writes textLenght zero bytes in one call. A length of zero writes nothing, and a negative length
/// throws when the array is created.
/// </summary>
private void WriteZeros(int textLenght)
{
	byte[] buffer = new byte[textLenght];
	int index = 0;
	while (index < buffer.Length)
	{
		buffer[index] = (byte) 0;
		++index;
	}
	this.Output.dvi().Write(buffer, 0, buffer.Length);
}

/// <summary>
/// The boolean tells the page builder whether any subdocument writer was requested.
/// </summary>
private void WriteFormatTables()
{
	this.Context.GetPageBuilder().fep(this.__n44cb730c420480a0477b505a());
	this.Context.GetPageBuilder().feo((System.IO.Stream) this.Output.dut(), this.prg != null);
}

/// <summary>
/// Initialize skipped the start of this stream by seeking to oub(). Here the stream is rewound so
/// the style header fills that space once the text is complete.
/// </summary>
private void WriteStyleHeader()
{
    this.Output.dus().Position = 0L;
	this.Context.GetStyleCache().omr((System.IO.Stream) this.Output.dus());

}

/// <summary>
/// Builds two property-set tables. The first has one section holding the built-in summary hash. The
/// second has two sections, the document hash followed by the custom hash. Each table is written to
/// its own stream from jqw().
/// </summary>
private void WriteProperties()
{
	Guid guidSection = new Guid(ClipboardData.b("", 14));
	Guid guidSummaryInformation = new Guid(ClipboardData.b("", 14));
	Guid guidDocumentSummaryInformation = new Guid(ClipboardData.b("", 14));
	PropertyHashSet _prop_set_table = new PropertyHashSet();
	PropertyHashEntry _section_info = new PropertyHashEntry(guidSection, -1);
	_prop_set_table.hkn().Add(_section_info);
	PropertyHashSet _sum_prop_set_table = new PropertyHashSet();
	PropertyHashEntry _doc_section_info = new PropertyHashEntry(guidDocumentSummaryInformation, -1);
	PropertyHashEntry _sum_info = new PropertyHashEntry(guidSummaryInformation, -1);
	_sum_prop_set_table.hkn().Add(_sum_info);
	_sum_prop_set_table.hkn().Add(_doc_section_info);
	this.AddProperties(_section_info, (System.Collections.ICollection) this.prh.SummaryHash.Values);
	this.AddProperties(_sum_info, (System.Collections.ICollection) this.prh.DocumentHash.Values);
	this.AddProperties(_doc_section_info, (System.Collections.ICollection) this.pri.CustomHash.Values);
	_prop_set_table.hkr(this.jqw().dva());
	_sum_prop_set_table.hkr(this.jqw().dvc());
}

/// <summary>
/// Property ids start at 2 and rise in enumeration order, so three properties get 2, 3 and 4. An
/// empty collection adds nothing.
/// </summary>
private void AddProperties(PropertyHashEntry _section_info, System.Collections.ICollection _properies)
{
	int pid = 2;
	foreach (DocumentProperty dp in (IEnumerable) _properies)
	{
		PropertyValue _prop = this.CreateProperty(dp, pid);
		_section_info.pqv().Add((object) _prop);
		++pid;
	}
}

/// <summary>
/// When the property's type is the default and its value is a string, the variant type is forced to
/// VT_LPWSTR, a wide string. A name is set only when InternalName is non-null.
/// </summary>
private PropertyValue CreateProperty(DocumentProperty dp, int pid)
{
	PropertyValue _prop = new PropertyValue();
	dp.bmf((IVariantValue) _prop, pid);
	if (dp.Value != null && dp.PropertyType == default(PropertyType) && dp.Value is string)
		_prop.SetVarType(System.Runtime.InteropServices.VarEnum.VT_LPWSTR);
	if (dp.InternalName != null)
		_prop.SetName(dp.InternalName);
	return _prop;
}

/// <summary>
/// Passes the last added character position and the section's position info to the layout builder,
/// then starts a new WriterState for the next section.
/// </summary>
private void EndSection()
{
	int lastAddedChar = this.__n59e19706d51d39f66711c265();
	PositionInfo position = this.State.flb();
	this.Context.GetLayoutBuilder().pet(lastAddedChar, position);
	this.prf = new WriterState();
}

/// <summary>
/// The context is released before its reference is cleared. After this call the writer holds no
/// context, state or caches and cannot be used.
/// </summary>
internal void ReleaseResources()
{
	this.prh = null;
	this.pri = null;
	this.prf = null;
	this.Context.ReleaseResources();
	this.Context = null;
	this.TableStore = null;
	this.MainCache = null;
	this.Formats = null;
	this.BackupCache = null;
	this.CharFormatterCache = null;
}
#endregion

#region implemented abstract members of PictureWriterBase

/// <summary>
/// Marks the writer as the main subdocument and creates the pipeline over Output. It then seeks
/// past the area that WriteStyleHeader fills later and records that offset as StartPosition, the
/// base FinishText uses for fcLcb.
/// </summary>
protected override void Initialize()
{
	base.__n4b227777d4dd1fc61c6f884f();
	this.Subdocument = WordSubdocument.Main;
	this.prf = new WriterState();
	this.Context = new DocumentPipeline(this.Output);
	this.Output.dus().Seek((long) this.Context.GetStyleCache().oub(), SeekOrigin.Begin);
	this.StartPosition = (int) this.Output.dus().Position;
}

/// <summary>
/// Adds charCount to the character counter held in the style cache, the same oog() value that
/// FinishText multiplies into fcLcb.
/// </summary>
protected override void AdvanceOffset(int charCount)
{
	this.Context.GetStyleCache().ooh(this.Context.GetStyleCache().oog() + charCount);
}

#endregion

}
