 /// <summary>
 /// Holds two integers that start at -1; b() and b(int) read and set the first, a() and a(int) the
 /// second.
 /// </summary>
 internal class sprdg
{
	// Fields
	private int first = -1;

	private int second = -1;

	//
	// Constructors
	//
	public sprdg()
	{
	}

	//
	// Methods
	//
	public int b()
	{
		return this.first;
	}

	public void b(int A_0)
	{
		this.first = A_0;
	}

	public int a()
	{
		return this.second;
	}

	public void a(int A_0)
	{
		this.second = A_0;
	}
};
