/*
 * An ObjectComparer date printed as yyyyMMdd, defaulting to the current local time.
 */
using System;

internal class EndCondition : ObjectComparer {
	private const string DateFormat = "yyyyMMdd";
	public EndCondition() : base(System.DateTime.Now, "yyyyMMdd") {}
	public EndCondition(System.DateTime value) : base(value, "yyyyMMdd") {}
}
