/*
 * Reads a binary Word compound file: each constructor opens a CompoundStorage over a stream or a
 * file name, and Setup then builds the reader context and the piece cursor over it. ReadDocument
 * must run exactly once before NextChunk or OpenSubdocument, which throw otherwise. It loads the
 * model, decrypts through the PasswordRequired handler when the document is encrypted, then reads
 * tables, fonts, styles, ranges, the section format and the document properties. Properties come
 * from the native property storage, and on any failure from the raw summary streams instead.
 * Subdocument readers opened later are kept in currentPart, so SavePosition and Release reach them
 * as well.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Core.Biff_Records;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Native;
using WelriTec.Documents;

[CLSCompliant(false)]
internal partial class CompoundDocumentFile : DocumentChunkReader, DocumentChunk, System.IDisposable
{
	protected bool IsOpen;
	protected bool IsClosed;
	private BinarySectionFormat sectionFormat;
	/// <summary>
	/// ReadDocumentProperties replaces both property objects with new instances, so a reference
	/// taken from BuiltinProperties or CustomProperties before ReadDocument does not see the loaded
	/// values.
	/// </summary>
	private WelriTec.BuiltinDocumentProperties builtinProperties = new WelriTec.BuiltinDocumentProperties();
	private WelriTec.CustomDocumentProperties customProperties = new WelriTec.CustomDocumentProperties();
	/// <summary>
	/// HRESULT that the property storage Open returns when the requested property set is absent;
	/// ReadPropertySet treats it as an empty set and returns without an error.
	/// </summary>
	private const int StorageFileNotFound = unchecked((int)0x80030002);
	/// <summary>
	/// Set at the very start of ReadDocument, so a second call throws even if the first one failed
	/// partway; NextChunk and OpenSubdocument throw until it is set.
	/// </summary>
	private bool isRead;
	/// <summary>
	/// Last reader returned by OpenSubdocument; SavePosition and Release forward to it before doing
	/// their own work.
	/// </summary>
	private FootnotePart currentPart;
	/// <summary>
	/// Kept so that a later HeaderTextBox reader can be linked through juf to the header/footer
	/// reader opened before it.
	/// </summary>
	private HeaderFooterPart headerFooter;
	/// <summary>
	/// Set from property 1 of each property set read natively, and used by ConvertVariant to decode
	/// VT_LPSTR values, so it always reflects the set being read.
	/// </summary>
	private System.Text.Encoding codePageEncoding;

	/// <summary>
	/// ReadDocument invokes this only for an encrypted document and throws ArgumentException when
	/// no handler is attached.
	/// </summary>
	public event StringProvider PasswordRequired;

	public CompoundDocumentFile(System.IO.Stream stream)
	{
		this.FileStream = new CompoundStorage(stream, false);
		// Setup must run after FileStream is assigned, because it builds DocumentReaderHost over
		// that storage.
		this.Setup();
	}

	public CompoundDocumentFile(string fileName)
	{
		this.FileStream = new CompoundStorage(fileName, false);
		this.Setup();
	}

	public ContextSource PropertyTable
	{
		get { return this.Context.Styles.PropertyTable; }
	}

	public TableRowCursor Cursor
	{
		// Setup stores a TableRowCursor in PieceDescriptors, and this cast depends on it; any
		// other type there makes the getter throw.
		get { return (TableRowCursor)this.PieceDescriptors; }
	}

	public int CurrentItemNumber
	{
		// Turns the cursor's zero-based item index into a one-based number, so index 0 gives 1.
		get { return this.Cursor.GetItemIndex() + 1; }
	}

	public BinarySectionFormat CurrentSectionFormat
	{
		// UpdateSectionFormat replaces this object rather than changing it, so a reference kept by
		// a caller goes stale when the cursor moves to another item.
		get { return this.sectionFormat; }
	}

	public WelriTec.BuiltinDocumentProperties BuiltinProperties
	{
		get { return this.builtinProperties; }
	}

	public WelriTec.CustomDocumentProperties CustomProperties
	{
		get { return this.customProperties; }
	}

	public System.IO.MemoryStream PrimaryStream
	{
		get { return this.FileStream.duh(); }
	}

	internal WelriTec.Fields.Shape.DigitalSignatures Signatures
	{
		get { return this.FileStream.duj(); }
	}

	public byte[] SummaryData
	{
		get { return this.Context.Styles.SummaryData; }
		set { this.Context.Styles.SummaryData = value; }
	}

	public byte[] PropertyBlob
	{
		get { return this.Context.Styles.PropertyBlob; }
		set { this.Context.Styles.PropertyBlob = value; }
	}

	public System.IO.MemoryStream SecondaryStream
	{
		get { return this.FileStream.duk(); }
	}

	public IndexTable DrawingGroup
	{
		get { return this.Context.Styles.DrawingGroup; }
	}

	public bool IsFootnoteReference
	{
		get
		{
			// Subtracts the length of the current string from the current position to find where
			// the reference starts; when the string has text after leading spaces, only that
			// trimmed part is counted. For example, with "  12" at position 100 the length is 2,
			// so position 98 is checked against the footnote table, while a string of spaces only
			// subtracts its full length.
			int length = this.__nef2d127de37b942baad06145().Length;
			if (this.__nef2d127de37b942baad06145().TrimStart(' ') != string.Empty)
			{
				length = this.__nef2d127de37b942baad06145().TrimStart(' ').Length;
			}
			return this.Context.Styles.Footnotes.ContainsPosition(this.__nd029fa3a95e174a19934857f() - length);
		}
	}

	public bool IsEndnoteReference
	{
		get
		{
			// Same start computation as IsFootnoteReference, checked against the endnote table
			// instead.
			int length = this.__nef2d127de37b942baad06145().Length;
			if (this.__nef2d127de37b942baad06145().TrimStart(' ') != string.Empty)
			{
				length = this.__nef2d127de37b942baad06145().TrimStart(' ').Length;
			}
			return this.Context.Styles.Endnotes.ContainsPosition(this.__nd029fa3a95e174a19934857f() - length);
		}
	}

	public string NormalStyleName
	{
		get { return this.Context.Styles.NormalStyleName; }
	}

	public string HeadingStyleName
	{
		get { return this.Context.Styles.HeadingStyleName; }
	}

	public string TitleStyleName
	{
		get { return this.Context.Styles.TitleStyleName; }
	}

	public string ListStyleName
	{
		get { return this.Context.Styles.ListStyleName; }
	}

	public bool IsEncrypted
	{
		// The same check ReadDocument uses to decide whether to ask for a password and decrypt the
		// streams.
		get { return this.Context.Model.ork(); }
	}

	internal byte[] CharacterFormatData
	{
		get { return this.Context.Styles.CharacterFormatData; }
		set { this.Context.Styles.CharacterFormatData = value; }
	}

	public HeaderFooterPart HeaderFooter
	{
		get { return this.headerFooter; }
		set { this.headerFooter = value; }
	}

	public FootnotePart OpenSubdocument(WelriTec.Core.WordSubdocument subdocument)
	{
		// Subdocument readers depend on tables that ReadDocument loads, so opening one before the
		// document has been read throws.
		if (!this.isRead)
		{
			throw new System.InvalidOperationException(Spire.CompoundFile.Doc.ClipboardData.b("", 16));
		}
		// Each call creates a fresh reader and makes it currentPart; an unlisted value returns
		// null and leaves currentPart as it was.
		switch (subdocument)
		{
			case WelriTec.Core.WordSubdocument.Footnote:
				return this.currentPart = new FootnoteReader(this);
			case WelriTec.Core.WordSubdocument.HeaderFooter:
				this.HeaderFooter = new HeaderFooterPart(this);
				this.currentPart = this.HeaderFooter;
				return this.currentPart;
			case WelriTec.Core.WordSubdocument.Endnote:
				return this.currentPart = new EndnoteSource(this);
			case WelriTec.Core.WordSubdocument.Annotation:
				return this.currentPart = new AnnotationReader(this);
			case WelriTec.Core.WordSubdocument.TextBox:
				return this.currentPart = new TextBoxReader(this);
			case WelriTec.Core.WordSubdocument.HeaderTextBox:
				// The text-box reader is linked to whatever HeaderFooter holds at this moment, so
				// the order of the OpenSubdocument calls decides which header/footer reader it
				// gets.
				HeaderTextBocydaRel textBocydaRel = new HeaderTextBocydaRel(this);
				textBocydaRel.juf(this.HeaderFooter);
				this.currentPart = textBocydaRel;
				return this.currentPart;
			default:
				return null;
		}
	}

	public void ReadDocument(WelriTec.Document document)
	{
		if (this.isRead)
		{
			throw new System.InvalidOperationException(Spire.CompoundFile.Doc.ClipboardData.b("", 18));
		}
		// Marked before any reading, so a failure below still blocks a retry on the same instance.
		this.isRead = true;
		this.Context.Model.onj(this.FileStream.due());
		this.Context.Model.olz();
		this.FileStream.dva(this.Context.Model.oma());
		// When encrypted, the table, WordDocument and Data streams are decrypted before
		// ReadTables, so every later step reads plain bytes.
		if (this.Context.Model.ork())
		{
			if (this.PasswordRequired == null)
			{
				throw new System.ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("", 18));
			}
			string password = this.PasswordRequired();
			// The decryptor checks the password (PasswordErrorException when it is wrong) and decrypts the table, WordDocument
			// and Data streams in place, where the reader takes them from (CompoundStorage.ahci).
			DocumentEncryptor decryptor = new DocumentEncryptor();
			decryptor.TransformDocumentStreams(this.FileStream, this.Context.Model, password);
		}
		// Tables come from the stream returned by duf and feed the font, style, range and drawing
		// steps that follow, so this call must stay ahead of them.
		this.Context.Styles.ReadTables(this.FileStream.duf());
		FontTableSerializer.ReadFontEntries(document.FontInfoList, this.Context.Styles.Fib, this.FileStream.dux(), this.FileStream.duw());
		this.EnsureChildren();
		this.LoadStyles();
		// The navigator is pointed at the main stream before LoadRange and LoadParagraph, which
		// walk the text through it.
		this.Context.Navigator.pee(this.FileStream.due());
		this.LoadRange();
		this.LoadParagraph();
		this.UpdateSectionFormat();
		this.ReadDocumentProperties();
		// Drawings are built only when otd returns nonzero, so Drawings keeps its earlier value
		// for documents where it is zero.
		if (this.Context.Model.otd() != 0)
		{
			this.Drawings = (new DocumentDrawing((System.IO.Stream)this.FileStream.duf(), (System.IO.Stream)this.FileStream.due(), this.Context.Model.ory(), this.Context.Model.otd(), document));
		}
		// Initialised last and then used to rewind the main stream to the start of the range, so
		// the first NextChunk reads from that point; FixShapeOrder relies on the same range start.
		this.PieceDescriptors.Initialize();
		this.FileStream.due().Position = this.PieceDescriptors.GetRangeStart();
		this.FixShapeOrder();
	}

	/// <summary>
	/// Moves each main-text shape entry whose Shape chunk sits one step earlier than its key
	/// predicts. For a shape keyed 50, if the chunk just before the position of 50 is not a Shape
	/// but the one two bytes earlier is, the entry is re-added under 49. The loop walks a clone
	/// because the live table is changed inside it.
	/// </summary>
	private void FixShapeOrder()
	{
		// Returns without changes when there is no style context, no shape table or no main-text
		// records.
		if (this.Context.Styles == null || this.Context.Styles.ShapeTableOrNull == null || this.Context.Styles.ShapeTableOrNull.MainTextRecords() == null)
		{
			return;
		}
		WelriTec.Collections.SortedItemList<int, FloatingShapeLayout> shapes = this.Context.Styles.ShapeTableOrNull.MainTextRecords().CloneAll();
		foreach (System.Collections.Generic.KeyValuePair<int, FloatingShapeLayout> entry in shapes)
		{
			int key = entry.Key;
			long position = this.GetStreamPosition(key, this.Cursor.GetRangeStart(), 1) - 2L;
			if (this.__nd4735e3a265e16eee03f5971(position) == WelriTec.Core.WordChunkType.Shape)
			{
				continue;
			}
			if (this.__nd4735e3a265e16eee03f5971(position - 2L) != WelriTec.Core.WordChunkType.Shape)
			{
				continue;
			}
			FloatingShapeLayout shape = this.Context.Styles.ShapeTableOrNull.MainTextRecords()[key];
			this.Context.Styles.ShapeTableOrNull.MainTextRecords().Remove(key);
			this.Context.Styles.ShapeTableOrNull.MainTextRecords().Add(key - 1, shape);
		}
	}

	/// <summary>
	/// Opens the property storage over the underlying storage; a nonzero HRESULT is thrown as
	/// ExternalException and lands in the catch below. The three format ids are read in turn into
	/// fresh property objects. On any exception the three dictionaries are cleared and the
	/// properties are read from the raw streams instead. The storage object is released in both
	/// cases.
	/// </summary>
	private void ReadDocumentProperties()
	{
		IStorageFactory storage = null;
		try
		{
			int result = NativeMethods.nfg(this.FileStream.dud().GetStorage(), 0u, out storage);
			if (result != 0)
			{
				throw new System.Runtime.InteropServices.ExternalException(Spire.CompoundFile.Doc.ClipboardData.b("", 12), result);
			}
			System.Guid summaryId = new System.Guid(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
			System.Guid documentSummaryId = new System.Guid(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
			System.Guid customId = new System.Guid(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
			this.builtinProperties = new WelriTec.BuiltinDocumentProperties();
			this.customProperties = new WelriTec.CustomDocumentProperties();
			this.ReadPropertySet(storage, summaryId, this.builtinProperties.SummaryHash, WelriTec.PropertyType.Summary);
			this.ReadPropertySet(storage, documentSummaryId, this.builtinProperties.DocumentHash, WelriTec.PropertyType.DocumentSummary);
			this.ReadPropertySet(storage, customId, this.customProperties.CustomHash, WelriTec.PropertyType.Custom);
		}
		catch
		{
			this.builtinProperties.DocumentHash.Clear();
			this.builtinProperties.SummaryHash.Clear();
			this.customProperties.CustomHash.Clear();
			this.ReadPropertiesFromStreams();
		}
		if (storage != null)
		{
			System.Runtime.InteropServices.Marshal.ReleaseComObject(storage);
		}
	}

	/// <summary>
	/// Opens one property set by format id, reads its code page, then walks every property through
	/// the enumerator one at a time. Values are converted, unnamed built-in ids are mapped to
	/// BuiltInProperty, and each entry is stored under a key chosen by set type. Any exception,
	/// including a duplicate key in IDictionary.Add, clears all three dictionaries, even those
	/// filled by earlier sets, and falls back to ReadPropertiesFromStreams. Native objects are
	/// released in the finally block.
	/// </summary>
	private void ReadPropertySet(IStorageFactory storage, System.Guid formatId, System.Collections.IDictionary properties, WelriTec.PropertyType type)
	{
		IComStorageAccess propertyStorage = null;
		ILegacyEnumerator enumerator = null;
		try
		{
			try
			{
				int result = storage.Open(ref formatId, Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE, out propertyStorage);
				if (result == StorageFileNotFound)
				{
					return;
				}
				if (result != 0)
				{
					// ThrowExceptionForHR throws for a failure HRESULT, so control normally goes
					// to the catch below instead of the return.
					System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(result);
					return;
				}
				PointerPair[] codePageSpec = new PointerPair[1];
				// A spec of kind 1 with id 1 selects property 1, which property sets use for the
				// code page that ConvertVariant later needs for VT_LPSTR strings.
				codePageSpec[0].First = new System.IntPtr(1L);
				codePageSpec[0].Second = new System.IntPtr(1);
				ValueUnion[] codePageValues = new ValueUnion[1];
				propertyStorage.ReadMultiple(1u, codePageSpec, codePageValues);
				ValueUnion variant = codePageValues[0];
				this.codePageEncoding = System.Text.Encoding.GetEncoding(variant.IntValue);
				propertyStorage.Enumerate(out enumerator);
				while (true)
				{
					ParamInfo[] info = new ParamInfo[1];
					int fetched;
					// Fetches a single entry per call, and a fetch count of zero ends the loop and
					// the method.
					enumerator.Next(1, info, out fetched);
					if (fetched == 0)
					{
						return;
					}
					int id = (int)info[0].Id;
					PointerPair[] spec = new PointerPair[1];
					spec[0].First = new System.IntPtr(1L);
					spec[0].Second = new System.IntPtr(id);
					ValueUnion[] values = new ValueUnion[1];
					propertyStorage.ReadMultiple(1u, spec, values);
					string name = info[0].Name;
					object value = null;
					variant = values[0];
					// Blob-valued properties are skipped before conversion and are never stored.
					if ((System.Runtime.InteropServices.VarEnum)variant.ShortValue == System.Runtime.InteropServices.VarEnum.VT_BLOB)
					{
						continue;
					}
					// Property id 10 in the Summary and DocumentSummary sets is taken as a tick
					// count and stored as a TimeSpan; in the custom set it goes through
					// ConvertVariant like any other id.
					if (id == 10 && type != WelriTec.PropertyType.Custom)
					{
						value = System.TimeSpan.FromTicks(variant.LongValue);
					}
					else
					{
						value = this.ConvertVariant(variant);
					}
					WelriTec.DocumentProperty property = null;
					// Unnamed built-in properties get their identity from the id maps, while named
					// ones and all custom ones keep their name and a type inferred from the
					// converted value.
					if (type == WelriTec.PropertyType.DocumentSummary && name == null)
					{
						property = new WelriTec.DocumentProperty(this.GetDocumentSummaryProperty(id), value);
					}
					else if (type == WelriTec.PropertyType.Summary && name == null)
					{
						property = new WelriTec.DocumentProperty(this.GetSummaryProperty(id), value);
					}
					else
					{
						property = new WelriTec.DocumentProperty(name, value, WelriTec.DocumentProperty.GetCorrespondTypeByValue(value));
					}
					// A property whose converted value is null, such as an unsupported variant
					// type, is dropped after being built.
					if (value == null)
					{
						continue;
					}
					// Custom entries are keyed by name and summary entries by mapped
					// BuiltInProperty. Document summary entries use the mapped id only for
					// Company, Category and Manager, and the raw id for all others.
					if (type == WelriTec.PropertyType.Custom)
					{
						properties.Add(name, property);
					}
					else if (type == WelriTec.PropertyType.Summary)
					{
						properties.Add((int)this.GetSummaryProperty(id), property);
					}
					else if (property.PropertyId == Spire.CompoundFile.Doc.BuiltInProperty.Company
						|| property.PropertyId == Spire.CompoundFile.Doc.BuiltInProperty.Category
						|| property.PropertyId == Spire.CompoundFile.Doc.BuiltInProperty.Manager)
					{
						properties.Add((int)this.GetDocumentSummaryProperty(id), property);
					}
					else
					{
						properties.Add(id, property);
					}
				}
			}
			catch
			{
				this.builtinProperties.DocumentHash.Clear();
				this.builtinProperties.SummaryHash.Clear();
				this.customProperties.CustomHash.Clear();
				this.ReadPropertiesFromStreams();
			}
		}
		finally
		{
			if (propertyStorage != null)
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject(propertyStorage);
			}
			if (enumerator != null)
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject(enumerator);
			}
		}
	}

	/// <summary>
	/// Maps summary-set property ids to BuiltInProperty; an id with no case is cast directly, so
	/// its number passes through unchanged.
	/// </summary>
	private Spire.CompoundFile.Doc.BuiltInProperty GetSummaryProperty(int id)
	{
		switch ((Spire.CompoundFile.Doc.Native.PIDSI)id)
		{
			case Spire.CompoundFile.Doc.Native.PIDSI.Title:
				return Spire.CompoundFile.Doc.BuiltInProperty.Title;
			case Spire.CompoundFile.Doc.Native.PIDSI.Subject:
				return Spire.CompoundFile.Doc.BuiltInProperty.Subject;
			case Spire.CompoundFile.Doc.Native.PIDSI.Author:
				return Spire.CompoundFile.Doc.BuiltInProperty.Author;
			case Spire.CompoundFile.Doc.Native.PIDSI.Keywords:
				return Spire.CompoundFile.Doc.BuiltInProperty.Keywords;
			case Spire.CompoundFile.Doc.Native.PIDSI.Comments:
				return Spire.CompoundFile.Doc.BuiltInProperty.Comments;
			case Spire.CompoundFile.Doc.Native.PIDSI.Template:
				return Spire.CompoundFile.Doc.BuiltInProperty.Template;
			case Spire.CompoundFile.Doc.Native.PIDSI.LastAuthor:
				return Spire.CompoundFile.Doc.BuiltInProperty.LastAuthor;
			case Spire.CompoundFile.Doc.Native.PIDSI.Revnumber:
				return Spire.CompoundFile.Doc.BuiltInProperty.RevisionNumber;
			case Spire.CompoundFile.Doc.Native.PIDSI.EditTime:
				return Spire.CompoundFile.Doc.BuiltInProperty.EditTime;
			case Spire.CompoundFile.Doc.Native.PIDSI.LastPrinted:
				return Spire.CompoundFile.Doc.BuiltInProperty.LastPrinted;
			case Spire.CompoundFile.Doc.Native.PIDSI.Create_dtm:
				return Spire.CompoundFile.Doc.BuiltInProperty.CreationDate;
			case Spire.CompoundFile.Doc.Native.PIDSI.LastSave_dtm:
				return Spire.CompoundFile.Doc.BuiltInProperty.LastSaveDate;
			case Spire.CompoundFile.Doc.Native.PIDSI.Pagecount:
				return Spire.CompoundFile.Doc.BuiltInProperty.PageCount;
			case Spire.CompoundFile.Doc.Native.PIDSI.Wordcount:
				return Spire.CompoundFile.Doc.BuiltInProperty.WordCount;
			case Spire.CompoundFile.Doc.Native.PIDSI.Charcount:
				return Spire.CompoundFile.Doc.BuiltInProperty.CharCount;
			case Spire.CompoundFile.Doc.Native.PIDSI.Thumbnail:
				return Spire.CompoundFile.Doc.BuiltInProperty.Thumbnail;
			case Spire.CompoundFile.Doc.Native.PIDSI.Appname:
				return Spire.CompoundFile.Doc.BuiltInProperty.ApplicationName;
			case Spire.CompoundFile.Doc.Native.PIDSI.Doc_security:
				return Spire.CompoundFile.Doc.BuiltInProperty.Security;
			default:
				return (Spire.CompoundFile.Doc.BuiltInProperty)id;
		}
	}

	/// <summary>
	/// Maps document-summary ids 2 and 4 to 17 to BuiltInProperty; any other id, 3 included, is
	/// cast directly, so 15 gives Company while 3 stays (BuiltInProperty)3.
	/// </summary>
	private Spire.CompoundFile.Doc.BuiltInProperty GetDocumentSummaryProperty(int id)
	{
		switch (id)
		{
			case 2:
				return Spire.CompoundFile.Doc.BuiltInProperty.Category;
			case 4:
				return Spire.CompoundFile.Doc.BuiltInProperty.ByteCount;
			case 5:
				return Spire.CompoundFile.Doc.BuiltInProperty.LineCount;
			case 6:
				return Spire.CompoundFile.Doc.BuiltInProperty.ParagraphCount;
			case 7:
				return Spire.CompoundFile.Doc.BuiltInProperty.SlideCount;
			case 8:
				return Spire.CompoundFile.Doc.BuiltInProperty.NoteCount;
			case 9:
				return Spire.CompoundFile.Doc.BuiltInProperty.HiddenCount;
			case 10:
				return Spire.CompoundFile.Doc.BuiltInProperty.MultimediaClipCount;
			case 11:
				return Spire.CompoundFile.Doc.BuiltInProperty.ScaleCrop;
			case 12:
				return Spire.CompoundFile.Doc.BuiltInProperty.HeadingPair;
			case 13:
				return Spire.CompoundFile.Doc.BuiltInProperty.DocParts;
			case 14:
				return Spire.CompoundFile.Doc.BuiltInProperty.Manager;
			case 15:
				return Spire.CompoundFile.Doc.BuiltInProperty.Company;
			case 16:
				return Spire.CompoundFile.Doc.BuiltInProperty.LinksDirty;
			case 17:
				return Spire.CompoundFile.Doc.BuiltInProperty.CharCount;
			default:
				return (Spire.CompoundFile.Doc.BuiltInProperty)id;
		}
	}

	/// <summary>
	/// Dispatches on the VarEnum tag in three ranges: up to VT_BOOL, then up to VT_LPWSTR, then the
	/// remaining types. Any type without a case returns null, and VT_R4 also returns null, so
	/// callers drop those properties.
	/// </summary>
	private object ConvertVariant(ValueUnion variant)
	{
		System.Runtime.InteropServices.VarEnum type = (System.Runtime.InteropServices.VarEnum)variant.ShortValue;
		if (type <= System.Runtime.InteropServices.VarEnum.VT_BOOL)
		{
			switch (type)
			{
				case System.Runtime.InteropServices.VarEnum.VT_I2:
					return variant.ShortAlt;
				case System.Runtime.InteropServices.VarEnum.VT_I4:
					return variant.IntValue;
				case System.Runtime.InteropServices.VarEnum.VT_R4:
					return null;
				case System.Runtime.InteropServices.VarEnum.VT_R8:
					return variant.DoubleValue;
				case System.Runtime.InteropServices.VarEnum.VT_BOOL:
					return variant.BoolValue;
				default:
					return null;
			}
		}
		if (type <= System.Runtime.InteropServices.VarEnum.VT_LPWSTR)
		{
			switch (type)
			{
				case System.Runtime.InteropServices.VarEnum.VT_INT:
					return variant.IntValue;
				case System.Runtime.InteropServices.VarEnum.VT_LPSTR:
					// A null pointer yields an empty string; otherwise bytes are counted up to the
					// first zero byte, copied out and decoded with the code page read for the
					// current set.
					if (variant.NativeValue == System.IntPtr.Zero)
					{
						return string.Empty;
					}
					int length = 0;
					while (System.Runtime.InteropServices.Marshal.ReadByte(variant.NativeValue, length) != 0)
					{
						length++;
					}
					byte[] bytes = new byte[length];
					System.Runtime.InteropServices.Marshal.Copy(variant.NativeValue, bytes, 0, length);
					return this.codePageEncoding.GetString(bytes);
				case System.Runtime.InteropServices.VarEnum.VT_LPWSTR:
					return System.Runtime.InteropServices.Marshal.PtrToStringUni(variant.NativeValue);
				default:
					return null;
			}
		}
		switch (type)
		{
			case System.Runtime.InteropServices.VarEnum.VT_FILETIME:
				long maxFileTime = System.DateTime.MaxValue.ToFileTime();
				// A file time that is negative or later than DateTime.MaxValue's file time is
				// replaced by 0, the file-time epoch, so FromFileTime does not throw.
				long fileTime = (variant.LongValue < 0L || variant.LongValue > maxFileTime) ? 0L : variant.LongValue;
				return System.DateTime.FromFileTime(fileTime);
			case System.Runtime.InteropServices.VarEnum.VT_BLOB:
				// The byte count comes from IntValue and the pointer from NativeAlt. In a 64-bit
				// process the pointer is taken from the upper 32 bits of NativeAlt.
				int size = variant.IntValue;
				byte[] data = new byte[size];
				System.IntPtr pointer;
				if (System.IntPtr.Size == 4)
				{
					pointer = variant.NativeAlt;
				}
				else
				{
					long raw = (long)variant.NativeAlt;
					pointer = new System.IntPtr(raw >> 32);
				}
				System.Runtime.InteropServices.Marshal.Copy(pointer, data, 0, data.Length);
				return data;
			default:
				return null;
		}
	}

	/// <summary>
	/// Fallback path that parses the summary and document summary streams directly; an absent or
	/// empty stream is skipped.
	/// </summary>
	private void ReadPropertiesFromStreams()
	{
		this.FileStream.SummaryInformationStream();
		if (this.FileStream.SummaryInformationStream() != null && this.FileStream.SummaryInformationStream().Length > 0L)
		{
			PropertySetStream summarySet = new PropertySetStream(this.FileStream.SummaryInformationStream());
			this.ReadPropertyStreams(summarySet);
		}
		this.FileStream.DocumentSummaryInformationStream();
		if (this.FileStream.DocumentSummaryInformationStream() != null && this.FileStream.DocumentSummaryInformationStream().Length > 0L)
		{
			PropertySetStream documentSet = new PropertySetStream(this.FileStream.DocumentSummaryInformationStream());
			this.ReadPropertyStreams(documentSet);
		}
	}

	/// <summary>
	/// Routes each section by format id, so a custom section is picked up in whichever stream holds
	/// it, and sections with other ids are ignored. Summary sections overwrite existing entries,
	/// document summary sections do not, and custom sections are keyed by name.
	/// </summary>
	private void ReadPropertyStreams(PropertySetStream propertySet)
	{
		System.Guid summaryId = new System.Guid(Spire.CompoundFile.Doc.ClipboardData.b("", 3));
		System.Guid documentSummaryId = new System.Guid(Spire.CompoundFile.Doc.ClipboardData.b("", 3));
		System.Guid customId = new System.Guid(Spire.CompoundFile.Doc.ClipboardData.b("", 3));
		System.Collections.Generic.List<PropertySection> sections = propertySet.Entries;
		for (int i = 0; i < sections.Count; i++)
		{
			PropertySection section = sections[i];
			if (section.FormatId == summaryId)
			{
				this.ReadPropertySection(section, this.builtinProperties.SummaryHash, true, true);
			}
			else if (section.FormatId == documentSummaryId)
			{
				this.ReadPropertySection(section, this.builtinProperties.DocumentHash, false, true);
			}
			else if (section.FormatId == customId)
			{
				this.ReadPropertySection(section, this.customProperties.CustomHash, true, false);
			}
		}
	}

	/// <summary>
	/// For custom sections, byId remembers each property by RawCount so that a later vector entry
	/// can set LinkSource on the property whose RawCount equals its ElementCount. That property
	/// must appear earlier in the same section.
	/// </summary>
	private void ReadPropertySection(PropertySection section, System.Collections.IDictionary properties, bool overwrite, bool isBuiltIn)
	{
		System.Collections.Generic.Dictionary<int, WelriTec.DocumentProperty> byId = null;
		if (!isBuiltIn)
		{
			byId = new System.Collections.Generic.Dictionary<int, WelriTec.DocumentProperty>();
		}
		System.Collections.Generic.List<PropertyValue> values = section.Entries;
		for (int i = 0; i < values.Count; i++)
		{
			PropertyValue value = values[i];
			if (value.IsVector)
			{
				// Only custom sections create byId, and the lookup throws KeyNotFoundException
				// when no earlier entry has this RawCount.
				WelriTec.DocumentProperty owner = byId[value.ElementCount];
				owner.LinkSource = value.Value as string;
				continue;
			}
			if (value.Data is Spire.CompoundFile.Doc.ClipboardValue)
			{
				continue;
			}
			WelriTec.DocumentProperty property = new WelriTec.DocumentProperty(value, overwrite);
			object key;
			if (isBuiltIn)
			{
				key = (int)property.PropertyId;
			}
			else
			{
				key = property.Name;
			}
			// Registered in byId before the null-value check, so a property that is not stored can
			// still receive a LinkSource.
			if (!isBuiltIn)
			{
				byId.Add(value.RawCount, property);
			}
			if (property.Value == null)
			{
				continue;
			}
			// With overwrite set, or for custom sections, the indexer replaces any earlier entry
			// under the key. For the document summary section the entry is assigned under its
			// PropertyId only when RawCount is already a key; otherwise it is added under
			// RawCount.
			if (overwrite || !isBuiltIn || properties.Contains(value.RawCount))
			{
				properties[key] = property;
			}
			else
			{
				properties.Add(value.RawCount, property);
			}
		}
	}

	/// <summary>
	/// Throws until ReadDocument has run; after that the chunk kind comes from the base reader.
	/// </summary>
	public override WelriTec.Core.WordChunkType NextChunk()
	{
		if (!this.isRead)
		{
			throw new System.InvalidOperationException(Spire.CompoundFile.Doc.ClipboardData.b("", 9));
		}
		return base.Kind();
	}

	/// <summary>
	/// Dispose has an empty body, so Close is the only member here that hands the storage to duz.
	/// </summary>
	public void Close()
	{
		this.FileStream.duz();
	}

	/// <summary>
	/// Uses the cursor's range start, converted to a character position in the current subdocument,
	/// as the lookup key into the OfficeArt table.
	/// </summary>
	public override ChunkInfo GetCurrentChunk()
	{
		int position = this.GetCharacterPosition(this.Cursor.GetRangeStart(), 1);
		return this.Context.Styles.OfficeArt.GetOrCreateEntry(this.Subdocument, position);
	}

	/// <summary>
	/// Returns null when the document has no shape table; otherwise the result depends on the
	/// subdocument and the position of the cursor's range start.
	/// </summary>
	public override FloatingShapeLayout GetShapeProperties()
	{
		int position = this.GetCharacterPosition(this.Cursor.GetRangeStart(), 1);
		if (this.Context.Styles.ShapeTableOrNull == null)
		{
			return null;
		}
		return this.Context.Styles.ShapeTableOrNull.GetTextRecord(this.Subdocument, position);
	}

	/// <summary>
	/// The current subdocument reader saves its position first, then the base reader saves its own.
	/// </summary>
	public override void SavePosition()
	{
		if (this.currentPart != null)
		{
			(this.currentPart as DocumentChunkReader).SavePosition();
		}
		base.SavePosition();
	}

	/// <summary>
	/// Saves the current subdocument reader's position rather than releasing it, then releases the
	/// base reader.
	/// </summary>
	public override void Release()
	{
		if (this.currentPart != null)
		{
			(this.currentPart as DocumentChunkReader).SavePosition();
		}
		base.Release();
	}

	/// <summary>
	/// The section format exists before base.Setup runs. The cursor is built on the navigator of
	/// the new context, and reading starts in the main subdocument with an empty 0 to 0 chunk
	/// range.
	/// </summary>
	protected override void Setup()
	{
		this.sectionFormat = new BinarySectionFormat();
		base.Setup();
		this.Context = new DocumentReaderHost(this.FileStream);
		this.PieceDescriptors = new TableRowCursor(this.Context.Navigator);
		this.Subdocument = WelriTec.Core.WordSubdocument.Main;
		this.ChunkStartCp = 0;
		this.ChunkEndCp = 0;
	}

	/// <summary>
	/// SeekItem returns true when the seek lands on another item, and only then is the section
	/// format rebuilt.
	/// </summary>
	protected override void SeekTo(long position)
	{
		base.SeekTo(position);
		if (this.Cursor.SeekItem(position))
		{
			this.UpdateSectionFormat();
		}
	}

	private void UpdateSectionFormat()
	{
		// Builds a new format from the cursor's current item and copies the HasChanges and
		// DefaultTabStop values from the property table onto it.
		this.sectionFormat = new BinarySectionFormat(this.Cursor.GetItem());
		this.CurrentSectionFormat.SetHasChanges(this.Context.Styles.PropertyTable.HasChanges());
		this.CurrentSectionFormat.SetDefaultTabStop(this.Context.Styles.PropertyTable.DefaultTabStop());
	}

	/// <summary>
	/// Hands the string table to Owner, first record by record and then as an array of texts. The
	/// first loop covers style slots 0 to 14 by fixed index, and the second starts where
	/// Owner.nhb() reports and calls nhf for each unnamed slot. Styles and StyleSheet are cleared
	/// at the end, so they are not available after this method.
	/// </summary>
	private void LoadStyles()
	{
		WordBinaryDocument document = this.Context.Styles;
		StyleSheetInfo styleSheet = document.StyleSheet;
		StringRecord[] records = document.StringTable.Records();
		string[] names = new string[records.Length];
		for (int i = 0; i < names.Length; i++)
		{
			names[i] = records[i].Text;
			this.Owner.nhb(records[i]);
		}
		this.Owner.nhg();
		this.Owner.nhb(names);
		WordStyleRecord[] styles = document.StyleDefinitions;
		for (int index = 0; index < 15 && index < styles.Length; index++)
		{
			WordStyleRecord style = styles[index];
			// Only a style whose UShortB is 65535 and whose base index is 4095 is patched:
			// UShortB, UShortC and UShortD are each replaced by sio() entries 0, 1 and 2 where
			// they still hold 65535.
			if (style.GetCharacterFormat() != null && style.GetCharacterFormat().UShortB == 65535 && style.GetBaseStyleIndex() == 4095)
			{
				if (style.GetCharacterFormat().UShortB == 65535)
				{
					style.GetCharacterFormat().UShortB = styleSheet.sio()[0];
				}
				if (style.GetCharacterFormat().UShortC == 65535)
				{
					style.GetCharacterFormat().UShortC = styleSheet.sio()[1];
				}
				if (style.GetCharacterFormat().UShortD == 65535)
				{
					style.GetCharacterFormat().UShortD = styleSheet.sio()[2];
				}
			}
			if (style.GetStyleName() == null)
			{
				continue;
			}
			ListOverrideHandle target = this.Owner.nhb(index, style.GetStyleName());
			target.ec(style.GetStyleIndex());
			target.ef(style.GetBaseStyleIndex());
			target.ei(style.GetUserIndex());
			target.eh(style.GetFlagsWord());
			target.eh(style.GetStyleType() == WelriTec.Core.Biff_Records.WordStyleType.CharacterStyle);
			target.ei(style.GetExtendedFlag());
			target.ec(style.GetSecondaryKeyFlag());
			target.ef(style.GetMarkFlag());
			target.ec(style.GetStyleType());
			// The extra data is copied into a fresh array so the style record and the target do
			// not share one buffer.
			if (style.GetLinkedIndex() == 3 && style.GetExtraData() != null)
			{
				target.ec(new byte[style.GetExtraData().Length]);
				System.Buffer.BlockCopy(style.GetExtraData(), 0, target.eb(), 0, style.GetExtraData().Length);
			}
			this.ApplyStyleProperties(target, style);
		}
		for (int styleIndex = this.Owner.nhb(); styleIndex < styles.Length; styleIndex++)
		{
			WordStyleRecord style = styles[styleIndex];
			if (style.GetStyleName() == null)
			{
				this.Owner.nhf();
				continue;
			}
			ListOverrideHandle target = this.Owner.nhb(style.GetStyleName(), false);
			target.ec(style.GetStyleIndex());
			target.ef(style.GetBaseStyleIndex());
			target.ei(style.GetUserIndex());
			target.eh(style.GetFlagsWord());
			target.ei(style.GetExtendedFlag());
			target.ec(style.GetSecondaryKeyFlag());
			target.ef(style.GetMarkFlag());
			target.eh(style.GetStyleType() == WelriTec.Core.Biff_Records.WordStyleType.CharacterStyle);
			target.ec(style.GetStyleType());
			if (style.GetLinkedIndex() == 3 && style.GetExtraData() != null)
			{
				target.ec(new byte[style.GetExtraData().Length]);
				System.Buffer.BlockCopy(style.GetExtraData(), 0, target.eb(), 0, style.GetExtraData().Length);
			}
			this.ApplyStyleProperties(target, style);
		}
		document.Styles = null;
		document.StyleSheet = null;
	}

	/// <summary>
	/// Character properties are always wrapped and assigned, even when GetCharacterFormat returns
	/// null; paragraph properties are assigned only when the style has them.
	/// </summary>
	private void ApplyStyleProperties(ListOverrideHandle target, WordStyleRecord style)
	{
		BookmarkRef characterProperties = new BookmarkRef(style.GetCharacterFormat(), this.Owner);
		target.ei(characterProperties);
		if (style.GetParagraphFormat() != null)
		{
			ParagraphProperties2 paragraphProperties = new ParagraphProperties2(style.GetParagraphFormat());
			target.ec(paragraphProperties);
		}
	}

	/// <summary>
	/// Releases nothing; callers must call Close to pass the storage to duz.
	/// </summary>
	public void Dispose()
	{
	}
}
