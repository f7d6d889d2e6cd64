/*
 * Builds list-level override formats and applies section settings while reading RTF.
 * BuildLevelFormat consumes two pending flags, then turns the current attribute list into a bullet
 * character or a number prefix and suffix, decoding two-character hex tokens through
 * DecodeHexString. ApplySectionSetting maps a keyword through a lazily built shared table to an
 * action on the current section object, which it can replace by appending a new one to Sections.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class RtfReader : IDisposable
{
	private OverrideLevelFormat BuildLevelFormat()
	{
		OverrideLevelFormat overrideLevelFormat = new OverrideLevelFormat(document);
		// Each pending flag is cleared once copied, so it affects only the next override built.
		if (formattingPending)
		{
			overrideLevelFormat.OverrideFormatting = true;
			formattingPending = false;
		}
		if (hasPendingStyle)
		{
			overrideLevelFormat.StartAt = GetCurrentListLevel().StartAt;
			overrideLevelFormat.OverrideStartAtValue = true;
			hasPendingStyle = false;
		}
		// Entry 1 holds the leading text; from index 2, entries alternate between a token and the
		// literal text after it.
		List<string> list = (List<string>)GetAttributes()[""];
		if (list.Count <= 0)
		{
			return overrideLevelFormat;
		}
		// Bullets prefer converted entry 2 and fall back to the leading text; no prefix or suffix
		// is built for them.
		if (GetCurrentListLevel().PatternType == ListPatternType.Bullet)
		{
			if (list.Count > 2 && list[2].Length > 0)
			{
				string text = ᜇ("" + list[2]);
				overrideLevelFormat.OverrideListLevel.BulletCharacter = (text != "") ? text : string.Empty;
			}
			else if (list[1].Length > 0)
			{
				overrideLevelFormat.OverrideListLevel.BulletCharacter = list[1];
			}
			return overrideLevelFormat;
		}
		StringBuilder builder = new StringBuilder();
		bool afterLevel = false;
		if (list[1].Length > 0)
		{
			builder.Append(list[1]);
		}
		for (int i = 2; i < list.Count; i += 2)
		{
			string token = list[i];
			if (ControlSymbolPattern.IsMatch(token))
			{
				int level = int.Parse(token);
				// The current level's token splits the text: earlier text becomes the prefix,
				// later text the suffix. For example, "(" then this token then ")" gives prefix
				// "(" and suffix ")".
				if (level == GetCurrentListLevel().LevelNumber)
				{
					if (builder.Length > 0)
					{
						overrideLevelFormat.OverrideListLevel.NumberPrefix = ReplaceEscapes(builder.ToString());
						builder.Length = 0;
					}
					afterLevel = true;
				}
				else
				{
					// Numbers of other levels stay in the text as literal digits.
					builder.Append("" + level);
				}
			}
			else if (GroupPattern.IsMatch(token) && token.Length == 2)
			{
				builder.Append(DecodeHexString(token));
			}
			else
			{
				builder.Append(token);
			}
			builder.Append(list[i + 1]);
		}
		if (builder.Length > 0)
		{
			if (afterLevel)
			{
				overrideLevelFormat.OverrideListLevel.NumberSufix = builder.ToString();
			}
			else
			{
				overrideLevelFormat.OverrideListLevel.NumberPrefix = builder.ToString();
			}
		}
		return overrideLevelFormat;
	}

	private string ReplaceEscapes(string A_0)
	{
		if (A_0 == null || A_0 == string.Empty)
		{
			return A_0;
		}
		string text = A_0;
		text = text.Replace("", "");
		text = text.Replace("", "");
		text = text.Replace("", "");
		text = text.Replace("", "");
		text = text.Replace("", "");
		text = text.Replace("", "");
		text = text.Replace("", "");
		text = text.Replace("", "");
		text = text.Replace("", "");
		return text;
	}

	private string DecodeHexString(string A_0)
	{
		string result = ᜆ(A_0);
		if (string.IsNullOrEmpty(result) && A_0 != "")
		{
			// When ᜆ yields nothing, the token is read as hex and passed on as one byte, so "41"
			// becomes byte 65.
			int fromBase = int.Parse(A_0, System.Globalization.NumberStyles.HexNumber);
			List<byte> list = new List<byte>();
			list.Add((byte)fromBase);
			result = ᜀ(list);
			list.Clear();
		}
		return result;
	}

	private void ApplySectionSetting(string A_0, string A_1, string A_2)
	{
		if (A_1 == null)
		{
			return;
		}
		if (KeywordTables.TokenTable161 == null)
		{
			KeywordTables.TokenTable161 = new Dictionary<string, int>(7)
			{
				{
					"",
					0
				},
				{
					"",
					1
				},
				{
					"",
					2
				},
				{
					"",
					3
				},
				{
					"",
					4
				},
				{
					"",
					5
				},
				{
					"",
					6
				}
			};
		}
		// Unknown keywords are ignored; the table is built once and shared through KeywordTables.
		if (!KeywordTables.TokenTable161.TryGetValue(A_1, out var value))
		{
			return;
		}
		spr᳢ section = currentBorder;
		switch (value)
		{
		case 0:
			// Case 0 starts a new section object, which later settings act on.
			currentBorder = new spr᳢(document);
			Sections.Add(currentBorder);
			break;
		case 1:
			currentBorder.ᜀ(Sections.Count + 1);
			break;
		case 2:
			section.ᜀ(A_2 != "");
			break;
		case 3:
			// Cases 3 to 6 each set one side from A_2 through TwipsToPoints.
			currentBorder.ᜄ().Left = TwipsToPoints(A_2);
			break;
		case 4:
			currentBorder.ᜄ().Right = TwipsToPoints(A_2);
			break;
		case 5:
			currentBorder.ᜄ().Top = TwipsToPoints(A_2);
			break;
		case 6:
			currentBorder.ᜄ().Bottom = TwipsToPoints(A_2);
			break;
		}
	}
}
