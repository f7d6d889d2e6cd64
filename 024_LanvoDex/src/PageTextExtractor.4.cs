using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;

internal partial class PageTextExtractor
{
	private static int EntryTotal;

	private static Dictionary<string, List<string>> GroupedEntries;

	public static string ExtractPageText(byte[] data, PdfPageBase page, List<PdfName> names, List<IVisibility> references)
	{
		if (names == null)
		{
			return null;
		}
		string text = null;
		PdfDocumentWriter crossTable = new PdfDocumentWriter();
		if (page is PdfPageWidget)
		{
			crossTable = (page as PdfPageWidget).Document.CrossTable;
		}
		else if (page != null)
		{
			crossTable = page.Document.CrossTable;
		}
		GroupedEntries = new Dictionary<string, List<string>>();
		for (int i = 0; i < names.Count; i++)
		{
			if (!(references[i] is PdfReference))
			{
				continue;
			}
			PdfReference fontReference = references[i] as PdfReference;
			PdfDictionary fontDictionary = crossTable.ResolveObject(fontReference) as PdfDictionary;
			List<string> list = new List<string>();
			if (fontDictionary.GetValue(PdfNamedAction.b("", 18)).ToString() == PdfNamedAction.b("", 18))
			{
				continue;
			}
			if (!fontDictionary.ContainsKey(PdfNamedAction.b("", 18)))
			{
				continue;
			}
			PdfReference encodingReference = fontDictionary.GetValue(PdfNamedAction.b("", 18)) as PdfReference;
			PdfDictionary encodingDictionary = crossTable.ResolveObject(encodingReference) as PdfDictionary;
			if (encodingDictionary == null || !encodingDictionary.ContainsKey(PdfNamedAction.b("", 18)))
			{
				continue;
			}
			foreach (KeyValuePair<PdfName, IVisibility> entry in encodingDictionary.GetItems())
			{
				if (!entry.Key.GetEncodedValue().Equals(PdfNamedAction.b("", 18)))
				{
					continue;
				}
				PdfArray pdfArray = crossTable.ResolveObject(entry.Value) as PdfArray;
				int count = pdfArray.GetCount();
				for (int j = 0; j < count; j++)
				{
					string text3;
					if (pdfArray.GetItem(j) is PdfNumber)
					{
						PdfNumber pdfNumber = pdfArray.GetItem(j) as PdfNumber;
						int num = pdfNumber.GetIntValue();
						text3 = num.ToString();
					}
					else
					{
						text3 = DecodeName(pdfArray.GetItem(j).ToString().Trim(new char[]
						{
							'/'
						}));
					}
					list.Add(text3);
				}
			}
			GroupedEntries.Add(names[i].ToString().Trim(new char[]
			{
				'/'
			}), list);
		}
		for (int i = 0; i < names.Count; i++)
		{
			if (!(references[i] is PdfReference))
			{
				continue;
			}
			PdfReference pdfReferenceHolder = references[i] as PdfReference;
			PdfDictionary pdfDictionary = crossTable.ResolveObject(pdfReferenceHolder) as PdfDictionary;
			string subtype = string.Empty;
			if (pdfDictionary.ContainsKey(PdfNamedAction.b("", 18)))
			{
				subtype = pdfDictionary.GetValue(PdfNamedAction.b("", 18)).ToString();
			}
			else if (pdfDictionary.ContainsKey(PdfNamedAction.b("", 18)))
			{
				subtype = pdfDictionary.GetValue(PdfNamedAction.b("", 18)).ToString();
			}
			if (pdfDictionary.GetValue(PdfNamedAction.b("", 18)).ToString() == PdfNamedAction.b("", 18))
			{
				if (!pdfDictionary.ContainsKey(PdfNamedAction.b("", 18)) || pdfDictionary.GetValue(PdfNamedAction.b("", 18)).ToString() == PdfNamedAction.b("", 18))
				{
					return ExtractText(data, references, names, crossTable);
				}
				return ExtractText(data, page, names, references);
			}
			if (!pdfDictionary.ContainsKey(PdfNamedAction.b("", 18)))
			{
				return ExtractText(data);
			}
			if (subtype.Equals(PdfNamedAction.b("", 18)) || subtype.Equals(PdfNamedAction.b("", 18)) || subtype.Equals(PdfNamedAction.b("", 18)) || subtype.Equals(PdfNamedAction.b("", 18)) || subtype.Equals(PdfNamedAction.b("", 18)) || subtype.Equals(PdfNamedAction.b("", 18)) || subtype.Equals(PdfNamedAction.b("", 18)) || subtype.Equals(PdfNamedAction.b("", 18)) || subtype.Equals(PdfNamedAction.b("", 18)) || subtype.Equals(PdfNamedAction.b("", 18)) || subtype.Equals(PdfNamedAction.b("", 18)) || subtype.Equals(PdfNamedAction.b("", 18)) || subtype.Equals(PdfNamedAction.b("", 18)) || subtype.Equals(PdfNamedAction.b("", 18)))
			{
				return ExtractText(data);
			}
			if (pdfDictionary.ContainsKey(PdfNamedAction.b("", 18)))
			{
				PdfReference toUnicode = pdfDictionary.GetValue(PdfNamedAction.b("", 18)) as PdfReference;
				if (!PdfReference.AreNotEqual(toUnicode, null))
				{
					return ExtractText(data, page, names, references);
				}
				string text2 = pdfDictionary.GetValue(PdfNamedAction.b("", 18)).ToString();
				if (text2 == PdfNamedAction.b("", 18))
				{
					return ExtractText(data);
				}
				return ExtractContentText(data, references, names, crossTable);
			}
			if (pdfDictionary.ContainsKey(PdfNamedAction.b("", 18)))
			{
				return ExtractText(data, page, names, references);
			}
		}
		return text;
	}

	internal static string ExtractContentText(byte[] data, List<IVisibility> references, List<PdfName> names, PdfDocumentWriter crossTable)
	{
		string encoding = string.Empty;
		if (data == null || data.Length == 0)
		{
			return PdfNamedAction.b("", 12);
		}
		string result;
		try
		{
			string text = string.Empty;
			bool inTextObject = false;
			bool escaped = false;
			int stringState = 0;
			string lastLine = "";
			string currentLine = "";
			char[] array = new char[EntryTotal];
			for (int i = 0; i < EntryTotal; i++)
			{
				array[i] = ' ';
			}
			for (int num = 0; num < data.Length; num++)
			{
				char c = (char)data[num];
				string[] fontOperators = new string[]
				{
					PdfNamedAction.b("", 12)
				};
				if (EndsWithAny(fontOperators, array))
				{
					int slashIndex = 0;
					int operatorIndex = 0;
					for (int p = 0; p < array.Length; p++)
					{
						if (array[p] == '/')
						{
							slashIndex = p;
						}
						else if (array[p] == 'f' && array[p - 1] == 'T')
						{
							operatorIndex = p;
							break;
						}
					}
					string text3 = new string(array);
					string substring = text3.Substring(slashIndex + 1, operatorIndex - 1 - slashIndex);
					int num7 = substring.IndexOf(' ');
					string fontName = substring.Substring(0, num7);
					if (names.Contains(PdfName.Parse(fontName)))
					{
						PdfReference fontReference = references[names.IndexOf(PdfName.Parse(fontName))] as PdfReference;
						PdfDictionary pdfDictionary = crossTable.ResolveObject(fontReference) as PdfDictionary;
						if (pdfDictionary.GetValue(PdfNamedAction.b("", 12)).ToString() == PdfNamedAction.b("", 12))
						{
							encoding = PdfNamedAction.b("", 12);
						}
						else if (pdfDictionary.GetValue(PdfNamedAction.b("", 12)).ToString() == PdfNamedAction.b("", 12))
						{
							encoding = PdfNamedAction.b("", 12);
						}
						else if (pdfDictionary.GetValue(PdfNamedAction.b("", 12)).ToString() == PdfNamedAction.b("", 12))
						{
							encoding = PdfNamedAction.b("", 12);
						}
					}
				}
				if (inTextObject)
				{
					if (stringState == 0)
					{
						string[] lineOperators = new string[]
						{
							PdfNamedAction.b("", 12),
							PdfNamedAction.b("", 12)
						};
						if (EndsWithAny(lineOperators, array))
						{
							string text4 = new string(array);
							int num4 = text4.IndexOf(' ');
							int num5 = text4.LastIndexOf(' ');
							currentLine = text4.Substring(num4, num5 - num4);
							if (currentLine != lastLine)
							{
								text += Environment.NewLine;
							}
							lastLine = currentLine;
						}
						else if (data[num - 1] != 10)
						{
							string[] breakOperators = new string[]
							{
								PdfNamedAction.b("", 12),
								PdfNamedAction.b("", 12),
								PdfNamedAction.b("", 12)
							};
							if (EndsWithAny(breakOperators, array))
							{
								text += Environment.NewLine;
							}
						}
					}
					string[] endOperators = new string[]
					{
						PdfNamedAction.b("", 12)
					};
					if (stringState == 0 && EndsWithAny(endOperators, array))
					{
						inTextObject = false;
						text += PdfNamedAction.b("", 12);
					}
					else if (c == '(' && stringState == 0 && !escaped)
					{
						stringState = 1;
					}
					else if (c == ')' && stringState == 1 && !escaped)
					{
						stringState = 0;
					}
					else if (stringState == 1)
					{
						if (c == '\\' && !escaped)
						{
							escaped = true;
						}
						else
						{
							if (encoding == PdfNamedAction.b("", 12))
							{
								text += c.ToString();
							}
							else if ((c < '\u0003' || c > 'a') && (c < 'c' || c >= '\u00e2'))
							{
								if (array[EntryTotal - 1] == '\0')
								{
									text += PdfNamedAction.b("", 12);
								}
							}
							else
							{
								c = (char)(c + 29);
								text += c.ToString();
							}
							escaped = false;
						}
					}
				}
				for (int j = 0; j < EntryTotal - 1; j++)
				{
					array[j] = array[j + 1];
				}
				array[EntryTotal - 1] = c;
				if (!inTextObject)
				{
					string[] beginOperators = new string[]
					{
						PdfNamedAction.b("", 12)
					};
					if (EndsWithAny(beginOperators, array))
					{
						inTextObject = true;
					}
				}
			}
			result = text;
		}
		catch
		{
			result = PdfNamedAction.b("", 12);
		}
		return result;
	}
}
