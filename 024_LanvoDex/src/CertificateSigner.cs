/*
 * Checks and produces RSA PKCS#1 signatures with SHA1 set as the hash algorithm. The two-string
 * constructor passes the converted signHash to the Asn1Object base and keeps the converted
 * certificate. Verify rebuilds an X509Certificate from those bytes, imports its modulus and
 * exponent into an RSA provider, and tests the HashProvider hash of the input against EDer.
 * GetSignature loads SignerCredentials from a stream and password, signs with the first private
 * key and wraps the result in an OCTET STRING.
 */
#region Using directives

using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using LanvoDex.Actions;
using LanvoDex.Security;
#endregion

internal class CertificateSigner : Asn1Object, ICertificateBytes
{
    #region Fields

    /// <summary>
    /// Certificate bytes read by Verify, Certificate and ICertificateBytes.Raw; the parameterless
    /// constructor leaves them null.
    /// </summary>
    private readonly byte[] _certificateBytes;

    #endregion

    #region Ctors

    public CertificateSigner() { }
 
    public CertificateSigner(string signHash, string certificate) :
        base(Asn1Object.GetBytes(signHash))
    {
        this._certificateBytes = Asn1Object.GetBytes(certificate);
    }

    #endregion

    #region Properties

    public string SignatureName
    {
        get
        {
            return PdfNamedAction.GetString("", 19);
        }
    }

    public string KeyAlgorithmName
    {
        get
        {
            return PdfNamedAction.GetString("", 1);
        }
    }

    public bool IsTrusted
    {
        get
        {
            return false;
        }
    }

    #endregion

    #region Functions

    /// <summary>
    /// Any exception raised while parsing the certificate, importing the key, hashing or verifying
    /// is caught and becomes false, so a malformed certificate and a non-matching signature give
    /// the same result.
    /// </summary>
    public bool Verify(byte[] signHashBytes)
    {
        bool result;

        try
        {

            X509Certificate x509Cert = new X509Certificate(this._certificateBytes);
            RSAParameters rsaParams = new RSAParameters();
            PublicKeyParser publicKey = new PublicKeyParser(x509Cert.GetPublicKey());
            rsaParams.Modulus = publicKey.Modulus;
            rsaParams.Exponent = publicKey.Exponent;

            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.ImportParameters(rsaParams);

            RSAPKCS1SignatureDeformatter deformatter = new RSAPKCS1SignatureDeformatter(rsa);
            deformatter.SetHashAlgorithm("SHA1");

            HashProvider hashProvider = new HashProvider();
            byte[] hashBytes = hashProvider.ComputeHash(signHashBytes);

            // VerifySignature takes the hash first and the signature second, so EDer is the
            // signature being checked.
            bool b = deformatter.VerifySignature(hashBytes, EDer);

            return b;
        }
        catch
        {
            result = false;
        }
        return result;
    }

    private string GetSignature(byte[] signature, SignerCredentials credentials)
    {
        HashProvider hashProvider = new HashProvider();
        byte[] hashBytes = hashProvider.ComputeHash(signature);

        // Create a new RSAPKCS1SignatureFormatter with the first
        // private key of the credentials.
        RSAPKCS1SignatureFormatter f;
        // The cast throws InvalidCastException when the first key is not an RSA key, and this
        // method does not catch it, unlike Verify.
        f = new RSAPKCS1SignatureFormatter((RSA)credentials.PrivateKeys[0]);

        f.SetHashAlgorithm("SHA1");

        // Create the signature for hashBytes and assign it to 
        // signedHashValue.
        byte[] signedHashValue = f.CreateSignature(hashBytes);

        Asn1Object octet = new Asn1Object(ASN1Tag.OCTET_STRING, signedHashValue);
        return octet.GetValue(0);
    }

    public string GetSignature(byte[] signature, Stream signatureCertificate, string password)
    {
        SignerCredentials credentials = new SignerCredentials(signatureCertificate, password);
        return GetSignature(signature, credentials);
    }

    /// <summary>
    /// Gets the X509 certificate of the signer.
    /// </summary>
    /// <returns>the certificate</returns>
    public X509Certificate Certificate
    {
        // Each read builds a new X509Certificate from the stored bytes.
        get
        {
            return new X509Certificate(this._certificateBytes);
        }
    }
    #endregion

    /// <summary>
    /// Returns the stored array itself, so a caller that writes into it changes the bytes later
    /// used by Verify and Certificate.
    /// </summary>
    byte[] ICertificateBytes.Raw
    {
        get
        {
               return this._certificateBytes;
        }
    }

}
