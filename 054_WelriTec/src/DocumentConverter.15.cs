internal partial class DocumentConverter : System.IDisposable
{
	/// <summary>
	/// Copies a list style's type, name and per-level formatting into another style, level by level
	/// for as many levels as the source has, so the target must have at least that many levels or
	/// the indexer fails. Unlike CopyListLevel, some values are merged rather than overwritten, so
	/// the target keeps what it already had where the source gives nothing.
	/// </summary>
	private void CopyListStyle(WelriTec.Documents.ListStyle A_0, WelriTec.Documents.ListStyle A_1)
	{
		A_1.ListType = A_0.ListType;
		A_1.Name = A_0.Name;
		for (int i = 0; i < A_0.Levels.Count; i++)
		{
			WelriTec.Documents.ListLevel source = A_0.Levels[i];
			WelriTec.Documents.ListLevel target = A_1.Levels[i];
			target.ParagraphFormat.LeftIndent = source.ParagraphFormat.LeftIndent;
			target.ParagraphFormat.FirstLineIndent = source.ParagraphFormat.FirstLineIndent;
			target.CharacterFormat.FontName = source.CharacterFormat.FontName;
			// A null bullet, prefix or suffix in the source leaves the target's existing value in
			// place.
			if (source.BulletCharacter != null)
			{
				target.BulletCharacter = source.BulletCharacter;
			}
			target.FollowCharacter = source.FollowCharacter;
			// These flags are copied only when true, so a flag already set on the target is never
			// cleared here.
			if (source.NoLevelText)
			{
				target.NoLevelText = source.NoLevelText;
			}
			if (source.NoRestartByHigher)
			{
				target.NoRestartByHigher = source.NoRestartByHigher;
			}
			target.NumberAlignment = source.NumberAlignment;
			target.NumberPosition = source.NumberPosition;
			if (source.NumberPrefix != null)
			{
				target.NumberPrefix = source.NumberPrefix;
			}
			if (source.NumberSufix != null)
			{
				target.NumberSufix = source.NumberSufix;
			}
			target.PatternType = source.PatternType;
			target.StartAt = source.StartAt;
			// TabSpaceAfter is taken over only when the source paragraph format defines at least
			// one tab stop.
			if (source.ParagraphFormat.Tabs.Count > 0)
			{
				target.TabSpaceAfter = source.TabSpaceAfter;
			}
			target.TextPosition = source.TextPosition;
		}
	}

	/// <summary>
	/// Copies every listed level property unconditionally, nulls and false values included, so the
	/// target ends up matching the source field for field.
	/// </summary>
	private void CopyListLevel(WelriTec.Documents.ListLevel A_0, WelriTec.Documents.ListLevel A_1)
	{
		A_1.BulletCharacter = A_0.BulletCharacter;
		A_1.FollowCharacter = A_0.FollowCharacter;
		A_1.IsEmptyPicture = A_0.IsEmptyPicture;
		A_1.IsLegalStyleNumbering = A_0.IsLegalStyleNumbering;
		A_1.LegacyIndent = A_0.LegacyIndent;
		A_1.LegacySpace = A_0.LegacySpace;
		A_1.LevelText = A_0.LevelText;
		A_1.NoLevelText = A_0.NoLevelText;
		A_1.NoPlaceholder = A_0.NoPlaceholder;
		A_1.NoRestartByHigher = A_0.NoRestartByHigher;
		A_1.NumberAlignment = A_0.NumberAlignment;
		A_1.NumberPosition = A_0.NumberPosition;
		A_1.NumberPrefix = A_0.NumberPrefix;
		A_1.NumberSufix = A_0.NumberSufix;
		A_1.ParaStyleName = A_0.ParaStyleName;
		A_1.PatternType = A_0.PatternType;
		A_1.PicBulletId = A_0.PicBulletId;
		A_1.StartAt = A_0.StartAt;
		A_1.TabSpaceAfter = A_0.TabSpaceAfter;
		A_1.TextPosition = A_0.TextPosition;
		A_1.UsePrevLevelPattern = A_0.UsePrevLevelPattern;
		A_1.Word6Legacy = A_0.Word6Legacy;
	}

	/// <summary>
	/// Maps the keyword in A_1 to a page setup change on the object returned by whj(); A_2 is read
	/// only by the first branch.
	/// </summary>
	private void ApplyPageNumbering(string A_0, string A_1, string A_2)
	{
		int num = 15;
		string a = A_1;
		if (a == WelriTec.BookmarkStart.b("大桥", num))
		{
			// Convert.ToInt32 throws on non-numeric text and yields 0 for a null A_2.
			this.whj().PageSetup.PageStartingNumber = System.Convert.ToInt32(A_2);
		}
		else if (a == WelriTec.BookmarkStart.b("大桧", num))
		{
			// Restarting also forces the starting number back to 1, replacing any earlier value.
			this.whj().PageSetup.RestartPageNumbering = true;
			this.whj().PageSetup.PageStartingNumber = 1;
		}
		else if (a == WelriTec.BookmarkStart.b("大桩", num))
		{
			this.whj().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.Arabic;
		}
		else if (a == WelriTec.BookmarkStart.b("大桪", num))
		{
			this.whj().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.RomanUpper;
		}
		else if (a == WelriTec.BookmarkStart.b("大桫", num))
		{
			this.whj().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.RomanLower;
		}
		else if (a == WelriTec.BookmarkStart.b("大桬", num))
		{
			this.whj().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.LetterUpper;
		}
		else if (a == WelriTec.BookmarkStart.b("大桭", num))
		{
			this.whj().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.LetterLower;
		}
		else
		{
			this.whj().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.Arabic;
		}
	}

	/// <summary>
	/// Applies line-numbering keywords to page setup, parsing A_2 as float or int where a value is
	/// needed; a null keyword does nothing.
	/// </summary>
	private void ApplyLineNumbering(string A_0, string A_1, string A_2)
	{
		int num = 18;
		string a = A_1;
		if (a == null)
		{
			return;
		}
		if (a == WelriTec.BookmarkStart.b("大桭", num))
		{
			this.whj().PageSetup.LineNumberingDistanceFromText = System.Convert.ToSingle(A_2);
		}
		else if (a == WelriTec.BookmarkStart.b("大桩", num))
		{
			this.whj().PageSetup.LineNumberingStartValue = System.Convert.ToInt32(A_2);
		}
		else if (a == WelriTec.BookmarkStart.b("", num))
		{
			this.whj().PageSetup.LineNumberingRestartMode = WelriTec.LineNumberingRestartMode.RestartPage;
		}
		else if (a == WelriTec.BookmarkStart.b("大桪", num))
		{
			this.whj().PageSetup.LineNumberingRestartMode = WelriTec.LineNumberingRestartMode.Continuous;
		}
		else if (a == WelriTec.BookmarkStart.b("大桫", num))
		{
			// With no pending anchor kind a plain line break is appended; otherwise adnv receives
			// breakKind as well.
			if (this.breakKind == AnchorKind.None)
			{
				this.whg().AppendBreak(WelriTec.Documents.BreakType.LineBreak);
			}
			else
			{
				this.whg().adnv(WelriTec.Documents.BreakType.LineBreak, this.breakKind);
			}
			// The cast relies on the break just appended being LastItem, so its text range can
			// take the current run formatting from CurrentBuilder.
			this.ApplyRunFormat((this.whg().LastItem as WelriTec.Break).TextRange.CharacterFormat, this.CurrentBuilder);
		}
	}

	/// <summary>
	/// The first three branches test the keyword in A_1 and the last two test the raw text in A_0.
	/// </summary>
	private void ProcessFontControl(string A_0, string A_1, string A_2)
	{
		int num2 = 13;
		if (A_1 == WelriTec.BookmarkStart.b("大桭", num2) || A_1 == WelriTec.BookmarkStart.b("大桫", num2))
		{
			// A fresh entry is created for each such keyword; it also becomes currentFont when its
			// number equals ListIndex.
			this.CurrentStyle = new FontEntry2();
			this.CurrentStyle.wol(A_0);
			this.CurrentStyle.wom(System.Convert.ToInt32(A_2));
			if (this.ListIndex == this.CurrentStyle.wom())
			{
				this.currentFont = this.CurrentStyle;
			}
		}
		else if (A_1 == WelriTec.BookmarkStart.b("大桬", num2))
		{
			if (this.CurrentStyle != null)
			{
				// The numeric parameter is turned into a code page by RtfSpec.GetCodePage, and the
				// decoder is then switched to the value returned by wok().
				this.CurrentStyle.wol(WelriTec.Converters.RtfSpec.GetCodePage(System.Convert.ToInt32(A_2)));
				this.SetCodePage(this.CurrentStyle.wok());
			}
		}
		else if (A_0.StartsWith(WelriTec.BookmarkStart.b("大桪", num2)) && !this.inFontTable)
		{
			// Decoded text is appended to the current entry only outside the state set by the last
			// branch; CurrentStyle is used without a null check here.
			FontEntry2 font = this.CurrentStyle;
			font.wom(font.wol() + this.DecodeText(A_0));
		}
		else if (A_0.StartsWith(WelriTec.BookmarkStart.b("大桡", num2)))
		{
			this.inFontTable = true;
		}
	}

	/// <summary>
	/// Keeps codePageEncoding and activeDecoder in step with the requested code page. A request for
	/// the current page keeps the existing decoder; a change drops it, and a new one is built from
	/// the encoding.
	/// </summary>
	private void SetCodePage(int A_0)
	{
		if (this.codePageEncoding == null || A_0 != this.codePageEncoding.CodePage)
		{
			if (A_0 == 42 || A_0 == 1252)
			{
				this.codePageEncoding = WelriTec.Converters.RtfSpec.AnsiEncoding;
			}
			else if (A_0 > 0 || this.codePageEncoding == null)
			{
				this.codePageEncoding = System.Text.Encoding.GetEncoding(A_0);
			}
			// Decoders hold partial multi-byte state, so the old one must not be reused across an
			// encoding change.
			this.activeDecoder = null;
		}
		if (this.activeDecoder == null && this.codePageEncoding != null)
		{
			this.activeDecoder = this.codePageEncoding.GetDecoder();
		}
	}

	/// <summary>
	/// Parses A_2 as Int32 and hands it to CurrentList through wqd, wqe or wqc depending on the
	/// keyword; a null keyword does nothing.
	/// </summary>
	private void ApplyPageNumberSetting(string A_0, string A_1, string A_2)
	{
		int num = 16;
		string a = A_1;
		if (a == null)
		{
			return;
		}
		if (a == WelriTec.BookmarkStart.b("", num))
		{
			this.CurrentList.wqd(System.Convert.ToInt32(A_2));
		}
		else if (a == WelriTec.BookmarkStart.b("", num))
		{
			this.CurrentList.wqe(System.Convert.ToInt32(A_2));
		}
		else if (a == WelriTec.BookmarkStart.b("", num))
		{
			this.CurrentList.wqc(System.Convert.ToInt32(A_2));
		}
	}

	/// <summary>
	/// Switches the code page for a keyword in A_0; only the last branch reads A_1.
	/// </summary>
	private void ApplyCodePageWord(string A_0, string A_1)
	{
		string a = A_0;
		if (a == null)
		{
			return;
		}
		if (a == WelriTec.BookmarkStart.b("大桬", 3))
		{
			this.SetCodePage(1252);
		}
		else if (a == WelriTec.BookmarkStart.b("大桡", 3))
		{
			this.SetCodePage(10000);
		}
		else if (a == WelriTec.BookmarkStart.b("大桭", 3))
		{
			this.SetCodePage(437);
		}
		else if (a == WelriTec.BookmarkStart.b("", 3))
		{
			this.SetCodePage(850);
		}
		else if (a == WelriTec.BookmarkStart.b("大桫", 3))
		{
			this.SetCodePage(System.Convert.ToInt32(A_1));
			// Only this branch also records the resulting decoder as defaultDecoder.
			this.defaultDecoder = this.activeDecoder;
		}
	}
}
