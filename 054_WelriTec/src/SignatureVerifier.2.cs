/*
 * Verifies XML-DSig signatures stored in a package and reads their contents into a
 * DigitalSignature object. VerifyXmlSignature checks the cryptographic signature with SignedXml.
 * ReadSignature walks the signature XML through the shared reader and hands nested elements to the
 * other Read methods, which fill the shared signature field. It then recomputes a SHA-1 digest of
 * each collected reference over its transformed part stream and combines these results with the
 * SignedXml result into the overall validity. Unrecognized elements are skipped, and a warning
 * goes to the converter options when there are any.
 */
using WelriTec.Collections;
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

internal class SignatureVerifier
{
	/// <summary>
	/// Created fresh by ReadSignature and filled in by every nested Read method, so those methods
	/// only work while ReadSignature is running.
	/// </summary>
	private WelriTec.Fields.Shape.DigitalSignature signature;

	/// <summary>
	/// Shared cursor for all Read methods; each loop consumes the children of the element the
	/// reader is on and stops when MoveToNextChild reports no more.
	/// </summary>
	private XmlReaderAdapter reader;

	/// <summary>
	/// May be null; warnings are then dropped.
	/// </summary>
	private readonly ConverterOptions options;

	/// <summary>
	/// Exact formats tried in turn by ParseDateTime.
	/// </summary>
	private static readonly string[] DateFormats = new string[3]
	{
		ColumnCollection.b("", 9),
		ColumnCollection.b("", 9),
		ColumnCollection.b("", 9)
	};

	private SignatureVerifier(ConverterOptions options)
	{
		this.options = options;
	}

	/// <summary>
	/// The caller's stream position is saved first and put back before the check, so callers
	/// reading the same stream are not disturbed by the load.
	/// </summary>
	private static bool VerifyXmlSignature(Stream stream, int index)
	{
		long position = stream.Position;
		stream.Position = 0L;
		XmlDocument xmlDocument = new XmlDocument();
		// A null resolver stops the document load from fetching external resources.
		xmlDocument.XmlResolver = null;
		// Whitespace is kept because signature digests are computed over the exact markup, and
		// dropping it would change the canonical bytes.
		xmlDocument.PreserveWhitespace = true;
		xmlDocument.Load(stream);
		XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName(ColumnCollection.b("", 7));
		if (elementsByTagName.Count <= 0)
		{
			return false;
		}
		SignedXml signedXml = new SignedXml();
		// index chooses which matching element to verify, counting from zero in document order.
		signedXml.LoadXml((XmlElement)elementsByTagName[index]);
		int num = 0;
		Reference reference;
		// References whose Uri lacks the prefix are removed before checking. num only advances
		// when an entry is kept, because RemoveAt shifts the next entry into the same slot; for
		// example, with [kept, removed, kept] num goes 0, 1, then stays at 1 after the removal and
		// reaches the last entry there.
		while (num < signedXml.SignedInfo.References.Count)
		{
			reference = (Reference)signedXml.SignedInfo.References[num];
			if (reference.Uri.StartsWith(ColumnCollection.b("", 7)))
			{
				num++;
				continue;
			}
			signedXml.SignedInfo.References.RemoveAt(num);
		}
		stream.Position = position;
		return signedXml.CheckSignature();
	}

	/// <summary>
	/// signedXmlResult is the outcome of the cryptographic check. It becomes both the starting
	/// overall validity and the validity of any reference without a digest.
	/// </summary>
	private WelriTec.Fields.Shape.DigitalSignature ReadSignature(IPartStreamSource partSource, bool signedXmlResult)
	{
		signature = new WelriTec.Fields.Shape.DigitalSignature(WelriTec.Fields.Shape.DigitalSignatureType.XmlDsig);
		signature.SignedXmlResult = signedXmlResult;
		while (reader.MoveToNextChild(ColumnCollection.b("", 0)))
		{
			string text = reader.LocalName();
			if (text != null)
			{
				if (text == ColumnCollection.b("", 0))
				{
					ReadManifest();
				}
				else if (text == ColumnCollection.b("", 0))
				{
					ReadKeyInfo();
				}
				else if (text == ColumnCollection.b("", 0))
				{
					ReadObject();
				}
				else
				{
					SkipUnexpectedElement();
				}
			}
			else
			{
				SkipUnexpectedElement();
			}
		}
		// Overall validity is an AND of signedXmlResult and every digest comparison. For example,
		// a true SignedXml result with two digests where the second mismatches gives false.
		bool flag = signedXmlResult;
		SHA1 sHA = new SHA1CryptoServiceProvider();
		foreach (PackagePart item in signature.References)
		{
			if (!item.HasDigest())
			{
				item.SetDigestValid(signedXmlResult);
				continue;
			}
			// Transforms run in the order ReadTransforms collected them, each wrapping the stream
			// returned by the previous one.
			Stream stream = partSource.GetStream(item);
			foreach (SignatureTransform item2 in item.GetTransforms())
			{
				stream = item2.Apply(stream);
			}
			// Rewound because the transforms may leave the position at the end, and hashing from
			// there would cover no bytes.
			stream.Position = 0L;
			// The Base64 text of the hash is compared with the stored digest text as an exact,
			// case-sensitive string match.
			string text2 = Convert.ToBase64String(sHA.ComputeHash(stream));
			bool flag2 = text2 == item.GetDigestValue();
			item.SetDigestValid(flag2);
			flag &= flag2;
		}
		signature.SetValid(flag);
		// An invalid signature is still returned; the warning is only added when options exist.
		if (!signature.IsValid && options != null)
		{
			options.AddWarning(new WarningInfo(WelriTec.Documents.Converters.Warning.WarningType.UnexpectedContent, WelriTec.Documents.Converters.Warning.WarningSource.Unknown, ColumnCollection.b("", 0)));
		}
		return signature;
	}

	private void ReadKeyInfo()
	{
		while (reader.MoveToNextChild(ColumnCollection.b("", 10)))
		{
			string text = reader.LocalName();
			if (text != null)
			{
				if (text == ColumnCollection.b("", 10))
				{
					ReadX509Data();
				}
				else
				{
					SkipUnexpectedElement();
				}
			}
			else
			{
				SkipUnexpectedElement();
			}
		}
	}

	private void ReadX509Data()
	{
		while (reader.MoveToNextChild(ColumnCollection.b("", 0)))
		{
			string text = reader.LocalName();
			if (text != null)
			{
				if (text == ColumnCollection.b("", 0))
				{
					// The element text is taken as UTF-8 bytes and handed to X509Certificate2,
					// which accepts encoded certificate data such as Base64 or PEM text.
					signature.SetValue(new X509Certificate2(Encoding.UTF8.GetBytes(reader.ReadString())));
				}
				else
				{
					SkipUnexpectedElement();
				}
			}
			else
			{
				SkipUnexpectedElement();
			}
		}
	}

	private void ReadObject()
	{
		// The attribute value picks how the object's body is read. A missing attribute falls back
		// to package-object parsing.
		string text = reader.GetAttribute(ColumnCollection.b("", 19), null);
		if (text != null)
		{
			if (text == ColumnCollection.b("", 19))
			{
				ReadPackageObject();
			}
			else if (text == ColumnCollection.b("", 19))
			{
				ReadOfficeObject();
			}
			else if (text == ColumnCollection.b("", 19))
			{
				// The two image branches store Base64-decoded element text; malformed Base64
				// throws FormatException.
				signature.ImageBytesValid = Convert.FromBase64String(reader.ReadString());
			}
			else if (text == ColumnCollection.b("", 19))
			{
				signature.ImageBytesInvalid = Convert.FromBase64String(reader.ReadString());
			}
			else
			{
				Warn(WelriTec.Documents.Converters.Warning.WarningType.UnexpectedContentCategory, WelriTec.Documents.Converters.Warning.WarningSource.Unknown, string.Format(ColumnCollection.b("", 19), text));
			}
		}
		else
		{
			ReadPackageObject();
		}
	}

	private void ReadPackageObject()
	{
		while (reader.MoveToNextChild(ColumnCollection.b("", 5)))
		{
			string text = reader.LocalName();
			if (text != null)
			{
				if (text == ColumnCollection.b("", 5))
				{
					ReadManifest();
				}
				else if (text == ColumnCollection.b("", 5))
				{
					ReadSignatureProperties();
				}
				else
				{
					SkipUnexpectedElement();
				}
			}
			else
			{
				SkipUnexpectedElement();
			}
		}
	}

	private void ReadOfficeObject()
	{
		while (reader.MoveToNextChild(ColumnCollection.b("", 1)))
		{
			string text = reader.LocalName();
			if (text != null)
			{
				if (text == ColumnCollection.b("", 1))
				{
					ReadSignatureProperties();
				}
				else
				{
					SkipUnexpectedElement();
				}
			}
			else
			{
				SkipUnexpectedElement();
			}
		}
	}

	private void ReadManifest()
	{
		// The current element's own name is the stop name, so this works both when called from
		// ReadSignature and when called from ReadPackageObject.
		string text = reader.LocalName();
		while (reader.MoveToNextChild(text))
		{
			string text2 = reader.LocalName();
			if (text2 != null)
			{
				if (text2 == ColumnCollection.b("", 1))
				{
					signature.References.Add(ReadReference());
				}
				else
				{
					SkipUnexpectedElement();
				}
			}
			else
			{
				SkipUnexpectedElement();
			}
		}
	}

	private void ReadSignatureProperties()
	{
		while (reader.MoveToNextChild(ColumnCollection.b("", 0)))
		{
			string text = reader.LocalName();
			if (text != null)
			{
				if (text == ColumnCollection.b("", 0))
				{
					ReadSignatureProperty();
				}
				else
				{
					SkipUnexpectedElement();
				}
			}
			else
			{
				SkipUnexpectedElement();
			}
		}
	}

	private void ReadSignatureProperty()
	{
		while (reader.MoveToNextChild(ColumnCollection.b("", 0)))
		{
			string text = reader.LocalName();
			if (text != null)
			{
				if (text == ColumnCollection.b("", 0))
				{
					ReadSignatureTime();
				}
				else if (text == ColumnCollection.b("", 0))
				{
					ReadSignatureInfo();
				}
				else if (text == ColumnCollection.b("", 0))
				{
					// Sets the date directly from this element's text, without the nested loop
					// that ReadSignatureTime uses.
					signature.SetValue(ParseDateTime(reader.ReadString()));
				}
				else
				{
					SkipUnexpectedElement();
				}
			}
			else
			{
				SkipUnexpectedElement();
			}
		}
	}

	private void ReadSignatureTime()
	{
		while (reader.MoveToNextChild(ColumnCollection.b("", 4)))
		{
			string text = reader.LocalName();
			if (text != null)
			{
				if (text == ColumnCollection.b("", 4))
				{
					signature.SetValue(ParseDateTime(reader.ReadString()));
				}
				else
				{
					SkipUnexpectedElement();
				}
			}
			else
			{
				SkipUnexpectedElement();
			}
		}
	}

	private static DateTime ParseDateTime(string value)
	{
		// Throws FormatException when the text matches none of DateFormats. AdjustToUniversal
		// returns the result in UTC when the text carries an offset.
		return DateTime.ParseExact(value, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
	}

	private void ReadSignatureInfo()
	{
		while (reader.MoveToNextChild(ColumnCollection.b("", 17)))
		{
			string text = reader.LocalName();
			if (text != null)
			{
				if (text == ColumnCollection.b("", 17))
				{
					signature.SetValue(reader.ReadString());
				}
				else if (text == ColumnCollection.b("", 17))
				{
					string text2 = reader.ReadString();
					// Empty or missing text gives Guid.Empty. Other text must be a valid GUID, or
					// the Guid constructor throws.
					Guid setupId = ((!StringHelper.HasText(text2)) ? Guid.Empty : new Guid(text2));
					signature.SetupId = setupId;
				}
				else if (text == ColumnCollection.b("", 17))
				{
					signature.Text = reader.ReadString();
				}
				else if (text == ColumnCollection.b("", 17))
				{
					// Visible is true only when the text equals the expected string exactly; any
					// other text, including a different case, gives false.
					signature.Visible = reader.ReadString() == ColumnCollection.b("", 17);
				}
				else if (text == ColumnCollection.b("", 17))
				{
					string text3 = reader.ReadString();
					// Empty text stores null rather than an empty array.
					byte[] imageBytes = (StringHelper.HasText(text3) ? Convert.FromBase64String(text3) : null);
					signature.ImageBytes = imageBytes;
				}
				else
				{
					SkipUnexpectedElement();
				}
			}
			else
			{
				SkipUnexpectedElement();
			}
		}
	}

	private PackagePart ReadReference()
	{
		// Read before the loop, while the reader is still on the reference element itself.
		string a = reader.GetAttribute(ColumnCollection.b("", 11), null);
		ArrayList arrayList = new ArrayList();
		// Stays empty when no digest child appears, and that empty value goes into the
		// PackagePart.
		string text = "";
		while (reader.MoveToNextChild(ColumnCollection.b("", 11)))
		{
			string text2 = reader.LocalName();
			if (text2 != null)
			{
				if (text2 == ColumnCollection.b("", 11))
				{
					text = reader.ReadString();
				}
				else if (text2 == ColumnCollection.b("", 11))
				{
					ReadTransforms(arrayList);
				}
				else
				{
					SkipUnexpectedElement();
				}
			}
			else
			{
				SkipUnexpectedElement();
			}
		}
		return new PackagePart(a, arrayList, text);
	}

	private void ReadTransforms(ArrayList transforms)
	{
		while (reader.MoveToNextChild(ColumnCollection.b("", 17)))
		{
			string text = reader.LocalName();
			if (text != null)
			{
				if (text == ColumnCollection.b("", 17))
				{
					// SignatureTransform reads its own settings from the reader at its current
					// position.
					transforms.Add(new SignatureTransform(reader));
				}
				else
				{
					SkipUnexpectedElement();
				}
			}
			else
			{
				SkipUnexpectedElement();
			}
		}
	}

	private void Warn(WelriTec.Documents.Converters.Warning.WarningType type, WelriTec.Documents.Converters.Warning.WarningSource source, string description)
	{
		// With no options, warnings are silently dropped.
		if (options != null)
		{
			options.AddWarning(new WarningInfo(type, source, description));
		}
	}

	private void SkipUnexpectedElement()
	{
		// The name is captured for the message before SkipToEndOfElement moves the reader off the
		// element.
		string text2 = string.Format(ColumnCollection.b("", 17), reader.LocalName());
		Warn(WelriTec.Documents.Converters.Warning.WarningType.UnexpectedContentCategory, WelriTec.Documents.Converters.Warning.WarningSource.Unknown, text2);
		reader.SkipToEndOfElement();
	}
}
