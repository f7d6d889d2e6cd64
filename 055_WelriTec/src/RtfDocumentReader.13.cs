/*
 * Turns list-related control words into list styles and list levels on the document being read,
 * and copies set character properties from one format to another. ApplyListControl looks each
 * keyword up in a lazily built table of 24 entries. It then updates the current list style, the
 * current list level or the pending-text buffer, or hands the token to ApplyRtfControl. Which
 * branch acts often depends on whether GetCurrentTable reports the list table or the list-override
 * table. Level handling relies on call order: starting a style resets currentStyleIndex to -1, and
 * each BeginListLevel increments it before choosing a level.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfDocumentReader : IDisposable
{
  /// <summary>
  /// Handles one control token: keyword is the lookup name, value is its argument as text, and
  /// token is what gets stored as the key for style and override identifiers.
  /// </summary>
  private void ApplyListControl(string token, string keyword, string value)
  {
    // While pending text is being collected, a token starting with an apostrophe is matched by
    // controlWordRegex, and both captured groups are appended to the active pending list before
    // the keyword itself is handled.
    if (this.hasPendingLists && !string.IsNullOrEmpty(token) && token[0] == '\'')
    {
      List<string> pending = (List<string>)this.pendingLists[ColumnCollection.b("", 14)];
      Match match = this.controlWordRegex.Match(token);
      if (match.Success)
      {
        pending.Add(match.Groups[1].Value);
        pending.Add(match.Groups[2].Value);
      }
    }

    int index;
    // A null keyword cannot be looked up, so the token goes straight to the general control
    // handler.
    if (keyword == null)
    {
      this.ApplyRtfControl(token, keyword, value);
      return;
    }

    // The table is built once and kept in a static field, so later calls only do a lookup.
    // Dictionary.Add throws on a duplicate key, so the 24 keys must stay distinct, and the numbers
    // must keep matching the case labels below.
    if (KeywordTable.ListKeywords == null)
    {
      Dictionary<string, int> keywords = new Dictionary<string, int>(24);
      keywords.Add(ColumnCollection.b("", 14), 0);
      keywords.Add(ColumnCollection.b("", 14), 1);
      keywords.Add(ColumnCollection.b("", 14), 2);
      keywords.Add(ColumnCollection.b("", 14), 3);
      keywords.Add(ColumnCollection.b("", 14), 4);
      keywords.Add(ColumnCollection.b("", 14), 5);
      keywords.Add(ColumnCollection.b("", 14), 6);
      keywords.Add(ColumnCollection.b("", 14), 7);
      keywords.Add(ColumnCollection.b("", 14), 8);
      keywords.Add(ColumnCollection.b("", 14), 9);
      keywords.Add(ColumnCollection.b("", 14), 10);
      keywords.Add(ColumnCollection.b("", 14), 11);
      keywords.Add(ColumnCollection.b("", 14), 12);
      keywords.Add(ColumnCollection.b("", 14), 13);
      keywords.Add(ColumnCollection.b("", 14), 14);
      keywords.Add(ColumnCollection.b("", 14), 15);
      keywords.Add(ColumnCollection.b("", 14), 16);
      keywords.Add(ColumnCollection.b("", 14), 17);
      keywords.Add(ColumnCollection.b("", 14), 18);
      keywords.Add(ColumnCollection.b("", 14), 19);
      keywords.Add(ColumnCollection.b("", 14), 20);
      keywords.Add(ColumnCollection.b("", 14), 21);
      keywords.Add(ColumnCollection.b("", 14), 22);
      keywords.Add(ColumnCollection.b("", 14), 23);
      KeywordTable.ListKeywords = keywords;
    }

    // Keywords outside this set go to the general handler, so this method only consumes the
    // keywords it knows.
    if (!KeywordTable.ListKeywords.TryGetValue(keyword, out index))
    {
      this.ApplyRtfControl(token, keyword, value);
      return;
    }

    int num;
    char character;
    float indent;
    string name;
    List<string> strs;
    switch (index)
    {
      // Starts a new list style whose unique name is a fixed prefix plus a fresh Guid. The index
      // goes back to -1 so that the first BeginListLevel lands on level 0.
      case 0:
        {
          this.SetCurrentListStyle(new ListStyle(this.document));
          Guid guid = Guid.NewGuid();
          name = string.Concat(ColumnCollection.b("", 14), guid.ToString());
          this.listStyleName = name;
          this.GetCurrentListStyle().Name = name;
          this.currentStyleIndex = -1;
          return;
        }
      // Acts only inside the override table. Every document list style whose id equals the
      // override key recorded by case 13/14 is mapped from this token to its name, and any
      // override-name entry under the old key is moved under this token.
      case 1:
        {
          if (this.GetCurrentTable() != RtfTableType.ListOverrideTable)
          {
            return;
          }

          for (int i = 0; i < this.document.ListStyles.Count; i++)
          {
            if (this.document.ListStyles[i].ListStyleId == this.listOverrideKey)
            {
              this.listStyleMap.Add(token, this.document.ListStyles[i].Name);
            }
          }

          if (!this.GetListOverrideNames().ContainsKey(this.listOverrideKey))
          {
            return;
          }

          string item = this.GetListOverrideNames()[this.listOverrideKey];
          this.GetListOverrideNames().Remove(this.listOverrideKey);
          this.GetListOverrideNames().Add(token, item);
          return;
        }
      case 2:
        {
          this.BeginListLevel();
          return;
        }
      // Only the values 0, 1 and 3 change the follow character; 2 or any other value leaves the
      // level as it was.
      case 3:
        {
          switch (Convert.ToInt32(value))
          {
            case 0:
              {
                this.GetCurrentListLevel().FollowCharacter = FollowCharacterType.Tab;
                return;
              }
            case 1:
              {
                this.GetCurrentListLevel().FollowCharacter = FollowCharacterType.Space;
                return;
              }
            case 3:
              {
                this.GetCurrentListLevel().FollowCharacter = FollowCharacterType.Nothing;
                return;
              }
          }

          return;
        }
      case 4:
        {
          this.GetCurrentListLevel().StartAt = Convert.ToInt32(value);
          return;
        }
      // Value 23 marks the level as a bullet and leaves the style's list type untouched. Any other
      // value makes the style numbered: for example, 2 gives lowercase Roman, and 9, which has no
      // case, falls back to Arabic.
      case 5:
      case 6:
        {
          num = Convert.ToInt32(value);
          if (num == 23)
          {
            this.GetCurrentListLevel().PatternType = ListPatternType.Bullet;
            return;
          }

          this.GetCurrentListStyle().ListType = ListType.Numbered;
          switch (num)
          {
            case 0:
              {
                this.GetCurrentListLevel().PatternType = ListPatternType.Arabic;
                return;
              }
            case 1:
              {
                this.GetCurrentListLevel().PatternType = ListPatternType.UpRoman;
                return;
              }
            case 2:
              {
                this.GetCurrentListLevel().PatternType = ListPatternType.LowRoman;
                return;
              }
            case 3:
              {
                this.GetCurrentListLevel().PatternType = ListPatternType.UpLetter;
                return;
              }
            case 4:
              {
                this.GetCurrentListLevel().PatternType = ListPatternType.LowLetter;
                return;
              }
          }

          this.GetCurrentListLevel().PatternType = ListPatternType.Arabic;
          return;
        }
      // Values 0, 1 and 2 map to left, center and right; any other value keeps the current
      // alignment.
      case 7:
        {
          switch (Convert.ToInt32(value))
          {
            case 0:
              {
                this.GetCurrentListLevel().NumberAlignment = ListNumberAlignment.Left;
                return;
              }
            case 1:
              {
                this.GetCurrentListLevel().NumberAlignment = ListNumberAlignment.Center;
                return;
              }
            case 2:
              {
                this.GetCurrentListLevel().NumberAlignment = ListNumberAlignment.Right;
                return;
              }
          }

          return;
        }
      // Only 1 and 0 change the flag, so any other value leaves the previous setting in place.
      case 8:
        {
          num = Convert.ToInt32(value);
          if (num == 1)
          {
            this.GetCurrentListLevel().NoRestartByHigher = true;
          }
          else if (num == 0)
          {
            this.GetCurrentListLevel().NoRestartByHigher = false;
          }

          return;
        }
      // Both keywords store the same parsed indent as the paragraph's left indent and as the
      // level's text position.
      case 9:
      case 10:
        {
          indent = this.ParseTwipsToPoints(value);
          this.GetCurrentListLevel().ParagraphFormat.LeftIndent = indent;
          this.GetCurrentListLevel().TextPosition = indent;
          return;
        }
      case 11:
        {
          indent = this.ParseTwipsToPoints(value);
          this.GetCurrentListLevel().ParagraphFormat.FirstLineIndent = indent;
          return;
        }
      // The parsed amount is stored negated, so a value that parses to 18 gives a first-line
      // indent of -18, a hanging indent.
      case 12:
        {
          indent = this.ParseTwipsToPoints(value);
          this.GetCurrentListLevel().ParagraphFormat.FirstLineIndent = -indent;
          return;
        }
      // In the list table this token is the style id. A repeated id only rebinds the entry to the
      // current style. A new id also creates a document list style, copies the current style into
      // it, and stamps it with a generated name and the id.
      case 13:
      case 14:
        {
          if (this.GetCurrentTable() == RtfTableType.ListTable)
          {
            if (this.listStyles.ContainsKey(token))
            {
              this.listStyles[token] = this.GetCurrentListStyle();
              return;
            }

            this.listStyles.Add(token, this.GetCurrentListStyle());
            string prefix = ColumnCollection.b("", 14);
            Guid guid = Guid.NewGuid();
            name = string.Concat(prefix, guid.ToString());
            ListStyle listStyle = this.document.AddListStyle(this.GetCurrentListStyle().ListType, name);
            this.CopyListStyle(this.GetCurrentListStyle(), listStyle);
            listStyle.Name = name;
            listStyle.ListStyleId = token;
            return;
          }

          // Inside the override table the token instead becomes the key that case 1 matches
          // against, and level numbering restarts at -1.
          if (this.GetCurrentTable() != RtfTableType.ListOverrideTable)
          {
            return;
          }

          this.currentStyleIndex = -1;
          this.listOverrideKey = token;
          return;
        }
      case 15:
        {
          this.inListOverride = true;
          return;
        }
      // Sets the flag that case 16 checks; BeginListLevel clears it for each new level.
      case 16:
        {
          // The value is parsed even when it is not used; the tab space is applied only after case
          // 15 has been seen for this level.
          indent = this.ParseTwipsToPoints(value);
          if (!this.inListOverride)
          {
            return;
          }

          this.GetCurrentListLevel().TabSpaceAfter = indent;
          return;
        }
      case 17:
        {
          this.GetCurrentListLevel().TabSpaceAfter = this.ParseTwipsToPoints(value);
          return;
        }
      // Each font entry whose key's second split part equals the value becomes the current font
      // and names the level's font, so with several matches the last one wins. Indexing parts[1]
      // requires SplitFontEntries to return at least two parts for every key.
      case 18:
        {
          foreach (KeyValuePair<string, FontDefinition> entry in this.styleEntries)
          {
            string[] parts = this.SplitFontEntries(entry.Key);
            if (parts[1] == value)
            {
              this.SetCurrentFont(entry.Value);
              this.GetCurrentListLevel().CharacterFormat.FontName = this.GetCurrentFont().GetName();
            }
          }

          return;
        }
      // Casting to char keeps only the low 16 bits, so adding 65536 leaves the code unchanged:
      // value 8226 gives 73762, which becomes character 8226.
      case 19:
        {
          num = 65536 + Convert.ToInt32(value);
          character = (char)num;
          // For a bullet level the character becomes the bullet text and nothing is added to the
          // pending list.
          if (this.GetCurrentListLevel().PatternType == ListPatternType.Bullet)
          {
            this.GetCurrentListLevel().BulletCharacter = character.ToString();
            return;
          }

          // Otherwise the character is appended to the last string of the pending list, which must
          // already hold at least one entry from an apostrophe token.
          strs = (List<string>)this.pendingLists[ColumnCollection.b("", 14)];
          int last = strs.Count - 1;
          strs[last] = string.Concat(strs[last], character.ToString());
          return;
        }
      case 20:
        {
          // Here the value is subtracted from 65536, so 4000 gives 61536, which becomes character
          // 61536. The choice between bullet and pending text is the same as in case 19.
          num = 65536 - Convert.ToInt32(value);
          character = (char)num;
          if (this.GetCurrentListLevel().PatternType == ListPatternType.Bullet)
          {
            this.GetCurrentListLevel().BulletCharacter = character.ToString();
            return;
          }

          strs = (List<string>)this.pendingLists[ColumnCollection.b("", 14)];
          int last = strs.Count - 1;
          strs[last] = string.Concat(strs[last], character.ToString());
          return;
        }
      case 21:
        {
          // Starts collecting pending text. A fresh empty list replaces any earlier one under the
          // same key, and pendingLists is pointed at that buffer for the apostrophe handling at
          // the top.
          this.hasPendingLists = true;
          this.GetPendingListBuffer()[ColumnCollection.b("", 14)] = new List<string>();
          this.pendingLists = this.GetPendingListBuffer();
          return;
        }
      case 22:
        {
          // IsSimple is only ever set to true, and only for one particular value; other values
          // leave it as it was.
          if (value == ColumnCollection.b("", 14))
          {
            this.GetCurrentListStyle().IsSimple = true;
          }

          return;
        }
      case 23:
        {
          this.GetCurrentListStyle().IsHybrid = true;
          return;
        }
      default:
        {
          this.ApplyRtfControl(token, keyword, value);
          return;
        }
    }
  }

  /// <summary>
  /// Opens the next list level and resets per-level reader state; it must follow a style start so
  /// that currentStyleIndex begins at -1.
  /// </summary>
  private void BeginListLevel()
  {
    this.listNameStack3.Push(ColumnCollection.b("", 2));
    this.isAnnotation = true;
    this.currentStyleIndex++;
    // In the list table a new level is created, and the index becomes whatever AddLevel returns.
    // In the override table the style's existing level at the incremented index is reused, so
    // override levels are matched to style levels by position.
    if (this.GetCurrentTable() == RtfTableType.ListTable)
    {
      this.SetCurrentListLevel(new ListLevel(this.GetCurrentListStyle()));
      this.currentStyleIndex = this.GetCurrentListStyle().Levels.AddLevel(this.GetCurrentListLevel());
    }
    else if (this.GetCurrentTable() == RtfTableType.ListOverrideTable)
    {
      this.SetCurrentListLevel(this.GetCurrentListStyle().Levels[this.currentStyleIndex]);
    }

    // Pending-text and override flags are cleared for each level, and a new paragraph and
    // character format are prepared from the current style.
    this.hasPendingLists = false;
    this.inListOverride = false;
    this.currentParagraph = new Paragraph(this.document);
    this.SetCurrentFormat(this.GetCurrentStyle().Format);
    this.characterStyle = this.BuildCharacterFormat();
  }

  /// <summary>
  /// Copies only the properties that the source marks as set through HasValue, so unset ones keep
  /// the target's values.
  /// </summary>
  private void CopyCharacterFormat(CharacterFormat source, CharacterFormat target)
  {
    // A null source or target makes the whole copy a no-op.
    if (source == null || target == null)
    {
      return;
    }

    if (source.HasValue(190))
    {
      target.FontSize = source.FontSize;
    }

    if (source.HasValue(160))
    {
      target.TextColor = source.TextColor;
    }

    // The font name is skipped when it equals one particular string. Italic set from the name here
    // can still be overwritten by the explicit italic flag copied below.
    if (source.HasValue(2) && source.FontName != ColumnCollection.b("", 9))
    {
      target.FontName = source.FontName;
      if (source.FontName == ColumnCollection.b("", 9) || source.FontName == ColumnCollection.b("", 9))
      {
        target.Italic = true;
      }
    }

    if (source.HasValue(60))
    {
      target.Bold = source.Bold;
    }

    if (source.HasValue(70))
    {
      target.Italic = source.Italic;
    }

    // An underline style of None is never copied, so it cannot clear an underline already on the
    // target.
    if (source.HasValue(140) && source.UnderlineStyle != UnderlineStyle.None)
    {
      target.UnderlineStyle = source.UnderlineStyle;
    }

    if (source.HasValue(20))
    {
      target.HighlightColor = source.HighlightColor;
    }

    if (source.HasValue(100))
    {
      target.IsShadow = source.IsShadow;
    }

    if (source.HasValue(150))
    {
      target.CharacterSpacing = source.CharacterSpacing;
    }

    if (source.HasValue(200))
    {
      target.Position = source.Position;
    }

    if (source.HasValue(300))
    {
      target.DoubleStrike = source.DoubleStrike;
    }

    if (source.HasValue(170))
    {
      target.Emboss = source.Emboss;
    }

    if (source.HasValue(180))
    {
      target.Engrave = source.Engrave;
    }

    if (source.HasValue(210))
    {
      target.SubSuperScript = source.SubSuperScript;
    }

    if (source.HasValue(9))
    {
      target.TextBackgroundColor = source.TextBackgroundColor;
    }

    if (source.HasValue(120))
    {
      target.AllCaps = source.AllCaps;
    }

    // The three bidi fields are copied together only when the source is bidi, and a non-bidi
    // source never resets target.Bidi.
    if (source.Bidi)
    {
      target.Bidi = true;
      target.FontNameBidi = source.FontNameBidi;
      target.FontSizeBidi = source.FontSizeBidi;
    }

    if (source.HasValue(250))
    {
      target.BoldBidi = source.BoldBidi;
    }

    if (source.HasValue(109))
    {
      target.FieldVanish = source.FieldVanish;
    }

    if (source.HasValue(130))
    {
      target.Hidden = source.Hidden;
    }

    if (source.HasValue(110))
    {
      target.IsSmallCaps = source.IsSmallCaps;
    }
  }
}
