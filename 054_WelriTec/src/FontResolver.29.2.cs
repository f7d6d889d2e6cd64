/*
 * Measures text runs, symbols and footnote markers for document layout and returns sizes or line
 * metrics for them. Every measuring method branches on UseFontHandles: one path resolves a
 * FontHandle, the other resolves a System.Drawing Font and a StringFormat, and both paths feed the
 * same MeasureText-style helpers. MeasureRunSize takes a raw measurement and then adjusts it in a
 * fixed order: absolute width, text scale, character spacing, height for empty text, automatic
 * spacing at letter, digit and far-east boundaries, and extra space width counted by
 * GetSpacingCount. GetSpacingCount uses IsFullWidthRun, IsWhitespaceChar and IsDoubleByteChar to
 * decide which spaces count.
 */
using System;
using System.Xml;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security;
using System.Security.Cryptography;
using System.Web;
using System.Resources;
using System.Windows.Forms;
using Spire.License;
   internal partial class FontResolver:DocumentLayouter, System.IDisposable {
      
      /// <summary>
      /// Returns the laid-out size of text drawn in textRange's formatting; a null text is measured
      /// as an empty string. Any StringFormat created on the way is disposed before the size is
      /// returned.
      /// </summary>
      internal System.Drawing.SizeF MeasureRunSize(WelriTec.Fields.TextRange textRange, string text) {
      int key = 11;
      WelriTec.Documents.Paragraph paragraph;
      WelriTec.Formatting.CharacterFormat format; 
      string trimmedText; 
      System.Drawing.RectangleF bounds; 
      System.Drawing.Font font; 
      System.Drawing.StringFormat stringFormat; 
      System.Drawing.SizeF size; 
      CharacterMetrics metrics;
      FontHandle fontHandle;
      if (text == null)
      {
         text = string.Empty;
      }
      paragraph = textRange.OwnerParagraph;
      format = textRange.CharacterFormat;
      // The blank test uses the run's own Text, not the text argument; a run that is blank and is
      // the whole paragraph's text is measured with the paragraph break format.
      trimmedText = textRange.Text.Trim();
      if (trimmedText == string.Empty && paragraph != null && paragraph.Text == textRange.Text)
      {
         format = paragraph.BreakCharacterFormat;
      }
      bounds = DefaultBounds;
      font = null;
      stringFormat = null;
      size = default(System.Drawing.SizeF);
      metrics = ((FormatAdapter)format).GetMetrics() as CharacterMetrics;
      fontHandle = null;
      // In the FontHandle path, font and stringFormat stay null and are passed to the helpers as
      // null.
      if (UseFontHandles())
      {
         fontHandle = MeasureRangeWithFormat(textRange, format, ref bounds);
      }
      else
      {
         font = ResolveFormatFont(textRange, format, ref bounds);
         stringFormat = CreateStringFormat(format);
         // When the run takes its formatting from a style and the paragraph has a style, the
         // StringFormat comes from the paragraph style's character format.
         if (UsesStyleFormat(textRange) && textRange.OwnerParagraph.ParaStyle != null)
         {
            stringFormat = CreateStringFormat(textRange.OwnerParagraph.ParaStyle.CharacterFormat);
         }
      }
      // All-caps runs are measured in upper case with the current culture, so the width matches
      // the displayed capitals rather than the stored text.
      if (metrics.IsAllCaps())
      {
         if (UseFontHandles())
         {
            size = MeasureText(text.ToUpper(), fontHandle, stringFormat);
         }
         else
         {
            size = MeasureTextWithFont(text.ToUpper(), font, stringFormat);
         }
      }
      else if (metrics.IsExactMeasure())
      {
         if (UseFontHandles())
         {
            size = MeasureTextWithBreaks(text, fontHandle, stringFormat, metrics.IsExactMeasure());
         }
         else
         {
            size = MeasureText(text, font, stringFormat, metrics.IsExactMeasure());
         }
      }
      else
      {
         if (UseFontHandles())
         {
            size = MeasureText(text, fontHandle, stringFormat);
         }
         else
         {
            size = MeasureTextWithFont(text, font, stringFormat);
         }
      }
      // A GDI+ measure with unlimited width runs only in the Font path, and only if non-empty text
      // gave an empty size (zero width and height).
      if (!UseFontHandles() && size.IsEmpty && !string.IsNullOrEmpty(text))
      {
         size = GetGraphics().MeasureString(text, font, int.MaxValue, stringFormat);
      }
      // Negative widths are made positive here, for example -12.5 becomes 12.5; the height is
      // unchanged.
      if (metrics.UseAbsoluteWidth())
      {
         size = new System.Drawing.SizeF(System.Math.Abs(size.Width), size.Height);
      }
      // Scale applies to width only and is skipped at exactly 1 or at zero or below; a width of 40
      // with scale 0.5 becomes 20.
      if (metrics.GetTextScale() != 1f && metrics.GetTextScale() > 0f)
      {
         size = new System.Drawing.SizeF(size.Width * metrics.GetTextScale(), size.Height);
      }
      // ScaleSize receives the character count, so spacing is applied once per character of text.
      if (!string.IsNullOrEmpty(text) && metrics.GetCharacterSpacing() != 0f)
      {
         size = ScaleSize(size, text.Length, metrics.GetCharacterSpacing());
      }
      // For empty text the string from BookmarkStart.b with this key is measured to get a line
      // height, then the width is forced to 0. This happens only when the owning paragraph, or
      // else the owning empty paragraph, is not inside a table cell.
      if (size.IsEmpty && text == string.Empty)
      {
         bool measureEmpty;
         if (textRange.OwnerParagraph != null && !textRange.OwnerParagraph.IsInCell)
         {
            measureEmpty = true;
         }
         else
         {
            measureEmpty = textRange.OwnerEmptyParagraph != null && !textRange.OwnerEmptyParagraph.IsInCell;
         }
         if (measureEmpty)
         {
            if (UseFontHandles())
            {
               size = MeasureText(WelriTec.BookmarkStart.b("", key), fontHandle, stringFormat);
            }
            else
            {
               size = MeasureTextWithFont(WelriTec.BookmarkStart.b("", key), font, stringFormat);
            }
            size.Width = 0f;
         }
      }
      // Adds extra width where this run and the next sibling text run meet at a letter or digit on
      // one side and a far-east letter on the other. AutoSpaceDE covers the letter cases and
      // AutoSpaceDN the digit cases, and with both flags set every such boundary qualifies.
      if (paragraph != null && (paragraph.Format.AutoSpaceDE || paragraph.Format.AutoSpaceDN))
      {
         WelriTec.Fields.TextRange nextRange = textRange.NextWidgetSibling as WelriTec.Fields.TextRange;
         if (nextRange != null)
         {
            bool atBoundary = ((textRange.IsDigitOfEndPos || textRange.IsLetterOfEndPos) && nextRange.IsFarEastLetterOfStartPosition)
               || (textRange.IsFarEastLetterOfEndPosition && (nextRange.IsDigitOfStartPos || nextRange.IsLetterOfStartPos));
            if (atBoundary)
            {
               bool addSpace;
               if (paragraph.Format.AutoSpaceDE && paragraph.Format.AutoSpaceDN)
               {
                  addSpace = true;
               }
               else if (paragraph.Format.AutoSpaceDE)
               {
                  addSpace = textRange.IsLetterOfEndPos || nextRange.IsLetterOfStartPos;
               }
               else
               {
                  addSpace = paragraph.Format.AutoSpaceDN && (textRange.IsDigitOfEndPos || nextRange.IsDigitOfStartPos);
               }
               if (addSpace)
               {
                  WelriTec.Fields.TextRange spacingRange;
                  float spacing;
                  // The spacing uses the font of textRange when the next run starts with a
                  // far-east letter, and the next run's font otherwise; half the width of
                  // fallbackText in that font is added.
                  if (nextRange.IsFarEastLetterOfStartPosition)
                  {
                     spacingRange = textRange;
                  }
                  else
                  {
                     spacingRange = nextRange;
                  }
                  if (UseFontHandles())
                  {
                     FontHandle spacingHandle = MeasureRange(spacingRange);
                     spacing = MeasureText(fallbackText, spacingHandle, stringFormat).Width / 2f;
                  }
                  else
                  {
                     System.Drawing.Font spacingFont = GetRangeFont(spacingRange);
                     spacing = MeasureTextWithFont(fallbackText, spacingFont, stringFormat).Width / 2f;
                  }
                  size.Width += spacing;
               }
            }
         }
      }
      // Each space counted by GetSpacingCount adds 0.95 of fallbackText's width; two spaces with a
      // measured width of 10 add 19. Passing false leaves text unchanged.
      if (textRange.IsBalanceWidthCharOfSingleByteAndDoubleByte && !string.IsNullOrEmpty(text) && textRange.Text != WelriTec.BookmarkStart.b("", key))
      {
         int spaceCount = GetSpacingCount(textRange, ref text, false);
         if (spaceCount > 0)
         {
            float spaceWidth;
            if (UseFontHandles())
            {
               spaceWidth = MeasureText(fallbackText, fontHandle, stringFormat).Width * 0.95f;
            }
            else
            {
               spaceWidth = MeasureTextWithFont(fallbackText, font, stringFormat).Width * 0.95f;
            }
            size.Width += spaceWidth * spaceCount;
         }
      }
      if (stringFormat != null)
      {
         stringFormat.Dispose();
         stringFormat = null;
      }
      return size;
   }
      
      /// <summary>
      /// Counts the spaces in text that need balancing width and returns 0 straight away for runs
      /// that don't qualify. When replaceText is true, text is replaced with a copy that has
      /// '\x0016' after each counted space.
      /// </summary>
      private int GetSpacingCount(WelriTec.Fields.TextRange textRange, ref string text, bool replaceText) {
      int key = 12;
      if (!textRange.IsBalanceWidthCharOfSingleByteAndDoubleByte || string.IsNullOrEmpty(text))
      {
         return 0;
      }
      // An east-Asian-hinted run whose ASCII and far-east font names match needs no balancing.
      if (textRange.CharacterFormat.FontTypeHint == WelriTec.Documents.FontTypeHint.EastAsia
         && textRange.CharacterFormat.FontNameAscii == textRange.CharacterFormat.FontNameFarEast)
      {
         return 0;
      }
      if (textRange.OwnerParagraph == null || textRange.Text == WelriTec.BookmarkStart.b("", key))
      {
         return 0;
      }
      if (IsFullWidthRun(textRange))
      {
         return 0;
      }
      int count = 0; 
      System.Text.StringBuilder builder = new System.Text.StringBuilder(); 
      int index=0; 
      int length=text.Length; 
      while(index<length) 
      {
         char previous=(index>0) ? text[index-1] : '\0';
         char current=text[index];
         char next=(index+1<length) ? text[index+1] : '\0';
         builder.Append(current);
         bool previousIsWhitespace=IsWhitespaceChar(previous); 
         bool currentIsWhitespace=IsWhitespaceChar(current); 
         bool nextIsWhitespace=IsWhitespaceChar(next); 
         bool currentIsDoubleByte=IsDoubleByteChar(current); 
         // Only single-byte space or no-break space counts, and only next to another such
         // whitespace. For "a  b" both spaces count, so the result is 2 and the rebuilt text is "a
         // \x16 \x16b".
         if(currentIsWhitespace && !currentIsDoubleByte)
         {
            bool adjacent=false;
            if(previousIsWhitespace || nextIsWhitespace)
            {
               adjacent=true;
            }
            else if(length==1)
            {
               string paragraphText = textRange.OwnerParagraph.Text; 
               int startPos = textRange.StartPos; 
               int paragraphLength = paragraphText.Length; 
               char before=(startPos>0) ? paragraphText[startPos-1] : '\0'; 
               char after=(startPos+1<paragraphLength) ? paragraphText[startPos+1] : '\0'; 
               if(IsWhitespaceChar(before) || IsWhitespaceChar(after) || IsDoubleByteChar(before) || IsDoubleByteChar(after))
               {
                  adjacent=true;
               }
            }
            if(adjacent)
            {
               count++;  
               builder.Append('\x0016');   
            }
         }
         index++;  
      }
      if(replaceText)
      {
         text=builder.ToString();
      }
      builder.Remove(0,builder.Length); 
      builder=null;   
      return count; 
   }


      
      /// <summary>
      /// Returns true only when both measured widths of the BookmarkStart.b key-10 string equal the
      /// width of fallbackText after rounding to two decimals. The StringFormat is disposed in
      /// finally, so it is released even if a measure throws.
      /// </summary>
      private bool IsFullWidthRun(WelriTec.Fields.TextRange textRange) {
      System.Drawing.Font font = null; 
      FontHandle fontHandle = null;   
      System.Drawing.StringFormat stringFormat;
      if (!UseFontHandles())
      {
         font = GetRangeFont(textRange);
      }
      else
      {
         fontHandle = MeasureRange(textRange);
      }
      stringFormat = CreateStringFormat(textRange.CharacterFormat);
      try
      {
         System.Drawing.SizeF first;
         System.Drawing.SizeF second;
         System.Drawing.SizeF reference;
         if (!UseFontHandles())
         {
            first=MeasureTextWithFont(WelriTec.BookmarkStart.b("",10),font,stringFormat);   
            second=MeasureTextWithFont(WelriTec.BookmarkStart.b("",10),font,stringFormat);  
            reference=MeasureTextWithFont(fallbackText,font,stringFormat); 
         }
         else
         {
            first=MeasureText(WelriTec.BookmarkStart.b("",10),fontHandle,stringFormat);   
            second=MeasureText(WelriTec.BookmarkStart.b("",10),fontHandle,stringFormat);  
            reference=MeasureText(fallbackText,fontHandle,stringFormat); 
         }
         return System.Math.Round((double)first.Width,2)==System.Math.Round((double)reference.Width,2)&&System.Math.Round((double)second.Width,2)==System.Math.Round((double)reference.Width,2); 
      }
      finally
      {
         if (stringFormat != null)
         {
            ((System.IDisposable)stringFormat).Dispose();
         }
      }
   }
      
      /// <summary>
      /// A character counts as double-byte when Encoding.Default needs exactly two bytes for it, so
      /// the result depends on the process's default encoding.
      /// </summary>
      private bool IsDoubleByteChar(char A_0) {
         if (System.Text.Encoding.Default.GetByteCount(A_0.ToString()) == 2)
         {
             return true;
         }
         else
         {
             return false;
         }
      }
      
      /// <summary>
      /// Treats only U+0020 and U+00A0 as whitespace; tabs and other Unicode spaces are excluded.
      /// </summary>
      private bool IsWhitespaceChar(char A_0) {
         return A_0==' ' || A_0=='\xa0';
      }

      
      private bool IsSpaceChar(char A_0) {
         return A_0==' ';
      }
      
      /// <summary>
      /// Returns the height of the line metrics for the run's resolved font or handle, not a
      /// per-character advance.
      /// </summary>
      internal float GetCharacterWidth(WelriTec.Fields.TextRange A_0) {
   if(UseFontHandles()) {
      FontHandle s=ResolveFormat(A_0.CharacterFormat);
      return GetHandleHeight(s);
   }
   else {
      System.Drawing.Font s=GetFont(A_0.CharacterFormat);
      return GetFontHeight(s);
   }
}

      
      /// <summary>
      /// In the Font path the symbol's CharacterFormat.Font is used directly instead of going
      /// through GetFont; the result is again a line height.
      /// </summary>
      internal float MeasureSymbolWidth(WelriTec.Fields.Symbol A_0) {
   if(UseFontHandles()) {
      FontHandle s=ResolveFormat(A_0.CharacterFormat);
      return GetHandleHeight(s);
   }
   else {
      System.Drawing.Font s=A_0.CharacterFormat.Font;
      return GetFontHeight(s);
   }
}

      /// <summary>
      /// Resolves the run's font or handle, passing A_1 through, and returns its line metrics; the
      /// bounds rectangle starts empty and is discarded.
      /// </summary>
      internal LineMetrics MeasureRunLayout(WelriTec.Fields.TextRange A_0, bool A_1) {
   System.Drawing.RectangleF s=default(System.Drawing.RectangleF);
   if(UseFontHandles()) {
      FontHandle b=ResolveRangeFont(A_0, A_0.CharacterFormat, ref s, A_1);
      return GetLineMetrics(b);
   }
   else {
      System.Drawing.Font d=ResolveRunFont(A_0, A_0.CharacterFormat, ref s, A_1);
      return GetLineMetrics(d);
   }
}

      /// <summary>
      /// Line metrics come from the footnote's marker format, not from the format of the
      /// surrounding text.
      /// </summary>
      internal LineMetrics MeasureFootnoteMarker(WelriTec.Fields.Footnote A_0) {
   if(UseFontHandles()) {
      FontHandle s=ResolveFormat(A_0.MarkerCharacterFormat);
      return GetLineMetrics(s);
   }
   else {
      System.Drawing.Font b=GetFont(A_0.MarkerCharacterFormat);
      return GetLineMetrics(b);
   }
}

      /// <summary>
      /// Converts the height from GetLineMetrics to float.
      /// </summary>
      private float GetFontHeight(System.Drawing.Font A_0) {
   return (float)GetLineMetrics(A_0).GetHeight();
}

      /// <summary>
      /// Converts the line spacing from GetLineMetrics to float.
      /// </summary>
      private float GetFontLineSpacing2(System.Drawing.Font A_0) {
   return (float)GetLineMetrics(A_0).GetLineSpacing();
}

      /// <summary>
      /// Same as MeasureRunLayout with A_1 set to false.
      /// </summary>
      internal LineMetrics LayoutRun(WelriTec.Fields.TextRange A_0) {
   return MeasureRunLayout(A_0, false);
}

   }
