/*
 * Reads one compatibility-setting element from an XML stream and either stores it as a boolean
 * compatibility option on the document or keeps the raw element. A lazily built, shared dictionary
 * maps element local names to indices 0 to 64, and a switch turns each index into one call on the
 * settings object. Names that are null or not in the map are copied whole into
 * DocxPropsCompat2010, so unknown content is retained rather than dropped. The boolean result
 * tells the caller which path was taken: true when the node was copied, false when it was consumed
 * as a known option.
 */
using System.Collections.Generic;
using System.Xml;
using WelriTec.Documents;

partial class ShapeXmlReader : System.IDisposable
{
  /// <summary>
  /// Dispatches on the current element's local name. It returns true only when CopyNodeToStream
  /// captured the element into DocxPropsCompat2010, and false when a known option was applied or
  /// ReadCompatibilitySettings took over. Callers can use this to tell whether the reader was
  /// advanced by the copy or must still be moved past the element.
  /// </summary>
  private bool ReadCompatibilitySetting(XmlReader A_0)
  {
    // The name is read once and reused for the null test, the dictionary lookup and none of the
    // later steps, so the reader's position is not changed before dispatch.
    string name = A_0.LocalName;
    // Receives the option index from TryGetValue and selects the case in the switch below.
    int index;
    // A null name is kept as a raw copy and the lookup is skipped entirely. Dictionary.TryGetValue
    // throws ArgumentNullException on a null key, so this guard must stay ahead of the lookup.
    if (name == null)
    {
      // The element is serialized with CopyNodeToStream and the result is cast to Stream before it
      // joins the DocxPropsCompat2010 collection; the same three-step fallback appears for unknown
      // names and unmatched indices.
      document.DocxPropsCompat2010.Add((System.IO.Stream)CopyNodeToStream(A_0));
      return true;
    }
    // The name-to-index map is built on first use and then held in the static AlignmentLookup.vzw
    // field, so every later call and every reader instance reuses the same table.
    if (AlignmentLookup.vzw == null)
    {
      // The same value is passed as the second argument to every ClipboardData.b call that
      // produces a key.
      int key = 17;
      // The capacity of 65 matches the 65 entries added below, indices 0 through 64, so the
      // dictionary does not need to grow while it is filled.
      Dictionary<string, int> map = new Dictionary<string, int>(65);
      // Each map key is the string returned by ClipboardData.b. Dictionary.Add throws
      // ArgumentException if two calls return the same string, so every returned key must be
      // unique for the build to finish.
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 0);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 1);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 2);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 3);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 4);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 5);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 6);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 7);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 8);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 9);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 10);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 11);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 12);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 13);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 14);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 15);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 16);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 17);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 18);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 19);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 20);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 21);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 22);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 23);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 24);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 25);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 26);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 27);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 28);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 29);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 30);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 31);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 32);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 33);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 34);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 35);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 36);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 37);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 38);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 39);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 40);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 41);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 42);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 43);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 44);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 45);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 46);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 47);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 48);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 49);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 50);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 51);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 52);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 53);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 54);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 55);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 56);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 57);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 58);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 59);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 60);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 61);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 62);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 63);
      map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", key), 64);
      // The field is assigned only after all 65 entries are in place, so a reader that finds vzw
      // non-null never sees a partly filled map.
      AlignmentLookup.vzw = map;
    }
    // A name absent from the map is not an error. The element is preserved verbatim in
    // DocxPropsCompat2010 and the method reports true, as in the null-name case.
    if (!AlignmentLookup.vzw.TryGetValue(name, out index))
    {
      document.DocxPropsCompat2010.Add((System.IO.Stream)CopyNodeToStream(A_0));
      return true;
    }
    // Each index from 0 to 63 sets exactly one CompatibilityOptions flag, passing either the
    // attribute's boolean value or its negation. Index 64 is the only case that hands off to
    // another reader method.
    switch (index)
    {
      case 0:
        // ReadBoolAttribute reads the element's boolean value, and the result goes to lvv together
        // with the option it applies to.
        document.Settings.lvs().lvv(CompatibilityOptions.OrigWordTableRules, ReadBoolAttribute(A_0));
        break;
      case 1:
        document.Settings.lvs().lvv(CompatibilityOptions.WPJust, ReadBoolAttribute(A_0));
        break;
      case 2:
        document.Settings.lvs().lvv(CompatibilityOptions.NoTabForInd, ReadBoolAttribute(A_0));
        break;
      case 3:
        document.Settings.lvs().lvv(CompatibilityOptions.NoExtLeading, ReadBoolAttribute(A_0));
        break;
      case 4:
        // This case negates the value. For example, an element whose attribute reads true stores
        // false for DontMakeSpaceForUL, and one that reads false stores true.
        document.Settings.lvs().lvv(CompatibilityOptions.DontMakeSpaceForUL, !ReadBoolAttribute(A_0));
        break;
      case 5:
        document.Settings.lvs().lvv(CompatibilityOptions.NoColumnBalance, ReadBoolAttribute(A_0));
        break;
      case 6:
        // The stored value is negated here too, so DontBlnSbDbWid is set to the opposite of what
        // the element states.
        document.Settings.lvs().lvv(CompatibilityOptions.DontBlnSbDbWid, !ReadBoolAttribute(A_0));
        break;
      case 7:
        document.Settings.lvs().lvv(CompatibilityOptions.ExactOnTop, ReadBoolAttribute(A_0));
        break;
      case 8:
        // The read value is negated before it is stored for LeaveBackslashAlone.
        document.Settings.lvs().lvv(CompatibilityOptions.LeaveBackslashAlone, !ReadBoolAttribute(A_0));
        break;
      case 9:
        // DontULTrlSpc is likewise stored as the negation of the element's value.
        document.Settings.lvs().lvv(CompatibilityOptions.DontULTrlSpc, !ReadBoolAttribute(A_0));
        break;
      case 10:
        // ExpShRtn also receives the negated value. Cases 4, 6, 8, 9, 10 and 34 are the only ones
        // that invert, and the rest pass the value through unchanged.
        document.Settings.lvs().lvv(CompatibilityOptions.ExpShRtn, !ReadBoolAttribute(A_0));
        break;
      case 11:
        // From here through index 33 every case passes the attribute value through without
        // inversion.
        document.Settings.lvs().lvv(CompatibilityOptions.TruncDxaExpand, ReadBoolAttribute(A_0));
        break;
      case 12:
        document.Settings.lvs().lvv(CompatibilityOptions.LineWrapLikeWord6, ReadBoolAttribute(A_0));
        break;
      case 13:
        document.Settings.lvs().lvv(CompatibilityOptions.PrintBodyBeforeHdr, ReadBoolAttribute(A_0));
        break;
      case 14:
        document.Settings.lvs().lvv(CompatibilityOptions.MapPrintTextColor, ReadBoolAttribute(A_0));
        break;
      case 15:
        document.Settings.lvs().lvv(CompatibilityOptions.WPSpace, ReadBoolAttribute(A_0));
        break;
      case 16:
        document.Settings.lvs().lvv(CompatibilityOptions.ShowBreaksInFrames, ReadBoolAttribute(A_0));
        break;
      case 17:
        document.Settings.lvs().lvv(CompatibilityOptions.SubOnSize, ReadBoolAttribute(A_0));
        break;
      case 18:
        document.Settings.lvs().lvv(CompatibilityOptions.ExtraAfter, ReadBoolAttribute(A_0));
        break;
      case 19:
        document.Settings.lvs().lvv(CompatibilityOptions.SuppressTopSpacing, ReadBoolAttribute(A_0));
        break;
      case 20:
        document.Settings.lvs().lvv(CompatibilityOptions.SuppressTopSpacingMac5, ReadBoolAttribute(A_0));
        break;
      case 21:
        document.Settings.lvs().lvv(CompatibilityOptions.F2ptExtLeadingOnly, ReadBoolAttribute(A_0));
        break;
      case 22:
        document.Settings.lvs().lvv(CompatibilityOptions.SuppressSpBfAfterPgBrk, ReadBoolAttribute(A_0));
        break;
      case 23:
        document.Settings.lvs().lvv(CompatibilityOptions.SwapBordersFacingPgs, ReadBoolAttribute(A_0));
        break;
      case 24:
        document.Settings.lvs().lvv(CompatibilityOptions.ConvMailMergeEsc, ReadBoolAttribute(A_0));
        break;
      case 25:
        document.Settings.lvs().lvv(CompatibilityOptions.TruncFontHeight, ReadBoolAttribute(A_0));
        break;
      case 26:
        document.Settings.lvs().lvv(CompatibilityOptions.MWSmallCaps, ReadBoolAttribute(A_0));
        break;
      case 27:
        document.Settings.lvs().lvv(CompatibilityOptions.PrintMet, ReadBoolAttribute(A_0));
        break;
      case 28:
        document.Settings.lvs().lvv(CompatibilityOptions.WW6BorderRules, ReadBoolAttribute(A_0));
        break;
      case 29:
        document.Settings.lvs().lvv(CompatibilityOptions.WrapTrailSpaces, ReadBoolAttribute(A_0));
        break;
      case 30:
        document.Settings.lvs().lvv(CompatibilityOptions.FtnLayoutLikeWW8, ReadBoolAttribute(A_0));
        break;
      case 31:
        document.Settings.lvs().lvv(CompatibilityOptions.SpLayoutLikeWW8, ReadBoolAttribute(A_0));
        break;
      case 32:
        document.Settings.lvs().lvv(CompatibilityOptions.AlignTablesRowByRow, ReadBoolAttribute(A_0));
        break;
      case 33:
        document.Settings.lvs().lvv(CompatibilityOptions.ForgetLastTabAlign, ReadBoolAttribute(A_0));
        break;
      case 34:
        // This is the last inverted case. An element that reads true leaves
        // DontAdjustLineHeightInTable false.
        document.Settings.lvs().lvv(CompatibilityOptions.DontAdjustLineHeightInTable, !ReadBoolAttribute(A_0));
        break;
      case 35:
        // Indices 35 through 63 all pass the value through unchanged, each to its own
        // CompatibilityOptions member.
        document.Settings.lvs().lvv(CompatibilityOptions.UseAutospaceForFullWidthAlpha, ReadBoolAttribute(A_0));
        break;
      case 36:
        document.Settings.lvs().lvv(CompatibilityOptions.NoSpaceRaiseLower, ReadBoolAttribute(A_0));
        break;
      case 37:
        document.Settings.lvs().lvv(CompatibilityOptions.DontUseHTMLParagraphAutoSpacing, ReadBoolAttribute(A_0));
        break;
      case 38:
        document.Settings.lvs().lvv(CompatibilityOptions.LayoutRawTableWidth, ReadBoolAttribute(A_0));
        break;
      case 39:
        document.Settings.lvs().lvv(CompatibilityOptions.LayoutTableRowsApart, ReadBoolAttribute(A_0));
        break;
      case 40:
        document.Settings.lvs().lvv(CompatibilityOptions.UseWord97LineBreakingRules, ReadBoolAttribute(A_0));
        break;
      case 41:
        document.Settings.lvs().lvv(CompatibilityOptions.DontBreakWrappedTables, ReadBoolAttribute(A_0));
        break;
      case 42:
        document.Settings.lvs().lvv(CompatibilityOptions.DontSnapToGridInCell, ReadBoolAttribute(A_0));
        break;
      case 43:
        document.Settings.lvs().lvv(CompatibilityOptions.DontAllowFieldEndSelect, ReadBoolAttribute(A_0));
        break;
      case 44:
        document.Settings.lvs().lvv(CompatibilityOptions.ApplyBreakingRules, ReadBoolAttribute(A_0));
        break;
      case 45:
        document.Settings.lvs().lvv(CompatibilityOptions.DontWrapTextWithPunct, ReadBoolAttribute(A_0));
        break;
      case 46:
        document.Settings.lvs().lvv(CompatibilityOptions.DontUseAsianBreakRules, ReadBoolAttribute(A_0));
        break;
      case 47:
        document.Settings.lvs().lvv(CompatibilityOptions.UseWord2002TableStyleRules, ReadBoolAttribute(A_0));
        break;
      case 48:
        document.Settings.lvs().lvv(CompatibilityOptions.GrowAutoFit, ReadBoolAttribute(A_0));
        break;
      case 49:
        document.Settings.lvs().lvv(CompatibilityOptions.UseNormalStyleForList, ReadBoolAttribute(A_0));
        break;
      case 50:
        document.Settings.lvs().lvv(CompatibilityOptions.DontUseIndentAsNumberingTabStop, ReadBoolAttribute(A_0));
        break;
      case 51:
        document.Settings.lvs().lvv(CompatibilityOptions.FELineBreak11, ReadBoolAttribute(A_0));
        break;
      case 52:
        document.Settings.lvs().lvv(CompatibilityOptions.AllowSpaceOfSameStyleInTable, ReadBoolAttribute(A_0));
        break;
      case 53:
        document.Settings.lvs().lvv(CompatibilityOptions.WW11IndentRules, ReadBoolAttribute(A_0));
        break;
      case 54:
        document.Settings.lvs().lvv(CompatibilityOptions.DontAutofitConstrainedTables, ReadBoolAttribute(A_0));
        break;
      case 55:
        document.Settings.lvs().lvv(CompatibilityOptions.AutofitLikeWW11, ReadBoolAttribute(A_0));
        break;
      case 56:
        document.Settings.lvs().lvv(CompatibilityOptions.UnderlineTabInNumList, ReadBoolAttribute(A_0));
        break;
      case 57:
        document.Settings.lvs().lvv(CompatibilityOptions.HangulWidthLikeWW11, ReadBoolAttribute(A_0));
        break;
      case 58:
        document.Settings.lvs().lvv(CompatibilityOptions.SplitPgBreakAndParaMark, ReadBoolAttribute(A_0));
        break;
      case 59:
        document.Settings.lvs().lvv(CompatibilityOptions.DontVertAlignCellWithSp, ReadBoolAttribute(A_0));
        break;
      case 60:
        document.Settings.lvs().lvv(CompatibilityOptions.DontBreakConstrainedForcedTables, ReadBoolAttribute(A_0));
        break;
      case 61:
        document.Settings.lvs().lvv(CompatibilityOptions.DontVertAlignInTxbx, ReadBoolAttribute(A_0));
        break;
      case 62:
        document.Settings.lvs().lvv(CompatibilityOptions.Word11KerningPairs, ReadBoolAttribute(A_0));
        break;
      case 63:
        // Index 63 is the last option that is set directly on the settings object.
        document.Settings.lvs().lvv(CompatibilityOptions.CachedColBalance, ReadBoolAttribute(A_0));
        break;
      case 64:
        // Index 64 does not map to a flag. The reader is passed to ReadCompatibilitySettings,
        // which processes this element itself, and control then falls through to return false.
        ReadCompatibilitySettings(A_0);
        break;
      default:
        // This branch catches any index outside 0 to 64 that the map could yield. It copies the
        // element the same way as an unknown name and returns true at once instead of reaching the
        // final return.
        document.DocxPropsCompat2010.Add((System.IO.Stream)CopyNodeToStream(A_0));
        return true;
    }
    // Reached only after a known option was applied or ReadCompatibilitySettings ran. False tells
    // the caller that nothing was added to DocxPropsCompat2010 for this element.
    return false;
  }
}
