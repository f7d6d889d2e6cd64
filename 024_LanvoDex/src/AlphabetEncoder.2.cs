/// <summary>
/// Writes a positive number in bijective base-N, with one symbol per digit taken from the
/// qud().wly() list, and hands zero and negative numbers to qud().wma() instead.
/// </summary>
internal class AlphabetEncoder : ContentBase
{
	public AlphabetEncoder(ContentSource A_0)
		: base(A_0)
	{
	}

	public override string __n5feceb66ffc86f38d952786c(int A_0)
	{
		if (A_0 <= 0)
		{
			return this.qud().wma().qud(A_0);
		}
		int length;
		System.Text.StringBuilder sB = new System.Text.StringBuilder();
		length = this.qud().wly().Count;
		while (A_0 != 0)
		{
			// Decrementing before the modulo makes each digit run from 1 to N with no zero digit;
			// with 26 symbols, 28 yields symbol indexes 0 then 1.
			A_0--;
			int num = A_0 % length;
			System.Text.StringBuilder sB2 = sB;
			int index = 0;
			// Digits come out least significant first, so each one is inserted at the front.
			sB2.Insert(index, this.qud().wly()[num]);
			A_0 /= length;
		}
		return sB.ToString();
	}
}
