/// <summary>
/// Copies one codeword to the output, advances both cursors and reports width 1.
/// </summary>
internal class SingleItemCopier : CodecState
{
	public int CopyOne(int[] cwArray, ref int cwOffset, ref int codeIndex, ref IntList2 codeword, int width)
	{
		codeword.Add(cwArray[cwOffset]);
		cwOffset++;
		codeIndex--;
		return 1;
	}
}
