internal struct MarkerSource
{
	internal byte[] ZeroByte()
	{
		byte[] result = new byte[1];
		return result;
	}

	internal byte[] ValueOne()
	{
		return new byte[1] { 1 };
	}

	internal byte[] ValueTwo()
	{
		return new byte[1] { 2 };
	}

	internal byte[] ValueThree()
	{
		return new byte[1] { 3 };
	}

	internal byte[] ValueFour()
	{
		return new byte[1] { 4 };
	}

	internal byte[] ValueFive()
	{
		return new byte[1] { 5 };
	}

	internal byte[] ValueSix()
	{
		return new byte[1] { 6 };
	}

	internal byte[] ValueSeven()
	{
		return new byte[1] { 7 };
	}

	internal byte[] ValueEight()
	{
		return new byte[1] { 8 };
	}

	internal byte[] ValueOneUnchecked()
	{
		return new byte[1] { 1 };
	}

	internal byte[] SingleZeroByte()
	{
		byte[] result = new byte[1];
		return result;
	}

	internal byte[] MaxUInt32Bytes()
	{
		return new byte[4] { 255, 255, 255, 255 };
	}
}
