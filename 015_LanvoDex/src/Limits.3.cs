/// <summary>
/// Groups three integer constants that other code reads as limits.
/// </summary>
internal class Limits
{
	public const int BlockLimit = 6;

	public const int StepCount = 2;

	public const int ItemLimit = 1000;
}
