internal interface ISymbolPart
{
	/// <summary>
	/// Length reported before Write, so callers can size output first.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	int GetLength();
#if WELRITEC_ISYMBOLPART_WRITE_UNUSED // implemented and called by nothing built; fy is declared nowhere and settled by no twin
	void Write(fy target);
#endif
}
