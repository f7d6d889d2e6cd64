/*
 * Exception for a rejected locale that records either a numeric locale id or a culture name.
 * Constructors taking only that value build the message from it, while the others take the
 * caller's message and an optional inner exception.
 */
using System;

internal class InvalidLocaleException : Exception
{
	/// <summary>
	/// Left null by the id constructors, just as localeId stays 0 in the culture-name ones.
	/// </summary>
	private string cultureName;
	private int localeId;
	public InvalidLocaleException(int localeId) : base("Invalid LocaleId: " + localeId)
	{
		this.localeId = localeId;
	}
	public InvalidLocaleException(string cultureName) : base("Invalid CultureName: " + cultureName)
	{
		this.cultureName = cultureName;
	}
	public InvalidLocaleException(int localeId, string message) : base(message)
	{
		this.localeId = localeId;
	}
	/// <summary>
	/// Reads the "localeId" and "cultureName" keys that GetObjectData writes, so the key names in
	/// both places must stay in step.
	/// </summary>
	protected InvalidLocaleException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
	{
		this.localeId = info.GetInt32("localeId");
		this.cultureName = info.GetString("cultureName");
	}
	public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
	{
		base.GetObjectData(info, context);
		info.AddValue("localeId", this.localeId);
		info.AddValue("cultureName", this.cultureName);
	}
	public InvalidLocaleException(string cultureName, string message) : base(message)
	{
		this.cultureName = cultureName;
	}
	public InvalidLocaleException(int localeId, string message, Exception innerException) : base(message, innerException)
	{
		this.localeId = localeId;
	}
	public InvalidLocaleException(string cultureName, string message, Exception innerException) : base(message, innerException)
	{
		this.cultureName = cultureName;
	}
	public string CultureName()
	{
		return this.cultureName;
	}
	public int LocaleId()
	{
		return this.localeId;
	}
}
