/*
 * Exception carrying either a locale id or a culture name, whichever its constructor receives,
 * with accessor methods returning each.
 */
#pragma warning disable 1591

using System;

using System.Runtime.Serialization;

internal class CultureException : Exception
{
	/// <summary>
	/// Stays null when a locale-id constructor is used.
	/// </summary>
	private string cultureName;

	/// <summary>
	/// Stays 0 when a culture-name constructor is used.
	/// </summary>
	private int localeId;

	/// <summary>
	/// The message is the fixed prefix plus the id, so 1033 gives "Invalid LocaleId: 1033".
	/// </summary>
	public CultureException(int localeId) : base(string.Concat("Invalid LocaleId: ", localeId))
	{
		this.localeId = localeId;
	}

	public CultureException(string cultureName) : base(string.Concat("Invalid CultureName: ", cultureName))
	{
		this.cultureName = cultureName;
	}

	public CultureException(int localeId, string message) : base(message)
	{
		this.localeId = localeId;
	}

	/// <summary>
	/// Restores both fields from entries named "localeId" and "cultureName"; GetInt32 and GetString
	/// throw if an entry is missing.
	/// </summary>
	protected CultureException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
		localeId = info.GetInt32("localeId");
		cultureName = info.GetString("cultureName");
	}

	public CultureException(string cultureName, string message) : base(message)
	{
		this.cultureName = cultureName;
	}

	public CultureException(int localeId, string message, Exception innerException) : base(message, innerException)
	{
		this.localeId = localeId;
	}

	public CultureException(string cultureName, string message, Exception innerException) : base(message, innerException)
	{
		this.cultureName = cultureName;
	}

	public string CultureName()
	{
		return cultureName;
	}

	public int LocaleId()
	{
		return localeId;
	}
}
