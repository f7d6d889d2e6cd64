/// <summary>
/// Represents an ACTION property whose value is kept as a plain string, written and read through
/// the two __n5feceb66ffc86f38d952786c overrides. The static constructor builds four shared
/// instances holding AUDIO, DISPLAY, EMAIL and PROCEDURE. The parameterless constructor leaves the
/// value null until it is set.
/// </summary>
internal class ActionProperty : CalendarProperty2 {
	public static readonly ActionProperty AudioAction;
	public static readonly ActionProperty DisplayAction;
	public static readonly ActionProperty EmailAction;
	public static readonly ActionProperty ProcedureAction;

	private string action;

	public ActionProperty() : base("ACTION") {
	}

	public ActionProperty(string value) : base("ACTION") {
		action = value;
	}

	public ActionProperty(OptionList parameters, string value) : base("ACTION", parameters) {
		action = value;
	}

	protected internal override void __n5feceb66ffc86f38d952786c(string value) {
		this.action = value;
	}

	protected internal override string __n5feceb66ffc86f38d952786c() {
		return this.action;
	}

	static ActionProperty() {
		AudioAction = new ActionProperty("AUDIO");
		DisplayAction = new ActionProperty("DISPLAY");
		EmailAction = new ActionProperty("EMAIL");
		ProcedureAction = new ActionProperty("PROCEDURE");
	}
}
