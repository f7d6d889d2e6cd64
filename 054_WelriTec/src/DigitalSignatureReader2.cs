/*
 * Reads an XML signature description from _Reader into a DigitalSignature and checks it in two
 * ways. VerifySignedXmlResult loads the signed XML from a stream, keeps only some of one signature
 * element's references and runs SignedXml.CheckSignature on what is left.
 * ReadXmldsigDigitalSignature takes that result, then walks the reader's elements through nested
 * Read methods that all fill the shared _Digsig field with references, certificates, times, text
 * and images. Last, it recomputes a SHA-1 digest for each hashable reference and compares it with
 * the stored Base64 value.
 */
using System;
using System.Collections;
using System.Text;
using System.Globalization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography.Xml;
using System.IO;

using WelriTec;
using WelriTec.Fields.Shape;

internal class DigitalSignatureReader2
{
	/// <summary>
	/// Shared by every Read method, which all write into it, so ReadXmldsigDigitalSignature must
	/// create it before any reading starts.
	/// </summary>
	private DigitalSignature _Digsig;
	private ContentReaderBase _Reader;

	/// <summary>
	/// Exact layouts accepted by DateTimeFromString; text matching none of them makes parsing
	/// throw.
	/// </summary>
	static readonly string[] _formats = new string[] { BookmarkStart.b ("", 8), BookmarkStart.b ("", 8), BookmarkStart.b ("", 8) };

	private DigitalSignatureReader2()
	{
	}

	private static bool VerifySignedXmlResult(Stream streamToVerify, int index)
	{
		// The caller's position is saved here but only restored when a signature element is found.
		long tmp = streamToVerify.Position;
		streamToVerify.Position = 0;
		XmlDocument doc	= new XmlDocument();
		doc.PreserveWhitespace = true;
		// With a null resolver, external resources referenced by the XML are not fetched during
		// Load.
		doc.XmlResolver = null;
		doc.Load(streamToVerify);

		XmlNodeList nodeList = doc.GetElementsByTagName (BookmarkStart.b ("", 7));

		if(nodeList.Count > 0)
		{
			SignedXml signed = new SignedXml();
			// Throws when index is not below nodeList.Count.
			signed.LoadXml((XmlElement)nodeList[index]);

			// i advances only when a reference is kept, because RemoveAt shifts later entries
			// down. Example: A kept, B removed, C kept gives i=0 keep, i=1 remove B, C moves to 1
			// and is kept, i=2 ends.
			for(int i = 0; i < signed.SignedInfo.References.Count; )
			{
				Reference r = (Reference)signed.SignedInfo.References[i];

				if(r.Uri.StartsWith(BookmarkStart.b ("", 7)))
				{
					i++;
					continue;
				}

				signed.SignedInfo.References.RemoveAt(i);
			}

			streamToVerify.Position = tmp;
			// Only the references kept above take part in the check.
			return signed.CheckSignature();
		}

		return false;
	}

	private DigitalSignature ReadXmldsigDigitalSignature(DocumentSource stm, bool signedXmlResult)
	{
		_Digsig = new DigitalSignature(DigitalSignatureType.XmlDsig);

		_Digsig.SignedXmlResult = signedXmlResult;

		while (_Reader.jht(BookmarkStart.b("", 9)))
		{
			string label = _Reader.jhl();
			if(label == BookmarkStart.b("", 9))
			{
				ReadReferences();
			}
			else if(label == BookmarkStart.b("", 9))
			{
				ReadKeyInfo();
			}
			else if(label == BookmarkStart.b("", 9))
			{
				ReadObject();
			}
		}

		// Starts from the whole-XML result, so a false there keeps the overall result false
		// whatever the digests show.
		bool allSignaturesOk = signedXmlResult;

		SHA1 sha1 = new SHA1CryptoServiceProvider ();
		foreach(SignedPart r in _Digsig.References)
		{
			// References for which djo() returns false are not hashed; they take signedXmlResult
			// and leave allSignaturesOk untouched.
			if(!r.djo())
			{
				r.djk(signedXmlResult);
				continue;
			}

			Stream hashed = stm.__n5feceb66ffc86f38d952786c(r);

			// Transforms run in stored order, each one's output feeding the next.
			foreach(SignatureTransform t in r.djn())
			{
				hashed = t.adpw (hashed);
			}

			hashed.Position = 0;
			string testHash = Convert.ToBase64String(sha1.ComputeHash(hashed));
			// Exact, case-sensitive string equality of Base64 text.
			bool signatureOk = testHash == r.djm();
			r.djk(signatureOk);
			allSignaturesOk &= signatureOk;
		}

		_Digsig.ajum(allSignaturesOk);

		return _Digsig;
	}

	private void ReadKeyInfo ()
	{
		while(_Reader.jht (BookmarkStart.b ("", 2)))
		{
			if(_Reader.jhl () == BookmarkStart.b ("", 2))
			{
				ReadX509Data ();
			}
		}
	}

	private void ReadX509Data ()
	{
		while(_Reader.jht (BookmarkStart.b ("", 15)))
		{
			if(_Reader.jhl () == BookmarkStart.b ("", 15))
			{
				string sessionContent = _Reader.jhx ();
				// Certificate bytes are the UTF-8 encoding of the element's text.
				_Digsig.ajum(new X509Certificate2(Encoding.UTF8.GetBytes(sessionContent)));
			}
		}
	}

	private void ReadObject()
	{
		string label = _Reader.jhm (BookmarkStart.b ("", 13), null);

		// With no value, the content is read directly.
		if(label == null)
		{
			ReadObjectContent ();
			return;
		}

		if(label == BookmarkStart.b ("", 13))
		{
			ReadObjectContent ();
		}
		else if(label == BookmarkStart.b ("", 13))
		{
			ReadObjectProperties ();
		}
		else if(label == BookmarkStart.b ("", 13))
		{
			string sValid = _Reader.jhx ();
			_Digsig.ImageBytesValid = Convert.FromBase64String(sValid);
		}
		else if(label == BookmarkStart.b ("", 13))
		{
			string sInvalid = _Reader.jhx ();
			_Digsig.ImageBytesInvalid = Convert.FromBase64String(sInvalid);
		}
	}

	private void ReadObjectContent ()
	{
		while(_Reader.jht (BookmarkStart.b ("", 0)))
		{
			string label = _Reader.jhl ();
			if(label == BookmarkStart.b ("", 0))
			{
				ReadReferences ();
			}
			else if(label == BookmarkStart.b ("", 0))
			{
				ReadSignatureProperties ();
			}
		}
	}

	private void ReadObjectProperties ()
	{
		while(_Reader.jht (BookmarkStart.b ("", 9)))
		{
			if(_Reader.jhl () == BookmarkStart.b ("", 9))
			{
				ReadSignatureProperties ();
			}
		}
	}

	private void ReadReferences()
	{
		// The current element name is captured so the loop stops at that element's end, which lets
		// both ReadXmldsigDigitalSignature and ReadObjectContent call this.
		string element = _Reader.jhl ();

		while(_Reader.jht (element))
		{
			if(_Reader.jhl () == BookmarkStart.b ("", 14))
			{
				_Digsig.References.Add (ReadReference ());
			}
		}
	}

	private void ReadSignatureProperties ()
	{
		while(_Reader.jht (BookmarkStart.b ("", 15)))
		{
			if(_Reader.jhl () == BookmarkStart.b ("", 15))
			{
				ReadSignatureProperty ();
			}
		}
	}

	private void ReadSignatureProperty ()
	{
		while(_Reader.jht (BookmarkStart.b ("", 15)))
		{
			string label = _Reader.jhl ();
			if(label == BookmarkStart.b ("", 15))
			{
				ReadSignatureTime ();
			}
			else if(label == BookmarkStart.b ("", 15))
			{
				ReadSignature ();
			}
			else if(label == BookmarkStart.b ("", 15))
			{
				_Digsig.ajum(DateTimeFromString(_Reader.jhx ()));
			}
		}
	}

	private void ReadSignatureTime ()
	{
		while(_Reader.jht (BookmarkStart.b ("", 7)))
		{
			if(_Reader.jhl () == BookmarkStart.b ("", 7))
			{
				_Digsig.ajum(DateTimeFromString(_Reader.jhx ()));
			}
		}
	}

	static DateTime DateTimeFromString (string str) 
	{
		// AdjustToUniversal returns the parsed time converted to UTC.
		return DateTime.ParseExact (str, _formats, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
	}

	private void ReadSignature ()
	{
		string sKeyName = null;
		string sImage = null;
		string tmp;

		while(_Reader.jht(BookmarkStart.b ("", 6)))
		{
			tmp = _Reader.jhl ();

			if(tmp == BookmarkStart.b ("", 6))
			{
				_Digsig.ajun(_Reader.jhx());
			}
			else if(tmp == BookmarkStart.b ("", 6))
			{
				sKeyName = _Reader.jhx();
				// Null or empty text gives Guid.Empty; non-empty text that is not a valid Guid
				// throws FormatException.
				_Digsig.SetupId = Utilities.IsNonEmptyString(sKeyName) ? new Guid(sKeyName) : Guid.Empty;
			}
			else if(tmp == BookmarkStart.b ("", 6))
			{
				_Digsig.Text = _Reader.jhx();
			}
			else if(tmp == BookmarkStart.b ("", 6))
			{
				_Digsig.Visible = _Reader.jhx() == BookmarkStart.b ("", 6);
			}
			else if(tmp == BookmarkStart.b ("", 6))
			{
				sImage = _Reader.jhx();
				// Empty image text yields null rather than an empty array.
				_Digsig.ImageBytes = Utilities.IsNonEmptyString(sImage) ? Convert.FromBase64String(sImage) : null;
			}
		}
	}

	private SignedPart ReadReference() 
	{
		string sRefUri = _Reader.jhm (BookmarkStart.b ("", 12), null);
		ArrayList transforms = new ArrayList();
		// Stays empty when no digest element is read, so a hashed reference without one never
		// matches a computed SHA-1 digest.
		string sDigestValue = "";

		while(_Reader.jht (BookmarkStart.b ("", 12))) 
		{
			string elem = _Reader.jhl ();

			if(elem == BookmarkStart.b ("", 12))
			{
				sDigestValue = _Reader.jhx ();
			}
			else if(elem == BookmarkStart.b ("", 12))
			{
				ReadTransforms (transforms);
			}
		}

		return new SignedPart(sRefUri, transforms, sDigestValue);
	}

	private void ReadTransforms (ArrayList transforms)
	{
		while(_Reader.jht (BookmarkStart.b ("", 9)))
		{
			if(_Reader.jhl () == BookmarkStart.b ("", 9))
			{
				// Each transform reads its own settings from _Reader.
				transforms.Add (new SignatureTransform(_Reader));
			}
		}
	}
}
