/// <summary>
/// The plain-text token builder BufferState writes its runs into (Writer): a TokenBuilder over a MethodBody token, made
/// with the caller's character buffer (null until the first read) and its node block size. From its caller; no copy holds
/// it (the twin builders FormulaParser/DocumentWriter2 add their own tables to the same base; this one adds nothing).
/// </summary>
internal class FragmentWriter : TokenBuilder
{
	internal FragmentWriter(char[] text, int blockSize)
		: base(new MethodBody(), text, blockSize)
	{
	}
}
