/// <summary>
/// Compute ignores every argument, changes no ref value and always returns 1.
/// </summary>
internal class Calculator : CodecState {
	public int Compute(int[] values, ref int start, ref int end, ref IntList2 result, int mode)
	{
		return 1;
	}
}
