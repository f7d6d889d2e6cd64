internal enum ErrorCode3
{
	/// <summary>
	/// Code0 is zero and each later member is one more, ending at Code17.
	/// </summary>
	Code0 = 0,
	Code1,
	Code2,
	Code3,
	Code4,
	Code5,
	Code6,
	Code7,
	Code8,
	Code9,
	Code10,
	Code11,
	Code12,
	Code13,
	Code14,
	Code15,
	Code16,
	Code17
}
