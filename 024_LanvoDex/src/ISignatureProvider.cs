/*
 * Describes a signer. Its name, reason and enabled flag come from parameterless methods, as do its
 * X509Certificate and public key bytes. Verify checks a byte array, and Sign takes data, a Stream
 * and an algorithm name and returns a string.
 */
using LanvoDex.Exceptions;

using System.IO;

using System.Security.Cryptography;

using System.Security.Cryptography.X509Certificates;

using LanvoDex.Security.Taldaren;

internal interface ISignatureProvider
{
    [System.Runtime.CompilerServices.SpecialName]
    string Name();

    [System.Runtime.CompilerServices.SpecialName]
    string Reason();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsEnabled();

    bool Verify(byte[] data);

    string Sign(byte[] data, Stream stream, string algorithm);

    [System.Runtime.CompilerServices.SpecialName]
    X509Certificate Certificate();

    [System.Runtime.CompilerServices.SpecialName]
    byte[] PublicKey();
}
