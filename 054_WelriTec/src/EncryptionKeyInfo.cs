/*
 * Reads up to three Base64 byte arrays from a ShapeAttributeReader and exposes them through
 * getters.
 */
using System;
using System.Runtime.CompilerServices;

using WelriTec.Collections;

internal class EncryptionKeyInfo : KeyInfoBase
{
	private readonly byte[] firstKey;
	private readonly byte[] secondKey;
	private readonly byte[] thirdKey;

	/// <summary>
	/// Loops while ecn returns true and skips entries for which the inherited pph returns true. For
	/// the others it reads a name with ecd and the value with ecf. An absent key leaves its field
	/// null, invalid Base64 throws FormatException, and an unknown name throws
	/// InvalidOperationException.
	/// </summary>
	internal EncryptionKeyInfo(ShapeAttributeReader A_0)
	{
		while (A_0.ecn())
		{
			if (pph(A_0))
			{
				continue;
			}
			string text = A_0.ecd();
			if (text == ColumnCollection.b("r3)'%}#", 10))
			{
				firstKey = Convert.FromBase64String(A_0.ecf());
			}
			else if (text == ColumnCollection.b("r3)'%}#", 10))
			{
				secondKey = Convert.FromBase64String(A_0.ecf());
			}
			else if (text == ColumnCollection.b("r3)'%}#", 10))
			{
				thirdKey = Convert.FromBase64String(A_0.ecf());
			}
			else
			{
				throw new InvalidOperationException(ColumnCollection.b("r3)'%}#", 10) + A_0.ecd());
			}
		}
	}

	[SpecialName]
	internal byte[] FirstKey()
	{
		return firstKey;
	}

	[SpecialName]
	internal byte[] SecondKey()
	{
		return secondKey;
	}

	[SpecialName]
	internal byte[] ThirdKey()
	{
		return thirdKey;
	}
}
