/// <summary>
/// The 024 callers' name (3.cs: GeometryHelper3.AreEqual(a, b) on rectangle edges) of AreNearlyEqual; the class's
/// other copy, 024 GeometryUtils.cs, calls the same member AreEqual (same place in the member list, same body).
/// </summary>
internal partial class GeometryHelper3
{
    internal static bool AreEqual(float a, float b)
    {
        return AreNearlyEqual(a, b);
    }
}
