/*
 * Two filter comparison modes: strongly typed values or string values.
 */
namespace Spire.Linq
{
	public enum FilterBehavior
	{
		StronglyTyped,
		StringTyped
	}
}
