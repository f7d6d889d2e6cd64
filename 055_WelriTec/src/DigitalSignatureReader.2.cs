/*
 * Reads a signer block from the reader and checks its signature against the content bytes in A_1.
 * Sizes read from the header decide how much is skipped or read. The certificate's RSA key
 * decrypts the signature, and the last 16 bytes of the result must equal an MD5 over the content
 * plus the sign time.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Security.Cryptography;
using WelriTec.Fields.Shape;

 class DigitalSignatureReader
{
    const int  cxl = 0x10;

	DigitalSignatureReader (){
	}
	internal static DigitalSignature ReadDigitalSignature(BinaryReader A_0, byte[] A_1)
	{
		bool contentMatches = false;
		DigitalSignature dg = new DigitalSignature(DigitalSignatureType.CryptoApi);
		try
		{
			//Read the SignerInfoAtom.
			int signatureInfoSize = A_0.ReadInt32();
			int certificateEncodedSize = A_0.ReadInt32();
			ReadFileTime(A_0);
			
			
			uint highUInt = A_0.ReadUInt32();
			uint lowUInt = A_0.ReadUInt32();
			// Joins the two words into a FILETIME value: high 1 and low 2 give 0x100000002.
			long temp = highUInt;
			temp <<= 32;
			temp |= lowUInt;
			dg.SetSignTime(DateTime.FromFileTimeUtc(temp));
			
			A_0.ReadInt32();		
			
			int signatureSize = A_0.ReadInt32();			
			int certificateSize = A_0.ReadInt32();
			A_0.ReadInt32();
			int extraSize1 = A_0.ReadInt32();
			int extraSize2 = A_0.ReadInt32();
			A_0.ReadInt32();
			
			
			//The SignerInfo.
			ReaderHelper.SkipBytes(A_0,(signatureInfoSize+1)*2);
			// Both lengths are skipped as (n + 1) two-byte units, so n = 10 skips 22 bytes.
			ReaderHelper.SkipBytes(A_0, (certificateEncodedSize + 1) * 2);
			
			byte[] sig = A_0.ReadBytes(signatureSize);
			byte[] cert = A_0.ReadBytes(certificateSize);
			A_0.ReadBytes(extraSize1);
			
			A_0.ReadBytes(extraSize2);

			if (certificateSize == 0)
				throw new InvalidOperationException();
			
			X509Certificate2 x509Info = new X509Certificate2(cert);
			dg.SetCertificate(x509Info);
			RSACryptoServiceProvider p = (RSACryptoServiceProvider)x509Info.PublicKey.Key;
			RSAParameters rsaParams = p.ExportParameters(false);
			// The signature bytes are reversed before normalizing, so they reach decryption in the
			// opposite order from the stream.
			Array.Reverse(sig);
			byte[] decrypted = SignatureHelper.Normalize(sig);
			
			Rsa rsa = new Rsa(rsaParams.Modulus, rsaParams.Exponent);            
			byte[] sigText = SignatureHelper.Decrypt(rsa, decrypted);
			byte[] sigBody = SignatureHelper.RemovePadding(sigText, rsa.Modulus.GetBitLength() >> 3);
			
			
			byte[] hash = new byte[cxl];
			Array.Copy(sigBody, sigBody.Length - cxl,hash, 0, cxl);
			
			WelriTec.Fields.Shape.MD5 digester1 = new WelriTec.Fields.Shape.MD5();
			digester1.Update(A_1, A_1.Length);
			// The time words are hashed low word first, then high word, four bytes each; swapping
			// them changes the digest and the comparison fails.
			digester1.Update(BitConverter.GetBytes(lowUInt),4*sizeof(byte));
			digester1.Update(BitConverter.GetBytes(highUInt),4*sizeof(byte));
			digester1.FinalUpdate();
			contentMatches = ByteArrayHelper.AreEqual(hash, digester1.Digest);

		}
		catch (Exception)
		{
			// Any failure, including a zero certificate size or a malformed certificate, marks the
			// signature invalid instead of throwing.
			contentMatches = false;
		}
		dg.SetIsValid(contentMatches);
		return dg;
	}
	
	static DateTime ReadFileTime(BinaryReader A_0)
	{
		long highUInt = A_0.ReadUInt32();
		highUInt <<= 32;
		highUInt |= A_0.ReadUInt32();
		return DateTime.FromFileTimeUtc(highUInt);
	}
	
}
