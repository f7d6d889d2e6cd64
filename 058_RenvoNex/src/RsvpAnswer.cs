/*
 * Stores an RSVP parameter as a boolean and renders it as TRUE or FALSE, with two shared
 * instances.
 */
using System;

internal class RsvpAnswer : ParameterBase
{
	private bool answer;

	public static readonly RsvpAnswer Affirmative;

	public static readonly RsvpAnswer Negative;

	/// <summary>
	/// bool.Parse ignores case, and throws on null or other text.
	/// </summary>
	public RsvpAnswer(string value)
		: this(bool.Parse(value))
	{
	}

	public RsvpAnswer(bool value)
		: base("RSVP")
	{
		answer = value;
	}

	private bool GetAnswer()
	{
		return answer;
	}

	protected internal override string __n5feceb66ffc86f38d952786c()
	{
		// For example, true becomes "True", then "TRUE".
		return GetAnswer().ToString().ToUpper();
	}

	static RsvpAnswer()
	{
		Affirmative = new RsvpAnswer("TRUE");
		Negative = new RsvpAnswer("FALSE");
	}
}
