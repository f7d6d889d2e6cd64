using System;
using System.Text;

/// <summary>
/// Wraps a long bit mask; instances are compared by value, never by reference, so the shared static
/// instances are interchangeable with new ones of equal value.
/// </summary>
[Serializable]
internal class MessageFlags
{
    public static MessageFlags Answered
    {
        get { return MessageFlags.answered; }
    }

    public static MessageFlags Deleted
    {
        get { return MessageFlags.deleted; }
    }

    public static MessageFlags Draft
    {
        get { return MessageFlags.draft; }
    }

    public static MessageFlags Flagged
    {
        get { return MessageFlags.flagged; }
    }

    public static MessageFlags Recent
    {
        get { return MessageFlags.recent; }
    }

    public static MessageFlags Seen
    {
        get { return MessageFlags.seen; }
    }

    /// <summary>
    /// Alias of Seen that returns the same instance.
    /// </summary>
    internal static MessageFlags Read
    {
        get { return MessageFlags.seen; }
    }

    public static MessageFlags None
    {
        get { return MessageFlags.none; }
    }

    internal MessageFlags(long value)
    {
        this.value = value;
    }

    public bool IsEmpty()
    {
        return 0L == this.value;
    }

    public override int GetHashCode()
    {
        return this.value.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        MessageFlags other = obj as MessageFlags;
        bool flag = other == null;
        return !flag && this.value == other.value;
    }

    /// <summary>
    /// Lets a raw mask such as 2L | 1L be used where flags are expected.
    /// </summary>
    public static implicit operator MessageFlags(long value)
    {
        return new MessageFlags(value);
    }

    public static MessageFlags operator |(MessageFlags left, MessageFlags right)
    {
        return new MessageFlags(left.value | right.value);
    }

    public static MessageFlags operator |(MessageFlags left, long right)
    {
        return new MessageFlags(left.value | right);
    }

    public static MessageFlags operator |(long left, MessageFlags right)
    {
        return new MessageFlags(left | right.value);
    }

    public static MessageFlags operator &(MessageFlags left, MessageFlags right)
    {
        return new MessageFlags(left.value & right.value);
    }

    /// <summary>
    /// True when any bit is shared, not all: (Answered | Seen).Contains(Seen | Deleted) is true. A
    /// null argument or None gives false.
    /// </summary>
    public bool Contains(MessageFlags flags)
    {
        bool isNull = null == flags;
        bool result;
        if (isNull)
        {
            result = false;
        }
        else
        {
            result = ((this.value & flags.value) != 0L);
        }
        return result;
    }

    /// <summary>
    /// Two nulls are equal and one null is unequal, so comparing against null never dereferences a
    /// missing side.
    /// </summary>
    public static bool operator !=(MessageFlags left, MessageFlags right)
    {
        bool leftIsNull = ReferenceEquals(left, null);
        bool rightIsNull = ReferenceEquals(right, null);
        bool result;
        if (leftIsNull && rightIsNull)
        {
            result = false;
        }
        else
        {
            bool eitherIsNull = leftIsNull || rightIsNull;
            if (eitherIsNull)
            {
                result = true;
            }
            else
            {
                result = (left.value != right.value);
            }
        }
        return result;
    }

    public static bool operator ==(MessageFlags left, MessageFlags right)
    {
        bool leftIsNull = ReferenceEquals(left, null);
        bool rightIsNull = ReferenceEquals(right, null);
        bool result;
        if (leftIsNull && rightIsNull)
        {
            result = true;
        }
        else
        {
            bool eitherIsNull = leftIsNull || rightIsNull;
            if (eitherIsNull)
            {
                result = false;
            }
            else
            {
                result = (left.value == right.value);
            }
        }
        return result;
    }

    /// <summary>
    /// Recent (32) is never written here while ToString lists it. Flags come out in a fixed order,
    /// space separated: 2 | 1 gives "\Answered \Seen".
    /// </summary>
    internal string ToImapFlags()
    {
        StringBuilder stringBuilder = new StringBuilder();
        bool answered = (this.value & 2L) != 0L;
        if (answered)
        {
            stringBuilder.Append("\\Answered ");
        }
        bool deleted = (this.value & 8L) != 0L;
        if (deleted)
        {
            stringBuilder.Append("\\Deleted ");
        }
        bool draft = (this.value & 16L) != 0L;
        if (draft)
        {
            stringBuilder.Append("\\Draft ");
        }
        bool flagged = (this.value & 4L) != 0L;
        if (flagged)
        {
            stringBuilder.Append("\\Flagged ");
        }
        bool seen = (this.value & 1L) != 0L;
        if (seen)
        {
            stringBuilder.Append("\\Seen ");
        }
        // Removes the trailing space left by the last appended flag; an empty builder stays empty.
        bool flag6 = stringBuilder.Length > 1;
        if (flag6)
        {
            stringBuilder.Length--;
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Holds the single-bit flags only; None is not included.
    /// </summary>
    internal static Array GetValues()
    {
        MessageFlags[] result = new MessageFlags[]
        {
            MessageFlags.Answered,
            MessageFlags.Deleted,
            MessageFlags.Draft,
            MessageFlags.Flagged,
            MessageFlags.Recent,
            MessageFlags.Seen
        };
        return result;
    }

    public override string ToString()
    {
        string text = string.Empty;
        bool flag = (this.value & 2L) != 0L;
        if (flag)
        {
            text += "| IsAnswered";
        }
        bool flag2 = (this.value & 8L) != 0L;
        if (flag2)
        {
            text += "| IsDeleted";
        }
        bool flag3 = (this.value & 16L) != 0L;
        if (flag3)
        {
            text += "| IsDraft";
        }
        bool flag4 = (this.value & 4L) != 0L;
        if (flag4)
        {
            text += "| IsFlagged";
        }
        bool flag5 = (this.value & 32L) != 0L;
        if (flag5)
        {
            text += "| IsRecent";
        }
        bool flag6 = (this.value & 1L) != 0L;
        if (flag6)
        {
            text += "| Seen";
        }
        // Trimming both characters strips the leading "| " of the first entry, so 8 | 16 gives
        // "IsDeleted| IsDraft" and no flags give an empty string.
        return text.Trim(new char[]
        {
            '|',
            ' '
        });
    }

    private const long AnsweredFlag = 2L;

    private const long DeletedFlag = 8L;

    private const long DraftFlag = 16L;

    private const long FlaggedFlag = 4L;

    private const long NoFlags = 0L;

    private const long RecentFlag = 32L;

    private const long SeenFlag = 1L;

    private static MessageFlags answered = new MessageFlags(2L);

    private static MessageFlags deleted = new MessageFlags(8L);

    private static MessageFlags draft = new MessageFlags(16L);

    private static MessageFlags flagged = new MessageFlags(4L);

    private static MessageFlags recent = new MessageFlags(32L);

    private static MessageFlags seen = new MessageFlags(1L);

    private static MessageFlags none = new MessageFlags(0L);

    private long value;
}
