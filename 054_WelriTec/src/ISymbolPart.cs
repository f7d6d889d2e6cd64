internal interface ISymbolPart
{
	/// <summary>
	/// Length reported before Write, so callers can size output first.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	int GetLength();
	void Write(fy target);
}
