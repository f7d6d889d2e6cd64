/*
 * Reads settings XML with an XmlReader and moves the elements it recognises into the compatibility
 * settings of the document being imported. Anything it does not recognise is kept as a raw node
 * copy in document.DocxPropsCompat2010. ReadSettingsRoot walks the children of one root element,
 * handles two names itself and copies the rest. TryReadSettingElement maps one element's local
 * name, through a static name-to-index table built on first use, onto a CompatibilityOption, and
 * copies the element otherwise. Both follow one rule: a node passed to CopyNodeToStream is treated
 * as already consumed, so no extra Read follows it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;

internal partial class WordXmlImporter : IDisposable
{
	/// <summary>
	/// Checks that the reader is on the expected root element, then consumes its children up to the
	/// node whose local name equals the root name again. Recognised children set compatibility
	/// values, and the rest are copied.
	/// </summary>
	private void ReadSettingsRoot(XmlReader reader)
	{
		// A null reader fails at once with a plain Exception, before any node is touched.
		if (reader == null)
		{
			throw new Exception(BookmarkStart.DecodeString("", 15));
		}
		// Steps over leading non-element nodes, such as the XML declaration or whitespace, so the
		// name check below sees the first real element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		// Only LocalName is compared, so a root with any namespace prefix passes if its local part
		// matches.
		if (reader.LocalName != BookmarkStart.DecodeString("", 15))
		{
			throw new XmlException("a14");
		}
		// A self-closing root has no children and no end tag, so there is nothing to read. Going
		// into the loop would scan past the root into whatever follows it.
		if (reader.IsEmptyElement)
		{
			return;
		}
		// Moves off the root's start tag onto its first child node. Without this, the loop
		// condition would stop at once on the root's own name.
		reader.Read();
		// The loop ends on the first node, element or end tag, whose local name matches the root
		// name. For a normal document this is the root's closing tag.
		while (reader.LocalName != BookmarkStart.DecodeString("", 15))
		{
			// Records whether the branch below has already moved the reader. This stops the shared
			// Read at the bottom from skipping a sibling.
			bool alreadyAdvanced = false;
			// Whitespace, comments and the end tags of children are not settings, so they are only
			// stepped over.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string text = reader.LocalName;
			if (text != null && text == "a14")
			{
				// Unlike the other names, "a14" goes to SetCompatibilityFlag rather than to
				// SetOption with a named option.
				document.Settings.GetCompatibilitySettings().SetCompatibilityFlag(ReadBooleanProperty(reader));
			}
			else if (text != null && text == BookmarkStart.DecodeString("", 15))
			{
				document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.SchemeClr, ReadBooleanProperty(reader));
			}
			else
			{
				// Unrecognised children are copied whole into DocxPropsCompat2010, so they are
				// kept rather than lost. The copy leaves the reader past the node, which is why
				// the flag is set.
				document.DocxPropsCompat2010.Add(CopyNodeToStream(reader));
				alreadyAdvanced = true;
			}
			// Only the branches that read a boolean in place need this step past the current node.
			if (!alreadyAdvanced)
			{
				reader.Read();
			}
		}
	}

	/// <summary>
	/// Handles one settings element by its local name. It returns false when the name maps to a
	/// compatibility option or to the "type" attribute reader. It returns true only when the
	/// element was copied into DocxPropsCompat2010, which is the same copy path that
	/// ReadSettingsRoot treats as already consumed.
	/// </summary>
	private bool TryReadSettingElement(XmlReader reader)
	{
		string text = reader.LocalName;
		int index;
		if (text != null)
		{
			// The table is built on the first call that has a name and is then kept in
			// LookupTables. Later calls, from any instance, reuse it instead of rebuilding the 66
			// entries.
			if (LookupTables.SettingElementIndices == null)
			{
				// The capacity of 66 equals the number of entries added below, indices 0 to 65.
				// Each key must appear only once, because Dictionary.Add throws on a duplicate.
				Dictionary<string, int> dictionary = new Dictionary<string, int>(66);
				dictionary.Add("a14", 0);
				dictionary.Add("archId", 1);
				dictionary.Add("b", 2);
				dictionary.Add("bands", 3);
				dictionary.Add("blend", 4);
				dictionary.Add("cam", 5);
				dictionary.Add("cmykClr", 6);
				dictionary.Add("col", 7);
				dictionary.Add("confidential", 8);
				dictionary.Add("decryptSignature", 9);
				dictionary.Add("docDividerSource", 10);
				dictionary.Add("drawingObjPr", 11);
				dictionary.Add("effectLst", 12);
				dictionary.Add("encodingPassword", 13);
				dictionary.Add("endonly", 14);
				dictionary.Add("exc", 15);
				dictionary.Add("fill", 16);
				dictionary.Add("flatTx", 17);
				dictionary.Add("gd", 18);
				dictionary.Add("gsLst", 19);
				dictionary.Add("headerSource", 20);
				dictionary.Add("interval", 21);
				dictionary.Add("invX", 22);
				dictionary.Add("invY", 23);
				dictionary.Add("jc", 24);
				dictionary.Add("lat", 25);
				dictionary.Add("latLine", 26);
				dictionary.Add("light", 27);
				dictionary.Add("lnSpc", 28);
				dictionary.Add("lston", 29);
				dictionary.Add("max", 30);
				dictionary.Add("mdash", 31);
				dictionary.Add("name", 32);
				dictionary.Add("normAutofit", 33);
				dictionary.Add("objId", 34);
				dictionary.Add("odso", 35);
				dictionary.Add("origin", 36);
				dictionary.Add("ownerName", 37);
				dictionary.Add("p", 38);
				dictionary.Add("perspective", 39);
				dictionary.Add("pos", 40);
				dictionary.Add("posOffset", 41);
				dictionary.Add("prstDash", 42);
				dictionary.Add("prstTxWarp", 43);
				dictionary.Add("pt", 44);
				dictionary.Add("readModifyWriteSignature", 45);
				dictionary.Add("rev", 46);
				dictionary.Add("rot", 47);
				dictionary.Add("rsidRPr", 48);
				dictionary.Add("satMod", 49);
				dictionary.Add("schemeClr", 50);
				dictionary.Add("selId", 51);
				dictionary.Add("semiHidden", 52);
				dictionary.Add("softmax", 53);
				dictionary.Add("spacing", 54);
				dictionary.Add("sp", 55);
				dictionary.Add("srgbClr", 56);
				dictionary.Add("stCxn", 57);
				dictionary.Add("start", 58);
				dictionary.Add("superscript", 59);
				dictionary.Add("sym", 60);
				dictionary.Add("t", 61);
				dictionary.Add("targetScreenSz", 62);
				dictionary.Add("tint", 63);
				dictionary.Add("trim", 64);
				dictionary.Add("type", 65);
				LookupTables.SettingElementIndices = dictionary;
			}
			// A name missing from the table skips the switch and falls through to the copy at the
			// end. For example, an element named "foo" is copied, and the method returns true.
			if (LookupTables.SettingElementIndices.TryGetValue(text, out index))
			{
				// Each index from 0 to 64 selects one CompatibilityOption. Index 65 alone does
				// something else.
				switch (index)
				{
				case 0:
					// Pattern for cases 0 to 64: read the element's boolean and store it under the
					// matching option. For example, "rot" maps to 47 and sets
					// CompatibilityOption.Rot to the value read.
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.A14, ReadBooleanProperty(reader));
					return false;
				case 1:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.ArchId, ReadBooleanProperty(reader));
					return false;
				case 2:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.B, ReadBooleanProperty(reader));
					return false;
				case 3:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Bands, ReadBooleanProperty(reader));
					return false;
				case 4:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Blend, ReadBooleanProperty(reader));
					return false;
				case 5:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Cam, ReadBooleanProperty(reader));
					return false;
				case 6:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.CmykClr, ReadBooleanProperty(reader));
					return false;
				case 7:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Col, ReadBooleanProperty(reader));
					return false;
				case 8:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Confidential, ReadBooleanProperty(reader));
					return false;
				case 9:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.DecryptSignature, ReadBooleanProperty(reader));
					return false;
				case 10:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.DocDividerSource, ReadBooleanProperty(reader));
					return false;
				case 11:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.DrawingObjPr, ReadBooleanProperty(reader));
					return false;
				case 12:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.EffectLst, ReadBooleanProperty(reader));
					return false;
				case 13:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.EncodingPassword, ReadBooleanProperty(reader));
					return false;
				case 14:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Endonly, ReadBooleanProperty(reader));
					return false;
				case 15:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Exc, ReadBooleanProperty(reader));
					return false;
				case 16:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Fill, ReadBooleanProperty(reader));
					return false;
				case 17:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.FlatTx, ReadBooleanProperty(reader));
					return false;
				case 18:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Gd, ReadBooleanProperty(reader));
					return false;
				case 19:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.GsLst, ReadBooleanProperty(reader));
					return false;
				case 20:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.HeaderSource, ReadBooleanProperty(reader));
					return false;
				case 21:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Interval, ReadBooleanProperty(reader));
					return false;
				case 22:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.InvX, ReadBooleanProperty(reader));
					return false;
				case 23:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.InvY, ReadBooleanProperty(reader));
					return false;
				case 24:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Jc, ReadBooleanProperty(reader));
					return false;
				case 25:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Lat, ReadBooleanProperty(reader));
					return false;
				case 26:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.LatLine, ReadBooleanProperty(reader));
					return false;
				case 27:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Light, ReadBooleanProperty(reader));
					return false;
				case 28:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.LnSpc, ReadBooleanProperty(reader));
					return false;
				case 29:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Lston, ReadBooleanProperty(reader));
					return false;
				case 30:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Max, ReadBooleanProperty(reader));
					return false;
				case 31:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Mdash, ReadBooleanProperty(reader));
					return false;
				case 32:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Name, ReadBooleanProperty(reader));
					return false;
				case 33:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.NormAutofit, ReadBooleanProperty(reader));
					return false;
				case 34:
					// This is the one option that stores the inverse of what was read. If the
					// element reads as true, ObjId is set to false, and the other way round.
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.ObjId, !ReadBooleanProperty(reader));
					return false;
				case 35:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Odso, ReadBooleanProperty(reader));
					return false;
				case 36:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Origin, ReadBooleanProperty(reader));
					return false;
				case 37:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.OwnerName, ReadBooleanProperty(reader));
					return false;
				case 38:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.P, ReadBooleanProperty(reader));
					return false;
				case 39:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Perspective, ReadBooleanProperty(reader));
					return false;
				case 40:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Pos, ReadBooleanProperty(reader));
					return false;
				case 41:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.PosOffset, ReadBooleanProperty(reader));
					return false;
				case 42:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.PrstDash, ReadBooleanProperty(reader));
					return false;
				case 43:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.PrstTxWarp, ReadBooleanProperty(reader));
					return false;
				case 44:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Pt, ReadBooleanProperty(reader));
					return false;
				case 45:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.ReadModifyWriteSignature, ReadBooleanProperty(reader));
					return false;
				case 46:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Rev, ReadBooleanProperty(reader));
					return false;
				case 47:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Rot, ReadBooleanProperty(reader));
					return false;
				case 48:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.RsidRPr, ReadBooleanProperty(reader));
					return false;
				case 49:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.SatMod, ReadBooleanProperty(reader));
					return false;
				case 50:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.SchemeClr, ReadBooleanProperty(reader));
					return false;
				case 51:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.SelId, ReadBooleanProperty(reader));
					return false;
				case 52:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.SemiHidden, ReadBooleanProperty(reader));
					return false;
				case 53:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Softmax, ReadBooleanProperty(reader));
					return false;
				case 54:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Spacing, ReadBooleanProperty(reader));
					return false;
				case 55:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Sp, ReadBooleanProperty(reader));
					return false;
				case 56:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.SrgbClr, ReadBooleanProperty(reader));
					return false;
				case 57:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.StCxn, ReadBooleanProperty(reader));
					return false;
				case 58:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Start, ReadBooleanProperty(reader));
					return false;
				case 59:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Superscript, ReadBooleanProperty(reader));
					return false;
				case 60:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Sym, ReadBooleanProperty(reader));
					return false;
				case 61:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.T, ReadBooleanProperty(reader));
					return false;
				case 62:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.TargetScreenSz, ReadBooleanProperty(reader));
					return false;
				case 63:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Tint, ReadBooleanProperty(reader));
					return false;
				case 64:
					document.Settings.GetCompatibilitySettings().SetOption(CompatibilityOption.Trim, ReadBooleanProperty(reader));
					return false;
				case 65:
					// "type" is not a boolean option. It is handed to ReadSettingAttributes, and
					// the method still reports it as handled by returning false.
					ReadSettingAttributes(reader);
					return false;
				}
			}
		}
		// A null local name, or one not in the table, arrives here. The whole node is copied so
		// that it survives the import, and true tells the caller the copy path was taken.
		document.DocxPropsCompat2010.Add(CopyNodeToStream(reader));
		return true;
	}
}
