/// <summary>
/// Orders boxed floats ascending for sorting, treating values less than 0.0001 apart as equal.
/// </summary>
internal class FloatComparer : System.Collections.IComparer
{
	public static FloatComparer Default = new FloatComparer();

	public int Compare(object A_0, object A_1)
	{
		float left = (float)A_0;
		float right = (float)A_1;
		if (System.Math.Abs(left - right) < 0.0001f)
		{
			return 0;
		}
		if (left > right)
		{
			return 1;
		}
		return -1;
	}
}
