using System;
using System.Drawing;

/// <summary>
/// Builds a shape group from the RTF reader's current tokens. It reads the group's properties into
/// ShapePr, copies a matching field bookmark's shape properties and the caller's character format
/// onto the group, and then reads the child objects. Once the children are read, it fits the
/// group's bounds around them and attaches the group to its parent.
/// </summary>
internal class ShapeGroupWriter
{
	private ShapeGroupWriter()
	{
	}

	internal static void WriteShapeGroup(RtfDocumentReader reader, WelriTec.DocumentObject parent, WelriTec.Formatting.CharacterFormat format)
	{
		WelriTec.Fields.ShapeGroup shapeGroup = new WelriTec.Fields.ShapeGroup(reader.TargetDocument());
		ReadGroupProperties(reader, shapeGroup);
		// Looks up the bookmark from the reader's last text; a result of another type would make
		// the cast throw.
		FieldBookmark bookmark = (FieldBookmark)reader.StyleTable().ᜀ(reader.LastText(), WelriTec.BookmarkStart.b("", 5), reader.IsFieldResult(), true);
		if (bookmark != null && bookmark.ᜁ() != null)
		{
			bookmark.ᜁ().ᜀ(shapeGroup.ShapePr);
		}
		if (format != null)
		{
			format.ᜀ(shapeGroup.CharacterFormat);
		}
		ReadGroupChildren(reader, shapeGroup, format);
		// An empty group is dropped only when its parent is itself a shape group; an empty
		// top-level group is still added.
		if (shapeGroup.ChildObjects.Count > 0 || !(parent is WelriTec.Fields.ShapeGroup))
		{
			UpdateGroupBounds(shapeGroup);
			parent.ᜀ(shapeGroup);
		}
	}

	/// <summary>
	/// Leaves a group with no children untouched.
	/// </summary>
	private static void UpdateGroupBounds(WelriTec.Fields.Shape.ShapeBase group)
	{
		if (group.ChildObjects.Count <= 0)
		{
			return;
		}
		// Seeded with opposite extremes so the first child sets all four edges.
		double left = double.MaxValue;
		double top = double.MaxValue;
		double right = double.MinValue;
		double bottom = double.MinValue;
		foreach (WelriTec.Fields.Shape.ShapeBase shapeBase in group.ChildObjects)
		{
			left = Math.Min(shapeBase.Left, left);
			top = Math.Min(shapeBase.Top, top);
			right = Math.Max(shapeBase.Right, right);
			bottom = Math.Max(shapeBase.Bottom, bottom);
		}
		// Children spanning left 10 to right 110 and top 20 to bottom 70 give a 100 by 50 size;
		// the int casts truncate fractions.
		Size size = new Size((int)(right - left), (int)(bottom - top));
		// A zero or negative width or height keeps the old size, but the origin and position below
		// still move.
		if (size.Width > 0 && size.Height > 0)
		{
			group.CoordSize = size;
			group.Width = (double)size.Width;
			group.Height = (double)size.Height;
		}
		group.CoordOriginX = (int)left;
		group.CoordOriginY = (int)top;
		// Left and Top take the truncated origin, so a left edge of 10.7 places the group at 10.
		group.Left = (double)group.CoordOriginX;
		group.Top = (double)group.CoordOriginY;
	}

	private static void ReadGroupProperties(RtfDocumentReader reader, WelriTec.Fields.ShapeGroup group)
	{
		NodeCursor cursor = reader.CurrentToken();
		string key = "";
		while (cursor.ᜧ())
		{
			// Generic named values and floating-position tokens are consumed first; only the
			// remaining tokens reach the name checks.
			if (reader.ReadNamedValue(cursor) || RtfDocumentReader.ReadFloatingPosition(reader, group.ShapePr))
			{
				continue;
			}
			string name;
			if ((name = cursor.ᜭ()) == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.b("", 9))
			{
				group.ShapePr.SetAttr(4154, (object)(long)cursor.ᜩ());
			}
			else if (name == WelriTec.BookmarkStart.b("", 9))
			{
				key = cursor.ᜪ();
			}
		}
		// Runs once, after every property token is consumed, with whatever key was captured.
		RtfDocumentReader.ParsePositionValues(group.ShapePr, key);
	}

	private static void ReadGroupChildren(RtfDocumentReader reader, WelriTec.Fields.ShapeGroup group, WelriTec.Formatting.CharacterFormat format)
	{
		NodeCursor cursor = reader.CurrentToken();
		while (cursor.ᜀ(WelriTec.BookmarkStart.b("", 6), WelriTec.Documents.Converters.XmlDocumentTextHandling.TextAndSignificantAndIgnorable))
		{
			// A token that does not yield an inserted object is read as a font attribute on the
			// group's ShapePr instead.
			if (!RtfDocumentReader.InsertFormattedObject(reader, group, format, null))
			{
				reader.ReadFontAttribute(group.ShapePr);
				continue;
			}
			reader.IsPendingBreak(true);
		}
	}
}
