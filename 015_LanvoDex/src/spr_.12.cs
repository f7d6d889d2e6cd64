using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Bookmarks;
using LanvoDex.Exceptions;
using LanvoDex.Security;
using LanvoDex.Actions;
using System.IO;
using System.Xml;
using LanvoDex.Xmp;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Attachments;
using LanvoDex.Graphics;

/// <summary>
/// Represents a PDF document.
/// </summary>
internal class sprᩝ : PdfDocumentBase, IDisposable
{
	#region Fields

	/// <summary>
	/// Field represents security of the document.
	/// </summary>
	private bool isEncrypted = false;
	/// <summary>
	/// Flag to indicate whether the document opened its own stream.
	/// </summary>
	private bool ownsStream = false;
	/// <summary>
	/// File name of the document.
	/// </summary>
	private string fileName;
	/// <summary>
	/// Conformance level of the document.
	/// </summary>
	private PdfConformanceLevel conformanceLevel = PdfConformanceLevel.None;
	/// <summary>
	/// File stream of the document.
	/// </summary>
	private System.IO.Stream documentStream;
	/// <summary>
	/// Flag for dispose.
	/// </summary>
	private bool disposed = false;
	/// <summary>
	/// Password of the document.
	/// </summary>
	private string password;
	/// <summary>
	/// Stream the document is saved to before it is written back.
	/// </summary>
	private System.IO.Stream tempStream;
	/// <summary>
	/// Page Numbers
	/// </summary>
	private PdfPageNumberCollection pageNumbers = null;
	/// <summary>
	/// Indicates whether page numbers were added.
	/// </summary>
	private bool hasPageNumbers;
	/// <summary>
	/// Color space of pdf document.
	/// </summary>
	private PdfColorSpace colorSpace = PdfColorSpace.RGB;
	private PdfPageNumber pageNumber;
	/// <summary>
	/// Password used to decrypt the document.
	/// </summary>
	private string decryptPassword;
	/// <summary>
	/// The form of the document.
	/// </summary>
	private PdfFormWidget form;
	/// <summary>
	/// The root collection of bookmarks
	/// </summary>
	private PdfBookmarkCollection bookmarks;
	private PdfDocumentInformation documentInformation;
	private PdfAttachmentCollection attachments;
	private bool catalogEntryFound;

	#endregion

	#region Properties

	internal bool ᜎ()
	{
		return catalogEntryFound;
	}

	internal void ᜂ(bool value)
	{
		catalogEntryFound = value;
	}

	public override PdfPageNumber __n8e460346e8391531988bbcb9()
	{
		return pageNumber;
	}

	public override void ᜀ(PdfPageNumber value)
	{
		if (pageNumbers == null)
		{
			pageNumbers = new PdfPageNumberCollection();
		}
		hasPageNumbers = true;
		pageNumbers.Add(value);
	}

	internal string ᜌ()
	{
		return password;
	}

	internal void ᜁ(string value)
	{
		password = value;
	}

	public override PdfAttachmentCollection ᜏ()
	{
		if (attachments == null)
		{
			sprᝋ attachmentsDict = GetAttachmentsDictionary();
			if (attachmentsDict != null)
			{
				attachments = new PdfAttachmentCollection(attachmentsDict, CrossTable);
				Catalog.ᜀ(attachments);
			}
		}
		return attachments;
	}

	public override PdfColorSpace ᜇ()
	{
		if (colorSpace == PdfColorSpace.RGB || colorSpace == PdfColorSpace.CMYK || colorSpace == PdfColorSpace.GrayScale)
		{
			return colorSpace;
		}
		return PdfColorSpace.RGB;
	}

	public override void ᜀ(PdfColorSpace value)
	{
		if (value == PdfColorSpace.RGB || value == PdfColorSpace.CMYK || value == PdfColorSpace.GrayScale)
		{
			colorSpace = value;
		}
		else
		{
			colorSpace = PdfColorSpace.RGB;
		}
	}

	public override PdfForm ᜑ()
	{
		if (form == null)
		{
			sprᝋ formDict = GetAcroFormDictionary();
			if (formDict != null)
			{
				form = new PdfFormWidget(formDict, CrossTable);
				Catalog.ᜀ(form);
				if (!PdfPageBase.pga)
				{
					sprᩝ document = form.CrossTable.ᜍ() as sprᩝ;
					for (int i = 0; i < document.Pages.Count; i++)
					{
						PdfPageWidget page = document.Pages[i] as PdfPageWidget;
						if (page != null)
						{
							page.pgx();
						}
					}
				}
			}
		}
		return form;
	}

	public override PdfBookmarkCollection __n72e339a6c48df2d7f70e5ceb()
	{
		if (bookmarks == null)
		{
			if (Catalog.ᜆ(PdfNamedAction.b("", 0)))
			{
				sprᝋ outlines = sprᾙ.ᜂ(Catalog.ᜈ(PdfNamedAction.b("", 0))) as sprᝋ;
				bookmarks = new PdfBookmarkCollection(outlines, CrossTable);
				bookmarks.ᜇ();
			}
			else
			{
				bookmarks = ᜍ();
			}
		}
		return bookmarks;
	}

	public override void ᜀ(PdfConformanceLevel value)
	{
		conformanceLevel = value;
	}

	public override PdfConformanceLevel ᜋ()
	{
		if (conformanceLevel == PdfConformanceLevel.None)
		{
			sprↄ outputIntents = Catalog.ᜈ(PdfNamedAction.b("", 11)) as sprↄ;
			if (outputIntents != null)
			{
				for (int i = 0; i < outputIntents.ᜈ(); i++)
				{
					sprᝋ intent = outputIntents.ᜂ(i) as sprᝋ;
					if (intent == null)
					{
						continue;
					}
					tw subtype = intent.ᜈ(PdfNamedAction.b("", 11)) as tw;
					if (subtype.ᜅ() == PdfNamedAction.b("", 11))
					{
						conformanceLevel = PdfConformanceLevel.Pdf_A1B;
						break;
					}
					if (subtype.ᜅ() == PdfNamedAction.b("", 11)
						&& DocumentInformation.Dictionary.ᜆ(PdfNamedAction.b("", 11)))
					{
						sprᨼ trapped = DocumentInformation.Dictionary.ᜈ(PdfNamedAction.b("", 11)) as sprᨼ;
						if (trapped.ᜆ() == PdfNamedAction.b("", 11))
						{
							conformanceLevel = PdfConformanceLevel.Pdf_X1A2001;
							break;
						}
					}
				}
			}

			if (outputIntents == null || conformanceLevel == PdfConformanceLevel.Pdf_A1B)
			{
				string partName = PdfNamedAction.b("", 11);
				string conformanceName = PdfNamedAction.b("", 11);
				XmlElement xmpmeta = DocumentInformation.XmpMetadata.Xmpmeta;
				bool found = false;
				foreach (XmlNode node in xmpmeta.ChildNodes)
				{
					foreach (XmlNode child in node.ChildNodes)
					{
						XmlAttribute part = child.Attributes[partName];
						XmlAttribute conformance = child.Attributes[conformanceName];
						if (part != null && conformance != null
							&& part.Value == PdfNamedAction.b("", 11)
							&& conformance.Value == PdfNamedAction.b("", 11))
						{
							conformanceLevel = PdfConformanceLevel.Pdf_A1B;
							found = true;
							break;
						}
						if (child.InnerXml.Contains(PdfNamedAction.b("", 11))
							&& child[partName].InnerText == PdfNamedAction.b("", 11)
							&& child[conformanceName].InnerText == PdfNamedAction.b("", 11))
						{
							conformanceLevel = PdfConformanceLevel.Pdf_A1B;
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
					conformanceLevel = PdfConformanceLevel.None;
				}
			}
		}
		return conformanceLevel;
	}

	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="sprᩝ"/> class.
	/// </summary>
	/// <param name="file">File name of the PDF document.</param>
	public sprᩝ(string file)
		: this(CreateStream(file)) 
	{
		ownsStream = true;
		this.fileName = file;
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="sprᩝ"/> class.
	/// </summary>
	/// <param name="file">File name of the PDF document.</param>
	/// <param name="password">Password for opening the PDF document.</param>
	public sprᩝ(string file, string password)
		: this(CreateStream(file), password) 
	{
		ownsStream = true;
		this.ᜁ(password);
		this.fileName = file;
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="sprᩝ"/> class.
	/// </summary>
	/// <param name="bytes">Bytes of the PDF document.</param>
	public sprᩝ(byte[] bytes)
		: this(CreateStream(bytes)) 
	{
		ownsStream = true;
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="sprᩝ"/> class.
	/// </summary>
	/// <param name="bytes">Bytes of the PDF document.</param>
	/// <param name="password">Password for opening the PDF document.</param>
	public sprᩝ(byte[] bytes, string password)
		: this(CreateStream(bytes), password) 
	{
		this.ᜁ(password);
		ownsStream = true;
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="sprᩝ"/> class.
	/// </summary>
	/// <param name="stream">Stream of the PDF document.</param>
	public sprᩝ(System.IO.Stream stream)
	{
		tempStream = new MemoryStream();

		if (stream == null)
		{
			throw new System.ArgumentNullException(ᜦ.h(sprᛗ.ᜀ.ևᢈ));
		}
		System.IO.Stream stream2 = RemoveTrailingNulls(stream);
		Initialize(stream2);
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="sprᩝ"/> class.
	/// </summary>
	/// <param name="Stream">Stream of the PDF document.</param>
	/// <param name="Password">Password for opening the PDF document.</param>
	public sprᩝ(System.IO.Stream Stream, string Password)
	{
		tempStream = new MemoryStream();

		if (Stream==null)
		{
			throw new System.ArgumentNullException(ᜦ.h(sprᛗ.ᜀ.ևᣬ));
		}
		if (Password==null)
		{
			throw new System.ArgumentNullException(ᜦ.h(sprᛗ.ᜀ.ևᣬ));
		}
		this.decryptPassword = Password;
		Initialize(Stream);
	}

	#endregion

	~sprᩝ()
	{
		ReleaseResources(false);
	}

	#region Private methods

	/// <summary>
	/// Create the Input Stream.
	/// </summary>
	/// <param name="file">File Name.</param>
	/// <returns>Input Stream.</returns>
	private static System.IO.Stream CreateStream(string file)
	{
		if (file==null)
		{
			throw new System.ArgumentNullException(ᜦ.h(sprᛗ.ᜀ.ևᣱ));
		}
		if (!System.IO.File.Exists(file))
		{
			throw new System.ArgumentException(ᜦ.h(sprᛗ.ᜀ.ևᣱ), ᜦ.h(sprᛗ.ᜀ.ևᣱ));
		}
		FileInfo fileInfo = new FileInfo(file);
		bool flag = (fileInfo.Attributes & FileAttributes.ReadOnly) != (FileAttributes)0;
		if (!flag)
		{
			try
			{
				return fileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
			}
			catch (IOException)
			{
				return fileInfo.OpenRead();
			}
		}
		return fileInfo.OpenRead();
	}
	/// <summary>
	/// Create the Input Stream.
	/// </summary>
	/// <param name="bytes">Input Byte Array.</param>
	/// <returns>Input Stream.</returns>
	private static System.IO.Stream CreateStream(byte[] bytes)
	{
		if (bytes==null)
		{
			throw new System.ArgumentNullException(ᜦ.h(sprᛗ.ᜀ.ևᣱ));
		}
		MemoryStream result = new MemoryStream(bytes);
		return result;
	}
	/// <summary>
	/// Saves the document.
	/// </summary>
	public void evy()
	{
		Save(tempStream);
		if (this.documentStream.CanWrite)
		{
			using (spr᮱ writer = new spr᮱(this.documentStream))
			{
				if (FileStructure.IncrementalUpdate)
				{
					writer.ᜁ(writer.ᜅ());
					WriteDocument(writer);
				}
				else
				{
					writer.ᜁ(0L);
					Save(documentStream);
				}
				if (!string.IsNullOrEmpty(fileName))
				{
					using (System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Write))
					{
						int length = (int)documentStream.Length;
						documentStream.Position = 0;
						byte[] data = new byte[length];
						documentStream.Read(data, 0, length);
						fileStream.Write(data, 0, length);
						fileStream.Flush();
					}
				}
			}
		}
		else
		{
			throw new LanvoDex.Exceptions.PdfException(ᜦ.h(sprᛗ.ᜀ.ևᣵ));
		}
	}

	/// <summary>
	/// Creates a new form.
	/// </summary>
	public void ᜐ()
	{
		if (form == null)
		{
			form = new PdfFormWidget(CrossTable);
			Catalog.ᜁ(ᜦ.h(sprᛗ.ᜀ.ևᒇ), (dc)(new sprᤶ(form)));
			Catalog.ᜀ(form);
		}
	}

	/// <summary>
	/// Verifies the signature.
	/// </summary>
	/// <param name="AcroFormFieldName">Name of the field.</param>
	/// <returns>True if verified.</returns>
	internal override bool VerifySignature(string AcroFormFieldName)
	{
		if (AcroFormFieldName == null || AcroFormFieldName == "")
		{
			throw new System.ArgumentException(ᜦ.h(sprᛗ.ᜀ.ևᤓ));
		}
		PdfFormWidget AcroForm = (PdfFormWidget)Form;
		if (AcroForm == null ||
			AcroForm.FieldsWidget == null || AcroForm.FieldsWidget.Count == 0)
		{
			throw new System.ApplicationException(ᜦ.h(sprᛗ.ᜀ.ևᤓ));
		}
		PdfSignatureFieldWidget signatureField = FindSignatureField(AcroForm, AcroFormFieldName);
		if (signatureField == null)
		{
			throw new System.ApplicationException(
				string.Format(ᜦ.h(sprᛗ.ᜀ.ևᤓ), AcroFormFieldName));
		}
		sprᝋ SigDict = signatureField.Dictionary;
		try
		{
			sprᝋ V;
			if (SigDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) is sprᤶ)
			{
				V = (SigDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) as sprᤶ).ᜅ() as sprᝋ;
			}
			else
			{
				V = SigDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) as sprᝋ;
			}
			sprↄ c = V.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) as sprↄ;
			if (c == null)
			{
				c = V.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) as sprↄ;
			}
			byte[] signedContent = GetSignedContent(c);

			PdfSignatureFieldWidget nextField = GetNextSignatureField(AcroForm, AcroFormFieldName);
			sprᝋ dic = nextField.Dictionary;
			if (dic != null && dic.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) != null
				&& (dic.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) as sprᨼ).ᜆ() != AcroFormFieldName)
			{
				c = dic.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) as sprↄ;
				if (c == null)
				{
					c = dic.ᜈ(ᜦ.h(sprᛗ.ᜀ.ευᤓ.Length == 0 ? sprᛗ.ᜀ.ևᤓ : sprᛗ.ᜀ.ևᤓ)) as sprↄ;
				}
				return ht.ᜀ(V).ᜀ(GetSignedContent(c));
			}
			return ht.ᜀ(V).ᜀ(signedContent);
		}
		catch
		{
			throw new System.ArgumentException(string.Format(ᜦ.h(sprᛗ.ᜀ.ևᤓ), AcroFormFieldName));
		}
	}

	/// <summary>
	/// Gets a signature form field.
	/// </summary>
	/// <param name="AcroForm">PdfForm object that contains signature field.</param>
	/// <param name="AcroFormFieldName">Signature form field name.</param>
	/// <returns>Signature form field, or null if it's not exist.</returns>
	private PdfSignatureFieldWidget FindSignatureField(PdfFormWidget AcroForm, string AcroFormFieldName)
	{
		sprᝋ objectDict;
		PdfSignatureFieldWidget signatureField = null;
		for (int i = 0; i < AcroForm.FieldsWidget.Count; i++)
		{
			signatureField = AcroForm.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField != null)
			{
				objectDict = signatureField.Dictionary;
				if (objectDict != null && objectDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᅸ)) != null)
				{
					if ((objectDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᅸ)) as sprᨼ).ᜆ() == AcroFormFieldName)
					{
						return signatureField;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Gets the signature form field that follows the named one.
	/// </summary>
	/// <param name="AcroForm">PdfForm object that contains the signature fields.</param>
	/// <param name="AcroformFieldName">The signature field name.</param>
	/// <returns>The next signature field, or the named field if it is the last one.</returns>
	private PdfSignatureFieldWidget GetNextSignatureField(PdfFormWidget AcroForm, string AcroformFieldName)
	{
		PdfSignatureFieldWidget signatureField = null;
		sprᝋ objectDict;
		for (int i = 0; i < AcroForm.FieldsWidget.Count; i++)
		{
			signatureField = AcroForm.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField != null)
			{
				objectDict = signatureField.Dictionary;
				if (objectDict != null && objectDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᅸ)) != null)
				{
					if ((objectDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᅸ)) as sprᨼ).ᜆ() == AcroformFieldName)
					{
						if (i == AcroForm.FieldsWidget.Count - 1)
						{
							return signatureField;
						}
						return AcroForm.FieldsWidget[i + 1] as PdfSignatureFieldWidget;
					}
				}
			}
		}

		return signatureField;
	}

	/// <summary>
	/// Gets the raw data of the named certificate.
	/// </summary>
	/// <param name="AcroFormFieldName">Signature field name.</param>
	/// <returns>The raw data of the named certificate.</returns>
	internal byte[] ᜄ(string AcroFormFieldName)
	{
		if (AcroFormFieldName == null || AcroFormFieldName == "")
		{
			throw new System.ArgumentException(ᜦ.h(sprᛗ.ᜀ.ևᤓ));
		}
		PdfFormWidget AcroForm = (PdfFormWidget)Form;
		if (AcroForm == null ||
			AcroForm.FieldsWidget == null || AcroForm.FieldsWidget.Count == 0)
		{
			throw new System.ApplicationException(ᜦ.h(sprᛗ.ᜀ.ևᤓ));
		}
		for (int i = 0; i < AcroForm.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = AcroForm.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField != null)
			{
				sprᝋ SigDict = signatureField.Dictionary;
				if (SigDict != null && SigDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) != null
					&& (SigDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) as sprᨼ).ᜆ() == AcroFormFieldName)
				{
					try
					{
						sprᝋ V;
						if (SigDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) is sprᤶ)
						{
							V = (SigDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) as sprᤶ).ᜅ() as sprᝋ;
						}
						else
						{
							V = SigDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) as sprᝋ;
						}
						byte[] result = ht.ᜀ(V).ᜄ();
						return result;
					}
					catch
					{
						throw new System.ArgumentException(string.Format(ᜦ.h(sprᛗ.ᜀ.ևᤓ), AcroFormFieldName));
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Gets the signed content in signature field.
	/// </summary>
	/// <param name="AcroFormFieldName">Name of signature field.</param>
	/// <returns>signed content in signature field.</returns>
	internal byte[] ᜃ(string AcroFormFieldName)
	{
		if (AcroFormFieldName == null || AcroFormFieldName == "")
		{
			throw new System.ArgumentException(ᜦ.h(sprᛗ.ᜀ.ևᤓ));
		}
		PdfFormWidget AcroForm = (PdfFormWidget)Form;
		if (AcroForm == null ||
			AcroForm.FieldsWidget == null || AcroForm.FieldsWidget.Count == 0)
		{
			throw new System.ApplicationException(ᜦ.h(sprᛗ.ᜀ.ևᤓ));
		}
		for (int i = 0; i < AcroForm.FieldsWidget.Count; i++)
		{
			PdfSignatureFieldWidget signatureField = AcroForm.FieldsWidget[i] as PdfSignatureFieldWidget;
			if (signatureField != null)
			{
				sprᝋ SigDict = signatureField.Dictionary;
				if (SigDict != null && SigDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) != null
					&& (SigDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) as sprᨼ).ᜆ() == AcroFormFieldName)
				{
					try
					{
						sprᝋ V;
						if (SigDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) is sprᤶ)
						{
							V = (SigDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) as sprᤶ).ᜅ() as sprᝋ;
						}
						else
						{
							V = SigDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) as sprᝋ;
						}
						byte[] result = (V.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᤓ)) as sprᨼ).ᜎ();
						return result;
					}
					catch
					{
						throw new System.ArgumentException(string.Format(ᜦ.h(sprᛗ.ᜀ.ևᤓ), AcroFormFieldName));
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Gets the content in array, which signature field signs.
	/// </summary>
	/// <param name="Content">Signed content.</param>
	/// <returns>Content in array.</returns>
	private byte[] GetSignedContent(sprↄ Content)
	{
		byte[] fileData = null;
		int length = 0;
		long streamLength = documentStream.Length;
		long total = 0;
		for (int i = 0; i < Content.ᜈ() / 2; i++)
		{
			int offset = (Content.ᜂ(2 * i) as sprᜯ).ᜀ();
			int count = (Content.ᜂ(2 * i + 1) as sprᜯ).ᜀ();
			if (offset < 0 || count < 0 || (long)offset + count > streamLength)
			{
				throw new System.IO.InvalidDataException();
			}
			total += count;
			if (total > streamLength)
			{
				throw new System.IO.InvalidDataException();
			}
		}
		length = (int)total;
		fileData = new byte[length];
		length = 0;
		for (int i = 0; i < Content.ᜈ() / 2; i++)
		{
			ReadBytes(fileData,(Content.ᜂ(2 * i) as sprᜯ).ᜀ(), length, (Content.ᜂ(2 * i + 1) as sprᜯ).ᜀ());
			length = (Content.ᜂ(2 * i + 1) as sprᜯ).ᜀ();
		}
		return fileData;
	}
	/// <summary>
	/// Reads the bytes from the stream.
	/// </summary>
	/// <param name="bytes">Input array.</param>
	/// <param name="index">Index of first byte in input stream.</param>
	/// <param name="start">Index in the array to write to.</param>
	/// <param name="count">Number of bytes to be read from the stream.</param>
	/// <returns>Number of bytes read from the stream.</returns>
	private int ReadBytes(byte[] bytes, int index, int start, int count)
	{
		long currentPositon = documentStream.Position;
		documentStream.Seek(index, System.IO.SeekOrigin.Begin);
		int result = documentStream.Read(bytes, start, count);
		documentStream.Seek(currentPositon, System.IO.SeekOrigin.Begin);
		return result;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Creates a new list of file attachments.
	/// </summary>
	/// <returns>Returns PdfAttachmentCollection.</returns>
	public LanvoDex.Attachments.PdfAttachmentCollection evz()
	{
		attachments = new LanvoDex.Attachments.PdfAttachmentCollection();
		Catalog.ᜇ();
		Catalog.ᜁ().ᜀ(attachments);
		return attachments;
	}

	public PdfBookmarkCollection ᜍ()
	{
		bookmarks = new PdfBookmarkCollection();
		Catalog.ᜁ(ᜦ.h(sprᛗ.ᜀ.ևᒈ), (dc)(new sprᤶ((sprᶶ)bookmarks)));
		return bookmarks;
	}

	/// <summary>
	/// Saves the document to stream.
	/// </summary>
	/// <param name="stream">Stream to save the document.</param>
	public override void Save(System.IO.Stream stream)
	{
		using (spr᮱ streamWriter = new spr᮱(stream))
		{
			ᜡ();
			if (Security.Enabled == isEncrypted
				&& (!isEncrypted || !Security.Encryptor.mvz())
				&& FileStructure.IncrementalUpdate
				&& this.ReadVersion(false) == FileStructure.Version)
			{
				this.CopyOriginal(streamWriter);
				WriteDocument(streamWriter);
			}
			else
			{
				sprᾙ cata = CrossTable;
				base.ᜀ(new sprᾙ(cata.ᜉ(), cata.ᜇ()));
				CrossTable.ᜂ(this);
				try
				{
					WriteDocument(streamWriter);
				}
				finally
				{
					base.ᜀ(cata);
				}
			}
		}
	}

	/// <summary>
	/// Addes the given collection of fields to the existing PDF form.
	/// </summary>
	/// <param name="doc">Document to which the fields are added to.</param>
	/// <param name="page">Page instance of the fields.</param>
	/// <param name="fields">Collection of fields.</param>
	internal override void AddFields(PdfDocumentBase doc, PdfPageBase page, List<PdfField> fields)
	{
		if (fields.Count > 0)
		{
			if (Form == null)
			{
				ᜐ();
			}
		}
		int i = 0;
		int length = fields.Count;
		while (i < length)
		{
			PdfField f = fields[i];
			Form.Fields.ᜀ(f, page);
			i++;
		}
	}

	/// <summary>
	/// Creates a new page instance, which is the copied version of another page instance.
	/// </summary>
	/// <param name="doc">The PDF document, which the element is added to.</param>
	/// <param name="page">The page, which the element is added into.</param>
	/// <param name="templateBounds">A rectangle used as the template. If it's null, clone the whole page.</param>
	/// <returns>The cloned page.</returns>
	internal override PdfPageBase ClonePage(PdfDocumentBase doc, PdfPageBase page, List<sprↄ> templateBounds)
	{
		return Pages.ᜀ(doc, page, templateBounds);
	}

	/// <summary>
	/// Gets the document information object associated with the document.
	/// </summary>
	public override LanvoDex.PdfDocumentInformation DocumentInformation
	{
		get
		{
			if (documentInformation == null)
			{
				sprᝋ trailer = CrossTable.ᜋ();
				sprᝋ dict = sprᾙ.ᜂ(trailer.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒉ))) as sprᝋ;
				if (dict == null)
				{
					documentInformation = base.DocumentInformation;
				}
				else
				{
					documentInformation = new LanvoDex.PdfDocumentInformation(dict, Catalog);
				}
			}
			return documentInformation;
		}
	}

	/// <summary>
	/// Gets the AcroForm of the current document, which can be used to append form fields.
	/// </summary>
	/// <returns>The form of the document.</returns>
	internal override PdfForm GetForm()
	{
		PdfFormWidget form = Form as PdfFormWidget;
		if (form == null)
		{
			ᜐ();
		}
		return Form;
	}

	#endregion
	#region ET implementation

	/// <summary>
	/// IDisposable implementation. A must-call in using block.
	/// </summary>
	public override void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
	void IDisposable.Dispose()
	{
		Dispose();
	}

	private void ReleaseResources(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		disposed = true;
		if (disposing)
		{
			if (Pages.Count > 0)
			{
				for (int i = 0; i < Pages.Count; i++)
				{
					PdfPageBase page = Pages[i];
					qf graphics = page.RenderPage;
					if (graphics != null)
					{
						graphics.Dispose();
					}
				}
			}
		}
		if (ownsStream == true)
		{
			if (documentStream != null)
			{
				documentStream.Close();
				documentStream.Dispose();
			}
		}
		//Release all resources
		documentStream = null;
		this.form = null;
		MPages = null;
		bookmarks = null;
	}
	#endregion

	public override void Close(bool releaseStream)
	{
		m_sections = null;
		base.Close(releaseStream);
		Dispose();
	}

	public override object Clone()
	{
		return this.MemberwiseClone();
	}

	#region Implementation of Page Numbers

	internal void ewa()
	{
		sprᝋ pageLabels = Catalog.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒊ)) as sprᝋ;
		if (pageLabels == null)
		{
			pageLabels = new sprᝋ();
			Catalog.ᜀ(ᜦ.h(sprᛗ.ᜀ.ևᒊ), (dc)pageLabels);
		}
		sprↄ nums = new sprↄ();
		pageLabels.ᜀ(ᜦ.h(sprᛗ.ᜀ.ևᒊ), (dc)nums);
		dc pagesReference = Catalog.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒊ));
		sprᝋ pagesDict = CrossTable.ᜄ(pagesReference) as sprᝋ;
		sprↄ kids = pagesDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒊ)) as sprↄ;
		int len = 0;

		LanvoDex.PdfPageNumber pdfPageNumbers;
		for (int i = 0; i < kids.ᜈ(); i++)
		{
			pdfPageNumbers = pageNumbers[i];
			if (pdfPageNumbers == null)
			{
				pdfPageNumbers = new LanvoDex.PdfPageNumber();
			}
			nums.ᜃ(new sprᜯ(len));
			sprᤶ kidReference = kids.ᜂ(i) as sprᤶ;
			sprᝋ kidDict = CrossTable.ᜄ(kidReference) as sprᝋ;
			sprↄ kidKids = kidDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒊ)) as sprↄ;
			len = len + kidKids.ᜈ();
			nums.ᜃ(((sprᶶ)pdfPageNumbers).ᜀ());
		}
	}

	#endregion
	/// <summary>
	/// Indicates whether the document is encrypted.
	/// </summary>
	internal override bool __n9ba8e90e2376b82eff7294a5()
	{
		return this.isEncrypted;
	}
	
	#region Constructors

	private void Initialize(System.IO.Stream stream)
	{
		if (!stream.CanRead)
		{
			throw new System.ArgumentException(ᜦ.h(sprᛗ.ᜀ.ևᣧ), ᜦ.h(sprᛗ.ᜀ.ևᣧ));
		}
		if (!stream.CanSeek)
		{
			throw new System.ArgumentException(ᜦ.h(sprᛗ.ᜀ.ևᣧ), ᜦ.h(sprᛗ.ᜀ.ևᣧ));
		}

		documentStream = stream;
		sprᬠ objects = new sprᬠ();
		base.ᜀ(objects);

		//creates a new section collection
		m_sections = new PdfSectionCollection(this);

		sprᾙ reader = new sprᾙ(stream);
		reader.ᜂ(this);
		base.ᜀ(reader);

		//Check for the encryption.
		isEncrypted = this.CheckEncryption();

		base.ᜀ(CreateCatalog());
		ReadMetadata();

		ReadFileVersion();

		ReadMarkInfo();
	}

	#endregion

	private void ReadMarkInfo()
	{
		sprᝋ markInfo = CrossTable.ᜊ().ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒋ)) as sprᝋ;
		if (markInfo != null && markInfo.ᜆ(ᜦ.h(sprᛗ.ᜀ.ևᒋ)))
		{
			spr᱗ holder = markInfo.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒋ)) as spr᱗;
			FileStructure.TaggedPdf = holder.ᜃ();
		}
	}

	private void ReadFileVersion()
	{
		FileStructure.Version = this.ReadVersion(true);
	}

	/// <summary>
	/// Reads the version of the pdf from its header.
	/// </summary>
	/// <param name="readPdfHeader">Should reader read the header?</param>
	/// <returns>Version of the pdf.</returns>
	private LanvoDex.PdfVersion ReadVersion(bool readPdfHeader)
	{
		LanvoDex.PdfVersion version = LanvoDex.PdfVersion.Version1_5;
		sprᮚ reader = new sprᮚ(documentStream);
		reader.ᜀ(0L);
		String temp = reader.ᜂ();

		if (temp.StartsWith(ᜦ.h(sprᛗ.ᜀ.ևᒌ)))
		{
			String headerVersion = reader.ᜂ();
			if (headerVersion == ᜦ.h(sprᛗ.ᜀ.ևᒌ))
			{
				version = LanvoDex.PdfVersion.Version1_0;
			}
			else if (headerVersion == ᜦ.h(sprᛗ.ᜀ.ևᒌ))
			{
				version = LanvoDex.PdfVersion.Version1_1;
			}
			else if (headerVersion == ᜦ.h(sprᛗ.ᜀ.ևᒌ))
			{
				version = LanvoDex.PdfVersion.Version1_2;
				if (readPdfHeader == true)
				{
					FileStructure.IncrementalUpdate = false;
				}
			}
			else if (headerVersion == ᜦ.h(sprᛗ.ᜀ.ևᒌ))
			{
				version = LanvoDex.PdfVersion.Version1_3;
			}
			else if (headerVersion == ᜦ.h(sprᛗ.ᜀ.ևᒌ))
			{
				version = LanvoDex.PdfVersion.Version1_4;
			}
			else if (headerVersion == ᜦ.h(sprᛗ.ᜀ.ևᒌ))
			{
				version = LanvoDex.PdfVersion.Version1_5;
			}
			else if (headerVersion == ᜦ.h(sprᛗ.ᜀ.ևᒌ))
			{
				version = LanvoDex.PdfVersion.Version1_6;
			}
			else if (headerVersion == ᜦ.h(sprᛗ.ᜀ.ևᒌ))
			{
				version = LanvoDex.PdfVersion.Version1_7;
			}
		}
		return version;
	}

	/// <summary>
	/// This method creates the document catalog.
	/// </summary>
	private sprₔ CreateCatalog()
	{
		sprₔ catalog = new sprₔ(this, CrossTable.ᜊ());
		PdfObjects.ᜀ((dc)CrossTable.ᜊ(), (dc)catalog);
		CheckCatalogEntries(catalog);
		return catalog;
	}

	/// <summary>
	/// Checks the catalog for the entries that set the catalog flag.
	/// </summary>
	/// <param name="catalog">The catalog dictionary of the pdf file.</param>
	private void CheckCatalogEntries(sprᝋ catalog)
	{
		if (!catalog.ᜆ(ᜦ.h(sprᛗ.ᜀ.ևᒎ)))
		{
			return;
		}
		if (catalog.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒎ)) is sprᤶ)
		{
			sprᤶ reference = catalog.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒎ)) as sprᤶ;
			sprᝋ entry = reference.ᜅ() as sprᝋ;
			if (entry != null && (entry.ᜆ(ᜦ.h(sprᛗ.ᜀ.ևᒎ)) || entry.ᜆ(ᜦ.h(sprᛗ.ᜀ.ևᒎ))))
			{
				ᜂ(true);
			}
		}
		else if (catalog.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒎ)) is sprᝋ)
		{
			sprᝋ entry = catalog.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒎ)) as sprᝋ;
			if (entry.ᜆ(ᜦ.h(sprᛗ.ᜀ.ևᒎ)) || entry.ᜆ(ᜦ.h(sprᛗ.ᜀ.ևᒎ)))
			{
				ᜂ(true);
			}
		}
	}
	/// <summary>
	/// Reads the document metadata.
	/// </summary>
	private void ReadMetadata()
	{
		sprᝋ documentMetadataDict = null;
		dc documentMetadata = CrossTable.ᜋ().ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒎ));

		if (documentMetadata != null)
		{
			if (documentMetadata is sprᤶ)
			{
				documentMetadataDict = sprᾙ.ᜂ(documentMetadata) as sprᝋ;
			}
			else
			{
				documentMetadataDict = sprᾙ.ᜂ((dc)new sprᤶ(documentMetadata)) as sprᝋ;
			}
		}

		if (documentMetadataDict != null && isEncrypted && Catalog.ᜉ() != null)
		{
			XmpMetadata XmpContainer = Catalog.ᜉ();

			if (documentMetadataDict.ᜆ(ᜦ.h(sprᛗ.ᜀ.ևᒎ))
				&& XmpContainer.PDFSchema != null
				&& XmpContainer.PDFSchema.ᜅ() != string.Empty
				&& XmpContainer.PDFSchema.ᜅ() != (documentMetadataDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒎ)) as sprᨼ).ᜆ())
			{
				documentMetadataDict.ᜀ(ᜦ.h(sprᛗ.ᜀ.ևᒎ), (dc)new sprᨼ(XmpContainer.PDFSchema.ᜅ()));
			}

			if (documentMetadataDict.ᜆ(ᜦ.h(sprᛗ.ᜀ.ևᒎ))
				&& XmpContainer.DublinCoreSchema != null
				&& XmpContainer.DublinCoreSchema.ᜍ().ᜄ() != null
				&& XmpContainer.DublinCoreSchema.ᜍ().ᜄ()[0] != string.Empty
				&& XmpContainer.DublinCoreSchema.ᜍ().ᜄ()[0] != (documentMetadataDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒎ)) as sprᨼ).ᜆ())
			{
				documentMetadataDict.ᜀ(ᜦ.h(sprᛗ.ᜀ.ևᒎ), (dc)new sprᨼ(XmpContainer.DublinCoreSchema.ᜍ().ᜄ()[0]));
			}

			if (documentMetadataDict.ᜆ(ᜦ.h(sprᛗ.ᜀ.ևᒎ))
				&& XmpContainer.DublinCoreSchema != null
				&& XmpContainer.DublinCoreSchema.ᜂ().ᜀ() != string.Empty
				&& XmpContainer.DublinCoreSchema.ᜂ().ᜀ() != (documentMetadataDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒎ)) as sprᨼ).ᜆ())
			{
				documentMetadataDict.ᜀ(ᜦ.h(sprᛗ.ᜀ.ևᒎ), (dc)new sprᨼ(XmpContainer.DublinCoreSchema.ᜂ().ᜀ()));
			}

			if (documentMetadataDict.ᜆ(ᜦ.h(sprᛗ.ᜀ.ևᒎ))
				&& XmpContainer.BasicSchema != null
				&& XmpContainer.BasicSchema.ᜌ() != string.Empty
				&& XmpContainer.BasicSchema.ᜌ() != (documentMetadataDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒎ)) as sprᨼ).ᜆ())
			{
				documentMetadataDict.ᜀ(ᜦ.h(sprᛗ.ᜀ.ևᒎ), (dc)new sprᨼ(XmpContainer.BasicSchema.ᜌ()));
			}

			if (documentMetadataDict.ᜆ(ᜦ.h(sprᛗ.ᜀ.ևᒎ))
				&& XmpContainer.BasicSchema != null
				&& XmpContainer.BasicSchema.ᜅ().ToString() != string.Empty
				&& XmpContainer.BasicSchema.ᜅ().ToString() != (documentMetadataDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒎ)) as sprᨼ).ᜆ())
			{
				documentMetadataDict.ᜀ(ᜦ.h(sprᛗ.ᜀ.ևᒎ), (dc)new sprᨼ(XmpContainer.BasicSchema.ᜅ().ToString(ᜦ.h(sprᛗ.ᜀ.ևᒎ))));
			}

			if (documentMetadataDict.ᜆ(ᜦ.h(sprᛗ.ᜀ.ևᒎ))
				&& XmpContainer.BasicSchema != null
				&& XmpContainer.BasicSchema.ᜋ().ToString() != string.Empty
				&& XmpContainer.BasicSchema.ᜋ().ToString() != (documentMetadataDict.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒎ)) as sprᨼ).ᜆ())
			{
				documentMetadataDict.ᜀ(ᜦ.h(sprᛗ.ᜀ.ևᒎ), (dc)new sprᨼ(XmpContainer.BasicSchema.ᜋ().ToString(ᜦ.h(sprᛗ.ᜀ.ևᒎ))));
			}
		}

		if (documentMetadataDict != null)
		{
			documentInformation = new LanvoDex.PdfDocumentInformation(documentMetadataDict, Catalog);
			PdfObjects.ᜀ((dc)documentMetadataDict, ((sprᶶ)documentInformation).ᜀ());
		}
	}
	/// <summary>
	/// Reads the encryption settings and decrypts the document.
	/// </summary>
	private bool CheckEncryption()
	{
		bool result = false;
		sprᝋ trailerTmp = CrossTable.ᜋ();
		sprᝋ encDictionary = CrossTable.ᜇ();
		if (encDictionary != null)
		{
			if (decryptPassword == null)
			{
				decryptPassword = string.Empty;
			}
			dc idEntry = trailerTmp.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒏ));
			if (idEntry == null)
			{
				throw new PdfDocumentException(ᜦ.h(sprᛗ.ᜀ.ևᒑ));
			}
			sprↄ idArray = idEntry as sprↄ;
			sprᨼ id = idArray.ᜂ(0) as sprᨼ;
			result = true;

			ads stdsecurity = new ads();
			if (encDictionary.ᜆ(ᜦ.h(sprᛗ.ᜀ.ևᒐ)))
			{
				stdsecurity.ᜁ((encDictionary.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒐ)) as spr᱗).ᜃ());
			}
			stdsecurity.ᜁ(encDictionary);

			if (stdsecurity.ᜀ(decryptPassword, id))
			{
				encDictionary.ᜃ(false);
				PdfSecurity security = new PdfSecurity();
				security.Encryptor = stdsecurity;
				base.ᜀ(security);

				CrossTable.ᜀ(stdsecurity);
			}
			else
			{
				Close(true);
				throw new PdfDocumentException(ᜦ.h(sprᛗ.ᜀ.ևᒑ));
			}
		}

		return result;
	}
	private sprᝋ GetAcroFormDictionary()
	{
		sprₔ cata = Catalog;
		sprᝋ xx = sprᾙ.ᜂ(cata.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒒ))) as sprᝋ;
		return xx;
	}
	private sprᝋ GetAttachmentsDictionary()
	{
		sprₔ cata = Catalog;
		sprᝋ xx = sprᾙ.ᜂ(cata.ᜈ(ᜦ.h(sprᛗ.ᜀ.ևᒓ))) as sprᝋ;
		return xx;
	}
	/// <summary>
	/// Writes the document.
	/// </summary>
	private void WriteDocument(spr᮱ writer)
	{
		writer.ᜀ(this);
		if (hasPageNumbers)
		{
			ewa();
		}
		CrossTable.ᜅ(writer);
		sk xref = new sk(writer);
		base.ᜀ(xref);
	}

	/// <summary>
	/// Copies the original content of the document to the writer.
	/// </summary>
	private void CopyOriginal(spr᮱ writer)
	{
		long length = documentStream.Length;
		byte[] fileContent = new byte[length];
		documentStream.Position = 0;

		documentStream.Read(fileContent, 0, (int)length);

		writer.ᜀ(fileContent);
	}

	/// <summary>
	/// Removes the null at the end of the pdf.
	/// </summary>
	/// <param name="stream">Stream of the PDF document.</param>
	/// <returns>Stream without the trailing nulls.</returns>
	private System.IO.Stream RemoveTrailingNulls(System.IO.Stream stream)
	{
		byte[] data = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(data, 0, data.Length);
		int length = data.Length - 1;
		while (length >= 0 && data[length] == 0)
		{
			length--;
		}
		byte[] data2 = new byte[length + 1];
		Array.Copy(data, data2, length + 1);
		MemoryStream result = new MemoryStream();
		result.Write(data2, 0, data2.Length);
		stream.Dispose();
		return result;
	}
}
