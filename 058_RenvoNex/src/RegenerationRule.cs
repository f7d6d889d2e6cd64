/*
 * Describes a task that recurs after completion. It turns the chosen regeneration type into the
 * matching pattern object and carries the count over as that pattern's interval.
 */
using RenvoNex.Implementation.Webservice;

/// <summary>
/// Recurrence of a task that regenerates after completion.
/// </summary>
internal sealed class RegenerationRule : RecurrencePattern
{
	private TaskRegeneratingType regenerationType;

	public RegenerationRule(TaskRegeneratingType regenerationType, int count)
	{
		SetRegenerationType(regenerationType);
		SetCount(count);
	}

	public TaskRegeneratingType GetRegenerationType()
	{
		return regenerationType;
	}

	public void SetRegenerationType(TaskRegeneratingType value)
	{
		regenerationType = value;
	}

	/// <summary>
	/// Unrecognised types return null before any interval is set. Otherwise the count becomes the
	/// pattern's interval, so Weekly with a count of 2 gives a weekly pattern with interval 2.
	/// </summary>
	internal override AbstractEntity CreateRecurrence()
	{
		RegenerationBase pattern = null;
		switch (GetRegenerationType())
		{
			case TaskRegeneratingType.Daily:
				pattern = new DailyRegenerationPattern();
				break;
			case TaskRegeneratingType.Weekly:
				pattern = new WeeklyRegenerationType();
				break;
			case TaskRegeneratingType.Monthly:
				pattern = new MonthlyRegenerationPattern();
				break;
			case TaskRegeneratingType.Yearly:
				pattern = new YearlyRegenerationPattern();
				break;
			default:
				return null;
		}
		pattern.SetInterval(GetCount());
		return pattern;
	}
}
