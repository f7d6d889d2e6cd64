/// <summary>
/// The name some callers give the shared unit converter (UnitConverter.SharedInstance's GetInstance).
/// </summary>
internal partial class UnitConverter
{
	internal static UnitConverter GetSharedInstance()
	{
		return GetInstance();
	}
}
