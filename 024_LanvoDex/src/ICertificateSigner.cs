/*
 * Contract for an X.509-certificate signer that checks validity, verifies and signs data, and
 * exposes its key.
 */
using System.IO;
using System.Security.Cryptography.X509Certificates;

internal interface ICertificateSigner
{
    string Name();

    string Subject();

    bool IsValid();

    bool Verify(byte[] A_0);

    string Sign(byte[] A_0, Stream A_1, string A_2);

    X509Certificate Certificate();

    byte[] PublicKey();
}
