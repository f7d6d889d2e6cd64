/*
 * Writes border, record and revision markup through the base writer's attribute helpers, as UTF-8
 * text. Each revision writer (WriteElement, WriteNode, WriteItem, WriteChildNode) passes a tag
 * name, together with the id, author and date, to WriteRevisionStart, which holds their shared
 * attribute sequence.
 */
using System;
using System.IO;
using System.Text;

using WelriTec.Formatting;
using WelriTec.UI.FindComponent;

internal class ContentWriter2 : sprḕ
{
	/// <summary>
	/// UTF8Encoding(false) means no byte order mark is emitted before the content.
	/// </summary>
	internal ContentWriter2(Stream stream, bool leaveOpen) : base(stream, new UTF8Encoding(false), leaveOpen, true)
	{
	}

	internal void WriteHeader()
	{
		int num = 1;
		ᜈ().ᜀ(true);
		ᜈ().ᜁ("word/sectionApi.xml", WelriTec.Collections.ColumnCollection.b("", num));
		ᜈ().ᜄ("word/sectionApi.xml", WelriTec.Collections.ColumnCollection.b("", num));
		ᜊ("settingsApi.xml");
	}

	protected override void WriteBorder(string tagName, Border border, bool isSpaceInPoints)
	{
		// The args arrays alternate attribute name and value. In this branch w:space comes from
		// the line width, not Space. For LineWidth 0.75, w:sz is (int)(0.75*8)=6 and w:space is
		// Math.Round(15.0)=15. The points branch writes Space unchanged.
		if (!isSpaceInPoints)
		{
			string text = tagName;
			object[] args = new object[14]
			{
				"w:val", ShapeEnumConverter.BorderStyleToName(border.BorderType), "w:sz", (int)(border.LineWidth * 8f), "w:space", (int)Math.Round((double)(border.LineWidth * 20f)), "w:shadow", border.Space, "w:color", border.Color,
				"w:shadow", sprḕ.ᜀ(border.Shadow), "w:frame", sprḕ.ᜀ(border.Frame)
			};
			ᜀ(text, args);
		}
		else
		{
			string text = tagName;
			object[] args = new object[12]
			{
				"w:val", ShapeEnumConverter.BorderStyleToName(border.BorderType), "w:sz", (int)(border.LineWidth * 8f), "w:space", border.Space, "w:color", border.Color, "w:shadow", sprḕ.ᜀ(border.Shadow),
				"w:frame", sprḕ.ᜀ(border.Frame)
			};
			ᜀ(text, args);
		}
	}

	internal override void WriteRecord(RecordEntry record)
	{
		// A null record writes nothing at all.
		if (record != null)
		{
			string text = "w:val";
			object[] args = new object[6]
			{
				"w:type", StreamFactory.ᜀ(record.ᜁ(), false), "w:date", record.ᜉ(), "w:author", record.ᜊ()
			};
			ᜀ(text, args);
		}
	}

	internal override void WriteElement(ElementInfo element, string name, int id)
	{
		WriteRevisionStart(id, element.ᜊ(), element.ᜋ(), "commentRangeEnd");
		ᜊ("w:id");
	}

	internal override void WriteNode(ContentNode node, int id)
	{
		string tagName;
		if (node.ᜂ() == ShadeType.Custom)
		{
			tagName = "paraDelMarkChange";
		}
		else
		{
			tagName = "runDelMarkChange";
		}
		WriteRevisionStart(id, node.ᜊ(), node.ᜋ(), tagName);
		ᜊ("w:id");
	}

	internal override void WriteFooter()
	{
		ᜇ("w:id");
		ᜇ("w:lastModifiedBy");
	}

	internal override void WriteItem(ItemNode item, int id)
	{
		// item.ᜉ() selects moveTo over ins. The w:author value from spr᜕.ᜀ is added only when
		// item.ᜀ() is true.
		string tagName = item.ᜉ() ? "moveTo" : "ins";
		WriteRevisionStart(id, item.ᜊ(), item.ᜋ(), tagName);
		if (item.ᜀ())
		{
			ᜅ("w:author", spr᜕.ᜀ(item));
		}
		ᜇ("w:id");
	}

	internal override void WriteChildNode(ContentNode node, int id)
	{
		// The mapping runs the other way from WriteNode: ShadeType.Custom gives del here, and any
		// other value gives moveFrom.
		string tagName = ((node.ᜂ() != ShadeType.Custom) ? "moveFrom" : "del");
		WriteRevisionStart(id, node.ᜊ(), node.ᜋ(), tagName);
		ᜇ("w:id");
	}

	/// <summary>
	/// Writes the id under a name from ColumnCollection.b, then w:author, then w:date formatted by
	/// DateFormatter.ᜃ, then w:type set to tagName.
	/// </summary>
	private void WriteRevisionStart(int id, string author, DateTime date, string tagName)
	{
		int num = 18;
		ᜊ("w:id");
		ᜀ(WelriTec.Collections.ColumnCollection.b("", num), id);
		ᜁ("w:author", author);
		ᜁ("w:date", DateFormatter.ᜃ(date));
		ᜁ("w:type", tagName);
	}
}
