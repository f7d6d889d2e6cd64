/*
 * Helpers that read named entries from PDF dictionaries and decode form-field text.
 * ObtainPrimitive and the public ObtainText take a dictionary, or an indirect entry resolved to
 * one, and fetch a named value; ObtainResource copies a dictionary's Resources entries. The
 * private ObtainText joins content strings and decodes them with the font decoder keyed by
 * CurrentKey, which ObtainFormFieldName sets from the content line holding "/FormFieldName". When
 * that decoder's own maps are empty, it borrows maps from another form widget's font with the same
 * name.
 */
using System.Collections.Generic;

namespace LanvoDex
{
	public abstract partial class PdfPageBase
	{
		/// <summary>
		/// The primitive must be a dictionary or an IndirectObjectEntry; anything else makes the
		/// cast null and the GetOrCreateObject call throws.
		/// </summary>
		internal IEnabledState ObtainPrimitive(IEnabledState primitive, string entityName)
		{
			PdfObjectDictionary dictionary = primitive as PdfObjectDictionary;
			if(dictionary == null)
			{
				dictionary = (primitive as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
			}
			if(dictionary != null && dictionary.ContainsName(entityName))
			{
				return dictionary.GetValue(entityName);
			}
			return null;
		}

		/// <summary>
		/// Only PdfName and PdfString values give text; any other value type, or a missing name,
		/// gives null.
		/// </summary>
		internal string ObtainText(IEnabledState primitive, string entityName)
		{
			PdfObjectDictionary dictionary = primitive as PdfObjectDictionary;
			if(dictionary == null)
			{
				dictionary = (primitive as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
			}
			if(dictionary.ContainsName(entityName))
			{
				IEnabledState value = dictionary.GetValue(entityName);
				if(value is PdfName)
				{
					return (value as PdfName).Encoded();
				}
				if(value is PdfString)
				{
					return (value as PdfString).GetText();
				}
			}
			return null;
		}

		/// <summary>
		/// Any exception during decoding is caught and turns the result into null, so callers see
		/// null for both failure and a null decode.
		/// </summary>
		private string ObtainText(string[] contents, string text, LanvoDex.Exporting.PdfPageResources resources)
		{
			string newText;
			try
			{
				string contentText = string.Join("", contents);
				// With no resource for the current field key, the joined text comes back
				// undecoded.
				if (!resources.ContainsKey(CurrentKey))
				{
					return contentText;
				}
				PdfFontDecoder decoder = pageResources[CurrentKey] as PdfFontDecoder;
				decoder.Resources();

				PdfFontDecoder matchedDecoder = null;
				bool hasFontMap = decoder.TryLoadFontMap();
				int mapCount = decoder.UnicodeMap().Count;
				if (mapCount == 0)
				{
					mapCount = decoder.NameMap().Count;
				}
				// The map search runs only when the font map loaded but neither the Unicode nor
				// the name map has entries.
				if (hasFontMap && mapCount == 0)
				{
					List<PdfObjectDictionary> fontResources = new List<PdfObjectDictionary>();
					foreach (PdfFontDecoder widget in FormWidgets)
					{
						fontResources.Add(widget.Resources());
					}
					if (fontResources.Contains(decoder.Resources()))
					{
						List<PdfFontDecoder> otherDecoders = new List<PdfFontDecoder>();
						// The decoder's own resources are dropped so it cannot be matched to
						// itself.
						fontResources.Remove(decoder.Resources());
						foreach (PdfObjectDictionary fontResource in fontResources)
						{
							otherDecoders.Add(new PdfFontDecoder(fontResource));
						}
						string fontName = decoder.FontName();
						// The base name is read the same way for each candidate below, so the
						// comparisons are like for like.
						string baseName = ObtainText(decoder.Resources(), "");
						System.Drawing.FontStyle fontStyle = decoder.Style();

						List<PdfFontDecoder> sameName = new List<PdfFontDecoder>();
						foreach (PdfFontDecoder other in otherDecoders)
						{
							// TryLoadFontMap runs on every candidate before the name test, so each
							// candidate's maps are loaded before they are checked.
							bool loaded = other.TryLoadFontMap();
							if (other.FontName() == fontName && loaded)
							{
								sameName.Add(other);
							}
						}

						List<PdfFontDecoder> sameStyle = new List<PdfFontDecoder>();
						if (sameName.Count > 0)
						{
							foreach (PdfFontDecoder candidate in sameName)
							{
								System.Drawing.FontStyle candidateStyle = candidate.Style();
								if (candidateStyle == fontStyle)
								{
									sameStyle.Add(candidate);
								}
							}
						}

						List<PdfFontDecoder> sameBaseName = new List<PdfFontDecoder>();
						if (sameName.Count > 0)
						{
							foreach (PdfFontDecoder candidate in sameName)
							{
								string candidateBaseName = ObtainText(candidate.Resources(), "");
								if (candidateBaseName == baseName)
								{
									sameBaseName.Add(candidate);
								}
							}
						}

						List<PdfFontDecoder> sameBaseNameAndStyle = new List<PdfFontDecoder>();
						if (sameName.Count > 0)
						{
							foreach (PdfFontDecoder candidate in sameName)
							{
								string candidateBaseName = ObtainText(candidate.Resources(), "");
								System.Drawing.FontStyle candidateStyle = candidate.Style();
								if (candidateBaseName == baseName && candidateStyle == fontStyle)
								{
									sameBaseNameAndStyle.Add(candidate);
								}
							}
						}

						// Tiers are tried from strictest to loosest, but only the first candidate
						// of the first non-empty tier is checked. For example, if sameBaseName
						// holds A and B and A has empty maps, matchedDecoder stays null even when
						// B has maps, and sameStyle is never tried.
						if (sameBaseNameAndStyle.Count > 0)
						{
							PdfFontDecoder first = sameBaseNameAndStyle[0];
							if (first.UnicodeMap().Count > 0 || first.NameMap().Count > 0)
							{
								matchedDecoder = first;
							}
						}
						else if (sameBaseName.Count > 0)
						{
							PdfFontDecoder first = sameBaseName[0];
							if (first.UnicodeMap().Count > 0 || first.NameMap().Count > 0)
							{
								matchedDecoder = first;
							}
						}
						else if (sameStyle.Count > 0)
						{
							PdfFontDecoder first = sameStyle[0];
							if (first.UnicodeMap().Count > 0 || first.NameMap().Count > 0)
							{
								matchedDecoder = first;
							}
						}
						else if (sameName.Count > 0)
						{
							PdfFontDecoder first = sameName[0];
							if (first.UnicodeMap().Count > 0 || first.NameMap().Count > 0)
							{
								matchedDecoder = first;
							}
						}
					}
				}
				if (matchedDecoder != null)
				{
					// Borrowed maps decode the text; otherwise the decoder falls back to its own
					// font-name decoding.
					contentText = decoder.DecodeText(contentText, matchedDecoder.UnicodeMap(), matchedDecoder.NameMap());
				}
				else
				{
					contentText = decoder.DecodeFontName(contentText);
				}
				newText = contentText;
			}
			catch
			{
				newText = null;
			}
			return newText;
		}

		private void ObtainFormFieldName(string[] contents)
		{
			for (int i = 0; i < contents.Length; i++)
			{
				if (contents[i].Contains("/FormFieldName"))
				{
					// The key is the first matching line with the marker removed; with no match,
					// CurrentKey keeps its earlier value.
					CurrentKey = contents[i].Replace("/FormFieldName", "");
					break;
				}
			}
		}

		internal Dictionary<PdfName, IEnabledState> ObtainResource(PdfObjectDictionary dictionary)
		{
			Dictionary<PdfName, IEnabledState> dic;
			// Only a Resources value held directly as a dictionary counts; any other value, or no
			// Resources entry, returns null.
			if (dictionary != null && dictionary.ContainsName("Resources") && dictionary.GetValue("Resources") is PdfObjectDictionary)
			{
				PdfObjectDictionary pdfDic = dictionary.GetValue("Resources") as PdfObjectDictionary;
				List<IEnabledState> valueLists = new List<IEnabledState>();
				List<PdfName> keyLists = new List<PdfName>();
				Dictionary<PdfName, IEnabledState> ResourceDic = pdfDic.GetEntries();
				dic = new Dictionary<PdfName, IEnabledState>();
				foreach (KeyValuePair<PdfName, IEnabledState> kvp in ResourceDic)
				{
					keyLists.Add(kvp.Key);
					valueLists.Add(kvp.Value);
					// Entries are copied into a new Dictionary, so adding or removing keys in the
					// result leaves the dictionary returned by GetEntries unchanged.
					dic.Add(kvp.Key, kvp.Value);
				}
				return dic;
			}

			return null;
		}
	}
}
