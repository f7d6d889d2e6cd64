/*
 * Reads the XML digital signatures held in a signature stream and adds each one, with its
 * validity, to a DigitalSignatures collection. The static Load makes a fresh loader for each call.
 * That loader holds the stream reader and the signature being built, and its methods descend the
 * element tree. Each method loops with FindKey over the children of its own element, hands known
 * children to a nested loader and skips the rest. Before a signature is parsed, Validate reloads
 * the whole stream as an XmlDocument and checks it with SignedXml. LoadSignature then recomputes
 * digests of the resolvable references and combines them with that check.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using WelriTec;
using WelriTec.Fields.Shape;

/// <summary>
/// Loads the digital signatures of a document.
/// </summary>
internal class DigitalSignatureLoader
{
	#region ------------------------------ Constructors ------------------------------
	/// <summary>
	/// Constructor
	/// </summary>
	private DigitalSignatureLoader(SignatureContext doc)
	{
		m_doc		= doc;
	}
	
	#endregion


	#region --------------------------------- Methods ----------------------------------

	/// <summary>
	/// Loads signatures from the signature stream
	/// </summary>
	internal static void Load
		(
			Stream				stream
			, SignatureSource	source
			, DigitalSignatures	signatures
			, SignatureContext	doc
		)
	{
		// A new instance per call keeps the parser and signature fields from leaking between
		// streams.
		DigitalSignatureLoader loader	= new DigitalSignatureLoader(doc);
		loader.Load(stream, source, signatures);
	}

	/// <summary>
	/// Loads signatures from the signature stream
	/// </summary>
	void Load
		(
			Stream				stream
			, SignatureSource	source
			, DigitalSignatures	signatures
		)
	{
		// A null stream adds nothing to the collection.
		if (null == stream)
			return;

		// Every loader method reads from this one reader at its current position, so calls must
		// follow the nesting of the elements.
		m_parser		= new SignatureStreamReader(stream);
		// A stream that opens directly with a signature element holds a single signature, which is
		// validated as index 0.
		if (m_parser.ReadAPIText() == DOCUMENT.SIG_START_MARK)
		{
			bool	isSingleValid = Validate(stream, 0);
			signatures.AddInternal(LoadSignature(source, isSingleValid));
			return;
		}

		int	i			= 0;
		string strParam;
		// Otherwise the children of the signatures container are walked, and i counts only
		// signature elements. The nth signature parsed is therefore checked against the nth
		// signature element in document order.
		while (m_parser.FindKey(DOCUMENT.SIG_DOCUMENT_SIGNATURES))
		{
			if (null != (strParam = m_parser.ReadAPIText()) && strParam == DOCUMENT.SIG_START_MARK)
			{
				bool	isValid = Validate(stream, i++);
				signatures.AddInternal(LoadSignature(source, isValid));
			}
			else
				SkipElement();
		}
	}

	/// <summary>
	/// Returns true if document was not changed after it was signed
	/// </summary>
	static private bool Validate(Stream stream, int nSignatureNum)
	{
		// Loading the XmlDocument moves the shared stream, so the position is saved here and put
		// back before the signature check.
		long nInitialPosition	= stream.Position;
		stream.Position			= 0;

		XmlDocument doc	= new XmlDocument();
		doc.PreserveWhitespace = true;
		// With no resolver, loading the document fetches no external resources.
		doc.XmlResolver = null;
		doc.Load(stream);

		XmlNodeList nodeList   = doc.GetElementsByTagName(DOCUMENT.SECTION_SIGNATURE);
		// A document with no signature elements is reported as not valid.
		if (nodeList.Count == 0)
			return false;

		// Create a new SignedXml object.
		SignedXml signedXml = new SignedXml();

		// Load the requested <signature> node.  
		signedXml.LoadXml((XmlElement)nodeList[nSignatureNum]);

		// Removing a reference shifts the later ones down, so i is stepped back to look at the
		// same slot again. With references [attach A, other B, attach C], B is removed at i=1, and
		// C then moves to slot 1 and is checked next. CheckSignature covers only the references
		// that remain.
		for (int i = 0; i < signedXml.SignedInfo.References.Count; ++i)
		{
			Reference reference = (Reference)signedXml.SignedInfo.References[i];

			// Remove all references that do not start with the attachment prefix
			if (!reference.Uri.StartsWith(DOCUMENT.UTF8_ATTACH_REFERENCE_START))
			{
				signedXml.SignedInfo.References.RemoveAt(i);
				--i;
				continue;
			}
		}
		stream.Position = nInitialPosition;
		// With no arguments, SignedXml checks the signature with the key found in the signature's
		// own KeyInfo.
		return signedXml.CheckSignature();
	}

	/// <summary>
	/// Loads signature
	/// </summary>
	private DigitalSignature LoadSignature(SignatureSource source, bool isValid)
	{
		// val starts as the XML check result and is ANDed with each digest result. A failed XML
		// check or any digest mismatch therefore marks the whole signature invalid.
		bool				val				= isValid;
		string strParam;

		// Each signature gets a new object, which the nested loaders fill in through this field.
		m_signature						= new DigitalSignature(DigitalSignatureType.XmlDsig);
		m_signature.SignedXmlResult		= isValid;

		// Walks the children of the signature element: SignedInfo, KeyInfo and Object.
		while (m_parser.FindKey(DOCUMENT.SIG_START_MARK))
		{
			if (null == (strParam = m_parser.ReadAPIText()))
				SkipElement();
			else if (strParam == DOCUMENT.SIG_SIGNEDINFO)
				LoadReferences();
			else if (strParam == DOCUMENT.SIG_KEYINFO)
				LoadKeyInfo();
			else if (strParam == DOCUMENT.SIG_OBJECT_START)
				LoadObject();
			else
				SkipElement();
		}

		// Digests are compared as Base64 strings of SHA-1 hashes.
		SHA1				hashAlg 		= new SHA1CryptoServiceProvider();
		foreach (SignatureReference reference in m_signature.References)
		{
			// A reference the source cannot resolve takes the XML check result as its own
			// validity.
			if (!reference.IsResolvable())
			{
				reference.SetIsValid(isValid);
				continue;
			}

			// Transforms run in document order, each taking the stream returned by the one before.
			Stream	stream	= source.GetStream(reference);
			foreach (SignerEntry entry in reference.GetTransforms())
			{
				stream = entry.Apply(stream);
			}

			// The stream is rewound so the hash covers all of it.
			stream.Position = 0;
			string strDigest	= Convert.ToBase64String(hashAlg.ComputeHash(stream));
			bool isDigestValid	= strDigest == reference.GetDigestValue();
			reference.SetIsValid(isDigestValid);
			val &= isDigestValid;
		}

		m_signature.SetIsValid(val);

		return m_signature;
	}

	/// <summary>
	/// Loads key info of the signature
	/// </summary>
	private void LoadKeyInfo()
	{
		string strKey;
		// Only X509Data children are read from KeyInfo; the certificate text is passed on as its
		// UTF-8 bytes.
		while (m_parser.FindKey(DOCUMENT.SIG_KEYINFO))
		{
			if (null != (strKey = m_parser.ReadAPIText()) && DOCUMENT.SIG_X509_DATA == strKey)
				LOAD_SIG_X509_LIST();
			else
				SkipElement();
		}
	}

	/// <summary>
	/// Loads the signer certificate
	/// </summary>
	private void LOAD_SIG_X509_LIST()
	{
		string strKey;
		while (m_parser.FindKey(DOCUMENT.SIG_X509_DATA))
		{
			if (null != (strKey = m_parser.ReadAPIText()) && DOCUMENT.SIG_X509_START == strKey)
				m_signature.SetCertificate(new X509Certificate2(Encoding.UTF8.GetBytes(m_parser.ReadNextAPIText())));
			else
				SkipElement();
		}
	}

	/// <summary>
	/// Loads an object of the signature
	/// </summary>
	private void LoadObject()
	{
		// An object without an Id attribute is treated like an office object.
		string strId = m_parser.ReadAttribute(DOCUMENT.SIG_ID, null);
		if (null == strId)
		{
			LoadOfficeObject();
			return;
		}

		// The two image objects carry Base64 text, decoded here into the valid and invalid
		// signature images.
		if (DOCUMENT.SIG_OFFICE_OBJECT_ID == strId)
			LoadOfficeObject();
		else if (DOCUMENT.SIG_PACKAGE_OBJECT_ID == strId)
			LoadPackageObject();
		else if (DOCUMENT.SIG_UNISIGNDOC_VALIDIMAGE_START == strId)
			m_signature.ImageBytesValid = Convert.FromBase64String(m_parser.ReadNextAPIText());
		else if (DOCUMENT.SIG_UNISIGNDOC_INVALIDIMAGE_START == strId)
			m_signature.ImageBytesInvalid = Convert.FromBase64String(m_parser.ReadNextAPIText());
	}

	/// <summary>
	/// Loads the manifest and signature properties of an object
	/// </summary>
	private void LoadOfficeObject()
	{
		string strKey;
		while (m_parser.FindKey(DOCUMENT.SIG_OBJECT_START))
		{
			if (null == (strKey = m_parser.ReadAPIText()))
				SkipElement();
			else if (DOCUMENT.SIG_MANIFEST == strKey)
				LoadReferences();
			else if (DOCUMENT.SIG_SIGNATURE_PROPERTIES == strKey)
				LoadSignatureProperties();
			else
				SkipElement();
		}
	}

	/// <summary>
	/// Loads the signature properties of an object
	/// </summary>
	private void LoadPackageObject()
	{
		string strKey;
		while (m_parser.FindKey(DOCUMENT.SIG_OBJECT_START))
		{
			if (null != (strKey = m_parser.ReadAPIText()) && DOCUMENT.SIG_SIGNATURE_PROPERTIES == strKey)
				LoadSignatureProperties();
			else
				SkipElement();
		}
	}

	/// <summary>
	/// Loads the references of the current element
	/// </summary>
	private void LoadReferences()
	{
		// The name of the current element becomes the parent key, so this one method serves both
		// SignedInfo and Manifest. References from both go into the same list.
		string strParent	= m_parser.ReadAPIText();
		string strUri;
		while (m_parser.FindKey(strParent))
		{
			if (null != (strUri = m_parser.ReadAPIText()) && DOCUMENT.SIG_SIGNEDINFO_REFERENCE == strUri)
				m_signature.References.Add(LoadReference());
			else
				SkipElement();
		}
	}

	/// <summary>
	/// Loads a single reference
	/// </summary>
	private SignatureReference LoadReference()
	{
		// The URI is null when the attribute is missing. The digest stays empty if no DigestValue
		// child is found, and an empty digest never equals the Base64 of a SHA-1 hash.
		string strUri				= m_parser.ReadAttribute(DOCUMENT.SIG_REFERENCE_URI, null);
		ArrayList transformList		= new ArrayList();
		string strDigest			= "";
		string strKey;
		while (m_parser.FindKey(DOCUMENT.SIG_SIGNEDINFO_REFERENCE))
		{
			if (null == (strKey = m_parser.ReadAPIText()))
				SkipElement();
			else if (DOCUMENT.SIG_DIGEST_VALUE == strKey)
				strDigest	= m_parser.ReadNextAPIText();
			else if (DOCUMENT.SIG_TRANSFORMS == strKey)
				LoadTransforms(transformList);
			else
				SkipElement();
		}
		return new SignatureReference(strUri, transformList, strDigest);
	}

	/// <summary>
	/// Loads the transforms of a reference
	/// </summary>
	private void LoadTransforms(ArrayList transformList)
	{
		string strKey;
		while (m_parser.FindKey(DOCUMENT.SIG_TRANSFORMS))
		{
			// Each SignerEntry reads its own transform element from the shared parser.
			if (null != (strKey = m_parser.ReadAPIText()) && DOCUMENT.SIG_TRANSFORM == strKey)
				transformList.Add(new SignerEntry(m_parser));
			else
				SkipElement();
		}
	}

	/// <summary>
	/// Loads the signature properties
	/// </summary>
	private void LoadSignatureProperties()
	{
		string strKey;
		while (m_parser.FindKey(DOCUMENT.SIG_SIGNATURE_PROPERTIES))
		{
			if (null != (strKey = m_parser.ReadAPIText()) && DOCUMENT.SIG_SIGNATURE_PROPERTY == strKey)
				LoadSignatureProperty();
			else
				SkipElement();
		}
	}

	/// <summary>
	/// Loads a single signature property
	/// </summary>
	private void LoadSignatureProperty()
	{
		string strKey;
		// The signing time may come from a direct SignTime value or from a nested time stamp
		// element.
		while (m_parser.FindKey(DOCUMENT.SIG_SIGNATURE_PROPERTY))
		{
			if (null == (strKey = m_parser.ReadAPIText()))
				SkipElement();
			else if (DOCUMENT.SIG_TIMESTAMP_START == strKey)
				LOAD_SIG_TIME_STAMP();
			else if (DOCUMENT.SIG_SETUP_INFO == strKey)
				LoadSetup();
			else if (DOCUMENT.SIG_SIGNTIME == strKey)
				m_signature.SetSignTime(ConvertStringToDateTime(m_parser.ReadNextAPIText()));
			else
				SkipElement();
		}
	}

	/// <summary>
	/// Reads the value child of a time stamp element as the signing time.
	/// </summary>
	private void LOAD_SIG_TIME_STAMP()
	{
		string strKey;
		while (m_parser.FindKey(DOCUMENT.SIG_TIMESTAMP_START))
		{
			if (null != (strKey = m_parser.ReadAPIText()) && DOCUMENT.SIG_TIMESTAMP_VALUE == strKey)
				m_signature.SetSignTime(ConvertStringToDateTime(m_parser.ReadNextAPIText()));
			else
				SkipElement();
		}
	}

	/// <summary>
	/// Loads setup information of the signature
	/// </summary>
	private void LoadSetup()
	{
		string strKey;
		while (m_parser.FindKey(DOCUMENT.SIG_SETUP_INFO))
		{
			if (null == (strKey = m_parser.ReadAPIText()))
			{
				SkipElement();
			}
			else if (DOCUMENT.SIG_COMMENTS == strKey)
			{
				m_signature.SetComments(m_parser.ReadNextAPIText());
			}
			else if (DOCUMENT.SIG_SETUP_ID == strKey)
			{
				System.Guid guid;
				string strGuid	= m_parser.ReadNextAPIText();
				// Empty text gives Guid.Empty; text that is not a valid GUID makes the Guid
				// constructor throw FormatException.
				if (ByteArrayHelper.IsNotEmpty(strGuid))
					guid = new Guid(strGuid);
				else
					guid = Guid.Empty;
				m_signature.SetupId = guid;
			}
			else if (DOCUMENT.SIG_TEXT == strKey)
			{
				m_signature.Text = m_parser.ReadNextAPIText();
			}
			else if (DOCUMENT.SIG_VISIBLE == strKey)
			{
				// Visible is true only when the text equals the true marker exactly.
				m_signature.Visible = m_parser.ReadNextAPIText() == DOCUMENT.SIG_TRUE;
			}
			else if (DOCUMENT.SIG_IMAGE == strKey)
			{
				string strImage = m_parser.ReadNextAPIText();
				// Empty image text leaves ImageBytes null instead of an empty array.
				m_signature.ImageBytes = ByteArrayHelper.IsNotEmpty(strImage) ? Convert.FromBase64String(strImage) : null;
			}
			else
			{
				SkipElement();
			}
		}
	}

	/// <summary>
	/// ParseExact tries three layouts: seconds with an offset suffix, seconds without one, and
	/// minutes with an offset suffix. AdjustToUniversal converts the result to UTC. Text that
	/// matches no layout throws FormatException.
	/// </summary>
	private static DateTime ConvertStringToDateTime(string strTimeStamp)
	{
		return DateTime.ParseExact(strTimeStamp, dateTimePatterns,
			System.Globalization.CultureInfo.InvariantCulture,
			System.Globalization.DateTimeStyles.AdjustToUniversal);
	}

	/// <summary>
	/// Skips the current element
	/// </summary>
	private void SkipElement()
	{
		// Every loop calls this for children it does not handle, so the reader moves past them and
		// FindKey can reach the next sibling.
		m_parser.Skip();
	}

	#endregion


	#region --------------------------- Class Attributes --------------------------
	/// <summary>
	/// Document context object
	/// </summary>
	private readonly SignatureContext m_doc;

	/// <summary>
	/// Documents signature
	/// </summary>
	private DigitalSignature m_signature;

	/// <summary>
	/// Parser object
	/// </summary>
	private SignatureStreamReader m_parser;

	/// <summary>
	/// Available time stamp patterns
	/// </summary>
	static readonly string[] dateTimePatterns	= {"yyyy-M-d'T'HH:mm:ssZz", "yyyy-M-d'T'HH:mm:ss", "yyyy-M-d'T'HH:mmZz"};
	
	#endregion
}
