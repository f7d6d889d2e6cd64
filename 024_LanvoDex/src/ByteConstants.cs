/*
 * Returns small byte arrays: a single zero byte, single bytes 1 to 8, and four 0xFF bytes. Every
 * call allocates a new array, so a caller can change its copy without affecting later calls.
 * ZeroByte and ZeroByteSingle, like OneByte and OneByteAlt, return equal contents.
 */
using System;

using System.Runtime.CompilerServices;

internal struct ByteConstants
{
	[SpecialName]
	internal Byte[] ZeroByte()
	{
		return new Byte[1];
	}

	[SpecialName]
	internal Byte[] OneByte()
	{
		return new Byte[]{1};
	}

	[SpecialName]
	internal Byte[] TwoByte()
	{
		return new Byte[]{2};
	}

	[SpecialName]
	internal Byte[] ThreeByte()
	{
		return new Byte[]{3};
	}

	[SpecialName]
	internal Byte[] FourByte()
	{
		return new Byte[]{4};
	}

	[SpecialName]
	internal Byte[] FiveByte()
	{
		return new Byte[]{5};
	}

	[SpecialName]
	internal Byte[] SixByte()
	{
		return new Byte[]{6};
	}

	[SpecialName]
	internal Byte[] SevenByte()
	{
		return new Byte[]{7};
	}

	[SpecialName]
	internal Byte[] EightByte()
	{
		return new Byte[]{8};
	}

	[SpecialName]
	internal Byte[] OneByteAlt()
	{
		return new Byte[]{1};
	}

	[SpecialName]
	internal Byte[] ZeroByteSingle()
	{
		return new Byte[1];
	}

	[SpecialName]
	internal Byte[] MaxUInt32Bytes()
	{
		return new Byte[]{255,255,255,255};
	}
}
