/*
 * Turns raw bytes plus parallel lists of field names and values into text by reading field
 * dictionaries from the page's document cross table. A first pass fills the static fieldValues
 * map: for each referenced field with a suitable options dictionary, it collects the elements of
 * an array inside that dictionary as strings, keyed by the field name. A second pass inspects the
 * referenced field dictionaries in order. The first one whose keys and values match a branch picks
 * one of ExtractText, ReadFormFields, ParseBytesToText or ParseText, and that result is returned.
 */
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;

internal partial class ByteTextParser
{
	/// <summary>
	/// Maps a field name, with '/' trimmed from both ends, to the strings read from its array;
	/// replaced by a new map on every call.
	/// </summary>
	private static Dictionary<string, List<string>> fieldValues;
	private static List<string> pendingNames;

	public static string ReadFieldValue(byte[] data, PdfPageBase page, List<PdfName> names, List<IStatusHolder> values)
	{
		// Null names ends the call before any lookup; values is indexed in step with names, so it
		// must hold at least as many entries.
		if (names == null)
		{
			return null;
		}
		string result = null;
		// A fresh table is kept when page is null; a widget page is cast first so its own Document
		// property supplies the table.
		PdfCrossTable crossTable = new PdfCrossTable();
		if (page is PdfPageWidget)
		{
			crossTable = (page as PdfPageWidget).Document.CrossTable;
		}
		else if (page != null)
		{
			crossTable = page.Document.CrossTable;
		}
		fieldValues = new Dictionary<string, List<string>>();
		for (int i = 0; i < names.Count; i++)
		{
			// Only indirect references are resolved; direct objects are skipped here and again in
			// the second pass.
			if (!(values[i] is PdfReference))
			{
				continue;
			}
			PdfDictionary fieldDictionary = crossTable.GetObject(values[i]) as PdfDictionary;
			List<string> list = new List<string>();
			if (fieldDictionary.GetValue(PdfNamedAction.b("", 4)).ToString() != PdfNamedAction.b("", 4) && fieldDictionary.ContainsKey(PdfNamedAction.b("", 4)))
			{
				PdfReference reference = fieldDictionary.GetValue(PdfNamedAction.b("", 4)) as PdfReference;
				PdfDictionary options = crossTable.GetObject(reference) as PdfDictionary;
				if (options != null && options.ContainsKey(PdfNamedAction.b("", 4)))
				{
					foreach (KeyValuePair<PdfName, IStatusHolder> item in options.GetItems())
					{
						if (item.Key.GetName().Equals(PdfNamedAction.b("", 4)))
						{
							PdfArray array = crossTable.GetObject(item.Value) as PdfArray;
							int count = array.GetCount();
							for (int j = 0; j < count; j++)
							{
								string text;
								if (array.GetElement(j) is NumericPrimitive)
								{
									NumericPrimitive number = array.GetElement(j) as NumericPrimitive;
									// Numbers are stored as decimal integer text, so a value of 3
									// becomes "3".
									int intValue = number.IntValue;
									text = intValue.ToString();
								}
								else
								{
									// Other elements lose '/' from both ends before
									// ResolveActionName maps them.
									text = ResolveActionName(array.GetElement(j).ToString().Trim('/'));
								}
								list.Add(text);
							}
						}
					}
					// Dictionary.Add throws ArgumentException on a repeated key, so names such as
					// /A and A, which both trim to A, cannot both be added.
					fieldValues.Add(names[i].ToString().Trim('/'), list);
				}
			}
		}
		// Each branch below returns, so a later field is examined only when no branch matched an
		// earlier one.
		for (int i = 0; i < names.Count; i++)
		{
			if (!(values[i] is PdfReference))
			{
				continue;
			}
			PdfDictionary fieldDictionary = crossTable.GetObject(values[i]) as PdfDictionary;
			string fieldType = string.Empty;
			if (fieldDictionary.ContainsKey(PdfNamedAction.b("", 4)))
			{
				fieldType = fieldDictionary.GetValue(PdfNamedAction.b("", 4)).ToString();
			}
			else if (fieldDictionary.ContainsKey(PdfNamedAction.b("", 4)))
			{
				fieldType = fieldDictionary.GetValue(PdfNamedAction.b("", 4)).ToString();
			}
			if (fieldDictionary.GetValue(PdfNamedAction.b("", 4)).ToString() == PdfNamedAction.b("", 4))
			{
				if (!fieldDictionary.ContainsKey(PdfNamedAction.b("", 4)) || fieldDictionary.GetValue(PdfNamedAction.b("", 4)).ToString() == PdfNamedAction.b("", 4))
				{
					return ExtractText(data, values, names, crossTable);
				}
				return ReadFormFields(data, page, names, values);
			}
			if (!fieldDictionary.ContainsKey(PdfNamedAction.b("", 4)))
			{
				return ParseBytesToText(data);
			}
			// Any of these type names sends the whole byte array to the plain byte parser.
			if (fieldType.Equals(PdfNamedAction.b("", 4))
				|| fieldType.Equals(PdfNamedAction.b("", 4))
				|| fieldType.Equals(PdfNamedAction.b("", 4))
				|| fieldType.Equals(PdfNamedAction.b("", 4))
				|| fieldType.Equals(PdfNamedAction.b("", 4))
				|| fieldType.Equals(PdfNamedAction.b("", 4))
				|| fieldType.Equals(PdfNamedAction.b("", 4))
				|| fieldType.Equals(PdfNamedAction.b("", 4))
				|| fieldType.Equals(PdfNamedAction.b("", 4))
				|| fieldType.Equals(PdfNamedAction.b("", 4))
				|| fieldType.Equals(PdfNamedAction.b("", 4))
				|| fieldType.Equals(PdfNamedAction.b("", 4))
				|| fieldType.Equals(PdfNamedAction.b("", 4))
				|| fieldType.Equals(PdfNamedAction.b("", 4)))
			{
				return ParseBytesToText(data);
			}
			if (fieldDictionary.ContainsKey(PdfNamedAction.b("", 4)))
			{
				PdfReference parent = fieldDictionary.GetValue(PdfNamedAction.b("", 4)) as PdfReference;
				// When the entry is missing or not a reference, the cast yields null and
				// form-field reading is used instead.
				if (!PdfReference.NotEquals(parent, null))
				{
					return ReadFormFields(data, page, names, values);
				}
				string value = fieldDictionary.GetValue(PdfNamedAction.b("", 4)).ToString();
				if (value == PdfNamedAction.b("", 4))
				{
					return ParseBytesToText(data);
				}
				return ParseText(data, values, names, crossTable);
			}
			if (fieldDictionary.ContainsKey(PdfNamedAction.b("", 4)))
			{
				return ReadFormFields(data, page, names, values);
			}
		}
		// Still null when no referenced field reached a branch that returns.
		return result;
	}
}
