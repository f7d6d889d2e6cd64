 /// <summary>
 /// Adds nothing to sprbd; the constructor hands both ushort arguments to the base.
 /// </summary>
 internal class sprfn : sprbd
{
	//
	// Constructors
	//
	public sprfn(ushort A_0, ushort A_1)
		: base(A_0, A_1)
	{
	}
};
