/*
 * Orders BorderSpec objects by a packed score built from level, order, a border-presence digit and
 * line style, and returns the difference of the two scores.
 */
using System.Collections;
using WelriTec.Formatting;

internal class BorderSpecComparer : IComparer
{
	int IComparer.Compare(object first, object second)
	{
		BorderSpec obj = (BorderSpec)first;
		BorderSpec obj2 = (BorderSpec)second;
		Border val = (Border)obj.GetBorder();
		Border val2 = (Border)obj2.GetBorder();
		int num = obj.GetLevel() * 1000 + obj.GetOrder() * 100 + ((val == null) ? 1 : 0) * 10 + (int)obj.GetLineStyle();
		int b = obj2.GetLevel() * 1000 + obj2.GetOrder() * 100 + (val2.Equals(new Border()) ? 1 : 0) * 10 + (int)obj2.GetLineStyle();
		return num - b;
	}
}
