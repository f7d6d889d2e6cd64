/*
 * Builds a name-keyed lookup from one entry of the document catalog, and reads a text label from a
 * field dictionary. LoadDestinations finds that catalog entry, following an indirect reference
 * when needed. It may step one level into a nested dictionary, then flattens the entries into a
 * ResourceDictionary2 with references resolved. BuildLabel reads a string value from the field
 * dictionary it is given.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class GraphicsRenderer : System.IDisposable, DocumentContext3
{
	/// <summary>
	/// Returns a new ResourceDictionary2 on each call, which stays empty when the catalog lacks the
	/// entry.
	/// </summary>
	private ResourceDictionary2 LoadDestinations()
	{
		ResourceDictionary2 resourceDictionary = new ResourceDictionary2();
		if (!Document.GetPdfDocument().Document.Catalog.ContainsKey(PdfNamedAction.b("یٸٵ۷ٵۧۻ۹۸ۿۡۥٹ۹۷۶ٻٵ۳۸ۻۻ", 4)))
		{
			return resourceDictionary;
		}
		PdfDictionary pdfDictionary = null;
		// The catalog value may be stored inline or as an indirect object; both forms become a
		// PdfDictionary, and any other type leaves pdfDictionary null.
		if (Document.GetPdfDocument().Document.Catalog.GetValue(PdfNamedAction.b("یٸٵ۷ٵۧۻ۹۸ۿۡۥٹ۹۷۶ٻٵ۳۸ۻۻ", 4)) is PdfDictionary)
		{
			pdfDictionary = Document.GetPdfDocument().Document.Catalog.GetValue(PdfNamedAction.b("یٸٵ۷ٵۧۻ۹۸ۿۡۥٹ۹۷۶ٻٵ۳۸ۻۻ", 4)) as PdfDictionary;
		}
		else if (Document.GetPdfDocument().Document.Catalog.GetValue(PdfNamedAction.b("یٸٵ۷ٵۧۻ۹۸ۿۡۥٹ۹۷۶ٻٵ۳۸ۻۻ", 4)) is PdfReference)
		{
			pdfDictionary = (Document.GetPdfDocument().Document.Catalog.GetValue(PdfNamedAction.b("یٸٵ۷ٵۧۻ۹۸ۿۡۥٹ۹۷۶ٻٵ۳۸ۻۻ", 4)) as PdfReference).Resolve() as PdfDictionary;
		}
		// When the dictionary holds the nested key, the walk continues in that child dictionary
		// instead.
		if (pdfDictionary != null && pdfDictionary.ContainsKey(PdfNamedAction.b("ۿۭۢۢۨۤۤۺۣۺۥ۹ۢ۹ۭۢۧ۶۶۷۸۳ۢۮ", 4)))
		{
			pdfDictionary = pdfDictionary.GetValue(PdfNamedAction.b("ۿۭۢۢۨۤۤۺۣۺۥ۹ۢ۹ۭۢۧ۶۶۷۸۳ۢۮ", 4)) as PdfDictionary;
		}
		// Any exception in the walk is swallowed, including the one raised when pdfDictionary is
		// null; entries added before the failure are kept and returned.
		try
		{
			foreach (KeyValuePair<PdfName, IStatusHolder> item in pdfDictionary.Items())
			{
				if (item.Key.Value == PdfNamedAction.b("ۿۭۢۢۨۤۤۺۣۺۥ۹ۢ۹ۭۢۧ۶۶۷۸۳ۢۮ", 4) || item.Key.Value == PdfNamedAction.b("ۿۭۢۢۨۤۤۺۣۺۥ۹ۢ۹ۭۢۧ۶۶۷۸۳ۢۮ", 4))
				{
					IStatusHolder pdfPrimitive = item.Value;
					// The child value becomes a dictionary whether it is stored directly or as a
					// reference, and its entries are flattened into the result under their own
					// names.
					PdfDictionary pdfDictionary2 = (pdfPrimitive is PdfReference) ? ((pdfPrimitive as PdfReference).Resolve() as PdfDictionary) : (pdfPrimitive as PdfDictionary);
					foreach (KeyValuePair<PdfName, IStatusHolder> item2 in pdfDictionary2.Items())
					{
						IStatusHolder pdfPrimitive2 = item2.Value;
						// References are resolved before storing, so consumers receive the direct
						// object.
						if (pdfPrimitive2 is PdfReference)
						{
							pdfPrimitive2 = (pdfPrimitive2 as PdfReference).Resolve();
						}
						if (item.Key.Value == PdfNamedAction.b("ۿۭۢۢۨۤۤۺۣۺۥ۹ۢ۹ۭۢۧ۶۶۷۸۳ۢۮ", 4) && Document != null)
						{
							// With a document present, each value is wrapped in a
							// TextOperandParser bound to that document rather than stored raw.
							resourceDictionary.Add(item2.Key.Value, new TextOperandParser(Document.GetPdfDocument(), pdfPrimitive2));
						}
						else
						{
							resourceDictionary.Add(item2.Key.Value, pdfPrimitive2);
						}
					}
				}
				else
				{
					// Top-level entries outside the matched key are copied with references
					// resolved.
					IStatusHolder pdfPrimitive3 = item.Value;
					if (pdfPrimitive3 is PdfReference)
					{
						pdfPrimitive3 = (pdfPrimitive3 as PdfReference).Resolve();
					}
					resourceDictionary.Add(item.Key.Value, pdfPrimitive3);
				}
			}
		}
		catch (Exception)
		{
		}
		return resourceDictionary;
	}

	/// <summary>
	/// Returns null when the key is absent or its value is not a PdfString.
	/// </summary>
	private string BuildLabel(PdfDictionary fieldDictionary)
	{
		string text = null;
		PdfString pdfString = null;
		// When the key is present, its string value is returned at once, without reading any other
		// entries.
		if (fieldDictionary.ContainsKey(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2)))
		{
			pdfString = fieldDictionary.GetValue(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2)) as PdfString;
			if (pdfString != null)
			{
				text = pdfString.Value;
			}
			return text;
		}
		if (!fieldDictionary.ContainsKey(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2)))
		{
			pdfString = fieldDictionary.GetValue(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2)) as PdfString;
			if (pdfString != null)
			{
				text = pdfString.Value;
			}
			return text;
		}
		PdfDictionary pdfDictionary = (fieldDictionary.GetValue(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2)) as PdfReference).Resolve() as PdfDictionary;
		while (pdfDictionary.ContainsKey(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2)))
		{
			if (pdfDictionary.ContainsKey(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2)))
			{
				if (text == null)
				{
					text = (pdfDictionary.GetValue(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2)) as PdfString).Value;
				}
				else
				{
					text = string.Format(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2), (pdfDictionary.GetValue(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2)) as PdfString).Value, text);
				}
			}
			pdfDictionary = (pdfDictionary.GetValue(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2)) as PdfReference).Resolve() as PdfDictionary;
		}
		if (pdfDictionary.ContainsKey(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2)))
		{
			if (text == null)
			{
				text = (pdfDictionary.GetValue(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2)) as PdfString).Value;
			}
			else
			{
				text = string.Format(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2), (pdfDictionary.GetValue(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2)) as PdfString).Value, text);
			}
			text += string.Format(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2), (fieldDictionary.GetValue(PdfNamedAction.b("ۨۿۢ۹۹۳ۧ", 2)) as PdfString).Value);
		}
		return text;
	}
}
