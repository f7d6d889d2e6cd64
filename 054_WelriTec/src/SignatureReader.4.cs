/*
 * Reads XML digital signatures from a stream and adds each one, with its validity result, to a
 * DigitalSignatures collection. Each signature is checked in two ways: SignedXml checks the
 * signature and its same-document references, then each reference to a package part is hashed and
 * compared with its stored digest. A PackagePart reader walks the elements forward, and nested
 * Read methods each handle one level of the signature tree. These methods all write into the
 * shared signature field, so they only make sense while ReadSignature is running.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Security.Cryptography;
using Spire.CompoundFile.Doc;
using WelriTec.Fields.Shape;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Globalization;
using System.Text;

class SignatureReader
{
	/// <summary>
	/// Created fresh by each ReadSignature call; every nested Read method fills in this object.
	/// </summary>
	private DigitalSignature signature;
	private PackagePart reader;
	private readonly IEntryContext context;
	/// <summary>
	/// Formats tried in turn by ParseDateTime.
	/// </summary>
	private static readonly string[] DateFormats = new string[3]
	{
		ClipboardData.b("", 14),
		ClipboardData.b("", 14),
		ClipboardData.b("", 14)
	};
	
	private SignatureReader(IEntryContext context)
	{
		this.context = context;
	}
	
	internal static void Load(Stream stream, ReferenceResolver resolver, DigitalSignatures signatures, IEntryContext context)
	{
		SignatureReader signatureReader = new SignatureReader(context);
		signatureReader.Read(stream, resolver, signatures);
	}
	
	/// <summary>
	/// When the root element itself matches, it is read as one signature at index 0. Otherwise each
	/// matching child is numbered in order, so the nth one is verified against the nth Signature
	/// element that VerifySignedXml finds in the whole document.
	/// </summary>
	private void Read(Stream stream, ReferenceResolver resolver, DigitalSignatures signatures)
	{
		if (stream == null)
		{
			return;
		}
		reader = new PackagePart(stream);
		if (reader.GetLocalName() == ClipboardData.b("", 1))
		{
			bool result = VerifySignedXml(stream, 0);
			signatures.Add(ReadSignature(resolver, result));
			return;
		}
		int index = 0;
		while (reader.ReadNextChild(ClipboardData.b("", 1)))
		{
			string name = reader.GetLocalName();
			if (name == ClipboardData.b("", 1))
			{
				bool result = VerifySignedXml(stream, index++);
				signatures.Add(ReadSignature(resolver, result));
			}
			else
			{
				SkipElement();
			}
		}
	}
	
	/// <summary>
	/// Loads a second copy of the document from the same stream that the PackagePart reader uses,
	/// so the reader's position is saved here and put back before checking.
	/// </summary>
	private static bool VerifySignedXml(Stream stream, int index)
	{
		long position = stream.Position;
		stream.Position = 0L;
		XmlDocument xmlDocument = new XmlDocument();
		// With no resolver, external resources named in the XML are not fetched.
		xmlDocument.XmlResolver = null;
		// Whitespace is kept because it is part of the signed content, and dropping it would
		// change the digests.
		xmlDocument.PreserveWhitespace = true;
		xmlDocument.Load(stream);
		XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("Signature");
		if (elementsByTagName.Count > 0)
		{
			SignedXml signedXml = new SignedXml();
			signedXml.LoadXml((XmlElement)elementsByTagName[index]);
			int i = 0;
			// Only same-document references ("#id") are left for SignedXml to check. References to
			// package parts are removed here and checked by hashing in ReadSignature. For example,
			// with references "#idPackageObject" and "/word/document.xml", only the first stays.
			while (i < signedXml.SignedInfo.References.Count)
			{
				Reference reference = (Reference)signedXml.SignedInfo.References[i];
				if (reference.Uri.StartsWith("#"))
				{
					i++;
				}
				else
				{
					signedXml.SignedInfo.References.RemoveAt(i);
				}
			}
			stream.Position = position;
			return signedXml.CheckSignature();
		}
		return false;
	}
	
	private DigitalSignature ReadSignature(ReferenceResolver resolver, bool signedXmlResult)
	{
		signature = new DigitalSignature(DigitalSignatureType.XmlDsig);
		signature.SignedXmlResult = signedXmlResult;
		while (reader.ReadNextChild(ClipboardData.b("", 8)))
		{
			string name = reader.GetLocalName();
			if (name == ClipboardData.b("", 8))
			{
				ReadReferences();
			}
			else if (name == ClipboardData.b("", 8))
			{
				ReadKeyInfo();
			}
			else if (name == ClipboardData.b("", 8))
			{
				ReadObject();
			}
			else
			{
				SkipElement();
			}
		}
		// Overall validity starts from the SignedXml result and is ANDed with each package-part
		// digest comparison. If SignedXml passed and one of two part digests mismatched, the
		// result is false.
		bool valid = signedXmlResult;
		SHA1 sHA = new SHA1CryptoServiceProvider();
		foreach (SignatureReference reference in signature.References)
		{
			// Same-document references were already covered by SignedXml, so they take its result.
			if (!reference.HasPackageUri())
			{
				reference.SetValid(signedXmlResult);
				continue;
			}
			Stream partStream = resolver.Resolve(reference);
			// Transforms are applied in the order they were read, each one taking the previous
			// one's output.
			foreach (TransformResolver transform in reference.GetTransforms())
			{
				partStream = transform.Canonicalize(partStream);
			}
			// Rewinds the stream, because canonicalizing may leave its position at the end before
			// hashing.
			partStream.Position = 0L;
			string digest = Convert.ToBase64String(sHA.ComputeHash(partStream));
			bool matches = digest == reference.GetDigestValue();
			reference.SetValid(matches);
			valid &= matches;
		}
		signature.SetIsValid(valid);
		return signature;
	}
	
	private void ReadKeyInfo()
	{
		while (reader.ReadNextChild(ClipboardData.b("", 9)))
		{
			string name = reader.GetLocalName();
			if (name == ClipboardData.b("", 9))
			{
				ReadX509Data();
			}
			else
			{
				SkipElement();
			}
		}
	}
	
	private void ReadX509Data()
	{
		while (reader.ReadNextChild(ClipboardData.b("", 17)))
		{
			string name = reader.GetLocalName();
			if (name == ClipboardData.b("", 17))
			{
				// The element text is passed to the certificate constructor as UTF-8 bytes.
				signature.SetCertificate(new X509Certificate2(Encoding.UTF8.GetBytes(reader.ReadElementString())));
			}
			else
			{
				SkipElement();
			}
		}
	}
	
	private void ReadObject()
	{
		// An element with no Version attribute is read as a package object.
		string id = reader.GetAttribute("Version", null);
		if (id == null)
		{
			ReadPackageObject();
			return;
		}
		if (id == ClipboardData.b("", 18))
		{
			ReadPackageObject();
		}
		else if (id == ClipboardData.b("", 18))
		{
			ReadOfficeObject();
		}
		else if (id == ClipboardData.b("", 18))
		{
			signature.ImageBytesValid = Convert.FromBase64String(reader.ReadElementString());
		}
		else if (id == ClipboardData.b("", 18))
		{
			signature.ImageBytesInvalid = Convert.FromBase64String(reader.ReadElementString());
		}
	}
	
	private void ReadPackageObject()
	{
		while (reader.ReadNextChild(ClipboardData.b("", 9)))
		{
			string name = reader.GetLocalName();
			if (name == ClipboardData.b("", 9))
			{
				ReadReferences();
			}
			else if (name == ClipboardData.b("", 9))
			{
				ReadSignatureProperties();
			}
			else
			{
				SkipElement();
			}
		}
	}
	
	private void ReadOfficeObject()
	{
		while (reader.ReadNextChild(ClipboardData.b("", 11)))
		{
			string name = reader.GetLocalName();
			if (name == ClipboardData.b("", 11))
			{
				ReadSignatureProperties();
			}
			else
			{
				SkipElement();
			}
		}
	}
	
	private void ReadReferences()
	{
		// Uses the current element's own name as the loop boundary, so the same method works from
		// ReadSignature and from ReadPackageObject. References from both places go into one list.
		string parentName = reader.GetLocalName();
		while (reader.ReadNextChild(parentName))
		{
			string name = reader.GetLocalName();
			if (name == ClipboardData.b("", 19))
			{
				signature.References.Add(ReadReference());
			}
			else
			{
				SkipElement();
			}
		}
	}
	
	private void ReadSignatureProperties()
	{
		while (reader.ReadNextChild(ClipboardData.b("", 13)))
		{
			string name = reader.GetLocalName();
			if (name == ClipboardData.b("", 13))
			{
				ReadSignatureProperty();
			}
			else
			{
				SkipElement();
			}
		}
	}
	
	private void ReadSignatureProperty()
	{
		while (reader.ReadNextChild(ClipboardData.b("", 10)))
		{
			string name = reader.GetLocalName();
			if (name == ClipboardData.b("", 10))
			{
				ReadSignatureTime();
			}
			else if (name == ClipboardData.b("", 10))
			{
				ReadSignatureInfo();
			}
			else if (name == ClipboardData.b("", 10))
			{
				signature.SetSignTime(ParseDateTime(reader.ReadElementString()));
			}
			else
			{
				SkipElement();
			}
		}
	}
	
	private void ReadSignatureTime()
	{
		while (reader.ReadNextChild(ClipboardData.b("", 0)))
		{
			string name = reader.GetLocalName();
			if (name == ClipboardData.b("", 0))
			{
				signature.SetSignTime(ParseDateTime(reader.ReadElementString()));
			}
			else
			{
				SkipElement();
			}
		}
	}
	
	/// <summary>
	/// Throws FormatException when the value matches none of DateFormats. AdjustToUniversal turns a
	/// value that carries an offset into UTC.
	/// </summary>
	private static DateTime ParseDateTime(string value)
	{
		return DateTime.ParseExact(value, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
	}
	
	private void ReadSignatureInfo()
	{
		while (reader.ReadNextChild(ClipboardData.b("", 2)))
		{
			string name = reader.GetLocalName();
			if (name == ClipboardData.b("", 2))
			{
				signature.SetComments(reader.ReadElementString());
			}
			else if (name == ClipboardData.b("", 2))
			{
				string setupId = reader.ReadElementString();
				// An empty value gives Guid.Empty. Non-empty text must be a valid GUID, or the
				// Guid constructor throws.
				signature.SetupId = StringUtil.IsNotNullOrEmpty(setupId) ? new Guid(setupId) : Guid.Empty;
			}
			else if (name == ClipboardData.b("", 2))
			{
				signature.Text = reader.ReadElementString();
			}
			else if (name == ClipboardData.b("", 2))
			{
				// Visible is true only when the text equals the one value returned by
				// ClipboardData.b, and false otherwise.
				signature.Visible = reader.ReadElementString() == ClipboardData.b("", 2);
			}
			else if (name == ClipboardData.b("", 2))
			{
				string image = reader.ReadElementString();
				signature.ImageBytes = StringUtil.IsNotNullOrEmpty(image) ? Convert.FromBase64String(image) : null;
			}
			else
			{
				SkipElement();
			}
		}
	}
	
	private SignatureReference ReadReference()
	{
		// The URI is null when the attribute is missing. The digest stays empty if no digest
		// element follows.
		string uri = reader.GetAttribute(ClipboardData.b("", 0), null);
		ArrayList transforms = new ArrayList();
		string digestValue = "";
		while (reader.ReadNextChild(ClipboardData.b("", 0)))
		{
			string name = reader.GetLocalName();
			if (name == ClipboardData.b("", 0))
			{
				digestValue = reader.ReadElementString();
			}
			else if (name == ClipboardData.b("", 0))
			{
				ReadTransforms(transforms);
			}
			else
			{
				SkipElement();
			}
		}
		return new SignatureReference(uri, transforms, digestValue);
	}
	
	private void ReadTransforms(ArrayList transforms)
	{
		while (reader.ReadNextChild(ClipboardData.b("", 8)))
		{
			string name = reader.GetLocalName();
			if (name == ClipboardData.b("", 8))
			{
				// The transform is built from the reader while it is positioned on the transform
				// element.
				transforms.Add(new TransformResolver(reader));
			}
			else
			{
				SkipElement();
			}
		}
	}
	
	/// <summary>
	/// Moves past the whole current subtree, so the calling loop goes on with the next sibling.
	/// </summary>
	private void SkipElement()
	{
		reader.Skip();
	}
}
