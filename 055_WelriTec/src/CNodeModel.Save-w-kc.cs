/*
 * Writes the non-default parts of a kc style, then each of its conditional-formatting entries, as
 * named sections sent to nzz; every name is passed together with the odc entry stored under the
 * same key. Each section starts with an nzz.ᜃ or nzz.ᜂ call and ends with a parameterless nzz.ᜁ
 * call, so the calls must stay balanced and a nested section must close before its parent. Parts
 * whose IsDefault is true are skipped, so an all-default style writes only its conditional
 * entries. Row and cell formats go through their own writers, which emit only the properties that
 * HasValue reports as set.
 */
using System;
using System.Collections.Generic;
using System.Security;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class sprᬶ : System.IDisposable
{
	/// <summary>
	/// Order matters here: the paragraph section, with any list numbering, comes first, then the
	/// character format, then the three other format parts, and the conditional entries last.
	/// </summary>
	private void ᜀ(kc style)
	{
		if (!style.ᜀ().IsDefault)
		{
			this.nzz.ᜃ("paragraph-format", this.odc["paragraph-format"]);
			int num;
			int num2;
			// A list style and an explicit empty list both produce a list reference. An empty list
			// keeps the initial values and is written as ᜀ(0, -1), while a real list passes the id
			// returned by ᜁ and its level number.
			if (style.ᜌ().CurrentListStyle != null || style.ᜌ().IsEmptyList)
			{
				num = 0;
				num2 = -1;
				if (!style.ᜌ().IsEmptyList)
				{
					num = this.ᜁ(style.ᜌ());
					num2 = style.ᜌ().ListLevelNumber;
				}
				this.ᜀ(num, num2);
			}
			else if (style.ᜌ().ListLevelNumber > 0)
			{
				this.ᜀ(-1, style.ᜌ().ListLevelNumber);
			}
			this.ᜀ(style.ᜀ(), (Paragraph)null);
			this.nzz.ᜁ();
		}
		
		if (!style.CharacterFormat.IsDefault)
		{
			this.ᜊ(style.CharacterFormat);
		}
		
		if (!style.ᜉ().IsDefault)
		{
			this.ᜁ(style.ᜉ());
		}
		
		if (!style.ᜋ().IsDefault)
		{
			this.ᜀ(style.ᜋ());
		}
		
		if (!style.ᜃ().IsDefault)
		{
			this.ᜁ(style.ᜃ());
		}
		
		// Entries are written in the dictionary's enumeration order, each as its own mso-cnf
		// section.
		using (Dictionary<ConditionalFormattingCode, sprᜅ>.Enumerator enumerator = style.ᜄ().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<ConditionalFormattingCode, sprᜅ> keyValuePair = enumerator.Current;
				this.ᜀ(keyValuePair.Key, keyValuePair.Value);
			}
		}
	}

	private void ᜀ(ConditionalFormattingCode code, sprᜅ style)
	{
		// The section started here is closed by the last nzz.ᜁ call in this method; the paragraph
		// section inside it closes separately at the end of its own block.
		this.nzz.ᜂ("mso-cnf", "mso-cnf", this.odc["mso-cnf"]);
		this.nzz.ᜁ("mso-cnf", this.odc["mso-cnf"], this.ᜀ(code));
		if (!style.ᜁ().IsDefault)
		{
			this.nzz.ᜃ("mso-cnf", this.odc["mso-cnf"]);
			this.ᜀ(style.ᜁ(), (Paragraph)null);
			this.nzz.ᜁ();
		}
		if (!style.CharacterFormat.IsDefault)
		{
			this.ᜊ(style.CharacterFormat);
		}
		if (!style.ᜈ().IsDefault)
		{
			this.ᜁ(style.ᜈ());
		}
		if (!style.ᜉ().IsDefault)
		{
			this.ᜀ(style.ᜉ());
		}
		if (!style.ᜄ().IsDefault)
		{
			this.ᜁ(style.ᜄ());
		}
		this.nzz.ᜁ();
	}
	
	/// <summary>
	/// Maps each listed code to a fixed string, for example FirstRowFirstCell gives "0" and
	/// LastRowLastCell gives "11". Codes not listed return the empty string the method starts with.
	/// </summary>
	private string ᜀ(ConditionalFormattingCode code)
	{
		string text = "";
		switch (code)
		{
			case ConditionalFormattingCode.OddRowBanding:
			text = "4";
			break;
			case ConditionalFormattingCode.OddColumnBanding:
			text = "5";
			break;
			case ConditionalFormattingCode.EvenRowBanding:
			text = "8";
			break;
			case ConditionalFormattingCode.EvenColumnBanding:
			text = "9";
			break;
			case ConditionalFormattingCode.FirstColumn:
			text = "3";
			break;
			case ConditionalFormattingCode.FirstRow:
			text = "6";
			break;
			case ConditionalFormattingCode.LastColumn:
			text = "2";
			break;
			case ConditionalFormattingCode.LastRow:
			text = "7";
			break;
			case ConditionalFormattingCode.FirstRowLastCell:
			text = "1";
			break;
			case ConditionalFormattingCode.FirstRowFirstCell:
			text = "0";
			break;
			case ConditionalFormattingCode.LastRowLastCell:
			text = "11";
			break;
			case ConditionalFormattingCode.LastRowFirstCell:
			text = "10";
			break;
		}
		return text;
	}
	
	private void ᜁ(sprᥧ style)
	{
		this.nzz.ᜃ("font-weight", this.odc["font-weight"]);
		// Color is written only when the value is non-default and HasValue(1) is true; failing
		// either check skips it.
		if (!style.ᜂ().IsDefault && style.HasValue(1))
		{
			this.nzz.ᜃ("color", this.odc["color"]);
			this.ᜀ(style.ᜂ(), 8);
			this.nzz.ᜁ();
		}
		this.ᜀ(style);
		// The font-style section is written when ᜀ returns false, and nothing is placed inside it.
		if (!style.ᜀ())
		{
			this.nzz.ᜃ("font-style", this.odc["font-style"]);
			this.nzz.ᜁ();
		}
		if (!style.ᜁ().IsDefault && style.HasValue(2))
		{
			this.nzz.ᜃ("text-decoration", this.odc["text-decoration"]);
			this.ᜀ(style.ᜁ());
			this.nzz.ᜁ();
		}
		// The result of ᜄ is written inside the outer font-weight section, just before that
		// section closes.
		this.ᜀ(style.ᜄ());
		this.nzz.ᜁ();
	}
	
	private void ᜀ(aar format)
	{
		this.nzz.ᜃ("table-row", this.odc["table-row"]);
		if (format.ᜃ())
		{
			this.nzz.ᜃ("cursor", this.odc["cursor"]);
			this.nzz.ᜁ();
		}
		if (format.ᜉ())
		{
			this.nzz.ᜃ("font-weight", this.odc["font-weight"]);
			this.nzz.ᜁ();
		}
		if (!format.ᜄ())
		{
			this.nzz.ᜃ("font-style", this.odc["font-style"]);
			this.nzz.ᜁ();
		}
		// The stored value is multiplied by 20 before formatting, and "pt" is appended as a
		// separate value, e.g. 12 becomes ᜁ(240f) followed by "pt".
		if (format.HasValue(4290))
		{
			this.nzz.ᜃ("height", this.odc["height"]);
			this.nzz.ᜁ("height", this.odc["height"], this.ᜁ(format.ᜁ() * 20f));
			this.nzz.ᜁ("height", this.odc["height"], "pt");
			this.nzz.ᜁ();
		}
		if (format.HasValue(4010))
		{
			this.nzz.ᜃ("text-align", this.odc["text-align"]);
			// Center and Right map to their own names; any other alignment value falls back to
			// "left".
			switch (format.ᜀ())
			{
				case RowAlignment.Center:
				this.nzz.ᜀ("mso-table-row-align", "text-align", this.odc["mso-table-row-align"], "center");
				break;
				case RowAlignment.Right:
				this.nzz.ᜀ("mso-table-row-align", "text-align", this.odc["mso-table-row-align"], "right");
				break;
				default:
				this.nzz.ᜀ("mso-table-row-align", "text-align", this.odc["mso-table-row-align"], "left");
				break;
			}
			this.nzz.ᜁ();
		}
		this.nzz.ᜁ();
	}
	
	private void ᜁ(pb format)
	{
		this.nzz.ᜃ("table-cell", this.odc["table-cell"]);
		// Background and width are written only when the format belongs to a kc style; alignment,
		// the scaled values and the other parts are written for any owner.
		bool flag = format.OwnerBase is kc;
		if (flag && format.HasValue(4500))
		{
			this.nzz.ᜃ("background", this.odc["background"]);
			this.nzz.ᜀ("background", "background", this.odc["background"], format.ᜅ().ToString());
			this.nzz.ᜁ();
		}
		if (flag && format.HasValue(4510))
		{
			this.nzz.ᜃ("width", this.odc["width"]);
			this.nzz.ᜀ("width", "width", this.odc["width"], format.ᜌ().ToString());
			this.nzz.ᜁ();
		}
		if (format.HasValue(4010))
		{
			this.nzz.ᜃ("mso-cell-special", this.odc["mso-cell-special"]);
			switch (format.ᜀ())
			{
				case RowAlignment.Center:
				this.nzz.ᜀ("mso-cell-special", "text-align", this.odc["mso-cell-special"], "center");
				break;
				case RowAlignment.Right:
				this.nzz.ᜀ("mso-cell-special", "text-align", this.odc["mso-cell-special"], "right");
				break;
				default:
				this.nzz.ᜀ("mso-cell-special", "text-align", this.odc["mso-cell-special"], "left");
				break;
			}
			this.nzz.ᜁ();
		}
		if (format.HasValue(4290))
		{
			this.nzz.ᜃ("vertical-align", this.odc["vertical-align"]);
			// Same scaling as the row height: a value of 1.5 becomes ᜁ(30f), followed by "pt".
			this.nzz.ᜁ("vertical-align", this.odc["vertical-align"], this.ᜁ(format.ᜂ() * 20f));
			this.nzz.ᜁ("vertical-align", this.odc["vertical-align"], "pt");
			this.nzz.ᜁ();
		}
		if (format.HasValue(4340))
		{
			this.nzz.ᜃ("margin-top", this.odc["margin-top"]);
			this.nzz.ᜁ("margin-top", this.odc["margin-top"], this.ᜁ(format.ᜊ() * 20f));
			this.nzz.ᜁ("margin-top", this.odc["margin-top"], "pt");
			this.nzz.ᜁ();
		}
		if (!format.ᜄ().IsDefault && format.HasValue(1))
		{
			this.nzz.ᜃ("mso-padding-alt", this.odc["mso-padding-alt"]);
			this.ᜀ(format.ᜄ(), 8);
			this.nzz.ᜁ();
		}
		if (!format.ᜋ().IsDefault && format.HasValue(3))
		{
			this.nzz.ᜃ("cursor", this.odc["cursor"]);
			this.ᜀ(format.ᜋ());
			this.nzz.ᜁ();
		}
		// The whole format is passed on inside the table-cell section before that section is
		// closed.
		this.ᜀ(format);
		this.nzz.ᜁ();
	}
}
