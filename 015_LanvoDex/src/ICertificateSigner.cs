/// <summary>
/// Exposes a signer's name, reason, validity flag, X509 certificate and public key bytes. It
/// verifies byte data, and signs bytes into an output stream with a named algorithm, which returns
/// a string.
/// </summary>
internal interface ICertificateSigner
{
	[System.Runtime.CompilerServices.SpecialName]
	string Name();

	[System.Runtime.CompilerServices.SpecialName]
	string Reason();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsValid();

	bool Verify(byte[] data);

	string Sign(byte[] data, System.IO.Stream output, string algorithm);

	[System.Runtime.CompilerServices.SpecialName]
	System.Security.Cryptography.X509Certificates.X509Certificate Certificate();

	[System.Runtime.CompilerServices.SpecialName]
	byte[] PublicKey();
}
