/*
 * Converts character formatting between an in-memory format object and a binary property record
 * stream, in both directions. On the write side, EncodeFormat or EncodeRunProperties hands the
 * format to the inherited dla, which comes back through WriteAttributes and WriteFontInfo. On the
 * read side, SetFormatting or SetRunFormatting loads the state fields and passes bytes to a
 * PropertyBuffer built around this object, whose IRecordReader handler maps each record back onto
 * dkp or shadingState. Both directions share dkp, shadingState, styleIndices and fontInfo, so
 * those must be set before encoding or decoding starts.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class CharacterPropertyWriter : DocumentWriterBase, IRecordReader {
	/// <summary>
	/// The ids handed to dla at the start of every WriteAttributes pass; WriteFontInfo has a case
	/// for exactly these three and throws on any other, so adding an id here needs a matching case
	/// there.
	/// </summary>
	private static readonly int[] fontInfoIds = new int[] { 16, 202, 402 };

	/// <summary>
	/// Converts between font names and the indices stored in records: adtm turns a name into an
	/// index when writing, and adtk or adtl turns an index back into a name when reading.
	/// </summary>
	private FontInfoSet fontInfo;
	private PropertyBuffer propertyBuffer;
	private ShadingState shadingState;
	/// <summary>
	/// Set only by EncodeFormat and never cleared, so it carries over to later WriteAttributes
	/// passes until the next EncodeFormat call.
	/// </summary>
	private bool writeVanish;
	/// <summary>
	/// Maps a style name to its stored index; the 18992 handler searches it in reverse, so it must
	/// be set before any record stream is read.
	/// </summary>
	private Dictionary<string, int> styleIndices;

	/// <summary>
	/// Takes the document from the font set and delegates to the three-argument constructor.
	/// </summary>
	internal CharacterPropertyWriter(FontInfoSet fontInfoSet, WriterContext context)
		: this(fontInfoSet.Document, fontInfoSet, context) {
		fontInfo = fontInfoSet;
		propertyBuffer = new PropertyBuffer(this, null);
	}

	internal CharacterPropertyWriter(WelriTec.Document document, FontInfoSet fontInfoSet, WriterContext context)
		: base(document, context) {
		fontInfo = fontInfoSet;
		propertyBuffer = new PropertyBuffer(this, null);
	}

	private WelriTec.Formatting.CharacterFormat CurrentFormat {
		get { return (WelriTec.Formatting.CharacterFormat)dkp; }
	}

	/// <summary>
	/// The buffer was built with this object as its reader, and the handlers depend on
	/// styleIndices, dkp and shadingState, so all three are assigned before kth receives the data.
	/// </summary>
	internal void SetFormatting(byte[] data, WelriTec.Formatting.CharacterFormat format, ShadingState state, Dictionary<string, int> styles) {
		styleIndices = styles;
		dkp = format;
		shadingState = state;
		propertyBuffer.kth(data);
	}

	/// <summary>
	/// Reads into the style's run format; shadingState is left as it was, and the shading handlers
	/// skip their work when it is null.
	/// </summary>
	internal void SetRunFormatting(byte[] data, TableStyleDefinition style, Dictionary<string, int> styles) {
		styleIndices = styles;
		dkt = style;
		dkp = style.RunPr;
		propertyBuffer.kth(data);
	}

	internal SerializedBlob BuildPropertyBlob(WelriTec.Formatting.CharacterFormat format, ShadingState state, bool vanish) {
		return new SerializedBlob(EncodeFormat(format, state, vanish));
	}

	/// <summary>
	/// Stores the shading state and the vanish flag first, because WriteAttributes and
	/// WriteFontInfo read these fields while dla runs.
	/// </summary>
	internal byte[] EncodeFormat(WelriTec.Formatting.CharacterFormat format, ShadingState state, bool vanish) {
		shadingState = state;
		writeVanish = vanish;
		return this.dla((WelriTec.Formatting.WordAttrCollection)format);
	}

	/// <summary>
	/// Rewinds the output stream to 0 so that each call starts a fresh blob, then writes the
	/// style's own run properties. After that, each conditional entry that has a RunPr gets a
	/// nested 51845 record keyed by its BorderStyle3. The offset from opening that record is passed
	/// back to dla after the entry's properties are written. On reading, 51845 recurses into this
	/// same handler.
	/// </summary>
	internal byte[] EncodeRunProperties(TableStyleDefinition style) {
		dkr.BaseStream.Position = 0L;
		dkp = style.RunPr;
		this.dla();
		foreach (BorderStyle3 key in style.Entries().Keys) {
			TableStyleImpl entry = style.Entries()[key];
			if (entry.RunPr == null) {
				continue;
			}
			long offset = this.dla((StatusCode)51845, key);
			dkp = entry.RunPr;
			this.dla();
			this.dla(offset);
		}
		return dlb();
	}

	/// <summary>
	/// Writes the font-info ids first, then the vanish flag, then a style reference if one is
	/// found, then one record per attribute in dkp, and closes with dlt.
	/// </summary>
	protected override void WriteAttributes() {
		this.dla(fontInfoIds);
		if (writeVanish) {
			dld((StatusCode)2050, (object)true);
		}
		if (dkp == null) {
			return;
		}

		// When the format carries a tracked format change (and dls() is false), the loop below
		// writes the revision's earlier format. A clone of the current format, with its owner and
		// revision base set, is kept in pending and written afterwards under 51849.
		WelriTec.Formatting.WordAttrCollection pending = null;
		if ((dkp as WelriTec.Formatting.CharacterFormat).IsChangedFormat && !dls()) {
			WelriTec.Formatting.WordAttrCollection copy = dkp.Clone() as WelriTec.Formatting.WordAttrCollection;
			copy.aou(dku.OwnerBase);
			copy.dbv((WelriTec.Formatting.FormatBase)dkp.FormatRevision.abvj());
			pending = copy;
			dkp = dkp.FormatRevision.abvj();
		}

		WelriTec.Formatting.CharacterFormat format = dkp as WelriTec.Formatting.CharacterFormat;
		// The style reference is written only when the named character style exists in the
		// document; an unknown name produces no record.
		if (format != null && !string.IsNullOrEmpty(format.CharStyleName)) {
			WelriTec.Documents.Style style = dkp.Document.Styles.DocStyleCollection.FindByName(format.CharStyleName);
			if (style != null) {
				dlk((StatusCode)18992, (object)style.StyleDocId);
			}
		}

		for (int index = 0; index < dkp.Count; index++) {
			int key = dkp.jdd(index);
			object value = dkp.jde(index);
			// dlo(key) runs for every attribute, before the switch chooses how its value is
			// encoded.
			dlo(key);
			switch (key) {
			case 10:
				dlh((StatusCode)2072, value);
				break;
			case 20: {
					// Only colours found in the ColorConverter.ache list are written, as their
					// index; any other colour is silently left out.
					int colorIndex = ColorConverter.ache.IndexOf((System.Drawing.Color)value);
					if (colorIndex >= 0) {
						dlo((StatusCode)10764, (object)colorIndex);
					}
				}
				break;
			case 30:
				dlm((StatusCode)26645, value);
				break;
			case 40:
				dlm((StatusCode)26646, value);
				break;
			case 45:
				dlh((StatusCode)10361, value);
				break;
			case 60:
				WriteToggle(60, (StatusCode)2101, value);
				break;
			case 70:
				WriteToggle(70, (StatusCode)2102, value);
				break;
			case 80:
				WriteToggle(80, (StatusCode)2103, value);
				break;
			case 90:
				dlh((StatusCode)2104, value);
				break;
			case 100:
				WriteToggle(100, (StatusCode)2105, value);
				break;
			case 110:
				WriteToggle(110, (StatusCode)2106, value);
				break;
			case 120:
				WriteToggle(120, (StatusCode)2107, value);
				break;
			case 130:
				WriteToggle(130, (StatusCode)2108, value);
				break;
			case 140:
				dlh((StatusCode)10814, value);
				break;
			case 150:
				// Scaled by 20; the 34880 reader divides a raw Int16 by 20f, so raw 30 reads back
				// as 1.5.
				this.dla((StatusCode)34880, value, 20f);
				break;
			case 160:
				dln((StatusCode)10818, value);
				break;
			case 170:
				dlh((StatusCode)2136, value);
				break;
			case 180:
				dlh((StatusCode)2132, value);
				break;
			case 190:
				// Half-unit values such as this one (and 200, 220, 350) are read back by dividing
				// by 2f, so raw 24 becomes 12.
				this.dla((StatusCode)19011, value, 2f);
				break;
			case 200:
				this.dla((StatusCode)18501, value, 2f);
				break;
			case 210:
				dlh((StatusCode)10824, value);
				break;
			case 220:
				this.dla((StatusCode)18507, value, 2f);
				break;
			case 230:
				WriteFontName((StatusCode)19023, value);
				break;
			case 235:
				WriteFontName((StatusCode)19024, value);
				break;
			case 240:
				WriteFontName((StatusCode)19025, value);
				break;
			case 250:
				WriteToggle(250, (StatusCode)2140, value);
				break;
			case 260:
				WriteToggle(260, (StatusCode)2141, value);
				break;
			case 265:
				dlh((StatusCode)2138, value);
				break;
			case 268:
				dlh((StatusCode)2178, value);
				break;
			case 270:
				WriteFontName((StatusCode)19038, value);
				break;
			case 290:
				dlk((StatusCode)18514, value);
				break;
			case 300:
				dlh((StatusCode)10835, value);
				break;
			case 310:
				dlh((StatusCode)10329, value);
				break;
			case 330:
				dlh((StatusCode)2152, value);
				break;
			case 340:
				dlk((StatusCode)18527, value);
				break;
			case 350:
				this.dla((StatusCode)19041, value, 2f);
				break;
			case 360:
				dlc((StatusCode)26725, value, 8f);
				break;
			case 370:
				dli((StatusCode)18534, value);
				break;
			case 380:
				// A no-proof format writes 1024 for both locale records instead of its real
				// locale. Because the 18541 and 18542 readers ignore 1024, a no-proof run restores
				// no locale. The second locale is written only when it differs from the first.
				if (!CurrentFormat.IsNoProof) {
					dlk((StatusCode)18541, value);
					if (CurrentFormat.LocaleIdASCII != CurrentFormat.LocaleIdFarEast) {
						dlk((StatusCode)18542, CurrentFormat.dbs(390));
					}
				} else {
					dlk((StatusCode)18541, (object)1024);
					dlk((StatusCode)18542, (object)1024);
				}
				break;
			case 400:
				dlh((StatusCode)10351, value);
				break;
			case 440:
				dlh((StatusCode)2165, value);
				break;
			case 450:
				dlj((StatusCode)26743, value);
				break;
			case 460:
				// The two bytes written here, a RecordKind and a level taken from attribute 470,
				// are read back together by the 18510 handler.
				if (dkp.jcv(460)) {
					dkr.hws((StatusCode)18510);
					RecordKind recordKind = (RecordKind)dkp.dbt(460);
					dkr.Write((byte)recordKind);
					int level = (int)dkp.dbt(470);
					dkr.Write((byte)level);
				}
				break;
			case 480:
				dlm((StatusCode)26759, value);
				break;
			case 490:
				dlk((StatusCode)18568, value);
				break;
			case 770: {
					RowKind rowKind = (RowKind)value;
					// A zero RowKind is not written at all.
					if ((int)rowKind != 0) {
						dlh((StatusCode)10804, (object)(byte)rowKind);
					}
				}
				break;
			case 780:
				WriteCharacterFlags((CharacterFlags)value);
				break;
			case 10012:
				// Revision details are written only when the matching revision flag is set;
				// WriteRevision also returns early when the revision object is null.
				if ((dkp as WelriTec.Formatting.CharacterFormat).IsDeleteRevision) {
					WriteRevision(false);
				}
				break;
			case 10014:
				if ((dkp as WelriTec.Formatting.CharacterFormat).IsInsertRevision) {
					WriteRevision(true);
				}
				break;
			}
		}

		dlt();
		// Puts the clone saved at the start back into dkp, then writes it under 51849. On reading,
		// 51849 calls dld with a new CharacterFormat, and 10883 discards one byte.
		if (pending != null) {
			dkp = pending;
			this.dla((StatusCode)51849, (StatusCode)10883);
		}
	}

	/// <summary>
	/// Outside list levels, the written toggle is relative to what the run inherits. If the
	/// character style, or otherwise the base format, defines the attribute, the run writes pwu
	/// when its own value equals the inherited one and pwv when it differs. With no inherited
	/// value, pwt or pws passes through unchanged, and any other value becomes pwv when set and pwu
	/// when not. ToToggle reads 128 as pwu and 129 as pwv.
	/// </summary>
	private void WriteToggle(short attribute, StatusCode code, object value) {
		ColorValue toggle = (ColorValue)value;
		WelriTec.Formatting.CharacterFormat format = dkp as WelriTec.Formatting.CharacterFormat;
		if (!(format.OwnerBase is WelriTec.Documents.ListLevel)) {
			WelriTec.Documents.Style style = dku.Styles.FindByName(format.CharStyleName);
			WelriTec.Formatting.CharacterFormat baseFormat = format.BaseFormat as WelriTec.Formatting.CharacterFormat;
			bool inherited = false;
			bool own = format.ajor(attribute);
			if (style != null && style.CharacterFormat.HasValue(attribute)) {
				inherited = style.CharacterFormat.ajor(attribute);
				toggle = own == inherited ? ColorValue.pwu : ColorValue.pwv;
			} else if (baseFormat != null && baseFormat.HasValue(attribute)) {
				inherited = baseFormat.ajor(attribute);
				toggle = own == inherited ? ColorValue.pwu : ColorValue.pwv;
			} else if (object.ReferenceEquals(value, ColorValue.pwt) || object.ReferenceEquals(value, ColorValue.pws)) {
				toggle = (ColorValue)value;
			} else {
				toggle = own ? ColorValue.pwv : ColorValue.pwu;
			}
		}
		if (toggle != null) {
			dlh(code, (object)toggle);
		}
	}

	/// <summary>
	/// Called for each id in fontInfoIds. Ids 16 and 202 write shading details only when
	/// shadingState is set; 402 always writes five records drawn from the current format.
	/// </summary>
	protected override void WriteFontInfo(int id) {
		switch (id) {
		case 16:
			if (shadingState == null) {
				return;
			}
			if (shadingState.colorIndex != -1) {
				dkr.hwv((StatusCode)27139, shadingState.colorIndex);
			}
			if (shadingState.afck) {
				dkr.hws((StatusCode)2058, 1);
			}
			if (shadingState.hasFill) {
				dkr.hws((StatusCode)2054, 1);
			}
			// The symbol record needs both a non-zero symbol and an image name; if either is
			// missing, the earlier flag records still stand but this one is skipped.
			if (shadingState.symbol == 0 || string.IsNullOrEmpty(shadingState.imageName)) {
				return;
			}
			dkr.hws((StatusCode)27145);
			// Four bytes: the font index as a short in BitConverter's byte order, then the two
			// bytes of the symbol. The 27145 reader takes them back as two UInt16 values, in the
			// same order.
			byte[] record = new byte[4];
			short fontIndex = (short)fontInfo.adtm(shadingState.imageName);
			BitConverter.GetBytes(fontIndex).CopyTo(record, 0);
			byte[] symbolBytes = BitConverter.GetBytes(shadingState.symbol);
			record[2] = symbolBytes[0];
			record[3] = symbolBytes[1];
			dkr.Write(record);
			return;
		case 202:
			if (shadingState == null) {
				return;
			}
			if (shadingState.afch) {
				dkr.hws((StatusCode)2133, 1);
			}
			if (shadingState.hasPattern) {
				dkr.hws((StatusCode)2134, 1);
			}
			return;
		case 402:
			dle((StatusCode)26736, 160);
			dlk((StatusCode)51825, 370);
			dlp((StatusCode)51826, 360);
			dlk((StatusCode)18547, CurrentFormat.dbs(380));
			dlk((StatusCode)18548, CurrentFormat.dbs(390));
			return;
		default:
			throw new InvalidOperationException(string.Format("Invalid font hint value {0}", id));
		}
	}

	/// <summary>
	/// Null names write nothing. When dlq() is true, the name is encoded with TextEncoder.ahio;
	/// otherwise it is written as its fontInfo index.
	/// </summary>
	private void WriteFontName(StatusCode code, object value) {
		if (value != null) {
			string name = (string)value;
			dkr.hwt(code, dlq() ? TextEncoder.ahio(name) : fontInfo.adtm(name));
		}
	}

	/// <summary>
	/// Writes the mark byte 129, then the author index from dks, then the date through
	/// DateTimeStore. Insert and delete use separate codes, which ReadRevisionAuthor and
	/// ReadRevisionDate take back.
	/// </summary>
	private void WriteRevision(bool insert) {
		Revision revision = insert ? CurrentFormat.InsertRevision : CurrentFormat.DeleteRevision;
		if (revision == null) {
			return;
		}
		dkr.hws((StatusCode)(insert ? 2049 : 2048), 129);
		int authorIndex = dks.upd(revision.nun());
		dkr.hwt((StatusCode)(insert ? 18436 : 18531), authorIndex);
		dkr.hws((StatusCode)(insert ? 26629 : 26724));
		DateTimeStore.iat(revision.nup(), dkr);
	}

	/// <summary>
	/// Returns true for records it accepts, including any whose kind is not 2, and false for
	/// unknown codes. dkq is set to the incoming reader before the switch because the helper
	/// methods read from dkq.
	/// </summary>
	bool IRecordReader.__n5feceb66ffc86f38d952786c(StatusCode code, ArgumentKind kind, int length, BinaryReader reader) {
		if (kind != (ArgumentKind)2) {
			return true;
		}
		dkq = reader;
		switch ((int)code) {
		// These codes are accepted without reading anything or changing the format.
		case 0:
		case 2050:
		case 2065:
		case 10886:
		case 10896:
		case 18439:
		case 18535:
		case 18539:
		case 19040:
		case 26647:
		case 51226:
		case 51783:
		case 51788:
		case 51799:
		case 51810:
			break;
		case 2048: {
				int flag = dkq.ReadByte();
				// Insert and delete are exclusive here: a delete flag is ignored if the run is
				// already an insert, and the 2049 case works the same way the other round.
				if (flag != 0 && !CurrentFormat.IsInsertRevision) {
					CurrentFormat.IsDeleteRevision = true;
					CurrentFormat.DeleteRevision = new Revision((Lighting)1);
				}
			}
			break;
		case 2049: {
				int flag = dkq.ReadByte();
				if (flag != 0 && !CurrentFormat.IsDeleteRevision) {
					CurrentFormat.IsInsertRevision = true;
					CurrentFormat.InsertRevision = new Revision((Lighting)0);
				}
			}
			break;
		case 2054:
			if (shadingState != null) {
				shadingState.hasFill = dkq.ReadByte() == 1;
			}
			break;
		case 2058:
			if (shadingState != null) {
				shadingState.afck = dkq.ReadByte() == 1;
			}
			break;
		case 2072:
			dkp.SetAttr(10, ToToggle(dkq.ReadByte(), 10));
			break;
		case 2101:
			dkp.SetAttr(60, ToToggle(dkq.ReadByte(), 60));
			break;
		case 2102:
			dkp.SetAttr(70, ToToggle(dkq.ReadByte(), 70));
			break;
		case 2103:
			dkp.SetAttr(80, ToToggle(dkq.ReadByte(), 80));
			break;
		case 2104:
			dkp.SetAttr(90, ToToggle(dkq.ReadByte(), 90));
			break;
		case 2105:
			dkp.SetAttr(100, ToToggle(dkq.ReadByte(), 100));
			break;
		case 2106:
			dkp.SetAttr(110, ToToggle(dkq.ReadByte(), 110));
			break;
		case 2107:
			dkp.SetAttr(120, ToToggle(dkq.ReadByte(), 120));
			break;
		case 2108:
			dkp.SetAttr(130, ToToggle(dkq.ReadByte(), 130));
			break;
		case 2132:
			dkp.SetAttr(180, ToToggle(dkq.ReadByte(), 180));
			break;
		case 2133:
			if (shadingState != null) {
				shadingState.afch = dkq.ReadByte() == 1;
			}
			break;
		case 2134:
			if (shadingState != null) {
				shadingState.hasPattern = dkq.ReadByte() == 1;
			}
			break;
		case 2136:
			dkp.SetAttr(170, ToToggle(dkq.ReadByte(), 170));
			break;
		case 2138:
			dkp.SetAttr(265, ToToggle(dkq.ReadByte(), 265));
			break;
		case 2140:
			dkp.SetAttr(250, ToToggle(dkq.ReadByte(), 250));
			break;
		case 2141:
			dkp.SetAttr(260, ToToggle(dkq.ReadByte(), 260));
			break;
		case 2152:
			dkp.SetAttr(330, ToToggle(dkq.ReadByte(), 330));
			break;
		case 2165:
			dkp.SetAttr(440, ToToggle(dkq.ReadByte(), 440));
			break;
		case 2178:
			dkp.SetAttr(268, ToToggle(dkq.ReadByte(), 268));
			break;
		case 10329:
			dkp.SetAttr(310, (object)(WelriTec.TextEffect)dkq.ReadByte());
			break;
		case 10351:
			dkp.SetAttr(400, (object)(int)dkq.ReadByte());
			break;
		case 10361:
			dkp.SetAttr(45, (object)(ScanState)dkq.ReadByte());
			break;
		case 10764: {
				int colorIndex = dkq.ReadByte();
				// The index is checked against the list size, so an unknown index leaves attribute
				// 20 unset.
				if (colorIndex >= 0 && colorIndex < ColorConverter.ache.Count) {
					System.Drawing.Color color = ColorConverter.ache[colorIndex];
					dkp.SetAttr(20, (object)color);
				}
			}
			break;
		case 10804:
			dkp.SetAttr(770, (object)(RowKind)reader.ReadByte());
			break;
		case 10814:
			dkp.SetAttr(140, (object)ToUnderline(dkq.ReadByte()));
			break;
		case 10818:
			dkp.SetAttr(160, (object)ColorCodec.pha((Category3)(int)dkq.ReadByte()));
			break;
		case 10824:
			dkp.SetAttr(210, (object)(WelriTec.Documents.VerticalAlignment)dkq.ReadByte());
			break;
		case 10835:
			dkp.SetAttr(300, ToToggle(dkq.ReadByte(), 300));
			break;
		case 10883:
			dkq.ReadByte();
			break;
		case 18436:
			ReadRevisionAuthor(CurrentFormat.InsertRevision);
			break;
		case 18501:
			dkp.SetAttr(200, (object)(dkq.ReadInt16() / 2f));
			break;
		case 18507:
			dkp.SetAttr(220, (object)(dkq.ReadUInt16() / 2f));
			break;
		case 18510:
			dkp.SetAttr(460, (object)(RecordKind)dkq.ReadByte());
			dkp.SetAttr(470, (object)(int)dkq.ReadByte());
			break;
		case 18514:
			dkp.SetAttr(290, (object)(short)dkq.ReadUInt16());
			break;
		case 18527:
			dkp.SetAttr(340, (object)(short)dkq.ReadUInt16());
			break;
		case 18531:
			ReadRevisionAuthor(CurrentFormat.DeleteRevision);
			break;
		case 18534:
			dle(370);
			break;
		case 18541: {
				int localeId = dkq.ReadUInt16();
				// 1024 is the value the writer emits for no-proof runs, so it is skipped instead
				// of being stored as a locale.
				if (localeId != 1024) {
					dkp.SetAttr(380, (object)(short)localeId);
				}
			}
			break;
		case 18542: {
				int localeId = dkq.ReadUInt16();
				if (localeId != 1024) {
					dkp.SetAttr(390, (object)(short)localeId);
				}
			}
			break;
		case 18547:
			dkp.SetAttr(380, (object)(short)dkq.ReadUInt16());
			break;
		case 18548:
			dkp.SetAttr(390, (object)(short)dkq.ReadUInt16());
			break;
		case 18568:
			dkp.SetAttr(490, (object)(LoadOptions)dkq.ReadInt16());
			break;
		case 18992: {
				short styleIndex = dkq.ReadInt16();
				string styleName = string.Empty;
				// Reverse lookup by value; the first entry whose index matches wins. If none
				// matches, the name stays empty and is applied only if FindByName returns a
				// character style for it.
				foreach (KeyValuePair<string, int> entry in styleIndices) {
					if (entry.Value == styleIndex) {
						styleName = entry.Key;
						break;
					}
				}
				if (dkp.Document.Styles.FindByName(styleName, WelriTec.Documents.StyleType.CharacterStyle) != null) {
					(dkp as WelriTec.Formatting.CharacterFormat).CharStyleName = styleName;
				}
			}
			break;
		case 19005: {
				// A single font index fills all four font-name attributes with the same name.
				string fontName = fontInfo.adtk(dkq.ReadInt16());
				dkp.SetAttr(230, fontName);
				dkp.SetAttr(270, fontName);
				dkp.SetAttr(235, fontName);
				dkp.SetAttr(240, fontName);
			}
			break;
		case 19009: {
				// One locale value is copied into attributes 380, 340 and 390.
				short localeId = (short)dkq.ReadUInt16();
				dkp.SetAttr(380, (object)localeId);
				dkp.SetAttr(340, (object)localeId);
				dkp.SetAttr(390, (object)localeId);
			}
			break;
		case 19011:
		case 51785:
			dkp.SetAttr(190, (object)(dkq.ReadUInt16() / 2f));
			break;
		case 19023:
			SetFontName(230, dkq.ReadInt16());
			break;
		case 19024:
			SetFontName(235, dkq.ReadInt16());
			break;
		case 19025:
			SetFontName(240, dkq.ReadInt16());
			break;
		case 19038:
			SetFontName(270, dkq.ReadInt16());
			break;
		case 19041:
			dkp.SetAttr(350, (object)(dkq.ReadUInt16() / 2f));
			break;
		case 26629:
			ReadRevisionDate(CurrentFormat.InsertRevision);
			break;
		case 26638:
			if (shadingState != null) {
				shadingState.colorIndex = dkq.ReadInt32();
			}
			break;
		case 26645:
			dkp.SetAttr(30, (object)dkq.ReadInt32());
			break;
		case 26646:
			dkp.SetAttr(40, (object)dkq.ReadInt32());
			break;
		case 26724:
			ReadRevisionDate(CurrentFormat.DeleteRevision);
			break;
		case 26725:
			dlm(360);
			break;
		case 26736:
			dkp.SetAttr(160, (object)ColorCodec.phb(dkq.ReadInt32()));
			break;
		case 26743:
			dkp.SetAttr(450, (object)ColorCodec.phb(dkq.ReadInt32()));
			break;
		case 26759:
			dkp.SetAttr(480, (object)dkq.ReadInt32());
			break;
		case 27139:
			if (shadingState != null) {
				shadingState.colorIndex = dkq.ReadInt32();
				shadingState.afch = true;
			}
			break;
		case 27145:
			if (shadingState != null) {
				// Reads the same layout that WriteFontInfo writes for id 16: a font index resolved
				// to a name, then the symbol, and it also sets afch.
				shadingState.imageName = fontInfo.adtk(dkq.ReadUInt16());
				shadingState.symbol = (char)dkq.ReadUInt16();
				shadingState.afch = true;
			}
			break;
		case 34880:
			dkp.SetAttr(150, (object)(dkq.ReadInt16() / 20f));
			break;
		case 51825:
			dlp(370);
			break;
		case 51826:
			dll(360);
			break;
		case 51832:
			ReadCharacterFlags(reader);
			break;
		case 51845:
			// The nested record that EncodeRunProperties writes is read by recursing into this
			// same handler for length bytes.
			this.dla((IRecordReader)this, reader, length, (CommentState)0);
			break;
		case 51849:
			dld((WelriTec.Formatting.WordAttrCollection)new WelriTec.Formatting.CharacterFormat((WelriTec.Interface.IDocument)dku));
			break;
		default:
			return false;
		}
		return true;
	}

	/// <summary>
	/// A null or empty name leaves the attribute untouched. dlq() chooses the same encoding that
	/// WriteFontName uses.
	/// </summary>
	private void SetFontName(int attribute, int index) {
		string fontName = dlq() ? TextEncoder.ahio(index) : fontInfo.adtl(index);
		if (!string.IsNullOrEmpty(fontName)) {
			dkp.SetAttr(attribute, fontName);
		}
	}

	/// <summary>
	/// Reads a 16-bit field followed by an Int32. For bits 0x1103, the first two flags are true,
	/// (bits &amp; 1280) &gt;&gt; 8 gives wrap style 1, and bit 4096 sets the last flag.
	/// </summary>
	private void ReadCharacterFlags(BinaryReader reader) {
		CharacterFlags flags = new CharacterFlags();
		int bits = reader.ReadUInt16();
		flags.hwa((bits & 1) != 0);
		flags.hwc((bits & 2) != 0);
		flags.hwb((WrapStyle)((bits & 1280) >> 8));
		flags.hwb((bits & 4096) != 0);
		flags.hwb(reader.ReadInt32());
		dkp.SetAttr(780, flags);
	}

	private void WriteCharacterFlags(CharacterFlags flags) {
		dkr.hws((StatusCode)51832);
		// The 6 equals the two-byte bit field plus the four-byte value that ReadCharacterFlags
		// takes with ReadInt32.
		dkr.Write((byte)6);
		int bits = 0;
		bits |= flags.hvz() ? 1 : 0;
		bits |= flags.hwb() ? 2 : 0;
		bits |= (int)flags.hwd() << 8;
		bits |= flags.hwa() ? 4096 : 0;
		dkr.Write((ushort)bits);
		dkr.Write(flags.hwc());
	}

	/// <summary>
	/// The index is always read, even for a null revision, so the stream stays in step.
	/// </summary>
	private void ReadRevisionAuthor(Revision revision) {
		int authorIndex = dkq.ReadInt16();
		if (revision != null) {
			revision.nuo(dks.upd(authorIndex));
		}
	}

	/// <summary>
	/// The date is always read, even for a null revision, so the stream stays in step.
	/// </summary>
	private void ReadRevisionDate(Revision revision) {
		DateTime date = DateTimeStore.ias(dkq);
		if (revision != null) {
			revision.nuq(date);
		}
	}

	/// <summary>
	/// 0 gives pws, 1 gives pwt, 128 gives pwu and 129 gives pwv; every other byte falls back to
	/// pwt. The attribute argument does not change the result.
	/// </summary>
	private ColorValue ToToggle(int value, short attribute) {
		switch (value) {
		case 0:
			return ColorValue.pws;
		case 1:
			return ColorValue.pwt;
		case 128:
			return ColorValue.pwu;
		case 129:
			return ColorValue.pwv;
		default:
			return ColorValue.pwt;
		}
	}

	/// <summary>
	/// Values outside the listed underline styles come back as None, so an unknown byte never
	/// becomes an undefined enum value.
	/// </summary>
	private WelriTec.Documents.UnderlineStyle ToUnderline(int value) {
		WelriTec.Documents.UnderlineStyle style = (WelriTec.Documents.UnderlineStyle)value;
		switch (style) {
		case WelriTec.Documents.UnderlineStyle.None:
		case WelriTec.Documents.UnderlineStyle.Single:
		case WelriTec.Documents.UnderlineStyle.Words:
		case WelriTec.Documents.UnderlineStyle.Double:
		case WelriTec.Documents.UnderlineStyle.Dotted:
		case WelriTec.Documents.UnderlineStyle.Thick:
		case WelriTec.Documents.UnderlineStyle.Dash:
		case WelriTec.Documents.UnderlineStyle.DotDash:
		case WelriTec.Documents.UnderlineStyle.DotDotDash:
		case WelriTec.Documents.UnderlineStyle.Wavy:
		case WelriTec.Documents.UnderlineStyle.DottedHeavy:
		case WelriTec.Documents.UnderlineStyle.DashHeavy:
		case WelriTec.Documents.UnderlineStyle.DotDashHeavy:
		case WelriTec.Documents.UnderlineStyle.DotDotDashHeavy:
		case WelriTec.Documents.UnderlineStyle.WavyHeavy:
		case WelriTec.Documents.UnderlineStyle.DashLong:
		case WelriTec.Documents.UnderlineStyle.WavyDouble:
		case WelriTec.Documents.UnderlineStyle.DashLongHeavy:
			return style;
		default:
			return WelriTec.Documents.UnderlineStyle.None;
		}
	}
}
