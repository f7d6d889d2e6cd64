/*
 * Turns checkbox fields, drop-down fields, comment marks and comments into text fragments by
 * joining a separator string s with controlPrefix around the item's properties. The two field
 * serializers push the field onto GetScopes() and return their fragment. SerializeComment instead
 * writes straight to the section buffer, and WriteBody fills in the comment body. Comment marks
 * share the index map: a start mark draws a new id from NextId and stores it under its CommentId,
 * and an end mark looks that id up, so the start must be serialized first. ResolveColorValue picks
 * the format's own color, then the base format's color, then an empty string.
 */
using System;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using Spire.CompoundFile.Doc;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
	private string SerializeCheckBoxField(CheckBoxFormField field)
	{
		// The separator comes from ClipboardData.b, and each method passes its own integer
		// argument.
		var s = ClipboardData.b("Германия", 18);

		GetScopes().Push(field);
		using (TextBuffer buffer = new TextBuffer())
		{
			buffer.AppendText(s + controlPrefix + s);

			// A locked field adds one extra segment; an unlocked one adds none.
			if (field.IsLocked)
				buffer.AppendText(controlPrefix + s);

			buffer.AppendText(s + controlPrefix + s + controlPrefix + s);
			buffer.AppendText(BuildCharacterStyle(field.CharacterFormat));
			buffer.AppendText(s);
			buffer.AppendText(FieldTypeName(field.Type));
			buffer.AppendText(s);
			buffer.AppendText(s + controlPrefix + s);
			buffer.AppendText(s + controlPrefix + s);
			buffer.AppendText(controlPrefix + s);

			if (field.SizeType == CheckBoxSizeType.Auto)
				buffer.AppendText(controlPrefix + s);
			else
				buffer.AppendText(controlPrefix + s);

			buffer.AppendText(controlPrefix + s);

			if (field.CalculateOnExit)
				buffer.AppendText(controlPrefix + s);

			// The size is written doubled, so a CheckBoxSize of 10 is emitted as "20".
			int num = field.CheckBoxSize * 2;
			buffer.AppendText(controlPrefix + s + num.ToString());

			// The name segment is left out when the name is null or empty.
			if (!string.IsNullOrEmpty(field.Name))
			{
				buffer.AppendText(s + controlPrefix + s);
				buffer.AppendText(field.Name + s);
			}

			if (field.Checked)
				buffer.AppendText(controlPrefix + s);
			else
				buffer.AppendText(controlPrefix + s);

			buffer.AppendText(s);

			string str = buffer.ToString();

			return str;
		}
	}

	/// <summary>
	/// Builds the drop-down fragment from the same header layout as the checkbox, minus the size
	/// segment, then adds the items.
	/// </summary>
	private string SerializeDropDownField(DropDownFormField field)
	{
		var s = ClipboardData.b("Германия", 13);

		GetScopes().Push(field);
		using (TextBuffer buffer = new TextBuffer())
		{
			buffer.AppendText(s + controlPrefix + s);

			if (field.IsLocked)
				buffer.AppendText(controlPrefix + s);

			buffer.AppendText(s + controlPrefix + s + controlPrefix + s);
			buffer.AppendText(BuildCharacterStyle(field.CharacterFormat));
			buffer.AppendText(s);
			buffer.AppendText(FieldTypeName(field.Type));
			buffer.AppendText(s);
			buffer.AppendText(s + controlPrefix + s);
			buffer.AppendText(s + controlPrefix + s);
			buffer.AppendText(controlPrefix + s);
			buffer.AppendText(controlPrefix + s);

			if (field.CalculateOnExit)
				buffer.AppendText(controlPrefix + s);

			buffer.AppendText(controlPrefix + s);
			buffer.AppendText(controlPrefix + s);

			if (!string.IsNullOrEmpty(field.Name))
			{
				buffer.AppendText(s + controlPrefix + s);
				buffer.AppendText(field.Name + s);
			}

			buffer.AppendText(s);

			int num1 = 0;
			// The item count is read once before the loop; an empty list emits only the two
			// closing separators.
			int count = field.DropDownItems.Count;

			while (num1 < count)
			{
				buffer.AppendText(s + controlPrefix + s);
				buffer.AppendText(field.DropDownItems[num1].Text);
				buffer.AppendText(s);
				++num1;
			}

			buffer.AppendText(s);

			string str = buffer.ToString();

			return str;
		}
	}

	private string SerializeCommentMark(CommentMark mark)
	{
		var s = ClipboardData.b("Германия", 15);

		using (TextBuffer buffer = new TextBuffer())
		{
			if (mark.Type == CommentMarkType.CommentStart)
			{
				buffer.AppendText(s + controlPrefix + s + controlPrefix + s);
				// A start mark gets a fresh id, which is recorded so that the matching end mark
				// can find it.
				int id = NextId();
				buffer.AppendText(id.ToString());
				GetIndexMap().Add(mark.CommentId, id);
			}
			else
			{
				buffer.AppendText(s + controlPrefix + s + controlPrefix + s);
				// This lookup works only if the start mark with the same CommentId was serialized
				// earlier.
				int id = GetIndexMap()[mark.CommentId];
				buffer.AppendText(id.ToString());
			}

			buffer.AppendText(s);

			return buffer.ToString();
		}
	}

	private void SerializeComment(Comment comment)
	{
		var s = ClipboardData.b("Германия", 8);

		using (TextBuffer buffer = new TextBuffer())
		{
			// The id is resolved in order: an existing map entry keyed by TagBkmk, otherwise a new
			// id when the comment has items, otherwise null, which drops the id segment.
			string value = null;

			if (IndexMap != null)
			{
				if (GetIndexMap().ContainsKey(comment.Format.TagBkmk))
				{
					int id = GetIndexMap()[comment.Format.TagBkmk];
					value = id.ToString();
				}
			}

			if (value == null)
			{
				if (comment.Items.Count != 0)
				{
					int id = NextId();
					value = id.ToString();
				}
			}

			if (comment.AppendItems)
				SerializeCommentMarks(comment, int.Parse(value));

			buffer.AppendText(s);

			if (!string.IsNullOrEmpty(comment.Format.Initial))
			{
				buffer.AppendText(BuildCharacterStyle(comment.ParaItemCharFormat));
				buffer.AppendText(s + controlPrefix + s + controlPrefix + s);
				buffer.AppendText(comment.Format.Initial);
				buffer.AppendText(s);
			}

			if (!string.IsNullOrEmpty(comment.Format.Author))
			{
				buffer.AppendText(s + controlPrefix + s + controlPrefix + s);
				buffer.AppendText(comment.Format.Author);
				buffer.AppendText(s);
			}

			buffer.AppendText(controlPrefix + s);
			buffer.AppendText(s + controlPrefix + s + controlPrefix + s);

			if (value != null)
			{
				buffer.AppendText(s + controlPrefix + s + controlPrefix + s);
				buffer.AppendText(value);
				buffer.AppendText(s);
			}

			// The header goes into the section buffer before WriteBody, so the body text follows
			// it and the final separator closes it.
			GetSectionBuffer().AppendText(buffer.ToString());
			WriteBody(comment.Body.Items);
			GetSectionBuffer().AppendText(s);
		}
	}

	private void SerializeCommentMarks(Comment comment, int id)
	{
		// Both marks carry the resolved id as their CommentId, so SerializeCommentMark maps it to
		// a second id drawn from NextId.
		CommentMark startMark = new CommentMark(comment.Document, id, CommentMarkType.CommentStart);
		CommentMark endMark = new CommentMark(comment.Document, id, CommentMarkType.CommentEnd);
		GetSectionBuffer().AppendText(SerializeCommentMark(startMark));
		foreach (ParagraphBase item in comment.Items)
		{
			WriteParagraph(item);
		}
		GetSectionBuffer().AppendText(SerializeCommentMark(endMark));
	}

	/// <summary>
	/// The own color wins when the key is set and the color is non-empty; otherwise the base color
	/// is used under the same rules. Known named colors go through ResolveColorName, all others
	/// through ResolveColorIndex.
	/// </summary>
	private string ResolveColorValue(CharacterFormat format, Color color, CharacterFormat baseFormat, Color baseColor, int key, string name)
	{
		if (format.HasValue(key) && !color.IsEmpty)
		{
			if (color.IsNamedColor && color.IsKnownColor)
			{
				return ResolveColorName(color, name);
			}
			return ResolveColorIndex(color, name);
		}
		if ((baseFormat == null) || !baseFormat.HasValue(key) || baseColor.IsEmpty)
		{
			return string.Empty;
		}
		if (baseColor.IsNamedColor && baseColor.IsKnownColor)
		{
			return ResolveColorName(baseColor, name);
		}
		return ResolveColorIndex(baseColor, name);
	}
}
