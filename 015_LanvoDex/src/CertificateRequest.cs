/*
 * Encodes a certificate request body as a constructed ASN.1 SEQUENCE made from the algorithm
 * identifier, the public key content, the subject and the optional attributes and extensions.
 * Encode adds these children in a fixed order. HasUnusedBits reads the tag number of that same
 * public key entry.
 */
using System.Security.Cryptography.X509Certificates;
using LanvoDex.Security;

internal sealed class CertificateRequest
{
	private readonly AlgorithmIdentifier algorithm;

	private readonly Asn1Entry publicKey;

	private readonly Asn1Object subject;

	private readonly Asn1Object attributes;

	private readonly X509ExtensionCollection extensions;

	[System.Runtime.CompilerServices.SpecialName]
	public AlgorithmIdentifier GetAlgorithm()
	{
		return algorithm;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Asn1Entry GetPublicKey()
	{
		return publicKey;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public X509ExtensionCollection GetExtensions()
	{
		return extensions;
	}

	public Asn1Object Encode()
	{
		Asn1Object result = new Asn1Object(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
		result.AddChild(algorithm.ToAsn1Object());
		result.AddChild(publicKey.Content());
		result.AddChild(subject);
		// A null attributes or extensions field adds no child, so the sequence simply gets
		// shorter.
		if (attributes != null)
		{
			result.AddChild(attributes);
		}
		if (extensions != null)
		{
			Asn1Object extensionSequence = new Asn1Object(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
			foreach (X509Extension extension in extensions)
			{
				// Each extension's raw bytes become one child, in the collection's order.
				extensionSequence.AddChild(new Asn1Object(extension.RawData));
			}
			// An empty collection adds nothing rather than an empty nested sequence.
			if (extensionSequence.GetChildCount() > 0)
			{
				result.AddChild(extensionSequence);
			}
		}
		return result;
	}

	public bool HasUnusedBits()
	{
		return !(GetPublicKey().TagNumber() == 0);
	}
}
