/*
 * Finds or creates the list block for a list-formatted paragraph marker. Build scans the shared
 * collection for a block whose format matches. It takes the first block where either the level is
 * beyond its stored changes or the stored change at that level matches. Otherwise it adds a new
 * block named from a running counter. The attribute set from BuildAttributes, taken from the
 * marker element's font, label and position, drives both the match and any new style change.
 */
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ListBuilder
{
	private int nameCounter;

	private readonly ListBlockCollection lists;

	internal ListBuilder(ListBlockCollection lists)
	{
		this.lists = lists;
	}

	internal ListBlock Build(IListFormat format, out int level)
	{
		ListBlock result = null;
		// level always reports the format's level, whether or not a block is found.
		level = format.Level();
		bool addChange = false;
		AttributeSet attributes = this.BuildAttributes(format);
		bool found = false;
		foreach (ListBlock current in this.lists)
		{
			if (!format.Matches(current.ListFormat()))
			{
				continue;
			}
			// A level at or beyond the child count has no stored change to compare, so the block
			// is taken. A change is appended only when the format continues the block's previous
			// format.
			if (format.Level() >= current.ChildCount())
			{
				addChange = format.ContinuesFrom(current.ListFormat());
				found = true;
			}
			else
			{
				ParagraphStyleChange change = (ParagraphStyleChange)current[format.Level()];
				// The bullet flag tells the comparison whether the block is a bullet list.
				if (change.Matches(attributes, current.ListType() == ListType.BulletList))
				{
					found = true;
				}
			}
			if (found)
			{
				result = current;
				// The matched block adopts the new format, so later calls compare against it.
				current.SetListFormat(format);
				break;
			}
		}
		if (!found)
		{
			result = new ListBlock(this.NextName(), format);
			result.BuildItems(attributes, format);
			this.lists.Add(result);
			return result;
		}
		if (addChange)
		{
			ParagraphStyleChange newChange = new ParagraphStyleChange(attributes, format);
			result.Add(newChange);
		}
		return result;
	}

	private AttributeSet BuildAttributes(IListFormat format)
	{
		AttributeSet attributes = new AttributeSet();
		attributes.Set(FormatAttributeEnum.FontFace, format.Element().Caption());
		attributes.Set(FormatAttributeEnum.FontSize, format.Element().Scale());
		attributes.Set(FormatAttributeEnum.FontStyle, format.Element().Style());
		attributes.Set(FormatAttributeEnum.ListLevel, format.Level());
		if (format.MarkerType() == ListMarkerType.Numbered)
		{
			// Drops the label's last character, so a label "1." gives "1". An empty label makes
			// Substring throw.
			attributes.Set(FormatAttributeEnum.ListNumberFormat, format.Element().Label().Substring(0, format.Element().Label().Length - 1));
		}
		// Positions are mapped into the coordinates of the element's great-grandparent.
		LayoutElement container = format.Element().GetParent().GetParent().GetParent();
		float left = format.Element().Bounds().Left;
		PointF position = container.Offset(new PointF(left, format.Element().Bounds().Top));
		attributes.Set(FormatAttributeEnum.ListNumberPosition, position.X);
		// Text position and indent get the same value: marker left plus marker width plus spacing.
		// For example, x 20, width 10 and spacing 5 give 35.
		attributes.Set(FormatAttributeEnum.ListTextPosition, position.X + format.Element().Bounds().Width + format.Spacing());
		attributes.Set(FormatAttributeEnum.ListIndent, position.X + format.Element().Bounds().Width + format.Spacing());
		return attributes;
	}

	private string NextName()
	{
		int num;
		// Names run #1, #2, and so on for each builder instance.
		num = this.nameCounter + 1;
		this.nameCounter = num;
		return "#" + num;
	}
}
