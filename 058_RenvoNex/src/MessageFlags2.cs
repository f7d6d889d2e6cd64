/*
 * Holds a bit mask of message flags in a reference type, with one shared instance per single flag
 * and one for None. The value is set only in the constructor; Combine and Intersect return new
 * instances built by OR and AND of masks. Contains tests for any overlapping bit. Equality,
 * hashing, AreEqual and NotEqual compare masks rather than references, and AreEqual and NotEqual
 * treat two nulls as equal. ToImapString gives space-separated backslash keywords, while ToString
 * gives a pipe-separated debug form.
 */
using System;
using System.Text;

[Serializable]
internal class MessageFlags2
{
	/// <summary>
	/// Each flag owns one bit: Seen 1, Answered 2, Flagged 4, Deleted 8, Draft 16 and Recent 32,
	/// with None as 0. The static constructor and the bit tests below repeat these numbers as
	/// literals.
	/// </summary>
	private const long AnsweredValue = 2L;

	private const long DeletedValue = 8L;

	private const long DraftValue = 16L;

	private const long FlaggedValue = 4L;

	private const long NoneValue = 0L;

	private const long RecentValue = 32L;

	private const long SeenValue = 1L;

	/// <summary>
	/// These shared instances are returned by the accessors, but Combine and FromValue always
	/// create new objects, so flags must be compared with Equals or AreEqual, not by reference.
	/// </summary>
	private static MessageFlags2 answered;

	private static MessageFlags2 deleted;

	private static MessageFlags2 draft;

	private static MessageFlags2 flagged;

	private static MessageFlags2 recent;

	private static MessageFlags2 seen;

	private static MessageFlags2 none;

	private long value;

	public static MessageFlags2 Answered()
	{
		return answered;
	}

	public static MessageFlags2 Deleted()
	{
		return deleted;
	}

	public static MessageFlags2 Draft()
	{
		return draft;
	}

	public static MessageFlags2 Flagged()
	{
		return flagged;
	}

	public static MessageFlags2 Recent()
	{
		return recent;
	}

	public static MessageFlags2 Seen()
	{
		return seen;
	}

	internal static MessageFlags2 SeenInternal()
	{
		return seen;
	}

	public static MessageFlags2 None()
	{
		return none;
	}

	static MessageFlags2()
	{
		answered = new MessageFlags2(2L);
		deleted = new MessageFlags2(8L);
		draft = new MessageFlags2(16L);
		flagged = new MessageFlags2(4L);
		recent = new MessageFlags2(32L);
		seen = new MessageFlags2(1L);
		none = new MessageFlags2(0L);
	}

	internal MessageFlags2(long value)
	{
		this.value = value;
	}

	public bool IsNone()
	{
		return value == 0;
	}

	public override int GetHashCode()
	{
		return value.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		MessageFlags2 other = obj as MessageFlags2;
		if (null == other)
		{
			return false;
		}
		return value == other.value;
	}

	/// <summary>
	/// Any long is accepted, including bits above 32 that no accessor or string method names.
	/// </summary>
	public static MessageFlags2 FromValue(long value)
	{
		return new MessageFlags2(value);
	}

	public static MessageFlags2 Combine(MessageFlags2 left, MessageFlags2 right)
	{
		return new MessageFlags2(left.value | right.value);
	}

	public static MessageFlags2 Combine(MessageFlags2 left, long right)
	{
		return new MessageFlags2(left.value | right);
	}

	public static MessageFlags2 Combine(long left, MessageFlags2 right)
	{
		return new MessageFlags2(left | right.value);
	}

	public static MessageFlags2 Intersect(MessageFlags2 left, MessageFlags2 right)
	{
		return new MessageFlags2(left.value & right.value);
	}

	/// <summary>
	/// Contains is true when at least one bit overlaps, not when all of them do. For example,
	/// Seen|Answered (3) against Seen|Deleted (9) gives 3 &amp; 9 = 1, which is true. A null
	/// argument gives false.
	/// </summary>
	public bool Contains(MessageFlags2 flags)
	{
		if (null == flags)
		{
			return false;
		}
		return (value & flags.value) != 0;
	}

	public static bool NotEqual(MessageFlags2 left, MessageFlags2 right)
	{
		if (null == left)
		{
			if (null == right)
			{
				return false;
			}
			return true;
		}
		if (null == right)
		{
			return true;
		}
		return left.value != right.value;
	}

	public static bool AreEqual(MessageFlags2 left, MessageFlags2 right)
	{
		if (null == left)
		{
			if (null == right)
			{
				return true;
			}
			return false;
		}
		if (null == right)
		{
			return false;
		}
		return left.value == right.value;
	}

	/// <summary>
	/// Recent is never written here. For example, value 19 (16 + 2 + 1) yields "\Answered \Draft
	/// \Seen".
	/// </summary>
	internal string ToImapString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		if ((value & 2) != 0)
		{
			stringBuilder.Append("\\Answered ");
		}
		if ((value & 8) != 0)
		{
			stringBuilder.Append("\\Deleted ");
		}
		if ((value & 0x10) != 0)
		{
			stringBuilder.Append("\\Draft ");
		}
		if ((value & 4) != 0)
		{
			stringBuilder.Append("\\Flagged ");
		}
		if ((value & 1) != 0)
		{
			stringBuilder.Append("\\Seen ");
		}
		// This removes the trailing space after the last keyword; a mask with none of the five
		// bits yields an empty string.
		if (stringBuilder.Length > 1)
		{
			stringBuilder.Length--;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Returns the six single-flag instances; None is left out.
	/// </summary>
	internal static Array GetValues()
	{
		MessageFlags2[] result = new MessageFlags2[6]
		{
			Answered(),
			Deleted(),
			Draft(),
			Flagged(),
			Recent(),
			Seen()
		};
		return result;
	}

	/// <summary>
	/// Each set bit appends a "| " prefixed name, and Trim strips the leading separator. Value 5
	/// (Flagged plus Seen) becomes "IsFlagged| Seen", and 0 becomes an empty string.
	/// </summary>
	public override string ToString()
	{
		string text = string.Empty;
		if ((value & 2) != 0)
		{
			text += "| IsAnswered";
		}
		if ((value & 8) != 0)
		{
			text += "| IsDeleted";
		}
		if ((value & 0x10) != 0)
		{
			text += "| IsDraft";
		}
		if ((value & 4) != 0)
		{
			text += "| IsFlagged";
		}
		if ((value & 0x20) != 0)
		{
			text += "| IsRecent";
		}
		if ((value & 1) != 0)
		{
			text += "| Seen";
		}
		return text.Trim('|', ' ');
	}
}
