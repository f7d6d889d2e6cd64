// The comment ranges the docx reader has met (DocxReader.CommentRangeIndex): start and end mark of each comment id.
using System.Collections.Generic;
using WelriTec.Documents;

internal class CommentMarkHolder
{
	private CommentMark start;
	private CommentMark end;

	internal CommentMark GetMarkStart()
	{
		return start;
	}

	internal CommentMark GetMarkEnd()
	{
		return end;
	}

	internal void SetMark(CommentMark mark)
	{
		start = mark;
	}

	internal void SetEnd(CommentMark mark)
	{
		end = mark;
	}
}

internal class CommentRangeList
{
	private readonly Dictionary<int, CommentMarkHolder> holders = new Dictionary<int, CommentMarkHolder>();

	internal bool Contains(int id)
	{
		return holders.ContainsKey(id);
	}

	internal void Add(int id, CommentMarkHolder holder)
	{
		holders[id] = holder;
	}

	internal CommentMarkHolder Get(int id)
	{
		CommentMarkHolder holder;
		holders.TryGetValue(id, out holder);
		return holder;
	}
}
