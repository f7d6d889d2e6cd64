internal partial class FlagHolder
{
	/// <summary>
	/// Each of the 28 fields is an independent boolean with a matching GetFlagNN and SetFlagNN pair
	/// below, so flag05 is read by GetFlag05 and written by SetFlag05; no field depends on another.
	/// </summary>
	private bool flag01;

	private bool flag02;

	private bool flag03;

	private bool flag04;

	private bool flag05;

	private bool flag06;

	private bool flag07;

	private bool flag08;

	private bool flag09;

	private bool flag10;

	private bool flag11;

	private bool flag12;

	private bool flag13;

	private bool flag14;

	private bool flag15;

	private bool flag16;

	private bool flag17;

	private bool flag18;

	private bool flag19;

	private bool flag20;

	private bool flag21;

	private bool flag22;

	private bool flag23;

	private bool flag24;

	private bool flag25;

	private bool flag26;

	private bool flag27;

	private bool flag28;

	/// <summary>
	/// Getters only return the stored value and change nothing, so reading a flag that was never
	/// assigned yields false, the language default for a bool field.
	/// </summary>
	public bool GetFlag01()
	{
		return flag01;
	}

	/// <summary>
	/// Setters overwrite without any check, so the last call wins, and setting the same value twice
	/// leaves the state unchanged.
	/// </summary>
	public void SetFlag01(bool A_0)
	{
		flag01 = A_0;
	}

	public bool GetFlag02()
	{
		return flag02;
	}

	public void SetFlag02(bool A_0)
	{
		flag02 = A_0;
	}

	public bool GetFlag03()
	{
		return flag03;
	}

	public void SetFlag03(bool A_0)
	{
		flag03 = A_0;
	}

	public bool GetFlag04()
	{
		return flag04;
	}

	public void SetFlag04(bool A_0)
	{
		flag04 = A_0;
	}

	public bool GetFlag05()
	{
		return flag05;
	}

	public void SetFlag05(bool A_0)
	{
		flag05 = A_0;
	}

	public bool GetFlag06()
	{
		return flag06;
	}

	public void SetFlag06(bool A_0)
	{
		flag06 = A_0;
	}

	public bool GetFlag07()
	{
		return flag07;
	}

	public void SetFlag07(bool A_0)
	{
		flag07 = A_0;
	}

	public bool GetFlag08()
	{
		return flag08;
	}

	public void SetFlag08(bool A_0)
	{
		flag08 = A_0;
	}

	public bool GetFlag09()
	{
		return flag09;
	}

	public void SetFlag09(bool A_0)
	{
		flag09 = A_0;
	}

	/// <summary>
	/// The pairs follow one pattern throughout, so adding a flag means adding a field plus one
	/// getter and one setter with the same two-digit number.
	/// </summary>
	public bool GetFlag10()
	{
		return flag10;
	}

	public void SetFlag10(bool A_0)
	{
		flag10 = A_0;
	}

	public bool GetFlag11()
	{
		return flag11;
	}

	public void SetFlag11(bool A_0)
	{
		flag11 = A_0;
	}

	public bool GetFlag12()
	{
		return flag12;
	}

	public void SetFlag12(bool A_0)
	{
		flag12 = A_0;
	}

	public bool GetFlag13()
	{
		return flag13;
	}

	public void SetFlag13(bool A_0)
	{
		flag13 = A_0;
	}

	public bool GetFlag14()
	{
		return flag14;
	}

	public void SetFlag14(bool A_0)
	{
		flag14 = A_0;
	}

	public bool GetFlag15()
	{
		return flag15;
	}

	public void SetFlag15(bool A_0)
	{
		flag15 = A_0;
	}

	public bool GetFlag16()
	{
		return flag16;
	}

	public void SetFlag16(bool A_0)
	{
		flag16 = A_0;
	}

	public bool GetFlag17()
	{
		return flag17;
	}

	public void SetFlag17(bool A_0)
	{
		flag17 = A_0;
	}

	public bool GetFlag18()
	{
		return flag18;
	}

	public void SetFlag18(bool A_0)
	{
		flag18 = A_0;
	}

	public bool GetFlag19()
	{
		return flag19;
	}

	public void SetFlag19(bool A_0)
	{
		flag19 = A_0;
	}

	/// <summary>
	/// Flags are not grouped or ordered in storage; flag20 and flag21 are separate fields, and
	/// changing one never touches its neighbours.
	/// </summary>
	public bool GetFlag20()
	{
		return flag20;
	}

	public void SetFlag20(bool A_0)
	{
		flag20 = A_0;
	}

	public bool GetFlag21()
	{
		return flag21;
	}

	public void SetFlag21(bool A_0)
	{
		flag21 = A_0;
	}

	public bool GetFlag22()
	{
		return flag22;
	}

	public void SetFlag22(bool A_0)
	{
		flag22 = A_0;
	}

	public bool GetFlag23()
	{
		return flag23;
	}

	public void SetFlag23(bool A_0)
	{
		flag23 = A_0;
	}

	public bool GetFlag24()
	{
		return flag24;
	}

	public void SetFlag24(bool A_0)
	{
		flag24 = A_0;
	}

	public bool GetFlag25()
	{
		return flag25;
	}

	public void SetFlag25(bool A_0)
	{
		flag25 = A_0;
	}

	public bool GetFlag26()
	{
		return flag26;
	}

	public void SetFlag26(bool A_0)
	{
		flag26 = A_0;
	}

	public bool GetFlag27()
	{
		return flag27;
	}

	public void SetFlag27(bool A_0)
	{
		flag27 = A_0;
	}

	/// <summary>
	/// GetFlag28 and SetFlag28 close the numbered range: numbering starts at 01 and ends at 28 with
	/// no gaps, so every field declared above has exactly one getter and one setter.
	/// </summary>
	public bool GetFlag28()
	{
		return flag28;
	}

	public void SetFlag28(bool A_0)
	{
		flag28 = A_0;
	}
}
