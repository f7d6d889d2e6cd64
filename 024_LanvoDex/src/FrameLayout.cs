/*
 * Serializes a fixed-order layout: two 16-bit values, two ints, 10 padding bytes, four
 * FormatRecord regions and 4 trailing padding bytes. Read fills the fields in that order and Write
 * emits them in the same order, with zeros for the padding. The two methods must change together
 * to keep the byte layout aligned.
 */
using System.IO;

internal class FrameLayout : RecordBase
{
	private short top;

	private short left;

	private int width;

	private int height;

	/// <summary>
	/// The constructor creates all four regions, and Read and Write use them in place. Setting a
	/// region to null before either call causes a NullReferenceException.
	/// </summary>
	private FormatRecord firstRegion;

	private FormatRecord secondRegion;

	private FormatRecord thirdRegion;

	private FormatRecord fourthRegion;

	[System.Runtime.CompilerServices.SpecialName]
	internal short Top()
	{
		return top;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTop(short A_0)
	{
		top = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short Left()
	{
		return left;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLeft(short A_0)
	{
		left = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Width()
	{
		return width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetWidth(int A_0)
	{
		width = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Height()
	{
		return height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHeight(int A_0)
	{
		height = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FormatRecord FirstRegion()
	{
		return firstRegion;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFirstRegion(FormatRecord A_0)
	{
		firstRegion = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FormatRecord SecondRegion()
	{
		return secondRegion;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSecondRegion(FormatRecord A_0)
	{
		secondRegion = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FormatRecord ThirdRegion()
	{
		return thirdRegion;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetThirdRegion(FormatRecord A_0)
	{
		thirdRegion = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FormatRecord FourthRegion()
	{
		return fourthRegion;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFourthRegion(FormatRecord A_0)
	{
		fourthRegion = A_0;
	}

	protected override void Read(BinaryReader A_0)
	{
		SetTop(A_0.ReadInt16());
		SetLeft(A_0.ReadInt16());
		// Width and height go through BinaryHelper.hyo rather than BinaryReader, which matches the
		// BinaryHelper.hym calls in Write.
		SetWidth(BinaryHelper.hyo(A_0));
		SetHeight(BinaryHelper.hyo(A_0));
		// These 10 bytes are skipped and not kept, so Write emits zeros in their place.
		A_0.ReadBytes(10);
		// Each region reads into its existing object. Replacing a region through its setter before
		// Read changes which object receives that data.
		FirstRegion().__n5feceb66ffc86f38d952786c(A_0);
		SecondRegion().__n5feceb66ffc86f38d952786c(A_0);
		ThirdRegion().__n5feceb66ffc86f38d952786c(A_0);
		FourthRegion().__n5feceb66ffc86f38d952786c(A_0);
		A_0.ReadBytes(4);
	}

	protected override void Write(BinaryWriter A_0)
	{
		A_0.Write(Top());
		A_0.Write(Left());
		BinaryHelper.hym(A_0, Width());
		BinaryHelper.hym(A_0, Height());
		BinaryWriter obj = A_0;
		byte[] buffer = new byte[10];
		obj.Write(buffer);
		FirstRegion().__n06de973bb45531d52cdbd483(A_0);
		SecondRegion().__n06de973bb45531d52cdbd483(A_0);
		ThirdRegion().__n06de973bb45531d52cdbd483(A_0);
		FourthRegion().__n06de973bb45531d52cdbd483(A_0);
		BinaryWriter obj2 = A_0;
		byte[] buffer2 = new byte[4];
		obj2.Write(buffer2);
	}

	public FrameLayout()
	{
		firstRegion = new FormatRecord();
		secondRegion = new FormatRecord();
		thirdRegion = new FormatRecord();
		fourthRegion = new FormatRecord();
	}
}
