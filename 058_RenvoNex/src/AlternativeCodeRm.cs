using System;
using System.Xml.Serialization;
using System.Collections;
using System.Globalization;
using System.IO;

internal class CalendarTextHelper
{
	internal static string UnfoldLines(string input)
	{
		input = input.Replace("\r\n ", "");
		input = input.Replace("\n ", "");
		input = input.Replace("\r\n", "\n");
		return input;
	}	
	
	internal static string NormalizeToCrLf(string input)
	{
		return input.Replace("\n", "\r\n");
	}

	internal static string FindParameterValue(string[] properties, string propertyName)
	{		
		for (int i = 0; i < properties.Length; i++)
		{
			string[] parts = properties[i].Split('=');

			// Case-insensitive name match; a part without '=' makes parts[1] throw
			// IndexOutOfRangeException.
			if (string.Compare(parts[0], propertyName, true) == 0)
				return parts[1];
		}

		return null;
	}

	internal static DateTime ParseDateTime(string input)
	{
		// The UTC marker is noted before it is dropped so the result keeps its UTC kind.
		bool isUtc = input.EndsWith("Z");
		input = input.Replace("Z", "");
		if (input.IndexOf("T") == -1)
		{
			// A date-only value gets midnight so the same 14-digit layout applies.
			input = string.Format("{0}{1}", input, "T000000");
		}

		string datetimePart = input.Replace("T", "");
		try
		{
			// Rebuilds "yyyyMMddHHmmss" as "MM-dd-yyyy HH:mm:ss", e.g. "20240115T093000" becomes
			// "01-15-2024 09:30:00"; inputs shorter than 14 digits throw
			// ArgumentOutOfRangeException, which is not caught.
			return DateTime.Parse(
				string.Format("{0}{1}{2}{3}{4}",
				datetimePart.Substring(4, 4).Insert(2, "-"),
				"-",
				datetimePart.Substring(0, 4),
				" ",
				datetimePart.Substring(8, 6).Insert(4, ":").Insert(2, ":")),
				CultureInfo.InvariantCulture,
				isUtc ? DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal : DateTimeStyles.None);
		}
		catch (FormatException)
		{
			throw new Exception(string.Format("The string of date does not correspond to iCalendar standard: '{0}'.", input));
		}					
	} 

	internal static string GetDtStart(string propertyBlock)
	{
		string startBlock = GetEventProperty(propertyBlock, "DTSTART");

		string[] startBlockValue = startBlock.Split(':');
		// A value with more than one colon, such as one carrying a TZID parameter, yields an empty
		// string.
		if (startBlockValue.Length == 2)
			return startBlockValue[1];

		return string.Empty;
	}

	internal static string GetDtEnd(string propertyBlock)
	{
		string startBlock = GetEventProperty(propertyBlock, "DTEND");

		string[] startBlockValue = startBlock.Split(':');
		if (startBlockValue.Length == 2)
			return startBlockValue[1];

		return string.Empty;
	}

	internal static string ExtractPropertyValue(string input, string propertyName)
	{
		int l = input.IndexOf(propertyName);
		int r;

		if (l == -1)
			return string.Empty;

		// Ends the slice just before the newline; with no newline the slice runs to the end of the
		// input.
		r = input.IndexOf("\n", l) - 1;

		if (r < 0)
			r = input.Length - 1;

		return input.Substring(l, r - l + 1);
	}

	internal static string GetEventProperty(string input, string propertyName)
	{
		// Searches only after the event start so properties of earlier components like VTIMEZONE
		// are skipped.
		int l = input.IndexOf("BEGIN:VEVENT");
		int r;

		if (l != -1)
		{
			l = input.IndexOf(propertyName, l);
		}
		else
		{
			return ExtractPropertyValue(input, propertyName);
		}

		if (l == -1)
			return string.Empty;

		r = input.IndexOf("\n", l) - 1;

		if (r < 0)
			r = input.Length - 1;

		return input.Substring(l, r - l + 1);
	}
}

internal class StreamStorage : SortedList
{
	private Guid _id;
	public StreamStorage() : this(Guid.Empty)
	{
	}

	// Associates the StreamStorage with the provided Guid value.        
	public StreamStorage(Guid id) : base(new NameComparer())
	{
		_id = id;
	}

	#region StreamStorage Business Methods

	/// <summary>
	/// Add a MemoryStream into the storage.
	/// </summary>
	/// <param name="key">The name by which to identify the stream.</param>
	/// <param name="content">The stream to be added.</param>
	public void AddStream(string key, MemoryStream content)
	{
		if(key == null) 
			throw new ArgumentNullException("key");
		this.Add(key, content);
	}

	/// <summary>
	/// Add a StreamStorage into the storage.
	/// </summary>
	/// <param name="key">The name by which to identify the StreamStorage.</param>
	/// <param name="content">The StreamStorage to be added.</param>
	public void AddStorage(string key, StreamStorage content)
	{
		if(key == null) 
			throw new ArgumentNullException("key");
		this.Add(key, content);
	}

	/// <summary>
	/// Get a element as a MemoryStream by its key.
	/// </summary>
	/// <param name="key">The key by which to get the element.</param>
	/// <returns>The stream got from storage.</returns>
	public MemoryStream GetStream(string key)
	{
		if(key == null) 
			throw new ArgumentNullException("key");
		// Returns null when the entry is a nested storage; a missing key throws from the indexer.
		return this[key] as MemoryStream;
	}

	/// <summary>
	/// Get a element a MemoryStream by its key.
	/// </summary>
	/// <param name="key">The key by which to get the element.</param>
	/// <returns>The stream got from storage.</returns>
	public MemoryStream GetRequiredStream(string key)
	{
		if(key == null) 
			throw new ArgumentNullException("key");
		MemoryStream stream = GetStream(key);
		if(stream == null) 
			throw new InvalidOperationException(string.Format("Cannot find stream '{0}' in the storage.", key));
		return stream;
	}

	/// <summary>
	/// Get a element as a StreamStorage by its key.
	/// </summary>
	/// <param name="key">The key by which to get the element.</param>
	/// <returns>The StreamStorage got from storage.</returns>
	public StreamStorage GetStorage(string key)
	{
		if(key == null) 
			throw new ArgumentNullException("key");
		// Throws InvalidCastException if the entry is a stream.
		return (StreamStorage)this[key];
	}

	#endregion

	#region StreamStorage Properties

	/// <summary>
	/// Gets the ID of the object. 
	/// </summary>
	public Guid GetId()
	{
		return _id;
	}

	/// <summary>
	/// Sets the ID of the object. 
	/// </summary>
	public void SetId(Guid value)
	{
		_id = value;
	}

	#endregion

	#region NameComparer

	/// <summary>
	/// Compares keys by their length first, then ordinally ignoring case.
	/// </summary>
	private class NameComparer : IComparer 
	{
		/// <summary>
		/// Orders keys by length first, so "ab" sorts before "aaa"; equal lengths then compare
		/// ordinally on upper-cased text, making keys that differ only in case equal, so adding
		/// both throws.
		/// </summary>
		int IComparer.Compare(object x, object y)
		{
			string xkey = x as string;
			string ykey = y as string;
            
			// A key that is not a string becomes null here and throws NullReferenceException; null
			// keys are rejected earlier by the public methods.
			int lengthOpration = xkey.Length.CompareTo(ykey.Length);

			if(lengthOpration != 0)
				return lengthOpration;
			// the smaller file name has higher priority
			return string.CompareOrdinal(xkey.ToUpper(), ykey.ToUpper());
		}
	}

	#endregion
}
