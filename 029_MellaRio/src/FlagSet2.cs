/*
 * Stores twenty-eight independent boolean settings, each exposed through a public property that
 * reads and writes only its own backing field. No property checks or changes any other flag, and
 * nothing in the class enforces an order of calls.
 */
using System.Runtime.CompilerServices;
class FlagSet2
{
	/// <summary>
	/// Every flag starts false, because the constructor assigns nothing and C# zero-initialises
	/// bool fields. A caller must set each needed flag explicitly after construction.
	/// </summary>
	private bool flag1;
	private bool flag2;
	private bool flag3;
	private bool flag4;
	private bool flag5;
	private bool flag6;
	private bool flag7;
	private bool flag8;
	private bool flag9;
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
	public bool Flag1
	{
		get
		{
			return flag1;
		}
		set
		{
			flag1 = value;
		}
	}
	public bool Flag2
	{
		get
		{
			return flag2;
		}
		set
		{
			flag2 = value;
		}
	}
	public bool Flag3
	{
		get
		{
			return flag3;
		}
		set
		{
			flag3 = value;
		}
	}
	public bool Flag4
	{
		get
		{
			return flag4;
		}
		set
		{
			flag4 = value;
		}
	}
	public bool Flag5
	{
		get
		{
			return flag5;
		}
		set
		{
			flag5 = value;
		}
	}
	public bool Flag6
	{
		get
		{
			return flag6;
		}
		set
		{
			flag6 = value;
		}
	}
	public bool Flag7
	{
		get
		{
			return flag7;
		}
		set
		{
			flag7 = value;
		}
	}
	public bool Flag8
	{
		get
		{
			return flag8;
		}
		set
		{
			flag8 = value;
		}
	}
	public bool Flag9
	{
		get
		{
			return flag9;
		}
		set
		{
			flag9 = value;
		}
	}
	public bool Flag10
	{
		get
		{
			return flag10;
		}
		set
		{
			flag10 = value;
		}
	}
	public bool Flag11
	{
		get
		{
			return flag11;
		}
		set
		{
			flag11 = value;
		}
	}
	public bool Flag12
	{
		get
		{
			return flag12;
		}
		set
		{
			flag12 = value;
		}
	}
	public bool Flag13
	{
		get
		{
			return flag13;
		}
		set
		{
			flag13 = value;
		}
	}
	public bool Flag14
	{
		get
		{
			return flag14;
		}
		set
		{
			flag14 = value;
		}
	}
	public bool Flag15
	{
		get
		{
			return flag15;
		}
		set
		{
			flag15 = value;
		}
	}
	public bool Flag16
	{
		get
		{
			return flag16;
		}
		set
		{
			flag16 = value;
		}
	}
	public bool Flag17
	{
		get
		{
			return flag17;
		}
		set
		{
			flag17 = value;
		}
	}
	public bool Flag18
	{
		get
		{
			return flag18;
		}
		set
		{
			flag18 = value;
		}
	}
	public bool Flag19
	{
		get
		{
			return flag19;
		}
		set
		{
			flag19 = value;
		}
	}
	public bool Flag20
	{
		get
		{
			return flag20;
		}
		set
		{
			flag20 = value;
		}
	}
	public bool Flag21
	{
		get
		{
			return flag21;
		}
		set
		{
			flag21 = value;
		}
	}
	public bool Flag22
	{
		get
		{
			return flag22;
		}
		set
		{
			flag22 = value;
		}
	}
	public bool Flag23
	{
		get
		{
			return flag23;
		}
		set
		{
			flag23 = value;
		}
	}
	public bool Flag24
	{
		get
		{
			return flag24;
		}
		set
		{
			flag24 = value;
		}
	}
	public bool Flag25
	{
		get
		{
			return flag25;
		}
		set
		{
			flag25 = value;
		}
	}
	public bool Flag26
	{
		get
		{
			return flag26;
		}
		set
		{
			flag26 = value;
		}
	}
	public bool Flag27
	{
		get
		{
			return flag27;
		}
		set
		{
			flag27 = value;
		}
	}
	public bool Flag28
	{
		get
		{
			return flag28;
		}
		set
		{
			flag28 = value;
		}
	}
	public FlagSet2()
	{
	}
}
