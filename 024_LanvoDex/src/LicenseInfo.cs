using System;
using System.Collections;
using System.Security.Cryptography;

internal class LicenseInfo
{
	private int version;

	private string productName;

	private ArrayList extras = new ArrayList();

	private byte[] signature;

	public int GetVersion()
	{
		return version;
	}

	public string GetProductName()
	{
		return productName;
	}

	public ArrayList GetExtras()
	{
		return extras;
	}

	public byte[] GetSignature()
	{
		return signature;
	}

	private byte[] StripLeadingZero(byte[] data)
	{
		int offset = data[0] == 0 ? 1 : 0;
		byte[] result = new byte[data.Length - offset];
		Array.Copy(data, offset, result, 0, result.Length);
		return result;
	}

	private byte[] FitToLength(byte[] data, int length)
	{
		if (data.Length == length)
		{
			return data;
		}
		if (data.Length > length)
		{
			return StripLeadingZero(data);
		}
		byte[] result = new byte[length];
		Array.Copy(data, 0, result, length - data.Length, length - (length - data.Length));
		return result;
	}

	public RSA ToRsaKey()
	{
		Asn1Element keyElement = new Asn1Element(GetSignature());
		if (keyElement.Count() < 9L)
		{
			throw new Exception("Error reading PKCS8");
		}
		RSAParameters parameters = default(RSAParameters);
		parameters.Modulus = StripLeadingZero(keyElement.GetChild(1).GetValue());
		int modulusLength = parameters.Modulus.Length;
		int halfLength = modulusLength >> 1;
		parameters.D = FitToLength(keyElement.GetChild(3).GetValue(), modulusLength);
		parameters.DP = FitToLength(keyElement.GetChild(6).GetValue(), halfLength);
		parameters.DQ = FitToLength(keyElement.GetChild(7).GetValue(), halfLength);
		parameters.Exponent = StripLeadingZero(keyElement.GetChild(2).GetValue());
		parameters.InverseQ = FitToLength(keyElement.GetChild(8).GetValue(), halfLength);
		parameters.P = FitToLength(keyElement.GetChild(4).GetValue(), halfLength);
		parameters.Q = FitToLength(keyElement.GetChild(5).GetValue(), halfLength);
		RSA rsa = RSA.Create();
		rsa.ImportParameters(parameters);
		return rsa;
	}

	public LicenseInfo(byte[] data)
	{
		Asn1Element root = new Asn1Element(data);
		version = root.GetChild(0).GetValue()[0];
		Asn1Element productElement = root.GetChild(1);
		productName = productElement.GetChild(0).GetString();
		Asn1Element signatureElement = root.GetChild(2);
		signature = signatureElement.GetValue();
		if (root.Count() > 3L)
		{
			Asn1Element extrasElement = root.GetChild(3);
			for (int i = 0; i < extrasElement.Count(); i++)
			{
				extras.Add(extrasElement.GetChild(i));
			}
		}
	}
}
