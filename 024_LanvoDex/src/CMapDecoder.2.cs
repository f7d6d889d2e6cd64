/*
 * Turns a byte string into text by inspecting the PDF objects behind a set of fields. A first pass
 * follows each referenced element to a child dictionary and stores that child's array values in
 * the static map, keyed by field name. A second pass looks at the same elements in order and hands
 * the bytes to a decoding helper, chosen by which keys the element's dictionary has and by the
 * encoding value it holds.
 */
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;

internal partial class CMapDecoder
{
	/// <summary>
	/// Replaced on each call and shared by every caller; each entry holds the field's name, trimmed
	/// of slashes, and the values from its child array.
	/// </summary>
	private static Dictionary<string, List<string>> fieldsByName;

	/// <summary>
	/// Elements is read at the same indexes as field, so it needs at least field.Count items; the
	/// result is null when field is null or no element reaches a decoding branch.
	/// </summary>
	public static string CollectFieldNames(byte[] _byteContent, PdfPageBase page, List<PdfName2> field, List<PdfObject2> Elements)
	{
		if (field == null)
			return null;

		string res = null;
		// With a null page the new, unpopulated resolver is kept.
		ObjectResolver pdf = new ObjectResolver();
		if (page is PdfPageWidget)
		{
			pdf = ((PdfPageWidget)page).Document.CrossTable;
		}
		else if (page != null)
		{
			pdf = page.Document.CrossTable;
		}

		#region Loop through elements
		// Add throws if two fields trim to the same name.
		fieldsByName = new Dictionary<string, List<string>>();
		for (int index = 0; index < field.Count; index++)
		{
			if (!(Elements[index] is PdfReference))
				continue;

			PdfReference element = Elements[index] as PdfReference;
			PdfDictionary e = pdf.GetObject(element) as PdfDictionary;
			List<string> elements = new List<string>();
			if (e.Get(PdfNamedAction.b("", 9)).ToString() == PdfNamedAction.b("", 9))
				continue;
			if (!e.HasKey("Kids"))
				continue;

			// A Kids value that is not a single reference gives a null widget here and is skipped.
			PdfReference h = e.Get("Kids") as PdfReference;
			PdfDictionary widget = pdf.GetObject(h) as PdfDictionary;
			if (widget == null)
				continue;
			if (!widget.HasKey(PdfNamedAction.b("", 9)))
				continue;

			foreach (KeyValuePair<PdfName2, PdfObject2> am in widget.Entries())
			{
				if (!am.Key.GetName().Equals(PdfNamedAction.b("", 9)))
					continue;

				PdfArray values = pdf.GetObject(am.Value) as PdfArray;
				int count = values.GetCount();
				for (int i = 0; i < count; i++)
				{
					string val;
					// Numbers become decimal text, so 65 is stored as "65"; other items lose their
					// slashes and go through DecodeName.
					if (values.GetItem(i) is PdfNumber)
					{
						PdfNumber number = values.GetItem(i) as PdfNumber;
						int code = number.GetIntValue();
						val = code.ToString();
					}
					else
					{
						val = DecodeName(values.GetItem(i).ToString().Trim('/'));
					}
					elements.Add(val);
				}
			}
			fieldsByName.Add(field[index].ToString().Trim('/'), elements);
		}
		#endregion

		// Returns at the first element that meets a branch, so later elements count only when
		// earlier ones fall through.
		for (int index = 0; index < field.Count; index++)
		{
			if (!(Elements[index] is PdfReference))
				continue;

			PdfReference element = Elements[index] as PdfReference;
			PdfDictionary s = pdf.GetObject(element) as PdfDictionary;
			// Stays empty when neither key is present, and then matches none of the names below.
			string encoding = string.Empty;
			if (s.HasKey(PdfNamedAction.b("", 9)))
			{
				encoding = s.Get(PdfNamedAction.b("", 9)).ToString();
			}
			else if (s.HasKey(PdfNamedAction.b("", 9)))
			{
				encoding = s.Get(PdfNamedAction.b("", 9)).ToString();
			}

			if (s.Get(PdfNamedAction.b("", 9)).ToString() == PdfNamedAction.b("", 9))
			{
				if (!s.HasKey(PdfNamedAction.b("", 9)))
					return DecodeResourceText(_byteContent, Elements, field, pdf);
				if (s.Get(PdfNamedAction.b("", 9)).ToString() == PdfNamedAction.b("", 9))
					return DecodeResourceText(_byteContent, Elements, field, pdf);
				return DecodeCMapText(_byteContent, page, field, Elements);
			}

			if (!s.HasKey(PdfNamedAction.b("", 9)))
				return DecodeBytes(_byteContent);

			// Any encoding in this fixed set skips CMap handling and decodes the raw bytes.
			if (encoding.Equals(PdfNamedAction.b("", 9))
				|| encoding.Equals(PdfNamedAction.b("", 9))
				|| encoding.Equals(PdfNamedAction.b("", 9))
				|| encoding.Equals(PdfNamedAction.b("", 9))
				|| encoding.Equals(PdfNamedAction.b("", 9))
				|| encoding.Equals(PdfNamedAction.b("", 9))
				|| encoding.Equals(PdfNamedAction.b("", 9))
				|| encoding.Equals(PdfNamedAction.b("", 9))
				|| encoding.Equals(PdfNamedAction.b("", 9))
				|| encoding.Equals(PdfNamedAction.b("", 9))
				|| encoding.Equals(PdfNamedAction.b("", 9))
				|| encoding.Equals(PdfNamedAction.b("", 9))
				|| encoding.Equals(PdfNamedAction.b("", 9))
				|| encoding.Equals(PdfNamedAction.b("", 9)))
			{
				return DecodeBytes(_byteContent);
			}

			if (s.HasKey(PdfNamedAction.b("", 9)))
			{
				PdfReference toUnicode = s.Get(PdfNamedAction.b("", 9)) as PdfReference;
				// The key is present but its value is not a reference.
				if (toUnicode == null)
					return DecodeCMapText(_byteContent, page, field, Elements);

				string data = s.Get(PdfNamedAction.b("", 9)).ToString();
				if (data == PdfNamedAction.b("", 9))
					return DecodeBytes(_byteContent);
				return ExtractText(_byteContent, Elements, field, pdf);
			}

			if (s.HasKey(PdfNamedAction.b("", 9)))
				return DecodeCMapText(_byteContent, page, field, Elements);
		}

		// res is never assigned, so this returns null.
		return res;
	}
}
