 /// <summary>
 /// Adds nothing to sprg1; the constructor hands all four arguments to the base.
 /// </summary>
 internal class spre7 : sprg1
{
	//
	// Constructors
	//
	public spre7(spraz A_0, ushort A_1, ushort A_2, byte[] A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}
};
