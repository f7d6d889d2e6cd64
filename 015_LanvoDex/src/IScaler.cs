/// <summary>
/// Returns a Scaled result for a float factor.
/// </summary>
internal interface IScaler
{
	Scaled Scale(float factor);
}
