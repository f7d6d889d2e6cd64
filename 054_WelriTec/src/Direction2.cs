internal enum Direction2
{
	/// <summary>
	/// Values are signed, so casting to int gives the step: -1, 0 or 1.
	/// </summary>
	Backward = -1,
	None = 0,
	Forward = 1
}
