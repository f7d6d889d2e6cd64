internal class OwnedRange : IntRange
{
	internal sprₑ Owner;

	internal OwnedRange(int A_0, int A_1, sprₑ A_2)
		: base(A_0, A_1)
	{
		Owner = A_2;
	}
}
