internal enum DocumentOperation
{
	/// <summary>
	/// Two operation codes; Operation0 is zero and so the default.
	/// </summary>
	Operation0 = 0,
	Operation1 = 0x1
}
