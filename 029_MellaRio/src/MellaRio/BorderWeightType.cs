/*
 * Border weights numbered 0 to 4 in declared order, with None last.
 */
namespace MellaRio
{
	public enum BorderWeightType
	{
        Hairline,
        Medium,
        Thick,
        Thin,
        None
	}
}
