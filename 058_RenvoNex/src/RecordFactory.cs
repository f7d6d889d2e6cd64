internal sealed partial class RecordFactory : RecurrenceRuleBase {

	/// <summary>
	/// Stores the pattern kind and the count that CreateRecord later passes to the new pattern.
	/// </summary>
	public RecordFactory(SortOrder3 type, int value) {
		SetTarget(type);
		SetCount(value);
	}
	
	public SortOrder3 Target() {
	    return target;
	}
	
	public void SetTarget(SortOrder3 propertyType) {
	    target = propertyType;
	}

	/// <summary>
	/// Builds the regeneration pattern that matches the stored kind (daily, weekly, monthly or
	/// yearly) and passes the stored count to it through dcg.
	/// </summary>
	internal override DataObject CreateRecord() {
		spr571 value;
		SortOrder3 propertyType;
		value = null;
		propertyType = Target();
		switch (propertyType) {
		case SortOrder3.Daily:
			value = new DailyRegenerationPattern();
			break;
		case SortOrder3.Weekly:
			value = new WeeklyRegenerationPattern();
			break;
		case SortOrder3.Monthly:
			value = new MonthlyRegenerationPattern();
			break;
		case SortOrder3.Yearly:
			value = new YearlyRegenerationPattern();
			break;
		// Any other kind gives null, and the count is not used.
		default:
			return null;
		}

		value.dcg(GetCount());
		return value;
	}
}
