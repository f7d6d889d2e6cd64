/*
 * Gathers the character formatting of a run into a fresh RunAttrState and then writes it through
 * the context's content writer. Collect resets the state and reads the given attribute collection,
 * then reads it again from the collection of a revision if one was found. Each attribute it
 * recognises adds one to the counter sbl, and WriteRunAttributes writes only when that counter is
 * positive. ReadAttributes turns numeric attribute keys into strings held in state fields, and it
 * adds values taken from the owning paragraph or table cell. WriteRunProperties emits those fields
 * in a fixed order between jii and jik, so each write must follow a collect on the same instance.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class RunFormatWriter
{
	#region Fields
	/// <summary>
	/// Supplies the writer (zta), the document (zsy) and the object whose aduj receives each font
	/// named in the run.
	/// </summary>
	private readonly DocumentContext3 context;
	/// <summary>
	/// Replaced by every Collect and read by WriteRunProperties. It is null until the first
	/// Collect, so nothing may be written before one.
	/// </summary>
	private RunAttrState state;
	#endregion
	#region Constructors
	internal RunFormatWriter(DocumentContext3 rtfExport)
	{
		this.context = rtfExport;
	}
	#endregion
	#region Methods
	/// <summary>
	/// Same as WriteRunAttributes with the default flag false, so sdc is written rather than the
	/// document setting.
	/// </summary>
	internal void ApplyCharacterFormat(IRunAttrSource A_0, CharacterFormat A_1)
	{
		this.WriteRunAttributes(A_0, A_1, false);
	}
	/// <summary>
	/// A_2 marks default formatting and goes to both steps. In Collect it always adds one to sbl,
	/// so a default write is never skipped.
	/// </summary>
	internal void WriteRunAttributes(IRunAttrSource A_0, CharacterFormat A_1, bool A_2)
	{
		this.Collect(A_0, A_1, A_2);
		// A collection whose values are all null, or whose keys are all unrecognised, leaves sbl
		// at 0 and writes nothing.
		if (this.state.sbl > 0)
		{
			this.WriteRunProperties(A_2);
		}
	}
	/// <summary>
	/// The order of these calls is the order of the output, so any new property must be placed in
	/// this sequence deliberately.
	/// </summary>
	internal void WriteRunProperties(bool A_0)
	{
		ContentWriter2 writer = this.context.zta();
		writer.jii(BookmarkStart.b("", 15));
		writer.pwl(BookmarkStart.b("", 15), this.state.sda);
		writer.pwl(BookmarkStart.b("", 15), this.state.scz);
		writer.pwl(BookmarkStart.b("", 15), this.state.scy);
		writer.pwl(BookmarkStart.b("", 15), this.state.scx);
		writer.pwl(BookmarkStart.b("", 15), this.state.scv);
		writer.pwl(BookmarkStart.b("", 15), this.state.scw);
		writer.pwl(BookmarkStart.b("", 15), this.state.scu);
		writer.pwl(BookmarkStart.b("", 15), this.state.sct);
		writer.pwl(BookmarkStart.b("", 15), this.state.scs);
		writer.pwl(BookmarkStart.b("", 15), this.state.scr);
		writer.pwl(BookmarkStart.b("", 15), this.state.scq);
		writer.pwl(BookmarkStart.b("", 15), this.state.scp);
		writer.pwl(BookmarkStart.b("", 15), this.state.sco);
		writer.pwl(BookmarkStart.b("", 15), this.state.scl);
		writer.pwl(BookmarkStart.b("", 15), this.state.scm);
		writer.pwl(BookmarkStart.b("", 15), this.state.scn);
		writer.pwl(BookmarkStart.b("", 15), this.state.scg);
		writer.pwl(BookmarkStart.b("", 15), this.state.sbm);
		// Each non-null font name (keys 230, 235, 270) is also built into a Font2 for the document
		// and passed to aduj.
		if (null != this.state.sbm)
		{
			Font2 font = new Font2(this.context.zsy(), this.state.sbm);
			this.context.zuw().aduj(font);
		}
		writer.pwl(BookmarkStart.b("", 15), this.state.sbp);
		writer.pwl(BookmarkStart.b("", 15), this.state.sbo);
		if (null != this.state.sbo)
		{
			Font2 font2 = new Font2(this.context.zsy(), this.state.sbo);
			this.context.zuw().aduj(font2);
		}
		writer.pwl(BookmarkStart.b("", 15), this.state.sbr);
		writer.pwl(BookmarkStart.b("", 15), this.state.sbn);
		if (null != this.state.sbn)
		{
			Font2 font3 = new Font2(this.context.zsy(), this.state.sbn);
			this.context.zuw().aduj(font3);
		}
		// sbq is set only by key 350; without that key, the key 190 value sbp is written in its
		// place.
		if (this.state.sbq != null)
		{
			writer.pwl(BookmarkStart.b("", 15), this.state.sbq);
		}
		else
		{
			writer.pwl(BookmarkStart.b("", 15), this.state.sbp);
		}
		writer.pwl(BookmarkStart.b("", 15), this.state.sbs);
		writer.pwl(BookmarkStart.b("", 15), this.state.sbt);
		writer.pwl(BookmarkStart.b("", 15), this.state.sbu);
		writer.pwl(BookmarkStart.b("", 15), this.state.sby);
		writer.pwl(BookmarkStart.b("", 15), this.state.sbz);
		writer.pwl(BookmarkStart.b("", 15), this.state.sca);
		writer.pwl(BookmarkStart.b("", 15), this.state.sch);
		writer.pwl(BookmarkStart.b("", 15), this.state.sci);
		writer.pwl(BookmarkStart.b("", 15), this.state.scj);
		writer.pwl(BookmarkStart.b("", 15), this.state.sck);
		writer.pwl(BookmarkStart.b("", 15), this.state.sdf);
		writer.pwl(BookmarkStart.b("", 15), this.state.sdh);
		writer.pwl(BookmarkStart.b("", 15), this.state.sdi);
		writer.pwl(BookmarkStart.b("", 15), this.state.scb);
		// Underline details are written only when key 140 produced an scb that is non-null and
		// differs from this comparison string.
		if (this.state.scb != BookmarkStart.b("", 15) && this.state.scb != null)
		{
			writer.pwl(BookmarkStart.b("", 15), this.state.scc);
			writer.pwl(BookmarkStart.b("", 15), this.state.sce);
			writer.pwl(BookmarkStart.b("", 15), this.state.scd);
			// The key 450 colour is written only when it differs from the key 160 colour. For
			// example, if both convert to the same string, the fixed value is written instead.
			if (this.state.scg != this.state.scf && this.state.scf != null)
			{
				writer.pwl(BookmarkStart.b("", 15), this.state.scf);
			}
			else
			{
				writer.pwl(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
			}
		}
		// With default formatting, the document setting zgw replaces sdc, and it is written only
		// when that setting is true.
		if (A_0)
		{
			if (this.context.zsy().Settings.zgw)
			{
				writer.pwk(BookmarkStart.b("", 15), this.context.zsy().Settings.zgw);
			}
		}
		else
		{
			writer.pwl(BookmarkStart.b("", 15), this.state.sdc);
		}
		writer.pwl(BookmarkStart.b("", 15), this.state.sdd);
		writer.pwl(BookmarkStart.b("", 15), this.state.sde);
		writer.jik(BookmarkStart.b("", 15));
	}
	/// <summary>
	/// Collects without writing and reports whether anything was counted. The state stays in place
	/// for a later WriteRunProperties.
	/// </summary>
	internal bool CollectRunAttributes(IRunAttrSource A_0, CharacterFormat A_1)
	{
		return this.Collect(A_0, A_1, false);
	}
	private bool Collect(IRunAttrSource source, AttrCollection attributes, bool isDefault)
	{
		// A new state keeps values from the previous run from carrying into this one.
		this.state = new RunAttrState();
		this.ReadAttributes(source, attributes, isDefault);
		if (null != this.state.sdg)
		{
			// Attributes of the revision found under key 10010 are read on top, overwriting the
			// same fields and adding to the same count. The paragraph, cell and default increments
			// run again in this pass.
			this.ReadAttributes(source, (AttrCollection)this.state.sdg.abwg(), isDefault);
		}
		return this.state.sbl > 0;
	}
	private void ReadAttributes(IRunAttrSource source, AttrCollection attributes, bool isDefault)
	{
		Paragraph paragraph = source as Paragraph;
		// The loop below runs over the filtered collection, which may be a new CharacterFormat
		// rather than the one passed in.
		AttrCollection collection = this.FilterAttributes(source, attributes, isDefault);
		for (int i = 0; i < collection.Count; i++)
		{
			int key = collection.jdy(i);
			object value = collection.jdz(i);
			// Null values are skipped and never counted.
			if (value == null)
			{
				continue;
			}
			// Counted before the switch, and undone by the cases below that produce nothing
			// (unknown keys, TextEffect.None, unmatched style names).
			this.state.sbl++;
			switch (key)
			{
			case 20:
				// Keys 20 and 370 both write sct, so whichever comes later in the collection wins.
				this.state.sct = UnitConverter3.ntx((Color)value, false);
				break;
			case 60:
				// The stored string depends on whether ajqj reports the key as set on the
				// collection.
				this.state.sch = this.PickAttributeValue(collection as CharacterFormat, key, BookmarkStart.b("", 5), BookmarkStart.b("", 5));
				break;
			case 70:
				this.state.scl = this.PickAttributeValue(collection as CharacterFormat, key, BookmarkStart.b("", 5), BookmarkStart.b("", 5));
				break;
			case 80:
				this.state.scq = this.PickAttributeValue(collection as CharacterFormat, key, BookmarkStart.b("", 5), null);
				// Key 80 never leaves scq null: a null pick is replaced with the fallback string.
				if (this.state.scq == null)
				{
					this.state.scq = BookmarkStart.b("", 5);
				}
				break;
			case 90:
				this.state.scu = this.PickAttributeValue(collection as CharacterFormat, key, BookmarkStart.b("", 5), null);
				break;
			case 100:
				this.state.scv = this.PickAttributeValue(collection as CharacterFormat, key, BookmarkStart.b("", 5), null);
				break;
			case 110:
				this.state.sco = this.PickAttributeValue(collection as CharacterFormat, key, BookmarkStart.b("", 5), null);
				break;
			case 120:
				this.state.scp = this.PickAttributeValue(collection as CharacterFormat, key, BookmarkStart.b("", 5), null);
				break;
			case 130:
				this.state.scx = this.PickAttributeValue(collection as CharacterFormat, key, BookmarkStart.b("", 5), BookmarkStart.b("", 5));
				break;
			case 140:
			{
				// One style yields both a value (scb) and a name (sce). Double and WavyDouble also
				// set scc, and Words sets scd.
				UnderlineStyle underlineStyle = (UnderlineStyle)value;
				this.state.scb = DocEnumConverter2.GetUnderlineValue(underlineStyle);
				this.state.sce = DocEnumConverter2.GetUnderlineName(underlineStyle);
				if (underlineStyle == UnderlineStyle.Double || underlineStyle == UnderlineStyle.WavyDouble)
				{
					this.state.scc = BookmarkStart.b("", 5);
				}
				if (underlineStyle == UnderlineStyle.Words)
				{
					this.state.scd = BookmarkStart.b("", 5);
				}
				break;
			}
			case 150:
				this.state.sda = UnitConverter3.ntz(value);
				break;
			case 160:
				// Color.Empty leaves scg unset, although the key is still counted.
				if ((Color)value != Color.Empty)
				{
					this.state.scg = UnitConverter3.ntx((Color)value);
				}
				break;
			case 170:
				this.state.scw = this.PickAttributeValue(collection as CharacterFormat, key, BookmarkStart.b("", 5), null);
				break;
			case 180:
				this.state.scw = this.PickAttributeValue(collection as CharacterFormat, key, BookmarkStart.b("", 5), null);
				break;
			case 190:
				this.state.sbp = UnitConverter3.ntx(value);
				break;
			case 200:
				// The conversion uses the collection's FontSize alongside the value, so the
				// collection must be a CharacterFormat here.
				this.state.scs = UnitConverter3.ntx(value, (object)((CharacterFormat)collection).FontSize);
				break;
			case 210:
				this.state.scs = DocEnumConverter2.GetSubSuperScriptName((SubSuperScript)value);
				break;
			case 220:
				this.state.sdh = BookmarkStart.b("", 5);
				if ((float)value == 0f)
				{
					this.state.sdh = BookmarkStart.b("", 5);
				}
				break;
			case 230:
				// Font names are stored unchanged, to be written and passed to Font2 later.
				this.state.sbm = (string)value;
				break;
			case 235:
				this.state.sbo = (string)value;
				break;
			case 250:
				this.state.scj = this.PickAttributeValue(collection as CharacterFormat, key, BookmarkStart.b("", 5), BookmarkStart.b("", 5));
				break;
			case 260:
				this.state.scn = this.PickAttributeValue(collection as CharacterFormat, key, BookmarkStart.b("", 5), BookmarkStart.b("", 5));
				break;
			case 270:
				this.state.sbn = (string)value;
				break;
			case 290:
				this.state.scz = string.Format(BookmarkStart.b("", 5), (short)value);
				break;
			case 300:
				this.state.scr = this.PickAttributeValue(collection as CharacterFormat, key, BookmarkStart.b("", 5), null);
				// scq gets the fallback string here as well when no earlier key set it.
				if (this.state.scq == null)
				{
					this.state.scq = BookmarkStart.b("", 5);
				}
				break;
			case 310:
				if ((TextEffect)value != TextEffect.None)
				{
					this.state.scy = BookmarkStart.b("", 5);
				}
				else
				{
					this.state.sbl--;
				}
				break;
			case 340:
				// The value is read through its string form and parsed as an int. A style name
				// equal to the comparison string undoes the count.
				this.state.sbx = DocEnumConverter2.GetBuiltinStyleName(int.Parse(value.ToString()));
				if (this.state.sbx == BookmarkStart.b("", 5))
				{
					this.state.sbl--;
				}
				break;
			case 350:
				// sbr comes from the collection's FontSize, while sbq comes from the attribute
				// value itself.
				this.state.sbr = UnitConverter3.ntx((object)((CharacterFormat)collection).FontSize);
				this.state.sbq = UnitConverter3.ntx(value);
				break;
			case 370:
				this.state.sct = UnitConverter3.ntx((ColorBorder)value);
				break;
			case 380:
				this.state.sbv = DocEnumConverter2.GetBuiltinStyleName((int)(short)value);
				if (this.state.sbv == BookmarkStart.b("", 5))
				{
					this.state.sbl--;
				}
				break;
			case 390:
				this.state.sbw = DocEnumConverter2.GetBuiltinStyleName((int)(short)value);
				if (this.state.sbw == BookmarkStart.b("", 5))
				{
					this.state.sbl--;
				}
				break;
			case 450:
				this.state.scf = UnitConverter3.ntx((Color)value, false);
				break;
			case 770:
				this.state.sdi = this.GetColorKindName((ColorKind)value);
				break;
			case 780:
			{
				ShapeState shapeState = (ShapeState)value;
				if (shapeState.getIsGroup())
				{
					this.state.sdf = BookmarkStart.b("", 5);
				}
				if (shapeState.getIsHidden())
				{
					this.state.sck = BookmarkStart.b("", 5);
				}
				break;
			}
			case 10010:
				// Stored so that Collect reads this revision's attributes in a second pass.
				this.state.sdg = (FormatRevision2)value;
				break;
			default:
				this.state.sbl--;
				break;
			}
		}
		// Runs on every pass, so the six segment fields are recomputed from sbv, sbw and sbx even
		// when keys 380, 390 and 340 were absent.
		this.state.sbs = DocEnumConverter2.GetFirstSegment(this.state.sbv);
		this.state.sby = DocEnumConverter2.GetSecondSegment(this.state.sbv);
		this.state.sbt = DocEnumConverter2.GetFirstSegment(this.state.sbw);
		this.state.sbz = DocEnumConverter2.GetSecondSegment(this.state.sbw);
		this.state.sbu = DocEnumConverter2.GetFirstSegment(this.state.sbx);
		this.state.sca = DocEnumConverter2.GetSecondSegment(this.state.sbx);
		// A run inside a paragraph in a table cell takes text orientation from cell attribute
		// 3050. This overwrites any sck set by key 780 and is counted only when the name is
		// non-null.
		if (paragraph == null)
		{
			DocumentObject documentObject = source as DocumentObject;
			if (documentObject != null && documentObject.ParentObject is Paragraph)
			{
				Paragraph ownerParagraph = (Paragraph)documentObject.ParentObject;
				object cellValue = null;
				if (ownerParagraph.IsInCell)
				{
					cellValue = ((TableCell)ownerParagraph.OwnerTextBody).CellFormat.dcj(3050);
				}
				if (cellValue != null)
				{
					this.state.sck = DocEnumConverter2.GetTextOrientationName((WelriTec.Fields.Shape.TextOrientation)cellValue);
					if (this.state.sck != null)
					{
						this.state.sbl++;
					}
				}
			}
		}
		if (paragraph != null)
		{
			// Paragraph attribute 1410 is counted once either way: true sets sdc, sdd and sde, and
			// false sets only sdc.
			object paragraphValue = paragraph.Format.dcj(1410);
			if (paragraphValue != null)
			{
				if ((bool)paragraphValue)
				{
					this.state.sdc = BookmarkStart.b("", 5);
					this.state.sdd = BookmarkStart.b("", 5);
					this.state.sde = BookmarkStart.b("", 5);
					this.state.sbl++;
				}
				else
				{
					this.state.sdc = BookmarkStart.b("", 5);
					this.state.sbl++;
				}
			}
		}
		if (isDefault)
		{
			this.state.sdb = BookmarkStart.b("", 5);
			this.state.sbl++;
		}
	}
	/// <summary>
	/// When zst holds for this source and flag, a new CharacterFormat for the document is built,
	/// its font-related keys are removed, and it is passed to A_1.dcn. Otherwise A_1 itself is
	/// returned.
	/// </summary>
	private AttrCollection FilterAttributes(IRunAttrSource A_0, AttrCollection A_1, bool A_2)
	{
		AttrCollection attrCollection = A_1;
		if (DocumentContext3.zst(A_0, A_2))
		{
			attrCollection = new CharacterFormat(this.context.zsy());
			// Walks from the end, so that removing entry i does not shift indexes that have not
			// been visited yet.
			for (int i = attrCollection.Count - 1; i >= 0; i--)
			{
				if (RunFormatWriter.IsFontAttribute(attrCollection.jdy(i)))
				{
					attrCollection.jdu(i);
				}
			}
			A_1.dcn(attrCollection);
		}
		return attrCollection;
	}
	private void NormalizeColors(IRunAttrSource A_0)
	{
		// Fills empty sbp and sbr with a fallback string and copies sbr into sbq, all only when
		// zst holds for the source.
		if (DocumentContext3.zst(A_0, false))
		{
			this.state.sbp = this.EnsureValue(this.state.sbp);
			this.state.sbr = this.EnsureValue(this.state.sbr);
			this.state.sbq = this.state.sbr;
		}
	}
	/// <summary>
	/// Returns a non-empty input unchanged; otherwise it returns the fallback string and counts one
	/// more attribute, so a write will happen.
	/// </summary>
	private string EnsureValue(string A_0)
	{
		if (Utilities.IsNonEmptyString(A_0))
		{
			return A_0;
		}
		this.state.sbl++;
		return BookmarkStart.b("", 3);
	}
	private static bool IsFontAttribute(int key)
	{
		// Font name keys 230, 235 and 270, style keys 380, 390 and 340, plus key 240, which
		// ReadAttributes treats as unrecognised.
		return key == 230 || key == 235 || key == 240 || key == 270 || key == 380 || key == 390 || key == 340;
	}
	public string PickAttributeValue(CharacterFormat cf, int htmlAttr, string s, string alt)
	{
		// The key is narrowed to short for ajqj; s is returned when ajqj is true and alt
		// otherwise.
		return cf.ajqj((short)htmlAttr) ? s : alt;
	}
	private string GetColorKindName(ColorKind kind)
	{
		// Maps the key 770 value to the string stored in sdi; any kind not listed takes the
		// default branch.
		switch (kind)
		{
		case ColorKind.Text:
			return BookmarkStart.b("", 12);
		case ColorKind.Background:
			return BookmarkStart.b("", 12);
		case ColorKind.Border:
			return BookmarkStart.b("", 12);
		case ColorKind.Shading:
			return BookmarkStart.b("", 12);
		default:
			return BookmarkStart.b("", 12);
		}
	}
	#endregion
}
