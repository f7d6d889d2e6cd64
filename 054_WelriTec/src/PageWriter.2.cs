/*
 * Reads every record in a container and sorts it into one of two maps, depending on whether its
 * value is one of a fixed set of theme color names. It then appends one new record and writes an
 * element into its content stream. That element holds the mapped entries, two fixed mapping
 * entries, and finally the remaining entries as overrides.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class PageWriter
{
	/// <summary>
	/// The private constructor leaves only the static members usable.
	/// </summary>
	private PageWriter()
	{
	}

	public static void WriteAll(IRecordContainer container, bool formatted)
	{
		FieldRecord record;
		XmlEscapingWriter writer;
		string text;
		// Every DecodeString call in this method uses this same second argument.
		int num = 13;
		EntryMap mapped = new EntryMap();
		EntryMap others = new EntryMap();
		IEnumerator enumerator = ((IEnumerable)container.GetRecords()).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				record = (FieldRecord)enumerator.Current;
				// A record with a null value skips the color lookup and goes to the overrides map.
				if ((text = record.GetValue()) != null)
				{
					// The table is shared static state. It is built on the first non-null value
					// seen and reused by later calls.
					if (LookupTables.ColorIndexMap == null)
					{
						Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
						dictionary.Add("a:accent1", 0);
						dictionary.Add("a:accent2", 1);
						dictionary.Add("a:accent3", 2);
						dictionary.Add("a:accent4", 3);
						dictionary.Add("a:accent5", 4);
						dictionary.Add("a:accent6", 5);
						dictionary.Add("a:folHlink", 6);
						dictionary.Add("a:tx2", 7);
						dictionary.Add("a:bg1", 8);
						LookupTables.ColorIndexMap = dictionary;
					}
					int value;
					if (LookupTables.ColorIndexMap.TryGetValue(text, out value))
					{
						// A value with index 0 ("a:accent1") is dropped from both maps. For
						// example, "a:accent2" has index 1, so it is stored in the mapped map
						// under the record's key.
						if (value != 0)
						{
							mapped[record.GetKey()] = record.GetValue();
						}
						continue;
					}
				}
				// This map is keyed by the record's name, whereas the mapped map uses its key.
				others.Add(record.GetName(), record.GetValue());
			}
		}
		finally
		{
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		// The new record is created only after the loop, so it is never sorted into either map.
		record = new FieldRecord(ValueDefaults.DecodeString(20340, num), "");
		container.GetRecords().AddRecord(record);
		writer = new XmlEscapingWriter(record.GetContentStream(), formatted);
		writer.WriteStartElement(ValueDefaults.DecodeString(20345, num));
		writer.WriteAttributeValue(ValueDefaults.DecodeString(20350, num), ValueDefaults.DecodeString(20401, num));
		// Output order is the mapped entries, then the two fixed pairs, then the overrides.
		IDictionaryEnumerator enumerator3 = mapped.GetEnumerator();
		try
		{
			while (enumerator3.MoveNext())
			{
				DictionaryEntry dictionaryEntry3 = (DictionaryEntry)enumerator3.Current;
				WriteMappingEntry((string)dictionaryEntry3.Key, (string)dictionaryEntry3.Value, writer);
			}
		}
		finally
		{
			if (enumerator3 is IDisposable disposable3)
			{
				disposable3.Dispose();
			}
		}
		WriteMappingEntry(ValueDefaults.DecodeString(20406, num), ValueDefaults.DecodeString(20424, num), writer);
		WriteMappingEntry(ValueDefaults.DecodeString(20433, num), ValueDefaults.DecodeString(20424, num), writer);
		IDictionaryEnumerator enumerator2 = others.GetEnumerator();
		try
		{
			while (enumerator2.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator2.Current;
				WriteOverrideEntry((string)dictionaryEntry.Key, (string)dictionaryEntry.Value, writer);
			}
		}
		finally
		{
			if (enumerator2 is IDisposable disposable2)
			{
				disposable2.Dispose();
			}
		}
		// Closes the element opened before the mapping entries.
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one entry as a decoded tag followed by two attributes carrying the name and the
	/// value, then a line break.
	/// </summary>
	private static void WriteMappingEntry(string name, string value, XmlEscapingWriter writer)
	{
		int num = 4;
		writer.WriteName(ValueDefaults.DecodeString(20562, num));
		writer.WriteAttributeValue(ValueDefaults.DecodeString(20569, num), name);
		writer.WriteAttributeValue(ValueDefaults.DecodeString(20578, num), value);
		writer.WriteNewLine();
	}

	/// <summary>
	/// Has the same shape as WriteMappingEntry but uses a different decoded tag and different
	/// attribute names.
	/// </summary>
	private static void WriteOverrideEntry(string name, string value, XmlEscapingWriter writer)
	{
		int num = 9;
		writer.WriteName(ValueDefaults.DecodeString(20589, num));
		writer.WriteAttributeValue(ValueDefaults.DecodeString(20606, num), name);
		writer.WriteAttributeValue(ValueDefaults.DecodeString(20624, num), value);
		writer.WriteNewLine();
	}
}
