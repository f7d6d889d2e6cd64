/*
 * Loads an existing PDF from a file path, a byte array or a stream, and exposes its form,
 * bookmarks, attachments, metadata, conformance level and signatures. Every constructor ends in
 * LoadDocument, which builds the cross table, checks the password, wraps the catalog and reads
 * document information, version and tagged state, in that order. The lazy properties read catalog
 * entries on first use and cache the wrappers they create in the m_ fields. Save either copies the
 * source bytes and appends an incremental update, or writes the whole document through a temporary
 * cross table. Dispose releases rendered pages and, when the document opened the stream itself,
 * that stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Xmp;

/// <summary>
/// Represents a PDF document loaded from a file, a byte array or a stream.
/// </summary>
internal class PdfDocument : LanvoDex.PdfDocumentBase, IDisposable
{
	/// <summary>
	/// Set to true by CheckModified while the catalog is loaded; nothing in this class reads it
	/// back.
	/// </summary>
	internal bool IsModified
	{
		get
		{
			return m_isModified;
		}
		set
		{
			m_isModified = value;
		}
	}

	public override LanvoDex.PdfPageNumber PageNumber
	{
		get
		{
			return m_pageNumber;
		}
		// Each assignment appends to m_pageNumbers instead of replacing a value, and raises
		// m_pageNumbersChanged so the next WriteDocument rebuilds the page label entries from the
		// collection.
		set
		{
			if (m_pageNumbers == null)
			{
				m_pageNumbers = new PdfPageNumberCollection();
			}
			m_pageNumbersChanged = true;
			m_pageNumbers.Add(value);
		}
	}

	/// <summary>
	/// Only stored here; the password actually checked when opening is m_openPassword, which the
	/// stream-and-password constructor sets.
	/// </summary>
	internal string Password
	{
		get
		{
			return m_password;
		}
		set
		{
			m_password = value;
		}
	}

	/// <summary>
	/// Gets the <see cref="PdfAttachmentCollection"/> with the attachments in the document.
	/// </summary>
	public override LanvoDex.Attachments.PdfAttachmentCollection Attachments
	{
		get
		{
			// Built on first access from the catalog entry; when that entry is missing or is not a
			// dictionary, null is returned and nothing is cached, so the lookup repeats on the
			// next call.
			if (m_attachments == null)
			{
				PdfDictionary attachmentsDictionary = GetAttachmentsDictionary();
				if (attachmentsDictionary == null) return null;
				m_attachments = new PdfAttachmentCollection(attachmentsDictionary, CrossTable);
				// Registering the wrapper on the catalog ties later changes to the collection to
				// the catalog that gets saved.
				Catalog.SetAttachments(m_attachments);
			}
			return m_attachments;
		}
	}

	/// <summary>
	/// The color space of the document. Support DeviceRGB, DeviceCMYK and DeviceGrayScale. 
	/// </summary>
	public override LanvoDex.Graphics.PdfColorSpace ColorSpace
	{
		get
		{
			// Only GrayScale and CMYK are kept as stored; any other value reads back as RGB.
			if (m_colorSpace == LanvoDex.Graphics.PdfColorSpace.GrayScale || m_colorSpace == LanvoDex.Graphics.PdfColorSpace.CMYK)
				return m_colorSpace;
			return LanvoDex.Graphics.PdfColorSpace.RGB;
		}
		set
		{
			if (value == LanvoDex.Graphics.PdfColorSpace.GrayScale || value == LanvoDex.Graphics.PdfColorSpace.CMYK)
			{
				m_colorSpace = value;
			}
			else
			{
				m_colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
			}
		}
	}

	/// <summary>
	/// Gets PDF interactive form.
	/// </summary>
	public override LanvoDex.Fields.PdfForm Form
	{
		get
		{
			// The form is created once; when the catalog has no form dictionary, m_form stays null
			// and is looked up again on the next call.
			if (m_form == null)
			{
				PdfDictionary formDictionary = GetFormDictionary();
				if (formDictionary == null)
					return m_form;

				m_form = new LanvoDex.Widget.PdfFormWidget(formDictionary, CrossTable);
				Catalog.SetForm(m_form);
				// Unless the static flag disables it, every page that is a PdfPageWidget gets its
				// widgets initialized right after the form is attached, so the page widgets exist
				// from this point on.
				if (!PdfPageBase.SkipWidgetInitialization)
				{
					PdfDocument document = m_form.CrossTable.GetDocument() as PdfDocument;
					for (int i = 0; i < document.Pages.Count; i++)
					{
						if (document.Pages[i] is LanvoDex.PdfPageWidget)
						{
							((LanvoDex.PdfPageWidget)document.Pages[i]).InitializeWidgets();
						}
					}
				}
			}
			return m_form;
		}
	}

	/// <summary>
	/// Gets the bookmarks of the document, creating them when the document has none.
	/// </summary>
	public override LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks
	{
		get
		{
			if (m_bookmarks == null)
			{
				// The outline collection is read from the catalog only when the entry exists;
				// otherwise an empty collection is created and registered, so this getter does not
				// return null.
				if (Catalog.ContainsKey(LanvoDex.Actions.PdfResetAction.b("", 12)))
				{
					PdfDictionary outlines;
					outlines = PdfCrossTable.Dereference(Catalog.GetValue(LanvoDex.Actions.PdfResetAction.b("", 12))) as PdfDictionary;
					m_bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
					m_bookmarks.ReadBookmarks();
				}
			}
			if (m_bookmarks == null)
			{
				m_bookmarks = CreateBookmarks();
			}
			return m_bookmarks;
		}
	}

	public override PdfConformanceLevel ConformanceLevel
	{
		get
		{
			// A non-None result is cached; None is worked out again on each read.
			if (m_conformance != PdfConformanceLevel.None)
			{
				return m_conformance;
			}

			// Output intents are checked first: one subtype value gives Pdf_A1B, and another
			// subtype, together with a matching string in the document information, gives
			// Pdf_X1A2001.
			PdfArray outputIntents = Catalog.GetValue(LanvoDex.Actions.PdfResetAction.b("", 0)) as PdfArray;
			if (outputIntents != null)
			{
				for (int i = 0; i < outputIntents.GetCount(); i++)
				{
					PdfDictionary intent = outputIntents.GetElement(i) as PdfDictionary;
					if (intent == null)
						continue;

					PdfName subtype = intent.GetValue(LanvoDex.Actions.PdfResetAction.b("", 0)) as PdfName;
					if (subtype.GetValue() == LanvoDex.Actions.PdfResetAction.b("", 0))
					{
						m_conformance = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.GetValue() == LanvoDex.Actions.PdfResetAction.b("", 0) && DocumentInformation.Dictionary.ContainsKey(LanvoDex.Actions.PdfResetAction.b("", 0)))
					{
						PdfString version = DocumentInformation.Dictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 0)) as PdfString;
						if (version.GetValue() == LanvoDex.Actions.PdfResetAction.b("", 0))
						{
							m_conformance = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}

			// The non-short-circuit "|" evaluates both sides; the method returns here only when
			// output intents exist and did not yield Pdf_A1B. Otherwise the XMP metadata decides,
			// so an A1B result from the output intents stays only if the XMP scan confirms it.
			if (!(outputIntents == null | m_conformance == PdfConformanceLevel.Pdf_A1B))
			{
				return m_conformance;
			}

			string partName = LanvoDex.Actions.PdfResetAction.b("", 0);
			string conformanceName = LanvoDex.Actions.PdfResetAction.b("", 0);
			XmlElement xmpMeta = DocumentInformation.XmpMetadata.Xmpmeta;
			bool found = false;
			// Scans the grandchildren of the xmpmeta element, matching the part and conformance
			// values either as attributes or as child elements, and stops at the first match.
			foreach (XmlNode node in xmpMeta.ChildNodes)
			{
				foreach (XmlNode child in node.ChildNodes)
				{
					XmlAttribute partAttribute = child.Attributes[partName];
					XmlAttribute conformanceAttribute = child.Attributes[conformanceName];

					if (partAttribute != null && conformanceAttribute != null
						&& partAttribute.Value == LanvoDex.Actions.PdfResetAction.b("", 0)
						&& conformanceAttribute.Value == LanvoDex.Actions.PdfResetAction.b("", 0))
					{
						m_conformance = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
					if (child.InnerXml.Contains(LanvoDex.Actions.PdfResetAction.b("", 0))
						&& child[partName] != null && child[conformanceName] != null
						&& child[partName].InnerText == LanvoDex.Actions.PdfResetAction.b("", 0)
						&& child[conformanceName].InnerText == LanvoDex.Actions.PdfResetAction.b("", 0))
					{
						m_conformance = PdfConformanceLevel.Pdf_A1B;
						found = true;
						break;
					}
				}
				if (found)
					break;
			}

			if (!found)
			{
				m_conformance = PdfConformanceLevel.None;
			}
			return m_conformance;
		}
		set
		{
			m_conformance = value;
		}
	}

	#region Consturctors

	public PdfDocument(string filename)
		:
		this(OpenFile(filename))
	{
		// Set only after the chained constructor has loaded the document, so a Close triggered
		// during loading does not close this stream.
		m_ownsStream = true;
		m_filePath = filename;
	}

	/// <summary>
	/// Goes through the stream-and-password constructor, which loads the stream as opened and skips
	/// the trailing-zero trimming.
	/// </summary>
	public PdfDocument(string filename, string password)
		:
		this(OpenFile(filename), password)
	{
		m_ownsStream = true;
		Password = password;
		m_filePath = filename;
	}

	/// <summary>
	/// The array is wrapped, not copied, and the document takes ownership of that wrapper stream.
	/// </summary>
	public PdfDocument(byte[] data)
		:
		this(CreateStream(data))
	{
		m_ownsStream = true;
	}

	public PdfDocument(byte[] data, string password)
		:
		this(CreateStream(data), password)
	{
		Password = password;
		m_ownsStream = true;
	}

	public PdfDocument(System.IO.Stream stream)
	{
		// Created before the null check, so it exists even when the constructor throws.
		m_tempStream = new MemoryStream();
		if (stream == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfResetAction.b("", 11));
		}
		// The document is read from a trimmed in-memory copy, and the caller's stream is disposed
		// by TrimTrailingZeros.
		System.IO.Stream trimmed = this.TrimTrailingZeros(stream);
		LoadDocument(trimmed);
	}

	public PdfDocument(System.IO.Stream stream, string password)
	{
		this.m_tempStream = new MemoryStream();
		if (stream != null)
		{
			// A null password is rejected; pass an empty string for documents without an open
			// password.
			if (password != null)
			{
				m_openPassword = password;
				LoadDocument(stream);
			}
			else
				throw new ArgumentNullException(LanvoDex.Actions.PdfResetAction.b("", 14));
		}
		else
			throw new ArgumentNullException(LanvoDex.Actions.PdfResetAction.b("", 14));
	}

	#endregion

	#region IDisposable Members

	/// <summary>
	/// Runs only if Dispose was never called; with disposing false, rendered pages are left alone
	/// but an owned stream is still closed.
	/// </summary>
	~PdfDocument()
	{
		Dispose(false);
	}

	#endregion

	#region Document creating

	/// <summary>
	/// Opens the file at the specified path for reading, and also for writing when the file is not read only.
	/// </summary>
	/// <param name="path">File path</param>
	private static Stream OpenFile(string path)
	{
		// Throws ArgumentNullException for a null path and ArgumentException for a missing file.
		if (path == null)
			throw new ArgumentNullException(LanvoDex.Actions.PdfResetAction.b("", 4));
		bool readOnly = false;
		if (File.Exists(path))
		{
			FileInfo info = new FileInfo(path);
			readOnly = ((info.Attributes & FileAttributes.ReadOnly) != 0);
		}
		else
			throw new ArgumentException(LanvoDex.Actions.PdfResetAction.b("", 4), LanvoDex.Actions.PdfResetAction.b("", 4));
		// Writable files are opened read-write with read sharing, so SaveToFile can later write
		// back through the same stream. If that open fails with an IOException, for example
		// because another process holds the file, it falls back to read-only.
		if (!readOnly)
		{
			try
			{
				return File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
			}
			catch (IOException)
			{
				return File.OpenRead(path);
			}
		}
		else
			return File.OpenRead(path);
	}

	/// <summary>
	/// Return a <see cref="System.IO.Stream"/> object for the specified byte array
	/// </summary>
	/// <param name="data">Byte array</param>
	private static System.IO.Stream CreateStream(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfResetAction.b("", 11));
		}
		else
		{
			// MemoryStream over an existing array is fixed in size, so it cannot grow beyond the
			// original data.
			MemoryStream stream = new MemoryStream(data);
			return stream;
		}
	}

	/// <summary>
	/// Save the document to file system.
	/// </summary>
	public void SaveToFile()
	{
		PdfWriter writer = null;
		FileStream file = null;
		// The full document is first written into m_tempStream before the source stream is
		// touched.
		this.Save(m_tempStream);
		// Requires a writable source stream: a file opened read-only or a stream the caller made
		// read-only makes this throw PdfException.
		if (!m_stream.CanWrite)
			throw new PdfException(LanvoDex.Actions.PdfResetAction.b("", 3));
		writer = new PdfWriter(m_stream);
		try
		{
			// An incremental update appends the new objects after the existing end of the stream;
			// otherwise the whole document is written again through Save.
			if (FileStructure.IncrementalUpdate)
			{
				writer.SetPosition(writer.GetLength());
				WriteDocument(writer);
			}
			else
			{
				writer.SetPosition(0L);
				Save(m_stream);
			}

			// Only documents opened from a path are copied back to disk. The whole stream is
			// buffered at once, so its length must fit in an int.
			if (!string.IsNullOrEmpty(m_filePath))
			{
				file = new FileStream(m_filePath, FileMode.Open, FileAccess.Write);
				try
				{
					int length = (int)m_stream.Length;
					m_stream.Position = 0;
					Byte[] buffer = new Byte[length];
					m_stream.Read(buffer, 0, length);
					file.Write(buffer, 0, length);
					file.Flush();
				}
				finally
				{
					if (file != null)
						file.Dispose();
				}
			}
		}
		finally
		{
			if (writer != null)
				writer.Dispose();
		}
	}

	#endregion

	#region Forms

	public void CreateForm()
	{
		// Does nothing when a form already exists; otherwise a new form is created and stored in
		// the catalog as a reference as well as through SetForm.
		if (m_form == null)
		{
			m_form = new LanvoDex.Widget.PdfFormWidget(CrossTable);
			Catalog.SetProperty(LanvoDex.Actions.PdfResetAction.b("", 15), new PdfReference(m_form));
			Catalog.SetForm(m_form);
		}
	}
	#endregion

	internal override bool VerifySignature(string fieldName)
	{
		// Null or empty names throw; when a form exists with no field list or no fields, an
		// ApplicationException is thrown before any search.
		if (fieldName == null || fieldName == "")
			throw new System.ArgumentException(LanvoDex.Actions.PdfResetAction.b("", 9));

		LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)this.Form;
		if (form != null)
		{
			if (form.FieldsWidget == null)
				throw new System.ApplicationException(LanvoDex.Actions.PdfResetAction.b("", 9));
			if (form.FieldsWidget.Count == 0)
				throw new System.ApplicationException(LanvoDex.Actions.PdfResetAction.b("", 9));
		}

		// Fields are matched on the string stored in the field dictionary, not on the widget
		// object; no match throws with the name formatted into the message.
		LanvoDex.Widget.PdfSignatureFieldWidget field = FindSignatureField(form, fieldName);
		if (field == null)
			throw new System.ApplicationException(string.Format(LanvoDex.Actions.PdfResetAction.b("", 9), fieldName));

		PdfDictionary fieldDictionary = field.Dictionary;
		bool verified;
		try
		{
			PdfDictionary signature;
			// The signature dictionary may be stored directly or behind an indirect reference, and
			// both forms are resolved.
			if (fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 9)) is PdfReference)
				signature = ((PdfReference)fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 9))).GetObject() as PdfDictionary;
			else
				signature = fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 9)) as PdfDictionary;

			PdfArray byteRange = signature.GetValue(LanvoDex.Actions.PdfResetAction.b("", 9)) as PdfArray;
			if (byteRange == null)
				byteRange = signature.GetValue(LanvoDex.Actions.PdfResetAction.b("", 9)) as PdfArray;

			byte[] signedData = this.ReadByteRange(byteRange);
			// When the signature field after this one has a different name entry, the byte range
			// of that next field is verified against this signature instead of this field's own
			// range.
			LanvoDex.Widget.PdfSignatureFieldWidget nextField = this.FindNextSignatureField(form, fieldName);
			PdfDictionary nextDictionary = nextField.Dictionary;

			if (nextDictionary != null
				&& nextDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 9)) != null
				&& (nextDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 9)) as PdfString).GetValue() != fieldName)
			{
				byteRange = nextDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 9)) as PdfArray;
				if (byteRange == null)
					byteRange = nextDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 9)) as PdfArray;
				byte[] nextData = this.ReadByteRange(byteRange);
				verified = PdfSignatureUtil.Create(signature).Verify(nextData);
			}
			else
			{
				verified = PdfSignatureUtil.Create(signature).Verify(signedData);
			}
		}
		catch
		{
			throw (new System.ArgumentException(string.Format(LanvoDex.Actions.PdfResetAction.b("", 9), fieldName)));
		}
		return verified;
	}

	/// <summary>
	/// 找到表单域表示器
	/// </summary>
	private LanvoDex.Widget.PdfSignatureFieldWidget FindSignatureField(LanvoDex.Widget.PdfFormWidget form, string fieldName)
	{
		//遍历
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			// Returns the first signature widget whose dictionary name entry equals fieldName;
			// non-signature widgets and widgets without a dictionary are skipped, and null is
			// returned when none match.
			LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			if (fieldDictionary == null)
				continue;
			if (fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 17)) != null && (fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 17)) as PdfString).GetValue() == fieldName)
			{
				return field;
			}
		}
		return null;
	}

	private LanvoDex.Widget.PdfSignatureFieldWidget FindNextSignatureField(LanvoDex.Widget.PdfFormWidget form, string fieldName)
	{
		// On a match, returns the entry after it cast to a signature widget, which is null if that
		// entry is a different kind of field. A match in the last position returns the field
		// itself. Without a match, the result is the last entry of the list cast to a signature
		// widget, or null for an empty list.
		LanvoDex.Widget.PdfSignatureFieldWidget field = null;
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			if (fieldDictionary == null)
				continue;
			if (fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 17)) != null && (fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 17)) as PdfString).GetValue() == fieldName)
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

	internal byte[] GetSignatureContents(string fieldName)
	{
		if (fieldName == null || fieldName == "")
			throw new System.ArgumentException(LanvoDex.Actions.PdfResetAction.b("", 9));

		LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)this.Form;
		if (form != null)
		{
			if (form.FieldsWidget == null)
				throw new System.ApplicationException(LanvoDex.Actions.PdfResetAction.b("", 9));
			if (form.FieldsWidget.Count == 0)
				throw new System.ApplicationException(LanvoDex.Actions.PdfResetAction.b("", 9));
		}

		// Returns the contents of the first signature field whose name entry equals fieldName, or
		// null when none does; read errors are rethrown as ArgumentException.
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			if (fieldDictionary == null)
				continue;
			if (fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 9)) == null)
				continue;
			if ((fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 9)) as PdfString).GetValue() != fieldName)
				continue;

			byte[] contents = null;
			try
			{
				PdfDictionary signature;
				if (fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 9)) is PdfReference)
					signature = ((PdfReference)fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 9))).GetObject() as PdfDictionary;
				else
					signature = fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 9)) as PdfDictionary;

				contents = PdfSignatureUtil.Create(signature).GetContents();
			}
			catch
			{
				throw (new System.ArgumentException(string.Format((LanvoDex.Actions.PdfResetAction.b("", 9)), fieldName)));
			}
			return contents;
		}

		return null;
	}

	internal byte[] GetSignatureValue(string fieldName)
	{
		if (fieldName == null || fieldName == "")
			throw new System.ArgumentException(LanvoDex.Actions.PdfResetAction.b("", 19));

		LanvoDex.Widget.PdfFormWidget form = (LanvoDex.Widget.PdfFormWidget)this.Form;
		if (form != null)
		{
			if (form.FieldsWidget == null)
				throw new System.ApplicationException(LanvoDex.Actions.PdfResetAction.b("", 19));
			if (form.FieldsWidget.Count == 0)
				throw new System.ApplicationException(LanvoDex.Actions.PdfResetAction.b("", 19));
		}

		// Same search as GetSignatureContents, but returns the raw bytes of a string entry in the
		// signature dictionary.
		for (int i = 0; i < form.FieldsWidget.Count; i++)
		{
			LanvoDex.Widget.PdfSignatureFieldWidget field = form.FieldsWidget[i] as LanvoDex.Widget.PdfSignatureFieldWidget;
			if (field == null)
				continue;
			PdfDictionary fieldDictionary = field.Dictionary;
			if (fieldDictionary == null)
				continue;
			if (fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 19)) == null)
				continue;
			if ((fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 19)) as PdfString).GetValue() != fieldName)
				continue;

			byte[] value = null;
			try
			{
				PdfDictionary signature;
				if (fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 19)) is PdfReference)
					signature = ((PdfReference)fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 19))).GetObject() as PdfDictionary;
				else
					signature = fieldDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 19)) as PdfDictionary;

				value = (signature.GetValue(LanvoDex.Actions.PdfResetAction.b("", 19)) as PdfString).GetBytes();
			}
			catch
			{
				throw (new System.ArgumentException(string.Format((LanvoDex.Actions.PdfResetAction.b("", 19)), fieldName)));
			}
			return value;
		}

		return null;
	}

	private byte[] ReadByteRange(PdfArray byteRange)
	{
		byte[] buffer = null;
		int offset = 0;
		long streamLength = m_stream.Length;
		long total = 0;

		// The array holds pairs of start and length, and a trailing odd element is ignored. Each
		// pair must lie inside the stream, and the summed lengths may not exceed the stream
		// length, or InvalidDataException is thrown.
		for (int i = 0; i < byteRange.GetCount() / 2; i++)
		{
			int start = (byteRange.GetElement(2 * i) as PdfNumber).GetIntValue();
			int length = (byteRange.GetElement(2 * i + 1) as PdfNumber).GetIntValue();
			if (start < 0 || length < 0 || (long)start + length > streamLength)
				throw new InvalidDataException();
			total += length;
			if (total > streamLength)
				throw new InvalidDataException();
		}
		buffer = new byte[(int)total];

		offset = 0;
		// Example: range [0, 100, 200, 50] on a 250-byte stream gives a 150-byte buffer. The first
		// pair copies bytes 0 to 99 into index 0, offset becomes 100, and the second pair copies
		// bytes 200 to 249 into index 100.
		for (int j = 0; j < byteRange.GetCount() / 2; j++)
		{
			this.ReadBytes(buffer, (byteRange.GetElement(2 * j) as PdfNumber).GetIntValue(), offset, (byteRange.GetElement(2 * j + 1) as PdfNumber).GetIntValue());
			offset = (byteRange.GetElement(2 * j + 1) as PdfNumber).GetIntValue();
		}

		return buffer;
	}

	private int ReadBytes(Byte[] buffer, int position, int index, int count)
	{
		// The stream position is restored afterwards, so reads elsewhere that share m_stream keep
		// their place.
		long originalPosition = m_stream.Position;

		m_stream.Seek((long)position, System.IO.SeekOrigin.Begin);
		int len = m_stream.Read(buffer, index, count);

		m_stream.Seek(originalPosition, SeekOrigin.Begin);//Set back to the original position

		return len;
	}

	#region Attachments

	public PdfAttachmentCollection CreateAttachments()
	{
		// Replaces any existing collection, makes sure the catalog has a names dictionary, and
		// registers the new collection there as the embedded files.
		m_attachments = new PdfAttachmentCollection();
		Catalog.CreateNames();
		Catalog.GetNames().SetEmbeddedFiles(m_attachments);
		return m_attachments;
	}

	#endregion

	public LanvoDex.Bookmarks.PdfBookmarkCollection CreateBookmarks()
	{
		// Always creates a new, empty collection and stores a reference to it in the catalog,
		// replacing any earlier outline entry.
		m_bookmarks = new PdfBookmarkCollection();
		Catalog.SetProperty(LanvoDex.Actions.PdfResetAction.b("", 1), new PdfReference(m_bookmarks));
		return m_bookmarks;
	}

	public override void Save(Stream stream)
	{
		PdfWriter writer = new PdfWriter(stream);
		try
		{
			// PrepareSave runs before the rebuild decision, so any state it changes is already in
			// place when the checks below read it.
			this.PrepareSave();

			// A full rewrite is needed when encryption was switched on or off, when the encryptor
			// changed, when incremental update is off, or when the requested version differs from
			// the file header. GetVersion(false) reads the header without touching FileStructure.
			bool rebuild = Security.Enabled != m_isEncrypted
				|| (m_isEncrypted && Security.Encryptor.HasChanged())
				|| !FileStructure.IncrementalUpdate
				|| this.GetVersion(false) != FileStructure.Version;

			if (!rebuild)
			{
				// Incremental path: the original bytes are copied unchanged, and only the new or
				// changed objects are appended after them.
				this.CopySource(writer);
				this.WriteDocument(writer);
				return;
			}

			PdfCrossTable crossTable = this.CrossTable;
			// A fresh cross table over the same source stream and encrypt dictionary is used for
			// the full write. The original table is put back in the finally block so the document
			// stays usable even if writing throws.
			base.SetCrossTable(new PdfCrossTable(crossTable.GetStream(), crossTable.GetEncryptDictionary()));
			CrossTable.SetDocument(this);
			try
			{
				this.WriteDocument(writer);
			}
			finally
			{
				base.SetCrossTable(crossTable);
			}
		}
		finally
		{
			if (writer != null)
				writer.Dispose();
		}
	}

	internal override void AddFields(LanvoDex.PdfDocumentBase sourceDocument, LanvoDex.PdfPageBase page, List<LanvoDex.Fields.PdfField> fields)
	{
		// A form is created only when there is at least one field to add; an empty list leaves the
		// document unchanged.
		if (fields.Count > 0)
		{
			if (Form == null)
			{ //自动创建AcroForm
				CreateForm();
			}
		}
		for (int i = 0, End = fields.Count; i < End; i++)
		{
			var SourceField = fields[i];
			Form.Fields.AddField(SourceField, page);
		}
	}

	internal override LanvoDex.PdfPageBase ClonePage(LanvoDex.PdfDocumentBase sourceDocument, LanvoDex.PdfPageBase page, List<PdfArray> arrays)
	{
		LanvoDex.PdfPageBase CP = Pages.AddClonedPage(sourceDocument, page, arrays);
		return CP;
	}

	#region Get and Set Elements

	public override LanvoDex.PdfDocumentInformation DocumentInformation
	{
		get
		{
			// Uses the dictionary referenced from the trailer when there is one, and falls back to
			// the base class default otherwise; the result is cached.
			if (m_documentInformation == null)
			{
				PdfDictionary trailer = CrossTable.GetTrailer();
				PdfDictionary info = PdfCrossTable.Dereference(trailer.GetValue(LanvoDex.Actions.PdfResetAction.b("", 1))) as PdfDictionary;
				if (info == null)
				{
					m_documentInformation = base.DocumentInformation;
				}
				else
				{
					m_documentInformation = new PdfDocumentInformation(info, Catalog);
				}
			}
			return m_documentInformation;
		}
	}
	#endregion

	#region AccessDocumentElements

	internal override PdfForm GetForm()
	{
		// Any Form that is not a PdfFormWidget, including null, leads to CreateForm; when a form
		// already exists, CreateForm keeps it.
		if ((Form as PdfFormWidget) == null)
		{
			CreateForm();
		}
		return Form;
	}

	#endregion

	#region Dispose

	public override void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		Dispose();
	}

	private void Dispose(bool disposing)
	{
		// Repeated calls, including the finalizer after an explicit Dispose, return here.
		if (m_disposed)
			return;
		m_disposed = true;

		if (disposing)
		{
			// Rendered pages are released only on an explicit Dispose, not from the finalizer.
			if (this.Pages.Count > 0)
			{
				for (int i = 0; i < this.Pages.Count; i++)
				{
					PdfPageBase page = this.Pages[i];
					PdfRenderedPage renderedPage = page.RenderPage;
					if (renderedPage != null)
						renderedPage.Dispose();
				}
			}
		}

		// Streams passed in by the caller are left open; only streams the document created itself
		// are closed.
		if (m_ownsStream)
		{
			if (m_stream != null)
			{
				m_stream.Close();
				m_stream.Dispose();
			}
		}

		m_stream = null;
		this.m_form = null;
		this.MPages = null;
		this.m_bookmarks = null;
	}

	#endregion

	#region "Close"

	public override void Close(bool dispose)
	{
		// Sections are cleared before the base close runs, and the object is disposed afterwards,
		// so it cannot be used after Close.
		m_sections = null;
		base.Close(dispose);

		Dispose();
	}

	#endregion "Close"

	#region ICloneable Members

	public override object Clone()
	{
		// The copy is shallow: it shares the stream, cross table, catalog and cached wrappers with
		// this instance, so disposing either one affects both.
		return MemberwiseClone();
	}

	#endregion

	#region "Document Catalog"
	internal void BuildPageTree()
	{
		// Gets or creates a dictionary in the catalog and gives it a new number array, discarding
		// any earlier contents of that array.
		PdfDictionary labels = Catalog.GetValue(LanvoDex.Actions.PdfResetAction.b("", 7)) as PdfDictionary;
		if (labels == null)
		{
			labels = new PdfDictionary();
			Catalog.SetValue(LanvoDex.Actions.PdfResetAction.b("", 7), labels);
		}

		PdfArray numbers = new PdfArray();
		labels.SetValue(LanvoDex.Actions.PdfResetAction.b("", 7), numbers);

		IPdfPrimitive pagesEntry = Catalog.GetValue(LanvoDex.Actions.PdfResetAction.b("", 7));
		PdfDictionary pagesDictionary = CrossTable.GetObject(pagesEntry) as PdfDictionary;
		PdfArray kids = pagesDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 7)) as PdfArray;

		int pageIndex = 0;

		// Runs only after the PageNumber setter has created m_pageNumbers. For each kid it appends
		// the running page index followed by that kid's page number. Example: kids holding 3 and 2
		// pages give [0, number0, 3, number1].
		for (int i = 0; i < kids.GetCount(); i++)
		{
			LanvoDex.PdfPageNumber pageNumber = m_pageNumbers[i];
			if (pageNumber == null)
			{
				pageNumber = new LanvoDex.PdfPageNumber();
			}
			numbers.Add(new PdfNumber(pageIndex));
			PdfReference kid = kids.GetElement(i) as PdfReference;
			PdfDictionary kidDictionary = CrossTable.GetObject(kid) as PdfDictionary;
			PdfArray kidPages = kidDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 7)) as PdfArray;
			pageIndex += kidPages.GetCount();
			numbers.Add(((IPdfWrapper)pageNumber).GetElement());
		}
	}
	#endregion

	internal override bool IsEncrypted
	{
		get
		{
			return m_isEncrypted;
		}
	}

	private void LoadDocument(System.IO.Stream stream)
	{
		// The parser needs both reading and seeking, so forward-only streams are rejected.
		if (!stream.CanRead)
			throw new System.ArgumentException(LanvoDex.Actions.PdfResetAction.b("", 4), LanvoDex.Actions.PdfResetAction.b("", 4));
		if (!stream.CanSeek)
			throw new System.ArgumentException(LanvoDex.Actions.PdfResetAction.b("", 4), LanvoDex.Actions.PdfResetAction.b("", 4));

		m_stream = stream;

		PdfSecurityHandler securityHandler = new PdfSecurityHandler();
		base.SetSecurityHandler(securityHandler);
		m_sections = new PdfSectionCollection(this);

		// The order matters: the encryptor must be on the cross table before the catalog is read
		// from it, and document information needs the catalog's metadata.
		PdfCrossTable crossTable = new PdfCrossTable(stream);
		crossTable.SetDocument(this);
		base.SetCrossTable(crossTable);
		m_isEncrypted = ReadEncryption();

		base.SetCatalog(CreateCatalog());

		ReadDocumentInformation();

		ReadVersion();

		ReadTaggedState();
	}

	private void ReadTaggedState()
	{
		// Copies a boolean flag from a catalog dictionary into FileStructure.TaggedPdf when both
		// the dictionary and the key are present; otherwise the setting is left unchanged.
		PdfDictionary markInfo = CrossTable.GetCatalogDictionary().GetValue(LanvoDex.Actions.PdfResetAction.b("", 19)) as PdfDictionary;
		if (markInfo != null && markInfo.ContainsKey(LanvoDex.Actions.PdfResetAction.b("", 19)))
		{
			PdfBoolean marked = markInfo.GetValue(LanvoDex.Actions.PdfResetAction.b("", 19)) as PdfBoolean;
			FileStructure.TaggedPdf = marked.GetValue();
		}
	}

	private void ReadVersion()
	{
		FileStructure.Version = GetVersion(true);
	}

	private PdfVersion GetVersion(bool updateStructure)
	{
		PdfVersion version = PdfVersion.Version1_5;

		// Reads the first token from offset 0 of the source stream. If that token does not start
		// with the expected prefix, or the second token matches no known value, the default
		// Version1_5 is returned.
		PdfReader reader = new PdfReader(m_stream);
		reader.SetPosition(0L);
		string token = reader.GetNextToken();

		if (token.StartsWith(LanvoDex.Actions.PdfResetAction.b("", 13)))
		{
			token = reader.GetNextToken();
			if (token == LanvoDex.Actions.PdfResetAction.b("", 13))
			{
				version = PdfVersion.Version1_0;
			}
			else if (token == LanvoDex.Actions.PdfResetAction.b("", 13))
			{
				version = PdfVersion.Version1_1;
			}
			else if (token == LanvoDex.Actions.PdfResetAction.b("", 13))
			{
				version = PdfVersion.Version1_2;
				// For Version1_2, loading turns incremental update off, so later saves always
				// rebuild the file.
				if (updateStructure)
				{
					FileStructure.IncrementalUpdate = false;
				}
			}
			else if (token == LanvoDex.Actions.PdfResetAction.b("", 13))
			{
				version = PdfVersion.Version1_3;
			}
			else if (token == LanvoDex.Actions.PdfResetAction.b("", 13))
			{
				version = PdfVersion.Version1_4;
			}
			else if (token == LanvoDex.Actions.PdfResetAction.b("", 13))
			{
				version = PdfVersion.Version1_5;
			}
			else if (token == LanvoDex.Actions.PdfResetAction.b("", 13))
			{
				version = PdfVersion.Version1_6;
			}
			else if (token == LanvoDex.Actions.PdfResetAction.b("", 13))
			{
				version = PdfVersion.Version1_7;
			}
		}

		return version;
	}

	private PdfCatalog CreateCatalog()
	{
		PdfCatalog catalog = new PdfCatalog(this, CrossTable.GetCatalogDictionary());
		// The wrapper is registered in place of the raw catalog dictionary before CheckModified
		// inspects it.
		PdfObjects.ReplaceObject(CrossTable.GetCatalogDictionary(), catalog);
		CheckModified(catalog);
		return catalog;
	}

	private void CheckModified(PdfDictionary catalog)
	{
		// The entry may be a reference or a direct dictionary; in both cases a matching key inside
		// it sets IsModified, and a reference to anything other than a dictionary is ignored.
		if (!catalog.ContainsKey(LanvoDex.Actions.PdfResetAction.b("", 4)))
			return;

		if (catalog.GetValue(LanvoDex.Actions.PdfResetAction.b("", 4)) is PdfReference)
		{
			PdfReference reference = catalog.GetValue(LanvoDex.Actions.PdfResetAction.b("", 4)) as PdfReference;
			PdfDictionary entry = reference.GetObject() as PdfDictionary;
			if (entry == null)
				return;
			if (entry.ContainsKey(LanvoDex.Actions.PdfResetAction.b("", 4)))
			{
				this.IsModified = true;
				return;
			}
			if (entry.ContainsKey(LanvoDex.Actions.PdfResetAction.b("", 4)))
			{
				this.IsModified = true;
			}
		}
		else if (catalog.GetValue(LanvoDex.Actions.PdfResetAction.b("", 4)) is PdfDictionary)
		{
			PdfDictionary entry = catalog.GetValue(LanvoDex.Actions.PdfResetAction.b("", 4)) as PdfDictionary;
			if (entry.ContainsKey(LanvoDex.Actions.PdfResetAction.b("", 4)))
			{
				this.IsModified = true;
				return;
			}
			if (entry.ContainsKey(LanvoDex.Actions.PdfResetAction.b("", 4)))
			{
				this.IsModified = true;
			}
		}
	}

	private void ReadDocumentInformation()
	{
		PdfDictionary info = null;
		IPdfPrimitive infoEntry = CrossTable.GetTrailer().GetValue(LanvoDex.Actions.PdfResetAction.b("", 13));
		if (infoEntry != null)
		{
			PdfReference reference = new PdfReference(infoEntry);
			info = PdfCrossTable.Dereference(reference) as PdfDictionary;
		}

		// Only for encrypted documents with XMP metadata, each information entry that exists is
		// overwritten with the XMP value when that value is non-empty and differs. The dates are
		// written with a format string.
		if (info != null && m_isEncrypted && Catalog.GetMetadata() != null)
		{
			LanvoDex.Xmp.XmpMetadata metadata = Catalog.GetMetadata();

			if (info.ContainsKey(LanvoDex.Actions.PdfResetAction.b("", 13)) && metadata.PDFSchema != null)
			{
				if (metadata.PDFSchema.GetProducer() != string.Empty
					&& metadata.PDFSchema.GetProducer() != (info.GetValue(LanvoDex.Actions.PdfResetAction.b("", 13)) as PdfString).GetValue())
				{
					info.SetValue(LanvoDex.Actions.PdfResetAction.b("", 13), new PdfString(metadata.PDFSchema.GetProducer()));
				}
			}

			if (info.ContainsKey(LanvoDex.Actions.PdfResetAction.b("", 13)) && metadata.DublinCoreSchema.GetTitle().GetItems() != null)
			{
				if (metadata.DublinCoreSchema.GetTitle().GetItems()[0] != string.Empty
					&& metadata.DublinCoreSchema.GetTitle().GetItems()[0] != (info.GetValue(LanvoDex.Actions.PdfResetAction.b("", 13)) as PdfString).GetValue())
				{
					info.SetValue(LanvoDex.Actions.PdfResetAction.b("", 13), new PdfString(metadata.DublinCoreSchema.GetTitle().GetItems()[0]));
				}
			}

			if (info.ContainsKey(LanvoDex.Actions.PdfResetAction.b("", 13)) && metadata.DublinCoreSchema != null)
			{
				if (metadata.DublinCoreSchema.GetCreator().GetText() != string.Empty
					&& metadata.DublinCoreSchema.GetCreator().GetText() != (info.GetValue(LanvoDex.Actions.PdfResetAction.b("", 13)) as PdfString).GetValue())
				{
					info.SetValue(LanvoDex.Actions.PdfResetAction.b("", 13), new PdfString(metadata.DublinCoreSchema.GetCreator().GetText()));
				}
			}

			if (info.ContainsKey(LanvoDex.Actions.PdfResetAction.b("", 13)) && metadata.BasicSchema != null)
			{
				if (metadata.BasicSchema.GetCreatorTool() != string.Empty
					&& metadata.BasicSchema.GetCreatorTool() != (info.GetValue(LanvoDex.Actions.PdfResetAction.b("", 13)) as PdfString).GetValue())
				{
					info.SetValue(LanvoDex.Actions.PdfResetAction.b("", 13), new PdfString(metadata.BasicSchema.GetCreatorTool()));
				}
			}

			if (info.ContainsKey(LanvoDex.Actions.PdfResetAction.b("", 13)) && metadata.BasicSchema != null)
			{
				System.DateTime createDate = metadata.BasicSchema.GetCreateDate();
				if (createDate.ToString() != string.Empty
					&& metadata.BasicSchema.GetCreateDate().ToString() != (info.GetValue(LanvoDex.Actions.PdfResetAction.b("", 13)) as PdfString).GetValue())
				{
					System.DateTime fTime = metadata.BasicSchema.GetCreateDate();
					info.SetValue(LanvoDex.Actions.PdfResetAction.b("", 13), new PdfString(fTime.ToString(LanvoDex.Actions.PdfResetAction.b("", 13))));
				}
			}

			if (info.ContainsKey(LanvoDex.Actions.PdfResetAction.b("", 13)) && metadata.BasicSchema != null)
			{
				System.DateTime modifyDate = metadata.BasicSchema.GetModifyDate();
				if (modifyDate.ToString() != string.Empty
					&& metadata.BasicSchema.GetModifyDate().ToString() != (info.GetValue(LanvoDex.Actions.PdfResetAction.b("", 13)) as PdfString).GetValue())
				{
					System.DateTime fTime = metadata.BasicSchema.GetModifyDate();
					info.SetValue(LanvoDex.Actions.PdfResetAction.b("", 13), new PdfString(fTime.ToString(LanvoDex.Actions.PdfResetAction.b("", 13))));
				}
			}
		}

		// The dictionary is wrapped and the wrapper is registered in place of the raw object, so
		// later writes go through PdfDocumentInformation.
		if (info != null)
		{
			m_documentInformation = new PdfDocumentInformation(info, Catalog);
			PdfObjects.ReplaceObject(info, ((IPdfWrapper)m_documentInformation).GetElement());
		}
	}

	private bool ReadEncryption()
	{
		PdfDictionary trailer = CrossTable.GetTrailer();
		PdfDictionary encryptDictionary = CrossTable.GetEncryptDictionary();
		bool encrypted = false;

		// Unencrypted documents return false without touching the security settings.
		if (encryptDictionary == null)
			return encrypted;

		// A missing password is treated as an empty one, so documents whose open password is empty
		// still open.
		if (m_openPassword == null)
		{
			m_openPassword = string.Empty;
		}

		IPdfPrimitive idEntry = trailer.GetValue(LanvoDex.Actions.PdfResetAction.b("", 3));
		if (idEntry == null)
		{
			throw new PdfDocumentException(LanvoDex.Actions.PdfResetAction.b("", 3));
		}

		PdfArray ids = idEntry as PdfArray;
		// The first element of the trailer ID array is required for the password check; a trailer
		// without an ID entry throws before any check.
		PdfString firstId = ids.GetElement(0) as PdfString;
		encrypted = true;
		PdfEncryptor encryptor = new PdfEncryptor();

		if (encryptDictionary.ContainsKey(LanvoDex.Actions.PdfResetAction.b("", 3)))
		{
			encryptor.SetEncryptMetadata((encryptDictionary.GetValue(LanvoDex.Actions.PdfResetAction.b("", 3)) as PdfBoolean).GetValue());
		}
		encryptor.ReadDictionary(encryptDictionary);

		// A wrong password closes and disposes the document before throwing.
		if (!encryptor.CheckPassword(m_openPassword, firstId))
		{
			Close(true);
			throw new PdfDocumentException(LanvoDex.Actions.PdfResetAction.b("", 3));
		}

		// The encrypt dictionary is marked unencrypted so it is not passed through the encryptor
		// itself; the same encryptor then serves the security settings and the cross table.
		encryptDictionary.SetEncrypted(false);
		PdfSecurity security = new PdfSecurity();
		security.Encryptor = encryptor;
		base.SetSecurity(security);
		CrossTable.SetEncryptor(encryptor);
		return encrypted;
	}

	private PdfDictionary GetFormDictionary()
	{
		PdfCatalog catalog = Catalog;
		// Returns null when the catalog entry is missing or does not resolve to a dictionary; the
		// Form getter depends on that null.
		PdfDictionary formDictionary = PdfCrossTable.Dereference(catalog.GetValue(LanvoDex.Actions.PdfResetAction.b("", 11))) as PdfDictionary;
		return formDictionary;
	}

	private PdfDictionary GetAttachmentsDictionary()
	{
		PdfCatalog catalog = Catalog;
		PdfDictionary attachmentsDictionary = PdfCrossTable.Dereference(catalog.GetValue(LanvoDex.Actions.PdfResetAction.b("", 5))) as PdfDictionary;
		return attachmentsDictionary;
	}

	private void WriteDocument(PdfWriter writer)
	{
		writer.SetDocument(this);
		// Page labels are rebuilt only after the PageNumber setter has been used; the cross table
		// then writes the objects.
		if (m_pageNumbersChanged)
		{
			this.BuildPageTree();
		}
		CrossTable.Save(writer);
		PdfObjectWriter objectWriter = new PdfObjectWriter(writer);
		// A new object writer is installed on the base after each write.
		base.SetObjectWriter(objectWriter);
	}

	private void CopySource(PdfWriter writer)
	{
		// Buffers the whole source in one array, so the length must fit in an int, and then writes
		// it at the writer's current position.
		long length = m_stream.Length;
		byte[] buffer = new byte[length];
		m_stream.Position = 0;
		this.m_stream.Read(buffer, 0, (int)length);
		writer.Write(buffer);
	}

	private System.IO.Stream TrimTrailingZeros(System.IO.Stream stream)
	{
		//remove the tail part bytes
		byte[] source = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(source, 0, source.Length);
		// Walks back from the end past every zero byte. Example: a 10-byte stream ending in two
		// zero bytes gives 8 bytes, and an all-zero stream gives an empty one. The new stream's
		// position is left at the end of the data.
		int last = source.Length - 1;

		while (last >= 0)
		{
			if (source[last] == 0)
			{
				last--;
			}
			else
				break;
		}

		//copy the no zero data to new stream
		byte[] data = new Byte[last + 1];
		System.Array.Copy(source, data, last + 1);
		MemoryStream result = new MemoryStream();
		result.Write(data, 0, data.Length);
		stream.Dispose();
		return result;
	}

	#region Define Private and Internal Fields

	/// <summary>
	/// True only when a constructor opened the stream itself from a path or byte array; Dispose
	/// closes m_stream only then.
	/// </summary>
	bool m_ownsStream = false;
	/// <summary>
	/// The stream the document was parsed from; signature byte ranges, version checks and
	/// incremental saves all read from it.
	/// </summary>
	Stream m_stream;
	/// <summary>
	/// Password checked by ReadEncryption; null becomes an empty string at that point.
	/// </summary>
	string m_openPassword;
	PdfDocumentInformation m_documentInformation;
	bool m_isEncrypted;
	bool m_disposed;
	private bool m_isModified = false;
	string m_filePath;
	/// <summary>
	/// Cached conformance; None means not yet found and is worked out again on each read.
	/// </summary>
	PdfConformanceLevel m_conformance;
	string m_password;
	/// <summary>
	/// Set by the PageNumber setter to make WriteDocument rebuild the page labels.
	/// </summary>
	private bool m_pageNumbersChanged = false;

	LanvoDex.Widget.PdfFormWidget m_form = null;
	private PdfAttachmentCollection m_attachments = null;
	/// <summary>
	/// Holds the full copy written by SaveToFile before the source stream is updated.
	/// </summary>
	MemoryStream m_tempStream;

	PdfPageNumberCollection m_pageNumbers = null;
	LanvoDex.PdfPageNumber m_pageNumber = null;

	internal PdfBookmarkCollection m_bookmarks = null;

	private LanvoDex.Graphics.PdfColorSpace m_colorSpace = LanvoDex.Graphics.PdfColorSpace.RGB;
	#endregion
}
