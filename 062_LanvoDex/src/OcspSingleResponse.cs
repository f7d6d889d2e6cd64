/*
 * Parses one certificate entry of an OCSP response from its ASN.1 node and can rebuild an
 * equivalent node. The constructor reads the certificate id, the status and thisUpdate from the
 * first three children. It then picks out the optional nextUpdate and extension by child count and
 * tag. ToAsn1 writes the stored parts back in the same order and skips whichever optional part was
 * absent, and HasBadStatus checks the parsed status.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.Security;

/// <summary>
/// Represents a single certificate response of an OCSP response.
/// </summary>
internal sealed class OcspSingleResponse
{
	private readonly CertificateId certificateId;
	private readonly CertificateStatus certificateStatus;
	/// <summary>
	/// The update times stay as raw ASN.1 nodes and are not parsed, so ToAsn1 emits them unchanged.
	/// nextUpdate and extensions stay null when the input lacks them.
	/// </summary>
	private readonly Asn1Node thisUpdate;
	private readonly Asn1Node nextUpdate;
	private readonly System.Security.Cryptography.X509Certificates.X509ExtensionCollection extensions;
	
	public CertificateId GetCertificateId()
	{
		return this.certificateId;
	}
	
	public CertificateStatus GetCertificateStatus()
	{
		return this.certificateStatus;
	}
	
	public System.Security.Cryptography.X509Certificates.X509ExtensionCollection GetExtensions()
	{
		return this.extensions;
	}
	
	public OcspSingleResponse(Asn1Node ASN) {
		certificateId = new CertificateId(ASN.GetChild(0));
		certificateStatus = new CertificateStatus(ASN.GetChild(1));
		thisUpdate = ASN.GetChild(2);
		// With five or more children, child 3 is taken as nextUpdate and the value bytes of child
		// 4 become a single non-critical extension.
		if (ASN.ChildCount() > 4L)
		{
			nextUpdate = ASN.GetChild(3);
			extensions = new System.Security.Cryptography.X509Certificates.X509ExtensionCollection();
			extensions.Add(new System.Security.Cryptography.X509Certificates.X509Extension(new System.Security.Cryptography.AsnEncodedData(ASN.GetChild(4).GetValueBytes()), false));
		} 
		else if (ASN.ChildCount() > 3L)
		{
			// With exactly four children, tag number 0 marks child 3 as nextUpdate. Any other tag
			// is read as an extension whose object identifier and value sit three levels down
			// inside child 3.
			int num = ASN.GetChild(3).TagNumber();
			if (num == 0)
			{
				nextUpdate = ASN.GetChild(3);
			}
			else
			{
				extensions = new System.Security.Cryptography.X509Certificates.X509ExtensionCollection();
				extensions.Add(new System.Security.Cryptography.X509Certificates.X509Extension(new System.Security.Cryptography.AsnEncodedData(ASN.GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetObjectIdentifier(), ASN.GetChild(3).GetChild(0).GetChild(0).GetChild(1).GetValueBytes()), false));
			}
		}
	}

    public Asn1Node ToAsn1()
    {
        Asn1Node eNCDHParams = new Asn1Node(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
        eNCDHParams.AddChild(certificateId.ToAsn1());
        eNCDHParams.AddChild(certificateStatus.ToAsn1());
        eNCDHParams.AddChild(thisUpdate);
        if (nextUpdate != null)
        {
            eNCDHParams.AddChild(nextUpdate);
        }
        if (extensions != null)
        {
            Asn1Node extensionNode = new Asn1Node(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
            foreach (X509Extension item in extensions)
            {
                extensionNode.AddChild(new Asn1Node(item.RawData));
            }
            // An empty extension collection adds no empty sequence to the output.
            if (extensionNode.ChildCount() > 0L)
            {
                eNCDHParams.AddChild(extensionNode);
            }
        }
        return eNCDHParams;
    }

    public bool HasBadStatus()
    {
        // Any status code other than 0 counts as bad.
        return GetCertificateStatus().StatusCode() != 0;
    }
}
