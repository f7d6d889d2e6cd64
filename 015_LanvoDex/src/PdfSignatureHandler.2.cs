/*
 * Fills in and writes a PDF signature dictionary during document saving. The handler owns a
 * PdfDictionary and hooks its saving event, so OnDictionarySaving runs at write time. That handler
 * first adds the required entries (filter, name, date, subfilter, type, and a permission reference
 * for certificated signatures) and the optional reason, location and contact entries. It then
 * writes the contents area and, for certificated signatures, the reference structures, recording
 * writer positions in fields along the way. GetTimeStamp and WriteTimeStampRequest send a SHA-1
 * digest to the signature's time-stamp server and return the raw reply.
 */
using System;
using LanvoDex.Actions;

internal partial class PdfSignatureHandler : IFlagProvider
{
	private const string SignatureType = "Sig";

	private const string SubFilterName = "adbe.pkcs7.detached";

	private const string DocMdpName = "DocMDP";

	private const string TransformParamsName = "TransformParams";

	private LanvoDex.PdfDocumentBase document;

	private LanvoDex.Security.PdfSignature signature;

	private LanvoDex.Security.PdfCertificate certificate;

	private int firstPosition;

	private int secondPosition;

	/// <summary>
	/// Set by WriteContents from the writer's parameterless call, just before the 32 repeated
	/// writes.
	/// </summary>
	private int contentsPosition;

	/// <summary>
	/// Set by WriteReferences to the value the writer returns right before the first 16-byte
	/// string, and also written into the array that follows it.
	/// </summary>
	private int docMdpDigestPosition;

	/// <summary>
	/// Set the same way as docMdpDigestPosition, for the second 16-byte string in WriteReferences.
	/// </summary>
	private int fieldMdpDigestPosition;

	/// <summary>
	/// All entries are added to this dictionary, and its saving event is what starts
	/// OnDictionarySaving.
	/// </summary>
	private PdfDictionary dictionary = new PdfDictionary();

	/// <summary>
	/// Reads and writes a flag held by the dictionary rather than by this handler.
	/// </summary>
	public bool Signable
	{
		get
		{
			return this.dictionary.izu();
		}
		set
		{
			this.dictionary.izv(value);
		}
	}

	/// <summary>
	/// Rejects a null document, signature or certificate before storing them. Only this overload
	/// subscribes to DocumentSaved, and only instances built with it have a certificate, which is
	/// what OnDictionarySaving needs before it adds the dictionary entries.
	/// </summary>
	internal PdfSignatureHandler(LanvoDex.PdfDocumentBase doc, LanvoDex.Security.PdfSignature signature, LanvoDex.Security.PdfCertificate cert)
	{
		int intcount = 0;
		if (doc == null)
		{
			throw new System.ArgumentNullException(PdfNamedAction.b("t;y...", intcount));
		}
		if (signature == null)
		{
			throw new System.ArgumentNullException(PdfNamedAction.b("t;y...", intcount));
		}
		if (cert == null)
		{
			throw new System.ArgumentNullException(PdfNamedAction.b("t;3.$", intcount));
		}
		this.document = doc;
		this.signature = signature;
		this.certificate = cert;
		doc.DocumentSaved += new LanvoDex.PdfDocumentBase.ac(this.szw);
		this.dictionary.izz(new ObjectEventHandler(this.OnDictionarySaving));
	}

	/// <summary>
	/// With no certificate, OnDictionarySaving skips AddMainEntries and AddOptionalEntries and only
	/// writes the contents and references.
	/// </summary>
	internal PdfSignatureHandler(LanvoDex.PdfDocumentBase doc, LanvoDex.Security.PdfSignature signature)
	{
		int intcount = 10;
		if (doc == null)
		{
			throw new System.ArgumentNullException(PdfNamedAction.b("t;y...", intcount));
		}
		if (signature == null)
		{
			throw new System.ArgumentNullException(PdfNamedAction.b("t;y...", intcount));
		}
		this.document = doc;
		this.signature = signature;
		this.dictionary.izz(new ObjectEventHandler(this.OnDictionarySaving));
	}

	/// <summary>
	/// The reference entry is added first, and only when the signature is certificated and tai()
	/// holds. AddName reads certificate.IssuerName, so this must only run when a certificate is
	/// present.
	/// </summary>
	private void AddMainEntries()
	{
		if (this.signature.Certificated && this.tai())
		{
			this.AddReference();
		}
		this.AddFilter();
		this.AddName();
		this.AddDate();
		this.AddSubFilter();
		this.AddType();
	}

	private void AddOptionalEntries()
	{
		this.AddReason();
		this.AddLocation();
		this.AddContactInfo();
	}

	/// <summary>
	/// Location, contact info and reason are each added only when the signature's value is
	/// non-null. An empty string is still written.
	/// </summary>
	private void AddLocation()
	{
		int intcount = 2;
		if (this.signature.LocationInfo != null)
		{
			this.dictionary.izz(PdfNamedAction.b("0.689", intcount), new PdfString(this.signature.LocationInfo));
		}
	}

	private void AddContactInfo()
	{
		int intcount = 0;
		if (this.signature.ContactInfo != null)
		{
			this.dictionary.izz(PdfNamedAction.b("0.622", intcount), new PdfString(this.signature.ContactInfo));
		}
	}

	private void AddFilter()
	{
		int intcount = 5;
		this.dictionary.izq(PdfNamedAction.b("0.670...", intcount), PdfNamedAction.b("0.670...", intcount));
	}

	private void AddName()
	{
		int intcount = 2;
		// The name entry is taken from the certificate issuer's name, not from the signature.
		this.dictionary.izz(PdfNamedAction.b("9", intcount), new PdfString(this.certificate.IssuerName.Name));
	}

	private void AddDate()
	{
		string txt;
		int intcount = 1;
		// A Date equal to DateTime.MinValue counts as unset and is replaced by the current local
		// time.
		if (this.signature == null || this.signature.Date == System.DateTime.MinValue)
		{
			txt = string.Format(PdfNamedAction.b("351", intcount), System.DateTime.Now);
		}
		else
		{
			txt = string.Format(PdfNamedAction.b("351", intcount), this.signature.Date);
		}
		this.dictionary.izz(PdfNamedAction.b("351", intcount), new PdfString(txt));
	}

	private void AddReason()
	{
		int intcount = 19;
		if (this.signature.Reason != null)
		{
			this.dictionary.izz(PdfNamedAction.b("0.655", intcount), new PdfString(this.signature.Reason));
		}
	}

	private void AddSubFilter()
	{
		int intcount = 12;
		this.dictionary.izq(PdfNamedAction.b("0.672", intcount), PdfNamedAction.b("0.672", intcount));
	}

	private void AddType()
	{
		int intcount = 11;
		this.dictionary.izq(PdfNamedAction.b("0.379...", intcount), PdfNamedAction.b("0.379...", intcount));
	}

	/// <summary>
	/// Writes an opening token, records the writer's value in contentsPosition, writes the same
	/// token 32 more times, and then writes a closing one.
	/// </summary>
	private void WriteContents(PdfWriter2 doc)
	{
		int intiMax = 19;
		doc.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("661", intiMax));
		this.contentsPosition = (int)doc.__n4e07408562bedb8b60ce05c1();
		for (int intI = 0; intI < 32; intI++)
		{
			doc.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("661", intiMax));
		}
		doc.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("661", intiMax));
	}

	private void WriteReferences(PdfWriter2 writer)
	{
		int intiMax = 17;
		// Nothing is written unless tai() holds, so the two digest positions stay unchanged in
		// that case.
		if (!this.tai())
		{
			return;
		}
		PdfDictionary catPdf = writer.__nef2d127de37b942baad06145().Catalog;
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("673", intiMax)));
		writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("673", intiMax));
		writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("673", intiMax));
		writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("673", intiMax));
		PdfDictionary obj2 = new PdfDictionary();
		// The permission enum is written as its integer value in the dictionary below.
		int intvalue = (int)this.signature.DocumentPermissions;
		obj2[PdfNamedAction.b("8", intiMax)] = new PdfName(PdfNamedAction.b("0.377", intiMax));
		obj2[PdfNamedAction.b("2", intiMax)] = new PdfNumber(intvalue);
		obj2[PdfNamedAction.b("3", intiMax)] = new PdfName(PdfNamedAction.b("0.675", intiMax));
		writer.__n4e07408562bedb8b60ce05c1(obj2);
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.41", intiMax)));
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.886", intiMax)));
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.424", intiMax)));
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.49...", intiMax)));
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.8", intiMax)));
		// The writer's current value becomes both docMdpDigestPosition and the first element of
		// the array that follows the 16-byte string.
		intvalue = (int)writer.__n4e07408562bedb8b60ce05c1();
		this.docMdpDigestPosition = intvalue;
		writer.__n4e07408562bedb8b60ce05c1(new PdfString(new byte[16]));
		PdfArray array2 = new PdfArray();
		array2.Add(new PdfNumber(intvalue));
		// Each array pairs the recorded value with the constant 34. For example, a recorded 1200
		// gives the array [1200 34].
		array2.Add(new PdfNumber(34));
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.332", intiMax)));
		writer.__n4e07408562bedb8b60ce05c1(array2);
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.415", intiMax)));
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.599", intiMax)));
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.31", intiMax)));
		// Both reference blocks point to the document catalog through an IndirectObjectHolder.
		IndirectObjectHolder br2 = new IndirectObjectHolder(catPdf);
		writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("0.23", intiMax));
		writer.__n4e07408562bedb8b60ce05c1(br2);
		writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("4", intiMax));
		writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("4", intiMax));
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.55...", intiMax)));
		obj2 = new PdfDictionary();
		obj2[PdfNamedAction.b("0.491", intiMax)] = new PdfName(PdfNamedAction.b("0.907", intiMax));
		PdfArray array4 = new PdfArray();
		// The second block names the signature's own field in a one-element array, so Field must
		// be set on certificated signatures.
		array4.Add(new PdfString(this.signature.Field.Name));
		obj2[PdfNamedAction.b("0.177", intiMax)] = array4;
		obj2[PdfNamedAction.b("0.517", intiMax)] = new PdfName(PdfNamedAction.b("0.3", intiMax));
		obj2[PdfNamedAction.b("0.333", intiMax)] = new PdfName(PdfNamedAction.b("0.33", intiMax));
		writer.__n4e07408562bedb8b60ce05c1(obj2);
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.329", intiMax)));
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.340", intiMax)));
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.622", intiMax)));
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.48", intiMax)));
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.887", intiMax)));
		// Repeats the recording step for the second block, which fills fieldMdpDigestPosition.
		intvalue = (int)writer.__n4e07408562bedb8b60ce05c1();
		this.fieldMdpDigestPosition = intvalue;
		writer.__n4e07408562bedb8b60ce05c1(new PdfString(new byte[16]));
		array2 = new PdfArray();
		array2.Add(new PdfNumber(intvalue));
		array2.Add(new PdfNumber(34));
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.332", intiMax)));
		writer.__n4e07408562bedb8b60ce05c1(array2);
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.415", intiMax)));
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.599", intiMax)));
		writer.__n4e07408562bedb8b60ce05c1(new PdfName(PdfNamedAction.b("0.66...", intiMax)));
		writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("0.23", intiMax));
		writer.__n4e07408562bedb8b60ce05c1(new IndirectObjectHolder(catPdf));
		writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("0.23", intiMax));
		writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("4", intiMax));
		writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("4", intiMax));
	}

	/// <summary>
	/// Writes the UTF-8 bytes of text at offset and returns offset advanced by the character count.
	/// For example, "abc" at 10 returns 13.
	/// </summary>
	private int WriteText(ObjectWriter objsPos, string text, int offset)
	{
		byte[] bytName = System.Text.Encoding.UTF8.GetBytes(text);
		objsPos.abxp(offset);
		System.IO.Stream s2 = objsPos.abxq();
		s2.Write(bytName, 0, bytName.Length);
		offset += text.Length;
		return offset;
	}

	/// <summary>
	/// Builds a one-element array holding a reference dictionary, which nests a parameter
	/// dictionary carrying the integer permission value. The array is stored in the signature
	/// dictionary under a single key.
	/// </summary>
	private void AddReference()
	{
		PdfDictionary signDict = new PdfDictionary();
		PdfDictionary refDict = new PdfDictionary();
		PdfArray arRef = new PdfArray();
		int intvalue = (int)this.signature.DocumentPermissions;
		signDict[PdfNamedAction.b("1.5...3", 19)] = new PdfName(PdfNamedAction.b("13", 19));
		signDict[PdfNamedAction.b("10", 19)] = new PdfNumber(intvalue);
		signDict[PdfNamedAction.b("6", 19)] = new PdfName(PdfNamedAction.b("1.5...3", 19));
		refDict[PdfNamedAction.b("1", 19)] = new PdfName(PdfNamedAction.b("1.5...3", 19));
		refDict[PdfNamedAction.b("4", 19)] = new PdfName(PdfNamedAction.b("152", 19));
		refDict[PdfNamedAction.b("7", 19)] = signDict;
		arRef.Add(refDict);
		this.dictionary.izz(PdfNamedAction.b("9.2.99.1.103", 19), arRef);
	}

	/// <summary>
	/// Writes a fixed 18-byte prefix, the digest, and a fixed 3-byte suffix to the stream. It
	/// returns the total, which for a 20-byte SHA-1 digest is 18 + 20 + 3 = 41.
	/// </summary>
	private int WriteTimeStampRequest(byte[] data, System.IO.Stream stream)
	{
		byte[] part1 = new byte[]
		{
			48,
			39,
			2,
			1,
			1,
			48,
			31,
			48,
			7,
			6,
			5,
			43,
			14,
			3,
			2,
			26,
			4,
			20
		};
		byte[] part2 = new byte[]
		{
			1,
			1,
			255
		};
		stream.Write(part1, 0, part1.Length);
		stream.Write(data, 0, data.Length);
		stream.Write(part2, 0, part2.Length);
		int length = part1.Length + data.Length + part2.Length;
		return length;
	}

	/// <summary>
	/// Returns null when there is no time-stamp server or no data. Network failures from WebRequest
	/// are not caught here.
	/// </summary>
	private byte[] GetTimeStamp(byte[] data)
	{
		int intiMax = 8;
		if (this.signature.TimeStampServer == null)
		{
			return null;
		}
		if (data == null)
		{
			return null;
		}
		System.Net.WebRequest req = System.Net.WebRequest.Create(this.signature.TimeStampServer);
		System.Security.Cryptography.HashAlgorithm hsAlgorithm = System.Security.Cryptography.SHA1.Create();
		req.ContentType = PdfNamedAction.b("h\u000432", intiMax);
		req.Method = PdfNamedAction.b("h\u000432", intiMax);
		// The digest is made over the whole input array.
		byte[] digest = hsAlgorithm.ComputeHash(data);
		// This must match WriteTimeStampRequest's output for a 20-byte SHA-1 digest: 18 + 20 + 3 =
		// 41 bytes.
		req.ContentLength = 41L;
		System.IO.Stream outStream = req.GetRequestStream();
		this.WriteTimeStampRequest(digest, outStream);
		outStream.Close();
		System.Net.WebResponse response = req.GetResponse();
		// The content type is upper-cased before the two comparisons, so the check ignores case in
		// the server's reply.
		string contentType = response.ContentType.ToUpper();
		if (contentType == PdfNamedAction.b("h\u000432", intiMax) || contentType == PdfNamedAction.b("h\u000432", intiMax))
		{
			System.IO.Stream inStream = response.GetResponseStream();
			System.IO.MemoryStream received = new System.IO.MemoryStream();
			byte[] buffer = new byte[4096];
			// Reads in 4096-byte chunks until Read returns zero or less, so replies of any length
			// are gathered whole.
			while (true)
			{
				int count = inStream.Read(buffer, 0, buffer.Length);
				if (count <= 0)
				{
					break;
				}
				received.Write(buffer, 0, count);
			}
			inStream.Close();
			byte[] bytResponse = received.ToArray();
			return bytResponse;
		}
		// Any other content type yields null, and the reply body is not read.
		return null;
	}

	/// <summary>
	/// Runs while the dictionary is being saved, with e.Payload as the writer for everything below.
	/// </summary>
	private void OnDictionarySaving(object sender, ItemEventArgs2 e)
	{
		// The document's security state is read first, so it can be handed to the dictionary and
		// restored at the end.
		bool blnEnabled = this.document.Security.Enabled;
		this.dictionary.izx(blnEnabled);
		// Without a certificate, neither the required nor the optional entries are added.
		if (this.certificate != null)
		{
			this.AddMainEntries();
			this.AddOptionalEntries();
		}
		// Security is switched off for the writes that follow, then set back to the value read at
		// the start.
		this.document.Security.Enabled = false;
		this.tah(e.Payload);
		this.WriteContents(e.Payload);
		// References are written only for certificated signatures. WriteReferences also checks
		// tai() on its own.
		if (this.signature != null && this.signature.Certificated)
		{
			this.WriteReferences(e.Payload);
		}
		this.document.Security.Enabled = blnEnabled;
	}

	/// <summary>
	/// Exposes the signature dictionary itself as the flag holder.
	/// </summary>
	IFlagHolder IFlagProvider.Flag
	{
		get
		{
			return this.dictionary;
		}
	}
}
