/*
 * Part of the RTF reader that turns parsed control words into document settings. It copies list
 * style and level attributes between list definitions, updates a section's page and line
 * numbering, selects the text encoding and decoder for code pages, builds font table entries and
 * passes colour components on. Each Apply method receives a control word with its textual
 * parameter and switches on the word. Numeric parameters are parsed with Convert, so a non-numeric
 * parameter throws a FormatException. Code page and font charset handling share the
 * codePageEncoding and decoder fields through SetEncoding, so a charset met in the font table
 * changes how later text is decoded.
 */
using System;
using System.Text;
using System.Drawing.Imaging;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Converters;

namespace WelriTec
{
	//RtfReader- to read Rtf files
	internal partial class RtfReader : IDisposable
	{

		//reads ListStyle attributes
		private void CopyListStyle(ListStyle styleListStyle, ListStyle docListStyle)
		{
			// Copies into an existing doc list style level by level. docListStyle must already
			// hold at least as many levels as styleListStyle, or the indexer on
			// docListStyle.Levels goes out of range. Doc levels beyond the source count are left
			// as they were.
			docListStyle.ListType = styleListStyle.ListType;
			docListStyle.Name = styleListStyle.Name;

			for(int i = 0; i < styleListStyle.Levels.Count; i++)
			{
				docListStyle.Levels[i].ParagraphFormat.LeftIndent = styleListStyle.Levels[i].ParagraphFormat.LeftIndent ;
				docListStyle.Levels [i].ParagraphFormat.FirstLineIndent = styleListStyle.Levels[i].ParagraphFormat.FirstLineIndent ;
				docListStyle.Levels[i].CharacterFormat.FontName = styleListStyle.Levels[i].CharacterFormat.FontName;

				// A null bullet on the source keeps the doc level's existing bullet rather than
				// clearing it; prefix and suffix below follow the same rule.
				if(styleListStyle.Levels[i].BulletCharacter!=null)
				{
					docListStyle.Levels[i].BulletCharacter = styleListStyle.Levels[i].BulletCharacter ;
				}

				docListStyle.Levels[i].FollowCharacter = styleListStyle.Levels[i].FollowCharacter ;

				// These two flags are only ever set to true here, so a false source flag never
				// clears a doc level that is already true.
				if(styleListStyle.Levels[i].NoLevelText)
					docListStyle.Levels[i].NoLevelText = styleListStyle.Levels[i].NoLevelText;

				if(styleListStyle.Levels[i].NoRestartByHigher)
					docListStyle.Levels[i].NoRestartByHigher = styleListStyle.Levels[i].NoRestartByHigher;

				docListStyle.Levels[i].NumberAlignment = styleListStyle.Levels[i].NumberAlignment ;
				docListStyle.Levels[i].NumberPosition = styleListStyle.Levels[i].NumberPosition ;

				if(styleListStyle.Levels[i].NumberPrefix!=null)
					docListStyle.Levels[i].NumberPrefix = styleListStyle.Levels [i].NumberPrefix ;

				if(styleListStyle.Levels[i].NumberSufix!=null)
					docListStyle.Levels[i].NumberSufix = styleListStyle.Levels[i].NumberSufix ;

				docListStyle.Levels[i].PatternType = styleListStyle.Levels[i].PatternType ;
				docListStyle.Levels[i].StartAt = styleListStyle.Levels[i].StartAt ;

				// TabSpaceAfter is taken only when the source level has at least one tab in its
				// paragraph format; otherwise the doc level keeps its own value.
				if(styleListStyle.Levels[i].ParagraphFormat.Tabs.Count>0)
					docListStyle.Levels[i].TabSpaceAfter = styleListStyle.Levels[i].TabSpaceAfter ;

				docListStyle.Levels[i].TextPosition = styleListStyle.Levels[i].TextPosition ;
			}		
		}
		
		//Imports all attributes of Level Style in Doc Level
		private void CopyListLevel(ListLevel styleLevel, ListLevel docLevel)
		{
			// Unlike CopyListStyle, every value is copied unconditionally, nulls and false flags
			// included, and the level's paragraph and character formats are not touched.
			docLevel.BulletCharacter = styleLevel.BulletCharacter;
			docLevel.FollowCharacter = styleLevel.FollowCharacter;
			docLevel.IsEmptyPicture = styleLevel.IsEmptyPicture;
			docLevel.IsLegalStyleNumbering = styleLevel.IsLegalStyleNumbering;
			docLevel.LegacyIndent = styleLevel.LegacyIndent;
			docLevel.LegacySpace = styleLevel.LegacySpace;
			docLevel.LevelText = styleLevel.LevelText;
			docLevel.NoLevelText = styleLevel.NoLevelText;
			docLevel.NoPlaceholder = styleLevel.NoPlaceholder;
			docLevel.NoRestartByHigher = styleLevel.NoRestartByHigher;
			docLevel.NumberAlignment = styleLevel.NumberAlignment;
			docLevel.NumberPosition = styleLevel.NumberPosition;
			docLevel.NumberPrefix = styleLevel.NumberPrefix;
			docLevel.NumberSufix = styleLevel.NumberSufix;
			docLevel.ParaStyleName = styleLevel.ParaStyleName;
			docLevel.PatternType = styleLevel.PatternType;
			docLevel.PicBulletId = styleLevel.PicBulletId;
			docLevel.StartAt = styleLevel.StartAt;
			docLevel.TabSpaceAfter = styleLevel.TabSpaceAfter;
			docLevel.TextPosition = styleLevel.TextPosition;
			docLevel.UsePrevLevelPattern = styleLevel.UsePrevLevelPattern;
			docLevel.Word6Legacy = styleLevel.Word6Legacy;
		}


		#region RTF Control Words

		//handles all control words relating to page numbering
		private void ApplyPageNumbering(string key, string controlWord, string parameterValue)
		{
			switch(controlWord)
			{
				case rtf_pgnstarts : 
					// The parameter is parsed as a decimal integer. If this word and rtf_pgnx both
					// occur, whichever is handled last decides the starting number, since rtf_pgnx
					// resets it to 1.
					GetOrCreateSection().PageSetup.PageStartingNumber = Convert.ToInt32(parameterValue);
					break;

				case rtf_pgnx :
					//RestartPageNumbering
					GetOrCreateSection().PageSetup.RestartPageNumbering = true;
					GetOrCreateSection().PageSetup.PageStartingNumber = 1;
					break;

				case rtf_pgndec :
					//Page format arabic
					GetOrCreateSection().PageSetup.PageNumberStyle= PageNumberStyle.Arabic;
					break;

				case rtf_pgnucrm :
					//Page format real upper case roman numeral
					GetOrCreateSection().PageSetup.PageNumberStyle= PageNumberStyle.RomanUpper;
					break;

				case rtf_pgnlcrm :
					//Page format real lower case roman numeral
					GetOrCreateSection().PageSetup.PageNumberStyle= PageNumberStyle.RomanLower;
					break;

				case rtf_pgnucltr :
					//Page format upper case letter
					GetOrCreateSection().PageSetup.PageNumberStyle= PageNumberStyle.LetterUpper;
					break;

				case rtf_pgnlcltr :
					//Page format lower case letter
					GetOrCreateSection().PageSetup.PageNumberStyle= PageNumberStyle.LetterLower;
					break;

				// Any other control word routed here falls back to Arabic numbering.
				default :
					GetOrCreateSection().PageSetup.PageNumberStyle= PageNumberStyle.Arabic;
					break;
			}
			
		}
		
		//handles all control words related to line numbering
		private void ApplyLineNumbering(string key, string controlWord, string parameterValue)
		{
			switch(controlWord)
			{
				case rtf_linex :
					// The distance is taken as a float straight from the parameter, with no unit
					// conversion.
					GetOrCreateSection().PageSetup.LineNumberingDistanceFromText = Convert.ToSingle(parameterValue);
					break;

				case rtf_linestarts :
					GetOrCreateSection().PageSetup.LineNumberingStartValue = Convert.ToInt32(parameterValue);
					break;

				case rtf_linerestart :
					GetOrCreateSection().PageSetup.LineNumberingRestartMode=LineNumberingRestartMode.RestartPage;
					break;

				case rtf_linecont :
					GetOrCreateSection().PageSetup.LineNumberingRestartMode=LineNumberingRestartMode.Continuous;
					break;

				// With no clear mode the plain overload is used; otherwise the pending
				// lineBreakClear value is passed along with the break.
				case rtf_lbr :
					if(lineBreakClear==LineBreakClear.None)
						GetOrCreateParagraph().AppendBreak(BreakType.LineBreak);
					else
						GetOrCreateParagraph().AppendBreak(BreakType.LineBreak,lineBreakClear);
					// Relies on the break just appended being the paragraph's LastItem, then gives
					// it the current paragraphState character formatting so it matches the
					// surrounding text.
					ApplyCharacterFormat((GetOrCreateParagraph().LastItem as Break).TextRange.CharacterFormat, paragraphState);
					break;
					
			}
		}
		
		//handles all control words relating to code page	
		private void ApplyCodePage(string controlWord, string parameterValue)
		{
			switch(controlWord)
			{
				case WelriTec.Documents.CodePage.WINDOWS :
					SetEncoding(1252);
					break;
					
				case WelriTec.Documents.CodePage.MAC :
					SetEncoding(10000);
					break;

				case WelriTec.Documents.CodePage.ANSICPG :
					SetEncoding(Convert.ToInt32(parameterValue));
					// Only an explicit ANSI code page also stores the new decoder as
					// fallbackDecoder; the fixed code pages above leave the fallback untouched.
					fallbackDecoder = decoder;
					break;

				case WelriTec.Documents.CodePage.DOS : 
					SetEncoding(437);
					break;

				case WelriTec.Documents.CodePage.OS2 :
					SetEncoding(850);
					break;

			}
		}

		//selects the encoding and decoder for a code page
		private void SetEncoding(int codePage)
		{
			// Asking again for the current code page keeps both encoding and decoder. Code pages
			// 42 and 1252 share RtfSpec.AnsiEncoding.
			if(codePageEncoding == null || codePage != codePageEncoding.CodePage)
			{
				switch(codePage)
				{
					case 42 :
					case 1252 :
						codePageEncoding = RtfSpec.AnsiEncoding;
						break;

					default :
						// A zero or negative code page only gets an encoding when none exists yet.
						// For example, codePage 0 with an encoding already set keeps that encoding
						// but still rebuilds its decoder, since decoder is cleared below.
						if(codePage > 0 || codePageEncoding == null)
							codePageEncoding = Encoding.GetEncoding(codePage);
						break;
				}
				// Clearing the decoder forces a fresh one from the encoding chosen above, so the
				// decoder always matches the current encoding.
				decoder = null;
			}

			if(decoder == null && codePageEncoding != null)
				decoder = codePageEncoding.GetDecoder();
		}
		
		//handles all the control words relating to font table entries
		private void ApplyFontControl(string key, string controlWord, string parameterValue)
		{
			if(controlWord == rtf_f || controlWord == BookmarkStart.b("", 3))
			{
				// Each font number starts a new entry keyed by the raw key; it becomes
				// currentElement only when its number equals groupDepth2.
				currentElementRef = new FontEntry2();
				currentElementRef.SetToken(key);
				currentElementRef.SetNumber(Convert.ToInt32(parameterValue));
				if(groupDepth2 == currentElementRef.GetNumber())
					currentElement = currentElementRef;
				return;
			}

			//character set
			if(controlWord == rtf_fcharset)
			{
				// A charset that arrives before any font entry is ignored. Otherwise the charset
				// is mapped to a code page, stored on the entry and made the active encoding, so
				// the font name text that follows decodes with it.
				if(currentElementRef != null)
				{
					currentElementRef.SetCodePage(RtfSpec.GetCodePage(Convert.ToInt32(parameterValue)));
					SetEncoding(currentElementRef.GetCodePage());
				}
				return;
			}

			// Text keys are decoded and appended to the current entry's name while
			// hasDeferredState is false, so a name split over several keys is joined in order.
			if(key.StartsWith(BookmarkStart.b("", 3)) && !hasDeferredState)
			{
				FontEntry2 entry = currentElementRef;
				entry.SetName(entry.GetName() + DecodeFontText(key));
				return;
			}

			if(key.StartsWith(BookmarkStart.b("", 3)))
				hasDeferredState = true;
		}

		//handles the colour components of a colour table entry
		private void ApplyTabStopSetting(string key, string controlWord, string parameterValue)
		{
			// The parameter is parsed as a decimal integer and passed to currentCellInfo.
			if(controlWord == BookmarkStart.b("", 9))
				currentCellInfo.Red(Convert.ToInt32(parameterValue));
			else if(controlWord == BookmarkStart.b("", 9))
				currentCellInfo.Green(Convert.ToInt32(parameterValue));
			else if(controlWord == BookmarkStart.b("", 9))
				currentCellInfo.Blue(Convert.ToInt32(parameterValue));
		}

		#endregion
	}
}
