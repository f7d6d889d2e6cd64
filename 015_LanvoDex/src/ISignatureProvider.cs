/*
 * Signature contract reporting name, content type and presence, verifying bytes, signing bytes
 * into a stream with a password, and exposing the X509 certificate and its raw bytes.
 */
using System.IO;
using System.Security.Cryptography.X509Certificates;

internal interface ISignatureProvider
{
    [System.Runtime.CompilerServices.SpecialName]
    string Name();

    [System.Runtime.CompilerServices.SpecialName]
    string ContentType();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsPresent();

    bool Verify(byte[] data);

    string Sign(byte[] data, Stream output, string password);

    [System.Runtime.CompilerServices.SpecialName]
    X509Certificate Certificate();

    [System.Runtime.CompilerServices.SpecialName]
    byte[] RawCertificate();
}
