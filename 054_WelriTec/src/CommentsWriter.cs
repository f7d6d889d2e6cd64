/*
 * Serializes document comments and their reply threads through the shared binary writer.
 * WriteAllComments opens a scope and hands the document's comments to WriteComments, which puts
 * each comment in its own scope and calls WriteComment. WriteComment recurses back into
 * WriteComments for replies. Ids recorded on the way mean a comment already written is skipped if
 * it appears again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal class CommentsWriter : WriterBase
{
	/// <summary>
	/// Created on first use by GetCommentIds and kept for the life of this instance, so ids written
	/// earlier suppress later duplicates.
	/// </summary>
	private Dictionary<int, int> commentIds;

	internal CommentsWriter(DocumentFormatWriter context, ref Document document, byte recordType = 17)
		: base(ref context, ref document, recordType)
	{
	}

	internal void WriteComment(Comment comment)
	{
		if (comment.Format != null)
		{
			Writer.method_77(1, comment.Format.CommentId);
			// Dictionary.Add throws when the id is already present, so one comment id can only be
			// written once per instance.
			GetCommentIds().Add(comment.Format.CommentId, comment.Format.CommentId);
			if (!string.IsNullOrEmpty(comment.Format.Author))
			{
				Writer.method_78(3, comment.Format.Author);
			}
			if (!string.IsNullOrEmpty(comment.Format.Initial))
			{
				Writer.method_78(2, comment.Format.Initial);
			}
			// DateTime.MinValue is treated as "no date", so no field 5 is written.
			if (comment.Format.DateTime != DateTime.MinValue)
			{
				Writer.method_78(5, comment.Format.DateTime.ToString(CultureInfo.InvariantCulture));
			}
			string value = "";
			// Only TextRange children of a leading paragraph count: runs "Hel" and "lo" give
			// "Hello". Any other shape writes an empty string.
			if (comment.Body.ChildObjects.Count > 0 && comment.Body.ChildObjects[0].ChildObjects.Count > 0 && comment.Body.ChildObjects[0] is Paragraph)
			{
				Paragraph paragraph = (Paragraph)comment.Body.ChildObjects[0];
				for (int i = 0; i < paragraph.ChildObjects.Count; i++)
				{
					if (paragraph.ChildObjects[i] is TextRange)
					{
						value += ((TextRange)paragraph.ChildObjects[i]).Text;
					}
				}
			}
			Writer.method_78(6, value);
		}
		if (comment.ReplyCommentItems == null || 0 >= comment.ReplyCommentItems.Count)
		{
			return;
		}
		using (new WriteScope(ref Writer, 9, 0))
		{
			WriteComments(comment.ReplyCommentItems);
		}
	}

	internal void WriteComments(CommentsCollection comments)
	{
		if (comments == null)
		{
			return;
		}
		for (int i = 0; i < comments.Count; i++)
		{
			if (!GetCommentIds().ContainsKey(comments[i].Format.CommentId) && comments[i] != null)
			{
				using (new WriteScope(ref Writer, 0, 0))
				{
					WriteComment(comments[i]);
				}
			}
		}
	}

	internal void WriteAllComments()
	{
		using (new WriteScope(ref Writer))
		{
			WriteComments(Document.Comments);
		}
	}

	internal Dictionary<int, int> GetCommentIds()
	{
		if (commentIds == null)
		{
			commentIds = new Dictionary<int, int>();
		}
		return commentIds;
	}
}
