/*
 * Parses a certificate-list ASN.1 sequence into a version, an issuer, an opaque data node, an
 * optional node and extensions, and Encode writes them back in that order. The child count and the
 * tag of child 3 decide which of these slots are filled.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using LanvoDex.Security;

internal sealed class CertificateListInfo
{
	private readonly FourPartSequence version;

	private readonly CertificateName issuer;

	private readonly Asn1Node dataNode;

	private readonly Asn1Node optionalNode;

	private readonly X509ExtensionCollection extensions;

	public FourPartSequence Version
	{
		get
		{
			return version;
		}
	}

	public CertificateName Issuer
	{
		get
		{
			return issuer;
		}
	}

	public X509ExtensionCollection Extensions
	{
		get
		{
			return extensions;
		}
	}

	public CertificateListInfo(Asn1Node node)
	{
		version = new FourPartSequence(node.GetChild(0));
		issuer = new CertificateName(node.GetChild(1));
		dataNode = node.GetChild(2);
		// With five or more children, child 3 is kept as the optional node and the raw bytes of
		// child 4 become one extension.
		if (node.Count > 4)
		{
			optionalNode = node.GetChild(3);
			extensions = new X509ExtensionCollection();
			extensions.Add(new X509Extension(new AsnEncodedData(node.GetChild(4).GetBytes()), false));
		}
		else if (node.Count > 3)
		{
			// With exactly four children, a nonzero tag marks child 3 as the extension wrapper,
			// and a zero tag makes it the optional node.
			int tag = node.GetChild(3).Tag;
			if (tag != 0)
			{
				extensions = new X509ExtensionCollection();
				// Only the first entry under the wrapper is read: its child 0 gives the OID and
				// its child 1 the value bytes.
				extensions.Add(new X509Extension(new AsnEncodedData(node.GetChild(3).GetChild(0).GetChild(0).GetChild(0)
					.GetOid(), node.GetChild(3).GetChild(0).GetChild(0).GetChild(1)
					.GetBytes()), false));
			}
			else
			{
				optionalNode = node.GetChild(3);
			}
		}
	}

	public Asn1Node Encode()
	{
		Asn1Node result = new Asn1Node(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
		result.Add(version.Encode());
		result.Add(issuer.Encode());
		result.Add(dataNode);
		if (optionalNode != null)
		{
			result.Add(optionalNode);
		}
		if (extensions != null)
		{
			Asn1Node extensionNodes = new Asn1Node(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
			foreach (X509Extension extension in extensions)
			{
				extensionNodes.Add(new Asn1Node(extension.RawData));
			}
			// An empty collection adds no extension node.
			if (extensionNodes.Count > 0)
			{
				result.Add(extensionNodes);
			}
		}
		return result;
	}

	public bool HasExtensions()
	{
		return Issuer.Count != 0;
	}
}
