/// <summary>
/// Named negative integer codes, -1 through -4, for distinct failure outcomes.
/// </summary>
internal sealed class StatusCodes
{
	public const int CodeInvalidInput = -1;

	public const int CodeNotFound = -2;

	public const int CodeAccessDenied = -3;

	public const int CodeFailed = -4;
}
