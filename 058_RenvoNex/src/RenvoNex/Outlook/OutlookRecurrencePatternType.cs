/*
 * MonthNth is three and MonthEnd is four; the Hijri variants are ten to twelve.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookRecurrencePatternType
	{
		Day,
		Week,
		Month,
		MonthEnd = 4,
		MonthNth = 3,
		HijriMonth = 10,
		HijriMonthNth = 11,
		HijriMonthEnd = 12
	}
}
