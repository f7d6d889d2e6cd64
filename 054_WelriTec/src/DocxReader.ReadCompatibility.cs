/*
 * Turns the XML element the reader is on into a compatibility option on the document's settings.
 * ReadCompatibility looks up the element's local name in a name-to-index dictionary that is kept
 * in ElementIndexTable.ឧ and built on first use. A switch then maps each index either to one
 * CompatibilityOptions member, passed to document.Settings.ᜃ().ᜁ together with the value from
 * ReadBoolValue, or to ReadCompatibilitySettings. Names the table does not hold, and a reader with
 * no local name, are stored whole through CaptureNode in document.DocxPropsCompat2010. Later calls
 * reuse the dictionary, so only the first call pays for building it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxReader : IDisposable
{
	/// <summary>
	/// Handles the element at the reader's current position. It returns false when the name matched
	/// the table, whether a flag was set or the element went to ReadCompatibilitySettings. It
	/// returns true only when the element was captured as unrecognised.
	/// </summary>
	private bool ReadCompatibility(XmlReader reader)
	{
		// LocalName leaves out any namespace prefix, so matching uses the element's local part
		// only: a prefixed and an unprefixed element with the same local part get the same index.
		string name = reader.LocalName;
		int index;
		// The same seed is passed with every key string when the table is built, so each entry is
		// produced the same way.
		int seed = 19;

		// A null name skips both the table setup and the lookup, and goes straight to the capture
		// at the end of the method.
		if (name != null)
		{
			// Built only when the shared field is null; once it is assigned, every later call goes
			// straight to the lookup.
			if (ElementIndexTable.ឧ == null)
			{
				// The capacity of 66 matches the 66 entries added below, with values 0 through 65,
				// so the dictionary does not have to grow while it is filled.
				var table = new Dictionary<string, int>(66);
				// Each key is the string BookmarkStart.b returns for one input, and its value is
				// the case number the switch uses. The pairing in these Add calls therefore
				// decides which element name sets which option, so editing a key or value here
				// changes the mapping below.
				table.Add(BookmarkStart.b("\u200C", seed), 0);
				table.Add(BookmarkStart.b("\u2064", seed), 1);
				table.Add(BookmarkStart.b("\uFE00", seed), 2);
				table.Add(BookmarkStart.b("\uFEFF", seed), 3);
				table.Add(BookmarkStart.b("\u001C", seed), 4);
				table.Add(BookmarkStart.b("\uFEFF", seed), 5);
				table.Add(BookmarkStart.b("\u206D", seed), 6);
				table.Add(BookmarkStart.b("\uFEFF", seed), 7);
				table.Add(BookmarkStart.b("\uFEFF", seed), 8);
				table.Add(BookmarkStart.b("\u206E", seed), 9);
				table.Add(BookmarkStart.b("\u0018", seed), 10);
				table.Add(BookmarkStart.b("\uFEFF", seed), 11);
				table.Add(BookmarkStart.b("\uFEFF", seed), 12);
				table.Add(BookmarkStart.b("\uFFFC", seed), 13);
				table.Add(BookmarkStart.b("\u206F", seed), 14);
				table.Add(BookmarkStart.b("\u002F", seed), 15);
				table.Add(BookmarkStart.b("\uFEFF", seed), 16);
				table.Add(BookmarkStart.b("\u009D", seed), 17);
				table.Add(BookmarkStart.b("\u0019", seed), 18);
				table.Add(BookmarkStart.b("\uFEFF", seed), 19);
				table.Add(BookmarkStart.b("\uFEFF", seed), 20);
				table.Add(BookmarkStart.b("\uFEFF", seed), 21);
				table.Add(BookmarkStart.b("\uFEFF", seed), 22);
				table.Add(BookmarkStart.b("\uFEFF", seed), 23);
				table.Add(BookmarkStart.b("\uFFF8", seed), 24);
				table.Add(BookmarkStart.b("\uFEFF", seed), 25);
				table.Add(BookmarkStart.b("\uFEFF", seed), 26);
				table.Add(BookmarkStart.b("\uFEFF", seed), 27);
				table.Add(BookmarkStart.b("\uFEFF", seed), 28);
				table.Add(BookmarkStart.b("\uFEFF", seed), 29);
				table.Add(BookmarkStart.b("\uFEFF", seed), 30);
				table.Add(BookmarkStart.b("\uFEFF", seed), 31);
				table.Add(BookmarkStart.b("\uFEFF", seed), 32);
				table.Add(BookmarkStart.b("\u0009", seed), 33);
				table.Add(BookmarkStart.b("\u0014", seed), 34);
				table.Add(BookmarkStart.b("\uFEFF", seed), 35);
				table.Add(BookmarkStart.b("\u0005", seed), 36);
				table.Add(BookmarkStart.b("\uFEFF", seed), 37);
				table.Add(BookmarkStart.b("\u206B", seed), 38);
				table.Add(BookmarkStart.b("\u206A", seed), 39);
				table.Add(BookmarkStart.b("\uFEFF", seed), 40);
				table.Add(BookmarkStart.b("\uFEFF", seed), 41);
				table.Add(BookmarkStart.b("\u007F", seed), 42);
				table.Add(BookmarkStart.b("\uFEFF", seed), 43);
				table.Add(BookmarkStart.b("\u000F", seed), 44);
				table.Add(BookmarkStart.b("\u2061", seed), 45);
				table.Add(BookmarkStart.b("\u001D", seed), 46);
				table.Add(BookmarkStart.b("\u001E", seed), 47);
				table.Add(BookmarkStart.b("\uFEFF", seed), 48);
				table.Add(BookmarkStart.b("\uFEFF", seed), 49);
				table.Add(BookmarkStart.b("\uFEFF", seed), 50);
				table.Add(BookmarkStart.b("\uFEFF", seed), 51);
				table.Add(BookmarkStart.b("\uFEFF", seed), 52);
				table.Add(BookmarkStart.b("\u0012", seed), 53);
				table.Add(BookmarkStart.b("\uFEFF", seed), 54);
				table.Add(BookmarkStart.b("\uFFF9", seed), 55);
				table.Add(BookmarkStart.b("\u001B", seed), 56);
				table.Add(BookmarkStart.b("\uFEFF", seed), 57);
				table.Add(BookmarkStart.b("\u009C", seed), 58);
				table.Add(BookmarkStart.b("\u206A", seed), 59);
				table.Add(BookmarkStart.b("\u0006", seed), 60);
				table.Add(BookmarkStart.b("\u0011", seed), 61);
				table.Add(BookmarkStart.b("\u001A", seed), 62);
				table.Add(BookmarkStart.b("\uFEFF", seed), 63);
				table.Add(BookmarkStart.b("\u0012", seed), 64);
				table.Add(BookmarkStart.b("\uFEFF", seed), 65);
				// Assigned only after every Add has run, so within this call the null check above
				// stays true until the table is complete.
				ElementIndexTable.ឧ = table;
			}

			// A name missing from the table skips the switch and reaches the capture below, just
			// like a null name.
			if (ElementIndexTable.ឧ.TryGetValue(name, out index))
			{
				// The table holds only values 0 to 65, each has a case, and every case returns
				// false, so a matched name never reaches the capture. A new table entry needs a
				// matching case, or its element falls through and is captured.
				switch (index)
				{
					// Cases 0 through 64 each pass exactly one CompatibilityOptions member to
					// document.Settings.ᜃ().ᜁ, together with the value ReadBoolValue reads from
					// the current element.
					case 0:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.OrigWordTableRules, ReadBoolValue(reader));
						return false;
					case 1:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.WPJust, ReadBoolValue(reader));
						return false;
					case 2:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.NoTabForInd, ReadBoolValue(reader));
						return false;
					case 3:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.NoExtLeading, ReadBoolValue(reader));
						return false;
					case 4:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.DontMakeSpaceForUL, ReadBoolValue(reader));
						return false;
					case 5:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.NoColumnBalance, ReadBoolValue(reader));
						return false;
					case 6:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.DontBlnSbDbWid, ReadBoolValue(reader));
						return false;
					case 7:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.ExactOnTop, ReadBoolValue(reader));
						return false;
					case 8:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.LeaveBackslashAlone, ReadBoolValue(reader));
						return false;
					case 9:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.DontULTrlSpc, ReadBoolValue(reader));
						return false;
					case 10:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.ExpShRtn, ReadBoolValue(reader));
						return false;
					case 11:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.TruncDxaExpand, ReadBoolValue(reader));
						return false;
					case 12:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.LineWrapLikeWord6, ReadBoolValue(reader));
						return false;
					case 13:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.PrintBodyBeforeHdr, ReadBoolValue(reader));
						return false;
					case 14:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.MapPrintTextColor, ReadBoolValue(reader));
						return false;
					case 15:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.WPSpace, ReadBoolValue(reader));
						return false;
					case 16:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.ShowBreaksInFrames, ReadBoolValue(reader));
						return false;
					case 17:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.SubOnSize, ReadBoolValue(reader));
						return false;
					case 18:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.ExtraAfter, ReadBoolValue(reader));
						return false;
					case 19:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.SuppressTopSpacing, ReadBoolValue(reader));
						return false;
					case 20:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.SuppressTopSpacingMac5, ReadBoolValue(reader));
						return false;
					case 21:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.F2ptExtLeadingOnly, ReadBoolValue(reader));
						return false;
					case 22:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.SuppressSpBfAfterPgBrk, ReadBoolValue(reader));
						return false;
					case 23:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.SwapBordersFacingPgs, ReadBoolValue(reader));
						return false;
					case 24:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.ConvMailMergeEsc, ReadBoolValue(reader));
						return false;
					case 25:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.TruncFontHeight, ReadBoolValue(reader));
						return false;
					case 26:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.MWSmallCaps, ReadBoolValue(reader));
						return false;
					case 27:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.PrintMet, ReadBoolValue(reader));
						return false;
					case 28:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.WW6BorderRules, ReadBoolValue(reader));
						return false;
					case 29:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.WrapTrailSpaces, ReadBoolValue(reader));
						return false;
					case 30:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.FtnLayoutLikeWW8, ReadBoolValue(reader));
						return false;
					case 31:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.SpLayoutLikeWW8, ReadBoolValue(reader));
						return false;
					case 32:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.AlignTablesRowByRow, ReadBoolValue(reader));
						return false;
					case 33:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.ForgetLastTabAlign, ReadBoolValue(reader));
						return false;
					case 34:
						// Unlike the other cases, this one passes the negation of the read value.
						// An element read as true passes false for DontAdjustLineHeightInTable,
						// and one read as false passes true.
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.DontAdjustLineHeightInTable, !ReadBoolValue(reader));
						return false;
					case 35:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.UseAutospaceForFullWidthAlpha, ReadBoolValue(reader));
						return false;
					case 36:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.NoSpaceRaiseLower, ReadBoolValue(reader));
						return false;
					case 37:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.DontUseHTMLParagraphAutoSpacing, ReadBoolValue(reader));
						return false;
					case 38:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.LayoutRawTableWidth, ReadBoolValue(reader));
						return false;
					case 39:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.LayoutTableRowsApart, ReadBoolValue(reader));
						return false;
					case 40:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.UseWord97LineBreakingRules, ReadBoolValue(reader));
						return false;
					case 41:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.DontBreakWrappedTables, ReadBoolValue(reader));
						return false;
					case 42:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.DontSnapToGridInCell, ReadBoolValue(reader));
						return false;
					case 43:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.DontAllowFieldEndSelect, ReadBoolValue(reader));
						return false;
					case 44:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.ApplyBreakingRules, ReadBoolValue(reader));
						return false;
					case 45:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.DontWrapTextWithPunct, ReadBoolValue(reader));
						return false;
					case 46:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.DontUseAsianBreakRules, ReadBoolValue(reader));
						return false;
					case 47:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.UseWord2002TableStyleRules, ReadBoolValue(reader));
						return false;
					case 48:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.GrowAutoFit, ReadBoolValue(reader));
						return false;
					case 49:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.UseNormalStyleForList, ReadBoolValue(reader));
						return false;
					case 50:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.DontUseIndentAsNumberingTabStop, ReadBoolValue(reader));
						return false;
					case 51:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.FELineBreak11, ReadBoolValue(reader));
						return false;
					case 52:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.AllowSpaceOfSameStyleInTable, ReadBoolValue(reader));
						return false;
					case 53:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.WW11IndentRules, ReadBoolValue(reader));
						return false;
					case 54:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.DontAutofitConstrainedTables, ReadBoolValue(reader));
						return false;
					case 55:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.AutofitLikeWW11, ReadBoolValue(reader));
						return false;
					case 56:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.UnderlineTabInNumList, ReadBoolValue(reader));
						return false;
					case 57:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.HangulWidthLikeWW11, ReadBoolValue(reader));
						return false;
					case 58:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.SplitPgBreakAndParaMark, ReadBoolValue(reader));
						return false;
					case 59:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.DontVertAlignCellWithSp, ReadBoolValue(reader));
						return false;
					case 60:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.DontBreakConstrainedForcedTables, ReadBoolValue(reader));
						return false;
					case 61:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.DontVertAlignInTxbx, ReadBoolValue(reader));
						return false;
					case 62:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.Word11KerningPairs, ReadBoolValue(reader));
						return false;
					case 63:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.CachedColBalance, ReadBoolValue(reader));
						return false;
					case 64:
						document.Settings.ᜃ().ᜁ(CompatibilityOptions.UseFELayout, ReadBoolValue(reader));
						return false;
					case 65:
						// Index 65 sets no flag here; the element goes to
						// ReadCompatibilitySettings and still counts as handled, so the method
						// returns false.
						ReadCompatibilitySettings(reader);
						return false;
				}
			}
		}

		// Reached for a null name or one not in the table. Each captured node is added to
		// document.DocxPropsCompat2010, so unrecognised elements are kept in the order they were
		// read rather than dropped.
		document.DocxPropsCompat2010.Add(CaptureNode(reader));
		// True is the only result that tells the caller the element was captured instead of being
		// mapped to an option.
		return true;
	}
}
