/*
 * Holds an ORGANIZER value as a Uri. Text goes through SetValue into a new Uri and comes back out
 * through Uri.ToString in GetValue, while the Uri constructors store the given Uri directly.
 */
using System;

/// <summary>
/// Represents an ORGANIZER property for a calendar component.
/// </summary>
internal class OrganizerProperty : CalendarProperty
{
	private Uri uri;

	public virtual Uri GetUri()
	{
		return uri;
	}

	public virtual void SetUri(Uri value)
	{
		uri = value;
	}

	public OrganizerProperty()
		: base("ORGANIZER") 
	{
	}

	public OrganizerProperty(string value)
		: base("ORGANIZER") 
	{
		SetValue(value);
	}

	public OrganizerProperty(NamedNodeList parameters, string value)
		: base("ORGANIZER", parameters) 
	{
		SetValue(value);
	}

	public OrganizerProperty(Uri value)
		: base("ORGANIZER") 
	{
		uri = value;
	}

	public OrganizerProperty(NamedNodeList parameters, Uri value)
		: base("ORGANIZER", parameters) 
	{
		uri = value;
	}

	protected internal override void SetValue(string value)
	{
		// RelativeOrAbsolute accepts text without a scheme as a relative Uri instead of rejecting
		// it; a null string still throws.
		uri = new Uri(value, UriKind.RelativeOrAbsolute);
	}

	protected internal override string GetValue()
	{
		// Throws NullReferenceException when no Uri was ever set, as after the default
		// constructor.
		return uri.ToString();
	}
}
