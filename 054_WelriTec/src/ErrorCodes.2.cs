/// <summary>
/// Groups integer error codes, numbered consecutively from 10010 to 10015, under named constants.
/// </summary>
internal class ErrorCodes
{
	internal const int ErrorFormat = 10010;

	internal const int ErrorVersion = 10011;

	internal const int ErrorOffset = 10012;

	internal const int ErrorLength = 10013;

	internal const int ErrorSignature = 10014;

	internal const int ErrorChecksum = 10015;
}
