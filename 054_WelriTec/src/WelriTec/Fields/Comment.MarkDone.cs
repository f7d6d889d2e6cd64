// Written from its callers (DocxReader.ReadParagraphContent ReadCommentReplies, Core.CommentySaveing WriteCommentsExtendedPart/WriteReplies,
// BodyTableReader): the done state and the replies of a comment, as the comments-extended part
// (w15:commentEx done, paraIdParent) holds them.
using System.Collections.Generic;

namespace WelriTec.Fields
{
	public partial class Comment
	{
		private bool m_markDone;

		private List<Comment> m_replies;

		/// <summary>
		/// True when the comment is marked done.
		/// </summary>
		internal bool MarkDone
		{
			get { return m_markDone; }
		}

		internal void MarkCommentDone(bool done)
		{
			m_markDone = done;
		}

		/// <summary>
		/// The comments that reply to this one, in the order they were added.
		/// </summary>
		internal List<Comment> ReplyCommentItems
		{
			get
			{
				if (m_replies == null)
				{
					m_replies = new List<Comment>();
				}
				return m_replies;
			}
		}

		/// <summary>
		/// Adds <paramref name="reply" /> as a reply to this comment.
		/// </summary>
		internal void ReplyToComment(Comment reply)
		{
			ReplyCommentItems.Add(reply);
		}
	}
}
