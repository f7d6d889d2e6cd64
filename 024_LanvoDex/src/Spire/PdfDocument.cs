/*
 * Loads a PDF from a file path, byte array or stream and reads, in order, its encryption, catalog,
 * document information, header version and tagged status through Load. Every constructor except
 * the stream-with-password one first copies the input into a MemoryStream trimmed of trailing zero
 * bytes. The form, bookmark, attachment, document information and conformance accessors build
 * their objects from the catalog on first use and cache them in fields, and some create empty
 * objects that they register in the catalog. Save either appends to a copy of the loaded bytes or
 * rewrites everything through a temporary reader. The signature methods find signature fields by
 * name and read signed byte ranges from the loaded stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using LanvoDex.Actions;

namespace Spire
{
	namespace Pdf
	{
		/// <summary>
		/// Represents a PDF document.
		/// </summary>
		internal class PdfDocument : PdfDocumentBase, IDisposable
		{
			/// <summary>
			/// Built on first use by ReadVersion and shared by every instance; it maps the text of
			/// the line read after the first header line to a PdfVersion.
			/// </summary>
			private static Dictionary<string, PdfVersion> s_versionHeaders;

			/// <summary>
			/// Set only by the stream-with-password constructor. ReadSecurity replaces null with an
			/// empty string when the file has an encryption dictionary.
			/// </summary>
			private string m_password;
			/// <summary>
			/// The stream that Load read from. ReadVersion, ReadByteRange, ReadAt, CopyOriginal and
			/// SaveToFile all seek in it or read it, so it has to stay open and seekable while the
			/// document is in use.
			/// </summary>
			private Stream m_stream;
			private bool m_isEncrypted;
			private LanvoDex.Widget.PdfFormWidget m_form;
			private LanvoDex.Bookmarks.PdfBookmarkCollection m_bookmarks;
			/// <summary>
			/// When true, Dispose closes m_stream. The path and byte-array constructors set it.
			/// </summary>
			private bool m_ownsStream;
			private bool m_isDisposed;
			private PdfDocumentInformation m_documentInformation;
			/// <summary>
			/// SaveToFile passes this to Save before it writes m_stream.
			/// </summary>
			private MemoryStream m_saveStream = new MemoryStream();
			private LanvoDex.Graphics.PdfColorSpace m_colorSpace;
			private LanvoDex.Attachments.PdfAttachmentCollection m_attachments;
			private string m_openPassword;
			private PdfPageNumber m_pageNumber;
			private PdfPageNumberCollection m_pageNumbers;
			/// <summary>
			/// Set by AddPageNumber. It makes WriteDocument call BuildPageTree.
			/// </summary>
			private bool m_hasPageNumbers;
			/// <summary>
			/// Set by DetectDirtyState while the catalog is read.
			/// </summary>
			private bool m_isDirty;
			/// <summary>
			/// Set only by the path constructors. When it is non-empty, SaveToFile copies the saved
			/// bytes to this file.
			/// </summary>
			private string m_filePath;
			/// <summary>
			/// Cached by GetConformanceLevel. None means nothing has been detected yet or nothing
			/// matched, so detection runs again on the next call.
			/// </summary>
			private PdfConformanceLevel m_conformance;
			/// <summary>
			/// When true, GetInteractiveForm creates an empty form if the catalog has no form
			/// dictionary.
			/// </summary>
			private bool m_isModified;

			[SpecialName]
			internal bool IsDirty()
			{
				return m_isDirty;
			}

			[SpecialName]
			internal void SetIsDirty(bool value)
			{
				m_isDirty = value;
			}

			[SpecialName]
			public override PdfPageNumber PageNumber()
			{
				return m_pageNumber;
			}

			/// <summary>
			/// Adds a page number to the document.
			/// </summary>
			[SpecialName]
			public override void AddPageNumber(PdfPageNumber value)
			{
				// The collection is created on first use and each call appends to it.
				// BuildPageTree pairs entry i with kid i of the page tree root.
				if (m_pageNumbers == null)
				{
					m_pageNumbers = new PdfPageNumberCollection();
				}
				m_hasPageNumbers = true;
				m_pageNumbers.Add(value);
			}

			[SpecialName]
			internal string OpenPassword()
			{
				return m_openPassword;
			}

			[SpecialName]
			internal void SetOpenPassword(string value)
			{
				m_openPassword = value;
			}

			/// <summary>
			/// Gets a <see cref="PdfAttachmentCollection"/> contains all document attachments.
			/// </summary>
			[SpecialName]
			public override LanvoDex.Attachments.PdfAttachmentCollection GetAttachments()
			{
				// The collection is cached only after the names dictionary is found. Without one,
				// null is returned and the lookup runs again on the next call.
				if (m_attachments == null)
				{
					PdfDictionary names = GetNamesDictionary();
					if (names != null)
					{
						m_attachments = new LanvoDex.Attachments.PdfAttachmentCollection(names, CrossTable);
						Catalog.ᜀ(m_attachments);
					}
				}
				return m_attachments;
			}

			/// <summary>
			/// Document color space
			/// </summary>
			[SpecialName]
			public override LanvoDex.Graphics.PdfColorSpace GetColorSpace()
			{
				// Any stored value other than the three listed reads back as RGB.
				switch (m_colorSpace)
				{
					case LanvoDex.Graphics.PdfColorSpace.RGB:
					case LanvoDex.Graphics.PdfColorSpace.GrayScale:
					case LanvoDex.Graphics.PdfColorSpace.CMYK:
						return m_colorSpace;
					default:
						return LanvoDex.Graphics.PdfColorSpace.RGB;
				}
			}

			/// <summary>
			/// Document color space
			/// </summary>
			[SpecialName]
			public override void SetColorSpace(LanvoDex.Graphics.PdfColorSpace value)
			{
				// Unsupported values are stored as RGB, so the getter returns what was stored.
				switch (value)
				{
					default:
						m_colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
						break;
					case LanvoDex.Graphics.PdfColorSpace.RGB:
					case LanvoDex.Graphics.PdfColorSpace.GrayScale:
					case LanvoDex.Graphics.PdfColorSpace.CMYK:
						m_colorSpace = value;
						break;
				}
			}

			[SpecialName]
			public bool GetIsModified()
			{
				return m_isModified;
			}

			[SpecialName]
			public void SetIsModified(bool value)
			{
				m_isModified = value;
			}

			/// <summary>
			/// Gets a <see cref="PdfFormWidget"/> object represents the AcroForm from the document.
			/// </summary>
			[SpecialName]
			public override LanvoDex.Fields.PdfForm GetInteractiveForm()
			{
				// There are three outcomes: wrap an existing form dictionary, build an empty form
				// when GetIsModified is true, or return null and try again on the next call.
				if (m_form == null)
				{
					PdfDictionary formDictionary = GetAcroFormDictionary();
					if (formDictionary != null)
					{
						m_form = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
						Catalog.ᜀ(m_form);
						// Unless the static flag is set, qrj is called on each page that is a
						// PdfPageWidget. The document is obtained through the form's cross table.
						if (!PdfPageBase.qpw)
						{
							PdfDocument document = m_form.CrossTable.ᜍ() as PdfDocument;
							for (int i = 0; i < document.Pages.Count; i++)
							{
								PdfPageWidget page = document.Pages[i] as PdfPageWidget;
								if (page != null)
								{
									page.qrj();
								}
							}
						}
					}
					else if (GetIsModified())
					{
						// The new form is stored in the catalog by reference under a key before it
						// is passed to the catalog's ᜀ.
						m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
						Catalog.ᜁ(PdfNamedAction.b("q\\ZNUz79s<f", 18), new PdfReference(m_form));
						Catalog.ᜀ(m_form);
					}
				}
				return m_form;
			}

			/// <summary>
			/// Gets the root PdfBookmark that represents document outline.
			/// </summary>
			[SpecialName]
			public override LanvoDex.Bookmarks.PdfBookmarkCollection GetBookmarks()
			{
				// When the catalog has the outline key, its value is resolved and wrapped, and ᜈ
				// is called on the new collection. Otherwise EnsureBookmarks stores an empty
				// collection in the catalog.
				if (m_bookmarks == null)
				{
					if (Catalog.ᜆ(PdfNamedAction.b("\nW<",
						6)))
					{
						PdfDictionary outlines = PdfReader.ᜂ(Catalog.ᜈ(PdfNamedAction.b("\nW<",
							6))) as PdfDictionary;
						m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection(outlines, CrossTable);
						m_bookmarks.ᜈ();
					}
					else
					{
						m_bookmarks = EnsureBookmarks();
					}
				}
				return m_bookmarks;
			}

			/// <summary>
			/// Sets document conformance as <see cref="PdfConformanceLevel"/> enum value.
			/// </summary>
			[SpecialName]
			public override void SetConformanceLevel(PdfConformanceLevel value)
			{
				m_conformance = value;
			}

			/// <summary>
			/// Gets document conformance as <see cref="PdfConformanceLevel"/> enum value.
			/// </summary>
			[SpecialName]
			public override PdfConformanceLevel GetConformanceLevel()
			{
				// Detection runs only while the level is None. Output intents are checked first,
				// and the first matching intent ends the loop. A subtype match gives Pdf_A1B.
				// Another subtype gives Pdf_X1A2001 when the information dictionary also holds a
				// string equal to the expected text.
				if (m_conformance == PdfConformanceLevel.None)
				{
					PdfArray outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 12)) as PdfArray;
					if (outputIntents != null)
					{
						for (int i = 0; i < outputIntents.ᜈ(); i++)
						{
							PdfDictionary intent = outputIntents.ᜂ(i) as PdfDictionary;
							if (intent == null)
							{
								continue;
							}
							PdfName subtype = intent.ᜈ(PdfNamedAction.b("{rxDosXwyE|", 12)) as PdfName;
							if (subtype.ᜅ() == PdfNamedAction.b("{rxDosXwyE|", 12))
							{
								m_conformance = PdfConformanceLevel.Pdf_A1B;
								break;
							}
							if (subtype.ᜅ() == PdfNamedAction.b("", 12)
								&& DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 12)))
							{
								PdfString trapped = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 12)) as PdfString;
								if (trapped.ᜆ() == PdfNamedAction.b("Y\\[SELEFLLGR", 12))
								{
									m_conformance = PdfConformanceLevel.Pdf_X1A2001;
									break;
								}
							}
						}
					}
					// An intent result of Pdf_A1B is checked again against the XMP packet. For
					// example, an intent that gave Pdf_X1A2001 skips this block and is returned as
					// is, while one that gave Pdf_A1B with no matching XMP element ends as None.
					if (outputIntents == null || m_conformance == PdfConformanceLevel.Pdf_A1B)
					{
						string partName = PdfNamedAction.b("", 12);
						string conformanceName = PdfNamedAction.b("", 12);
						XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
						bool found = false;
						// Searches only the grandchildren of the xmpmeta element. A match is
						// either a pair of attributes with the expected values or child elements
						// with the expected inner text, and the found flag breaks both loops.
						foreach (XmlNode node in xmpmeta.ChildNodes)
						{
							foreach (XmlNode item in node.ChildNodes)
							{
								XmlAttribute partAttribute = item.Attributes[partName];
								XmlAttribute conformanceAttribute = item.Attributes[conformanceName];
								if (partAttribute != null && conformanceAttribute != null
									&& partAttribute.Value == PdfNamedAction.b("", 12)
									&& conformanceAttribute.Value == PdfNamedAction.b("", 12))
								{
									m_conformance = PdfConformanceLevel.Pdf_A1B;
									found = true;
									break;
								}
								if (item.InnerXml.Contains(PdfNamedAction.b("", 12))
									&& item[partName].InnerText == PdfNamedAction.b("", 12)
									&& item[conformanceName].InnerText == PdfNamedAction.b("", 12))
								{
									m_conformance = PdfConformanceLevel.Pdf_A1B;
									found = true;
									break;
								}
							}
							if (found)
							{
								break;
							}
						}
						if (!found)
						{
							m_conformance = PdfConformanceLevel.None;
						}
					}
				}
				return m_conformance;
			}

			/// <summary>
			/// TrimStream copies the opened file stream and the private constructor disposes it, so
			/// the document reads from memory. The path is kept for SaveToFile.
			/// </summary>
			public PdfDocument(string filePath) : this(OpenFile(filePath), true)
			{
				m_ownsStream = true;
				m_filePath = filePath;
			}

			/// <summary>
			/// Goes through the public stream-and-password constructor, which loads the opened file
			/// stream as given without copying it.
			/// </summary>
			public PdfDocument(string filePath, string password) : this(OpenFile(filePath), password)
			{
				m_ownsStream = true;
				SetOpenPassword(password);
				m_filePath = filePath;
			}

			/// <summary>
			/// The byte array is wrapped in a MemoryStream, the wrapper is copied by TrimStream and
			/// then disposed.
			/// </summary>
			public PdfDocument(byte[] bytes) : this(CreateStream(bytes), true)
			{
				m_ownsStream = true;
			}

			/// <summary>
			/// As in the path overload with a password, the wrapping MemoryStream is loaded itself
			/// rather than a trimmed copy.
			/// </summary>
			public PdfDocument(byte[] bytes, string password) : this(CreateStream(bytes), password)
			{
				SetOpenPassword(password);
				m_ownsStream = true;
			}

			/// <summary>
			/// TrimStream reads the whole source from position zero, so the source can be disposed
			/// only after the copy is made.
			/// </summary>
			private PdfDocument(Stream stream, bool disposeSource)
			{
				if (stream == null)
				{
					throw new ArgumentNullException(PdfNamedAction.b("", 1));
				}
				Stream copy = TrimStream(stream);
				if (disposeSource)
				{
					stream.Dispose();
				}
				Load(copy);
			}

			/// <summary>
			/// The caller's stream is copied and left open. The copy is the stream the document
			/// keeps.
			/// </summary>
			public PdfDocument(Stream stream)
			{
				if (stream == null)
				{
					throw new ArgumentNullException(PdfNamedAction.b("", 4));
				}
				Stream copy = TrimStream(stream);
				Load(copy);
			}

			/// <summary>
			/// The stream is loaded as given, so it must be readable, seekable and kept open while
			/// the document is used. The password may be empty but not null.
			/// </summary>
			public PdfDocument(Stream stream, string password)
			{
				if (stream == null)
				{
					throw new ArgumentNullException(PdfNamedAction.b("", 15));
				}
				if (password == null)
				{
					throw new ArgumentNullException(PdfNamedAction.b("", 15));
				}
				m_password = password;
				Load(stream);
			}

			/// <summary>
			/// On the finalizer path, page renderers are skipped. Only an owned stream is closed
			/// and the references are cleared.
			/// </summary>
			~PdfDocument()
			{
				Dispose(false);
			}

			/// <summary>
			/// A read-only file is opened for reading. Any other file is first tried read-write
			/// with shared reading, and if that open throws IOException it is opened read-only.
			/// </summary>
			private static Stream OpenFile(string filePath)
			{
				if (filePath == null)
				{
					throw new ArgumentNullException(PdfNamedAction.b("", 2));
				}
				if (!File.Exists(filePath))
				{
					throw new ArgumentException(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2));
				}
				FileInfo file = new FileInfo(filePath);
				bool readOnly = (file.Attributes & FileAttributes.ReadOnly) != 0;
				if (readOnly)
				{
					return file.OpenRead();
				}
				try
				{
					return file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
				}
				catch (IOException)
				{
					return file.OpenRead();
				}
			}

			private static Stream CreateStream(byte[] bytes)
			{
				if (bytes == null)
				{
					throw new ArgumentNullException(PdfNamedAction.b("", 14));
				}
				return new MemoryStream(bytes);
			}

			/// <summary>
			/// Requires m_stream to be writable. In incremental mode only WriteDocument's output
			/// goes through the writer. Otherwise the writer is given 0 and Save writes the whole
			/// document into m_stream.
			/// </summary>
			public void SaveToFile()
			{
				Save(m_saveStream);
				if (!m_stream.CanWrite)
				{
					throw new LanvoDex.Exceptions.PdfException(PdfNamedAction.b("", 0));
				}
				using (PdfWriter writer = new PdfWriter(m_stream))
				{
					if (FileStructure.IncrementalUpdate)
					{
						writer.ᜁ(writer.ᜅ());
						WriteDocument(writer);
					}
					else
					{
						writer.ᜁ(0L);
						Save(m_stream);
					}
					// Reads all of m_stream from position zero into one buffer, whose size is cast
					// to int, and writes it to m_filePath starting at the beginning of the file.
					if (!string.IsNullOrEmpty(m_filePath))
					{
						using (FileStream file = new FileStream(m_filePath, FileMode.Open, FileAccess.Write))
						{
							int length = (int)m_stream.Length;
							m_stream.Position = 0L;
							byte[] buffer = new byte[length];
							m_stream.Read(buffer, 0, length);
							file.Write(buffer, 0, length);
							file.Flush();
						}
					}
				}
			}

			/// <summary>
			/// Creates a form only when none is cached, stores it in the catalog by reference under
			/// a key, then passes it to the catalog's ᜀ. GetForm and AddFields rely on this method.
			/// </summary>
			public void EnsureFormWidget()
			{
				if (m_form == null)
				{
					m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
					Catalog.ᜁ(PdfNamedAction.b("", 5), new PdfReference(m_form));
					Catalog.ᜀ(m_form);
				}
			}

			/// <summary>
			/// Finds the named field, resolves its signature dictionary whether it is stored inline
			/// or by reference, and reads the signed bytes from the loaded stream. If the next
			/// signature field holds a string different from signatureName, that field's byte range
			/// is checked against this signature instead. A missing signature dictionary returns
			/// false, and any exception in the try becomes an ArgumentException.
			/// </summary>
			internal override bool VerifySignature(string signatureName)
			{
				if (signatureName == null || signatureName == "")
				{
					throw new ArgumentException(PdfNamedAction.b("", 9));
				}
				LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
				// A form that has no fields is rejected before the search.
				if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
				{
					throw new ApplicationException(PdfNamedAction.b("", 9));
				}
				LanvoDex.Widget.PdfSignatureFieldWidget field = FindSignatureField(form, signatureName);
				if (field == null)
				{
					throw new ApplicationException(string.Format(PdfNamedAction.b("", 9), signatureName));
				}
				PdfDictionary fieldDictionary = field.Dictionary;
				try
				{
					PdfDictionary signature;
					if (fieldDictionary.ᜈ(PdfNamedAction.b("", 9)) is PdfReference)
					{
						signature = (fieldDictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfReference).ᜅ() as PdfDictionary;
					}
					else
					{
						signature = fieldDictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfDictionary;
					}
					if (signature == null)
					{
						return false;
					}
					PdfArray byteRange = signature.ᜈ(PdfNamedAction.b("", 9)) as PdfArray;
					if (byteRange == null)
					{
						byteRange = signature.ᜈ(PdfNamedAction.b("", 9)) as PdfArray;
					}
					// ReadByteRange throws ArgumentOutOfRangeException for bad ranges, and the
					// catch below turns it into an ArgumentException.
					byte[] signedData = ReadByteRange(byteRange);
					LanvoDex.Widget.PdfSignatureFieldWidget nextField = FindNextSignatureField(form, signatureName);
					PdfDictionary nextDictionary = nextField != null ? nextField.Dictionary : null;
					if (nextDictionary != null
						&& nextDictionary.ᜈ(PdfNamedAction.b("", 9)) != null
						&& (nextDictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfString).ᜆ() != signatureName)
					{
						byteRange = nextDictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfArray;
						if (byteRange == null)
						{
							byteRange = nextDictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfArray;
						}
						byte[] nextData = ReadByteRange(byteRange);
						return PdfSignatureVerifier.ᜀ(signature).ᜀ(nextData);
					}
					return PdfSignatureVerifier.ᜀ(signature).ᜀ(signedData);
				}
				catch (Exception)
				{
					throw new ArgumentException(string.Format(PdfNamedAction.b("", 9), signatureName));
				}
			}

			/// <summary>
			/// Checks the signature object's SignatureName first and then a string entry in the
			/// field dictionary. The first match in list order wins, and null means no field
			/// matched.
			/// </summary>
			private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget form, string signatureName)
			{
				for (int i = 0; i < form.FieldsWidget.Count; i++)
				{
					LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
					if (field == null)
					{
						continue;
					}
					PdfDictionary dictionary = field.Dictionary;
					if (field.Signature != null && field.Signature.SignatureName == signatureName)
					{
						return field;
					}
					if (dictionary != null
						&& dictionary.ᜈ(PdfNamedAction.b("", 2)) != null
						&& (dictionary.ᜈ(PdfNamedAction.b("", 2)) as PdfString).ᜆ() == signatureName)
					{
						return field;
					}
				}
				return null;
			}

			/// <summary>
			/// Returns true as soon as a signature field has a reference dictionary whose resolved
			/// string equals the expected value. Otherwise the result depends on whether the
			/// dictionary resolved from the catalog holds a key.
			/// </summary>
			internal bool HasSignatureFields()
			{
				LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
				if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
				{
					throw new ApplicationException(PdfNamedAction.b("", 13));
				}
				for (int i = 0; i < form.FieldsWidget.Count; i++)
				{
					LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
					if (field == null)
					{
						continue;
					}
					PdfDictionary dictionary = field.Dictionary;
					if (!dictionary.ᜆ(PdfNamedAction.b("", 13)))
					{
						continue;
					}
					PdfArray references = PdfReader.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", 13))) as PdfArray;
					// The foreach casts each element to PdfDictionary, so every element of the
					// array must be a dictionary.
					foreach (PdfDictionary reference in references)
					{
						if (reference.ᜆ(PdfNamedAction.b("", 13))
							&& (PdfReader.ᜂ(reference.ᜈ(PdfNamedAction.b("", 13))) as PdfString).ᜆ() == PdfNamedAction.b("", 13))
						{
							return true;
						}
					}
				}
				PdfDictionary permissions = PdfReader.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 13))) as PdfDictionary;
				return permissions != null && permissions.ᜆ(PdfNamedAction.b("", 13));
			}

			/// <summary>
			/// Runs the same scan as HasSignatureFields, but removes each matching field from
			/// FieldsWidget and then passes the key to ᜇ on the dictionary resolved from the
			/// catalog.
			/// </summary>
			internal void RemoveSignatureField()
			{
				LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
				if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
				{
					throw new ApplicationException(PdfNamedAction.b("", 3));
				}
				for (int i = 0; i < form.FieldsWidget.Count; i++)
				{
					LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
					if (field == null)
					{
						continue;
					}
					PdfDictionary dictionary = field.Dictionary;
					if (!dictionary.ᜆ(PdfNamedAction.b("", 3)))
					{
						continue;
					}
					PdfArray references = PdfReader.ᜂ(dictionary.ᜈ(PdfNamedAction.b("", 3))) as PdfArray;
					foreach (PdfDictionary reference in references)
					{
						if (reference.ᜆ(PdfNamedAction.b("", 3))
							&& (PdfReader.ᜂ(reference.ᜈ(PdfNamedAction.b("", 3))) as PdfString).ᜆ() == PdfNamedAction.b("", 3))
						{
							form.FieldsWidget.Remove(field);
						}
					}
				}
				PdfDictionary permissions = PdfReader.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 3))) as PdfDictionary;
				if (permissions != null && permissions.ᜆ(PdfNamedAction.b("", 3)))
				{
					permissions.ᜇ(PdfNamedAction.b("", 3));
				}
			}

			/// <summary>
			/// Returns the element after the first match, cast to a signature field, which is null
			/// if that element is another kind. When the match is last, the match itself is
			/// returned. For example, with fields A and B, name A gives B and name B gives B. With
			/// no match, the last loop value is returned.
			/// </summary>
			private LanvoDex.Widget.PdfSignatureFieldWidget FindNextSignatureField(LanvoDex.Widget.PdfFormWidget form, string signatureName)
			{
				LanvoDex.Widget.PdfSignatureFieldWidget field = null;
				for (int i = 0; i < form.FieldsWidget.Count; i++)
				{
					field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
					if (field == null)
					{
						continue;
					}
					PdfDictionary dictionary = field.Dictionary;
					bool matches = dictionary != null
						&& dictionary.ᜈ(PdfNamedAction.b("", 6)) != null
						&& (dictionary.ᜈ(PdfNamedAction.b("", 6)) as PdfString).ᜆ() == signatureName;
					if (!matches)
					{
						matches = field.Signature != null && field.Signature.SignatureName == signatureName;
					}
					if (matches)
					{
						if (i != form.FieldsWidget.Count - 1)
						{
							return form.FieldsWidget[i + 1] as LanvoDex.Widget.PdfSignatureFieldWidget;
						}
						return field;
					}
				}
				return field;
			}

			/// <summary>
			/// The first field whose dictionary string or SignatureName equals the name gives the
			/// result, which is ᜄ from a verifier built on its signature dictionary. No match
			/// returns null, and errors during resolution become ArgumentException.
			/// </summary>
			internal byte[] ReadSignatureContents(string signatureName)
			{
				if (signatureName == null || signatureName == "")
				{
					throw new ArgumentException(PdfNamedAction.b("", 9));
				}
				LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
				if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
				{
					throw new ApplicationException(PdfNamedAction.b("", 9));
				}
				for (int i = 0; i < form.FieldsWidget.Count; i++)
				{
					LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
					if (field == null)
					{
						continue;
					}
					PdfDictionary dictionary = field.Dictionary;
					bool matches = dictionary != null
						&& dictionary.ᜈ(PdfNamedAction.b("", 9)) != null
						&& (dictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfString).ᜆ() == signatureName;
					if (!matches)
					{
						matches = field.Signature != null && field.Signature.SignatureName == signatureName;
					}
					if (!matches)
					{
						continue;
					}
					try
					{
						PdfDictionary signature;
						if (dictionary.ᜈ(PdfNamedAction.b("", 9)) is PdfReference)
						{
							signature = (dictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfReference).ᜅ() as PdfDictionary;
						}
						else
						{
							signature = dictionary.ᜈ(PdfNamedAction.b("", 9)) as PdfDictionary;
						}
						return PdfSignatureVerifier.ᜀ(signature).ᜄ();
					}
					catch
					{
						throw new ArgumentException(string.Format(PdfNamedAction.b("", 9), signatureName));
					}
				}
				return null;
			}

			/// <summary>
			/// Unlike ReadSignatureContents, this matches only on the dictionary string entry and
			/// ignores field.Signature. It returns ᜎ of a string taken from the signature
			/// dictionary.
			/// </summary>
			internal byte[] ReadSignedRange(string signatureName)
			{
				if (signatureName == null || signatureName == "")
				{
					throw new ArgumentException(PdfNamedAction.b("", 5));
				}
				LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)Form;
				if (form != null && (form.FieldsWidget == null || form.FieldsWidget.Count == 0))
				{
					throw new ApplicationException(PdfNamedAction.b("", 5));
				}
				for (int i = 0; i < form.FieldsWidget.Count; i++)
				{
					LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
					if (field == null)
					{
						continue;
					}
					PdfDictionary dictionary = field.Dictionary;
					if (dictionary == null
						|| dictionary.ᜈ(PdfNamedAction.b("", 5)) == null
						|| (dictionary.ᜈ(PdfNamedAction.b("", 5)) as PdfString).ᜆ() != signatureName)
					{
						continue;
					}
					try
					{
						PdfDictionary signature;
						if (dictionary.ᜈ(PdfNamedAction.b("", 5)) is PdfReference)
						{
							signature = (dictionary.ᜈ(PdfNamedAction.b("", 5)) as PdfReference).ᜅ() as PdfDictionary;
						}
						else
						{
							signature = dictionary.ᜈ(PdfNamedAction.b("", 5)) as PdfDictionary;
						}
						return (signature.ᜈ(PdfNamedAction.b("", 5)) as PdfString).ᜎ();
					}
					catch
					{
						throw new ArgumentException(string.Format(PdfNamedAction.b("", 5), signatureName));
					}
				}
				return null;
			}

			/// <summary>
			/// Reads the array as start and length pairs. The first pass checks every pair and sums
			/// the lengths, so an odd last number is ignored. For example, [0, 100, 200, 50] on a
			/// 300-byte stream gives 150 bytes: bytes 0 to 99, then 200 to 249.
			/// </summary>
			private byte[] ReadByteRange(PdfArray byteRange)
			{
				long streamLength = m_stream.Length;
				long total = 0;
				for (int i = 0; i < byteRange.ᜈ() / 2; i++)
				{
					int start = (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ();
					int length = (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
					// The cast to long keeps start plus length from overflowing int.
					if (start < 0 || length < 0 || (long)start + length > streamLength)
					{
						throw new ArgumentOutOfRangeException("byteRange");
					}
					total += length;
					// Capping the total at both the stream length and int.MaxValue means the array
					// size cast below cannot overflow.
					if (total > streamLength || total > int.MaxValue)
					{
						throw new ArgumentOutOfRangeException("byteRange");
					}
				}
				byte[] data = new byte[(int)total];
				int offset = 0;
				for (int i = 0; i < byteRange.ᜈ() / 2; i++)
				{
					ReadAt(data, (byteRange.ᜂ(2 * i) as PdfNumber).ᜀ(), offset, (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ());
					offset += (byteRange.ᜂ(2 * i + 1) as PdfNumber).ᜀ();
				}
				return data;
			}

			/// <summary>
			/// Restores the previous stream position afterwards. It returns the count that Read
			/// reported, which can be smaller than count.
			/// </summary>
			private int ReadAt(byte[] buffer, int position, int offset, int count)
			{
				long current = m_stream.Position;
				m_stream.Seek(position, SeekOrigin.Begin);
				int read = m_stream.Read(buffer, offset, count);
				m_stream.Seek(current, SeekOrigin.Begin);
				return read;
			}

			/// <summary>
			/// Each call replaces any cached collection with a new empty one before passing it to
			/// the catalog.
			/// </summary>
			public LanvoDex.Attachments.PdfAttachmentCollection EnsureAttachments()
			{
				m_attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
				Catalog.ᜇ();
				Catalog.ᜁ().ᜀ(m_attachments);
				return m_attachments;
			}

			/// <summary>
			/// Each call replaces the cached bookmarks with an empty collection and stores a
			/// reference to it in the catalog.
			/// </summary>
			public LanvoDex.Bookmarks.PdfBookmarkCollection EnsureBookmarks()
			{
				m_bookmarks = new LanvoDex.Bookmarks.PdfBookmarkCollection();
				Catalog.ᜁ(PdfNamedAction.b("", 4), new PdfReference(m_bookmarks));
				return m_bookmarks;
			}

			/// <summary>
			/// Takes the append path only when all of these hold: the security state matches what
			/// was loaded, an encrypted document's encryptor returns false from obt, incremental
			/// update is on, and the header version equals FileStructure.Version. Otherwise a
			/// reader built from the current one is swapped in for the write, and the finally block
			/// restores the original even if writing throws.
			/// </summary>
			public override void Save(Stream stream)
			{
				using (PdfWriter writer = new PdfWriter(stream))
				{
					ᜤ();
					if (Security.Enabled == m_isEncrypted
						&& (!m_isEncrypted || !Security.Encryptor.obt())
						&& FileStructure.IncrementalUpdate
						&& ReadVersion(false) == FileStructure.Version)
					{
						CopyOriginal(writer);
						WriteDocument(writer);
					}
					else
					{
						PdfReader originalCrossTable = CrossTable;
						base.ᜀ(new PdfReader(originalCrossTable.ᜉ(), originalCrossTable.ᜇ()));
						CrossTable.ᜂ(this);
						try
						{
							WriteDocument(writer);
						}
						finally
						{
							base.ᜀ(originalCrossTable);
						}
					}
				}
			}

			/// <summary>
			/// A form is created only when there are fields and Form is null. Each field is then
			/// passed with the page to the form's Fields.
			/// </summary>
			internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<LanvoDex.Fields.PdfField> fields)
			{
				if (fields.Count > 0 && Form == null)
				{
					EnsureFormWidget();
				}
				int count = fields.Count;
				for (int i = 0; i < count; i++)
				{
					LanvoDex.Fields.PdfField field = fields[i];
					Form.Fields.ᜀ(field, page);
				}
			}

			internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> fields)
			{
				return Pages.ᜀ(document, page, fields);
			}

			[SpecialName]
			public override PdfDocumentInformation GetDocumentInformation()
			{
				// Uses the info dictionary from the trailer when one resolves, and otherwise falls
				// back to the base implementation. The result is cached either way.
				if (m_documentInformation == null)
				{
					PdfDictionary trailer = CrossTable.ᜋ();
					PdfDictionary info = PdfReader.ᜂ(trailer.ᜈ(PdfNamedAction.b("", 15))) as PdfDictionary;
					if (info != null)
					{
						m_documentInformation = new PdfDocumentInformation(info, Catalog);
					}
					else
					{
						m_documentInformation = base.DocumentInformation;
					}
				}
				return m_documentInformation;
			}

			/// <summary>
			/// Calls EnsureFormWidget when Form is not a PdfFormWidget, then returns Form.
			/// </summary>
			internal override LanvoDex.Fields.PdfForm GetForm()
			{
				LanvoDex.Widget.PdfFormWidget form = Form as LanvoDex.Widget.PdfFormWidget;
				if (form == null)
				{
					EnsureFormWidget();
				}
				return Form;
			}

			public override void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			void IDisposable.Dispose()
			{
				Dispose();
			}

			/// <summary>
			/// m_isDisposed makes repeated calls do nothing. Page renderers are disposed only on
			/// the explicit path. An owned stream is closed, and the references are cleared in
			/// every case.
			/// </summary>
			private void Dispose(bool disposing)
			{
				if (m_isDisposed)
				{
					return;
				}
				m_isDisposed = true;
				if (disposing && Pages.Count > 0)
				{
					for (int i = 0; i < Pages.Count; i++)
					{
						PdfPageBase page = Pages[i];
						PdfPageRenderer renderer = page.RenderPage;
						if (renderer != null)
						{
							renderer.Dispose();
						}
					}
				}
				if (m_ownsStream && m_stream != null)
				{
					m_stream.Close();
					m_stream.Dispose();
				}
				m_stream = null;
				m_form = null;
				MPages = null;
				m_bookmarks = null;
			}

			/// <summary>
			/// ReadSecurity calls this when the password check fails. Sections are cleared before
			/// the base close and the dispose.
			/// </summary>
			public override void Close(bool disposing)
			{
				m_sections = null;
				base.Close(disposing);
				Dispose();
			}

			/// <summary>
			/// MemberwiseClone is shallow, so the clone shares m_stream, the cross table and the
			/// cached collections with this instance.
			/// </summary>
			public override object Clone()
			{
				return MemberwiseClone();
			}

			/// <summary>
			/// Builds a numbers array for the page labels. For each kid of the page tree root, it
			/// adds the index of that kid's first page, then its page number object. For example,
			/// kids with 3 and 2 pages give [0, label1, 3, label2]. A null entry is replaced by a
			/// default PdfPageNumber.
			/// </summary>
			internal void BuildPageTree()
			{
				PdfDictionary pageLabels = Catalog.ᜈ(PdfNamedAction.b("", 16)) as PdfDictionary;
				if (pageLabels == null)
				{
					pageLabels = new PdfDictionary();
					Catalog.ᜀ(PdfNamedAction.b("", 16), pageLabels);
				}
				PdfArray numbers = new PdfArray();
				pageLabels.ᜀ(PdfNamedAction.b("", 16), numbers);
				IPdfPrimitive pagesEntry = Catalog.ᜈ(PdfNamedAction.b("", 16));
				PdfDictionary pages = CrossTable.ᜄ(pagesEntry) as PdfDictionary;
				PdfArray kids = pages.ᜈ(PdfNamedAction.b("", 16)) as PdfArray;
				int pageIndex = 0;
				for (int i = 0; i < kids.ᜈ(); i++)
				{
					PdfPageNumber pageNumber = m_pageNumbers[i];
					if (pageNumber == null)
					{
						pageNumber = new PdfPageNumber();
					}
					numbers.ᜃ(new PdfNumber(pageIndex));
					PdfReference kid = kids.ᜂ(i) as PdfReference;
					PdfDictionary section = CrossTable.ᜄ(kid) as PdfDictionary;
					PdfArray sectionKids = section.ᜈ(PdfNamedAction.b("", 16)) as PdfArray;
					pageIndex += sectionKids.ᜈ();
					numbers.ᜃ(((IPdfWrapper)pageNumber).ᜀ());
				}
			}

			[SpecialName]
			internal override bool GetIsEncrypted()
			{
				return m_isEncrypted;
			}

			/// <summary>
			/// Requires a readable, seekable stream. The cross table is set before ReadSecurity
			/// uses it, and security is set up before the catalog and document information are
			/// read.
			/// </summary>
			private void Load(Stream stream)
			{
				if (!stream.CanRead || !stream.CanSeek)
				{
					throw new ArgumentException(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
				}
				m_stream = stream;
				base.ᜀ(new PdfMainObjectCollection());
				m_sections = new PdfSectionCollection(this);
				PdfReader crossTable = new PdfReader(stream);
				crossTable.ᜂ(this);
				base.ᜀ(crossTable);
				m_isEncrypted = ReadSecurity();
				base.ᜀ(ReadCatalog());
				ReadDocumentInformation();
				ReadFileVersion();
				ReadTaggedStatus();
			}

			/// <summary>
			/// Sets FileStructure.TaggedPdf from a boolean in the dictionary found under
			/// CrossTable.ᜊ. It is left unchanged when that dictionary or key is missing.
			/// </summary>
			private void ReadTaggedStatus()
			{
				PdfDictionary markInfo = CrossTable.ᜊ().ᜈ(PdfNamedAction.b("", 19)) as PdfDictionary;
				if (markInfo != null && markInfo.ᜆ(PdfNamedAction.b("", 19)))
				{
					PdfBoolean marked = markInfo.ᜈ(PdfNamedAction.b("", 19)) as PdfBoolean;
					FileStructure.TaggedPdf = marked.ᜃ();
				}
			}

			/// <summary>
			/// Passing true lets a header that maps to Version1_2 turn off incremental update.
			/// </summary>
			private void ReadFileVersion()
			{
				FileStructure.Version = ReadVersion(true);
			}

			/// <summary>
			/// Reads the first line from offset 0. If it starts with the expected prefix, the next
			/// line is looked up in the table. A missing line or no match leaves Version1_5.
			/// </summary>
			private PdfVersion ReadVersion(bool updateStructure)
			{
				PdfVersion version = PdfVersion.Version1_5;
				PdfLineReader reader = new PdfLineReader(m_stream);
				reader.ᜀ(0L);
				string line = reader.ᜂ();
				if (line.StartsWith(PdfNamedAction.b("", 7)))
				{
					line = reader.ᜂ();
					if (line != null)
					{
						if (s_versionHeaders == null)
						{
							Dictionary<string, PdfVersion> headers = new Dictionary<string, PdfVersion>(8);
							headers.Add(PdfNamedAction.b("", 7), PdfVersion.Version1_0);
							headers.Add(PdfNamedAction.b("", 7), PdfVersion.Version1_1);
							headers.Add(PdfNamedAction.b("", 7), PdfVersion.Version1_2);
							headers.Add(PdfNamedAction.b("", 7), PdfVersion.Version1_3);
							headers.Add(PdfNamedAction.b("", 7), PdfVersion.Version1_4);
							headers.Add(PdfNamedAction.b("", 7), PdfVersion.Version1_5);
							headers.Add(PdfNamedAction.b("", 7), PdfVersion.Version1_6);
							headers.Add(PdfNamedAction.b("", 7), PdfVersion.Version1_7);
							s_versionHeaders = headers;
						}
						PdfVersion headerVersion;
						if (s_versionHeaders.TryGetValue(line, out headerVersion))
						{
							version = headerVersion;
							if (headerVersion == PdfVersion.Version1_2 && updateStructure)
							{
								FileStructure.IncrementalUpdate = false;
							}
						}
					}
				}
				return version;
			}

			private PdfObjectCollection ReadCatalog()
			{
				PdfObjectCollection catalog = new PdfObjectCollection(this, CrossTable.ᜊ());
				PdfObjects.ᜀ(CrossTable.ᜊ(), catalog);
				// Runs before the catalog is returned, so IsDirty is already set when Load
				// finishes.
				DetectDirtyState(catalog);
				return catalog;
			}

			/// <summary>
			/// Sets the dirty flag when a catalog entry, inline or by reference, holds either of
			/// two keys. The second block runs only while the flag is still clear.
			/// </summary>
			private void DetectDirtyState(PdfDictionary catalog)
			{
				if (catalog.ᜆ(PdfNamedAction.b("", 11)))
				{
					if (catalog.ᜈ(PdfNamedAction.b("", 11)) is PdfReference)
					{
						PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", 11)) as PdfReference;
						PdfDictionary entry = reference.ᜅ() as PdfDictionary;
						if (entry != null && (entry.ᜆ(PdfNamedAction.b("", 11)) || entry.ᜆ(PdfNamedAction.b("", 11))))
						{
							SetIsDirty(true);
						}
					}
					else if (catalog.ᜈ(PdfNamedAction.b("", 11)) is PdfDictionary)
					{
						PdfDictionary entry = catalog.ᜈ(PdfNamedAction.b("", 11)) as PdfDictionary;
						if (entry.ᜆ(PdfNamedAction.b("", 11)) || entry.ᜆ(PdfNamedAction.b("", 11)))
						{
							SetIsDirty(true);
						}
					}
				}
				if (IsDirty() || !catalog.ᜆ(PdfNamedAction.b("", 11)))
				{
					return;
				}
				if (catalog.ᜈ(PdfNamedAction.b("", 11)) is PdfReference)
				{
					PdfReference reference = catalog.ᜈ(PdfNamedAction.b("", 11)) as PdfReference;
					PdfDictionary entry = reference.ᜅ() as PdfDictionary;
					if (entry != null && (entry.ᜆ(PdfNamedAction.b("", 11)) || entry.ᜆ(PdfNamedAction.b("", 11))))
					{
						SetIsDirty(true);
					}
				}
				else if (catalog.ᜈ(PdfNamedAction.b("", 11)) is PdfDictionary)
				{
					PdfDictionary entry = catalog.ᜈ(PdfNamedAction.b("", 11)) as PdfDictionary;
					if (entry.ᜆ(PdfNamedAction.b("", 11)) || entry.ᜆ(PdfNamedAction.b("", 11)))
					{
						SetIsDirty(true);
					}
				}
			}

			/// <summary>
			/// Resolves the trailer's info entry, first wrapping an inline value in a new
			/// reference. For encrypted documents with XMP metadata, some info entries are
			/// overwritten with metadata values that are non-empty and different.
			/// </summary>
			private void ReadDocumentInformation()
			{
				PdfDictionary info = null;
				IPdfPrimitive infoEntry = CrossTable.ᜋ().ᜈ(PdfNamedAction.b("", 16));
				if (infoEntry != null)
				{
					if (infoEntry is PdfReference)
					{
						info = PdfReader.ᜂ(infoEntry) as PdfDictionary;
					}
					else
					{
						PdfReference reference = new PdfReference(infoEntry);
						info = PdfReader.ᜂ(reference) as PdfDictionary;
					}
				}
				if (info != null && m_isEncrypted && Catalog.ᜊ() != null)
				{
					LanvoDex.Xmp.XmpMetadata metadata = Catalog.ᜊ();
					if (info.ᜆ(PdfNamedAction.b("", 16)) && metadata.PDFSchema != null)
					{
						UpdateInfoEntry(info, PdfNamedAction.b("", 16), metadata.PDFSchema.ᜅ());
					}
					if (info.ᜆ(PdfNamedAction.b("", 16)) && metadata.DublinCoreSchema.ᜍ().ᜄ() != null)
					{
						UpdateInfoEntry(info, PdfNamedAction.b("", 16), metadata.DublinCoreSchema.ᜍ().ᜄ()[0]);
					}
					if (info.ᜆ(PdfNamedAction.b("", 16)) && metadata.DublinCoreSchema != null)
					{
						UpdateInfoEntry(info, PdfNamedAction.b("", 16), metadata.DublinCoreSchema.ᜂ().ᜀ());
					}
					if (info.ᜆ(PdfNamedAction.b("", 16)) && metadata.BasicSchema != null)
					{
						UpdateInfoEntry(info, PdfNamedAction.b("", 16), metadata.BasicSchema.ᜌ());
					}
					if (info.ᜆ(PdfNamedAction.b("", 16)) && metadata.BasicSchema != null)
					{
						DateTime createDate = metadata.BasicSchema.ᜅ();
						// Dates are compared by their default ToString text against the stored
						// string and written back with a format string.
						if (createDate.ToString() != string.Empty
							&& createDate.ToString() != (info.ᜈ(PdfNamedAction.b("", 16)) as PdfString).ᜆ())
						{
							info.ᜀ(PdfNamedAction.b("", 16), new PdfString(metadata.BasicSchema.ᜅ().ToString(PdfNamedAction.b("", 16))));
						}
					}
					if (info.ᜆ(PdfNamedAction.b("", 16)) && metadata.BasicSchema != null)
					{
						DateTime modifyDate = metadata.BasicSchema.ᜋ();
						if (modifyDate.ToString() != string.Empty
							&& modifyDate.ToString() != (info.ᜈ(PdfNamedAction.b("", 16)) as PdfString).ᜆ())
						{
							info.ᜀ(PdfNamedAction.b("", 16), new PdfString(metadata.BasicSchema.ᜋ().ToString(PdfNamedAction.b("", 16))));
						}
					}
				}
				// The resulting information is cached and also passed to PdfObjects.ᜀ. Without an
				// info dictionary, the field stays null and GetDocumentInformation resolves it
				// later.
				if (info != null)
				{
					m_documentInformation = new PdfDocumentInformation(info, Catalog);
					PdfObjects.ᜀ(info, ((IPdfWrapper)m_documentInformation).ᜀ());
				}
			}

			/// <summary>
			/// Writes only when value is non-empty and differs from the current entry. The key is
			/// expected to already hold a PdfString.
			/// </summary>
			private static void UpdateInfoEntry(PdfDictionary info, string key, string value)
			{
				if (value != string.Empty && value != (info.ᜈ(key) as PdfString).ᜆ())
				{
					info.ᜀ(key, new PdfString(value));
				}
			}

			/// <summary>
			/// With no encryption dictionary, returns false and changes nothing. Otherwise the
			/// trailer must have an ID, and its first element is passed as a string to the handler
			/// check along with the password. A failed check closes the document before throwing.
			/// On success, a PdfSecurity wrapping the handler is set on the base and the handler is
			/// given to the cross table.
			/// </summary>
			private bool ReadSecurity()
			{
				bool isEncrypted = false;
				PdfDictionary trailer = CrossTable.ᜋ();
				PdfDictionary encryption = CrossTable.ᜇ();
				if (encryption != null)
				{
					if (m_password == null)
					{
						m_password = string.Empty;
					}
					IPdfPrimitive id = trailer.ᜈ(PdfNamedAction.b("", 11));
					if (id == null)
					{
						throw new LanvoDex.Exceptions.PdfDocumentException(PdfNamedAction.b("", 11));
					}
					PdfArray idArray = id as PdfArray;
					PdfString firstId = idArray.ᜂ(0) as PdfString;
					isEncrypted = true;
					PdfSecurityHandler handler = new PdfSecurityHandler();
					if (encryption.ᜆ(PdfNamedAction.b("", 11)))
					{
						handler.ᜁ((encryption.ᜈ(PdfNamedAction.b("", 11)) as PdfBoolean).ᜃ());
					}
					handler.ᜁ(encryption);
					if (!handler.ᜀ(m_password, firstId))
					{
						Close(true);
						throw new LanvoDex.Exceptions.PdfDocumentException(PdfNamedAction.b("", 11));
					}
					encryption.ᜃ(false);
					LanvoDex.Security.PdfSecurity security = new LanvoDex.Security.PdfSecurity();
					security.Encryptor = handler;
					base.ᜀ(security);
					CrossTable.ᜀ(handler);
				}
				return isEncrypted;
			}

			/// <summary>
			/// If the resolved form has no fields array, the empty placeholder makes the count
			/// zero. The second resolution then runs whenever the catalog has the key.
			/// </summary>
			private PdfDictionary GetAcroFormDictionary()
			{
				PdfObjectCollection catalog = Catalog;
				PdfDictionary form = PdfReader.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 16))) as PdfDictionary;
				PdfArray fields = new PdfArray();
				if (form != null && form.ᜆ(PdfNamedAction.b("", 16)))
				{
					fields = form.ᜈ(PdfNamedAction.b("", 16)) as PdfArray;
				}
				if (catalog.ᜆ(PdfNamedAction.b("", 16)) && fields.ᜈ() == 0)
				{
					form = PdfReader.ᜂ(catalog.ᜈ(PdfNamedAction.b("", 16))) as PdfDictionary;
				}
				return form;
			}

			private PdfDictionary GetNamesDictionary()
			{
				PdfObjectCollection catalog = Catalog;
				PdfDictionary names = PdfReader.ᜂ(catalog.ᜈ(PdfNamedAction.b("N^>A>6",
					12))) as PdfDictionary;
				return names;
			}

			/// <summary>
			/// The writer receives the document, the page labels are rebuilt if page numbers were
			/// added, the cross table writes through the writer, and then a new writer context is
			/// set on the base.
			/// </summary>
			private void WriteDocument(PdfWriter writer)
			{
				writer.ᜀ(this);
				if (m_hasPageNumbers)
				{
					BuildPageTree();
				}
				CrossTable.ᜅ(writer);
				PdfWriterContext context = new PdfWriterContext(writer);
				base.ᜀ(context);
			}

			/// <summary>
			/// Reads the whole loaded stream from position zero into one buffer and hands it to the
			/// writer before WriteDocument runs. The read count is cast to int.
			/// </summary>
			private void CopyOriginal(PdfWriter writer)
			{
				long length = m_stream.Length;
				byte[] buffer = new byte[length];
				m_stream.Position = 0L;
				m_stream.Read(buffer, 0, (int)length);
				writer.ᜀ(buffer);
			}

			/// <summary>
			/// Copies the whole stream from position zero and drops trailing zero bytes, so the
			/// bytes 25 50 0 0 become a 2-byte stream. The returned MemoryStream is left positioned
			/// at its end.
			/// </summary>
			private Stream TrimStream(Stream stream)
			{
				byte[] data = new byte[stream.Length];
				stream.Position = 0L;
				stream.Read(data, 0, data.Length);
				int last = data.Length - 1;
				while (data[last] == 0)
				{
					last--;
				}
				byte[] trimmed = new byte[last + 1];
				Array.Copy(data, trimmed, last + 1);
				MemoryStream result = new MemoryStream();
				result.Write(trimmed, 0, trimmed.Length);
				return result;
			}
		}
	}
}
