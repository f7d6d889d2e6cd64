/// <summary>
/// Holds a WorkbookOptions context and a 64-bit set of CellFlags bits, and maps a single flag to
/// one string property of that context. GetFieldValue does the lookup: depending on the flag it
/// walks Context, then Context.Settings or Context.Settings.settings, or Context.Options or
/// Context.Options.CustomProperties, and returns null at the first missing link. A bit added
/// through SetFlag makes the lookup for that same flag return null, so the set acts as a mask, and
/// ClearFlags drops every mask at once. The constructor gives each instance its own context, so
/// lookups start with Context non-null.
/// </summary>
internal class FeatureState
{
	/// <summary>
	/// Internal and writable, so it can be replaced or set to null after construction;
	/// GetFieldValue checks for null before every read.
	/// </summary>
	internal WorkbookOptions Context;

	internal string Title;

	internal string Subtitle;

	internal string Footer;

	/// <summary>
	/// Kept as a long so that bits above 31, up to 140737488355328 (bit 47) in GetFieldValue, fit.
	/// It starts at 0, which means no flag is masked.
	/// </summary>
	private long flags;

	/// <summary>
	/// A field initializer cannot have run before this check, so context is always null here and
	/// every new instance gets its own WorkbookOptions.
	/// </summary>
	internal FeatureState()
	{
		if (Context == null)
		{
			Context = new WorkbookOptions();
		}
	}

	internal bool HasFlag(CellFlags flag)
	{
		// True when any bit of flag is present. With flags 40 (8|32), HasFlag(8) gives 40&8=8,
		// which is true, while HasFlag(4) gives 0, which is false. A flag of 0 always yields
		// false.
		return (flags & (long)flag) != 0;
	}

	internal void SetFlag(CellFlags flag)
	{
		// Bits only accumulate, and setting the same flag twice changes nothing. No call clears a
		// single bit; ClearFlags clears them all.
		flags |= (long)flag;
	}

	internal void ClearFlags()
	{
		flags = 0L;
	}

	/// <summary>
	/// Expects one single-bit flag. A combined value such as 8|32 = 40 matches no case and returns
	/// null. Null also comes back when the property itself is null, so the result alone cannot tell
	/// a masked field from a missing one.
	/// </summary>
	internal string GetFieldValue(CellFlags flag)
	{
		// A masked flag returns here before any property access, so masking also skips the reads
		// of Settings and Options.
		if (Context == null || HasFlag(flag))
		{
			return null;
		}
		// Each case value is a distinct power of two, so case order does not change the result.
		// Each case checks only the links on its own path.
		switch (flag)
		{
		case (CellFlags)8L:
			return Context.Path;
		case (CellFlags)32L:
			return Context.Description;
		case (CellFlags)4L:
			return Context.Caption;
		case (CellFlags)16L:
			return Context.Source;
		case (CellFlags)64L:
			return Context.Label;
		case (CellFlags)128L:
			return Context.Note;
		case (CellFlags)256L:
			// Only Settings is checked because label sits directly on it. The next four cases go
			// one level deeper and also check its settings member.
			if (Context.Settings == null)
			{
				return null;
			}
			return Context.Settings.label;
		case (CellFlags)140737488355328L:
			if (Context.Settings == null || Context.Settings.settings == null)
			{
				return null;
			}
			return Context.Settings.settings.FourthText;
		case (CellFlags)8192L:
			if (Context.Settings == null || Context.Settings.settings == null)
			{
				return null;
			}
			return Context.Settings.settings.SecondText;
		case (CellFlags)16384L:
			if (Context.Settings == null || Context.Settings.settings == null)
			{
				return null;
			}
			return Context.Settings.settings.ThirdText;
		case (CellFlags)512L:
			if (Context.Settings == null || Context.Settings.settings == null)
			{
				return null;
			}
			return Context.Settings.settings.FirstText;
		// Every case from here through 1073741824 reads from Context.Options.CustomProperties, so both wal and zii
		// must be non-null.
		case (CellFlags)8589934592L:
			if (Context.Options == null || Context.Options.CustomProperties == null)
			{
				return null;
			}
			return Context.Options.CustomProperties.Text04;
		case (CellFlags)4398046511104L:
			if (Context.Options == null || Context.Options.CustomProperties == null)
			{
				return null;
			}
			return Context.Options.CustomProperties.Text13;
		case (CellFlags)2147483648L:
			if (Context.Options == null || Context.Options.CustomProperties == null)
			{
				return null;
			}
			return Context.Options.CustomProperties.Text02;
		case (CellFlags)4294967296L:
			if (Context.Options == null || Context.Options.CustomProperties == null)
			{
				return null;
			}
			return Context.Options.CustomProperties.Text03;
		case (CellFlags)274877906944L:
			if (Context.Options == null || Context.Options.CustomProperties == null)
			{
				return null;
			}
			return Context.Options.CustomProperties.Text09;
		case (CellFlags)35184372088832L:
			if (Context.Options == null || Context.Options.CustomProperties == null)
			{
				return null;
			}
			return Context.Options.CustomProperties.Text16;
		case (CellFlags)68719476736L:
			if (Context.Options == null || Context.Options.CustomProperties == null)
			{
				return null;
			}
			return Context.Options.CustomProperties.Text07;
		case (CellFlags)8796093022208L:
			if (Context.Options == null || Context.Options.CustomProperties == null)
			{
				return null;
			}
			return Context.Options.CustomProperties.Text14;
		case (CellFlags)1099511627776L:
			if (Context.Options == null || Context.Options.CustomProperties == null)
			{
				return null;
			}
			return Context.Options.CustomProperties.Text11;
		case (CellFlags)17179869184L:
			if (Context.Options == null || Context.Options.CustomProperties == null)
			{
				return null;
			}
			return Context.Options.CustomProperties.Text05;
		case (CellFlags)137438953472L:
			if (Context.Options == null || Context.Options.CustomProperties == null)
			{
				return null;
			}
			return Context.Options.CustomProperties.Text08;
		case (CellFlags)549755813888L:
			if (Context.Options == null || Context.Options.CustomProperties == null)
			{
				return null;
			}
			return Context.Options.CustomProperties.Text10;
		case (CellFlags)2199023255552L:
			if (Context.Options == null || Context.Options.CustomProperties == null)
			{
				return null;
			}
			return Context.Options.CustomProperties.Text12;
		case (CellFlags)34359738368L:
			if (Context.Options == null || Context.Options.CustomProperties == null)
			{
				return null;
			}
			return Context.Options.CustomProperties.Text06;
		case (CellFlags)17592186044416L:
			if (Context.Options == null || Context.Options.CustomProperties == null)
			{
				return null;
			}
			return Context.Options.CustomProperties.Text15;
		case (CellFlags)1073741824L:
			if (Context.Options == null || Context.Options.CustomProperties == null)
			{
				return null;
			}
			return Context.Options.CustomProperties.Text01;
		// The cases from here on read directly from Context.Options and need only wal to be non-null.
		case (CellFlags)8388608L:
			if (Context.Options == null)
			{
				return null;
			}
			return Context.Options.AppName;
		case (CellFlags)32768L:
			if (Context.Options == null)
			{
				return null;
			}
			return Context.Options.Title;
		case (CellFlags)131072L:
			if (Context.Options == null)
			{
				return null;
			}
			return Context.Options.Author;
		case (CellFlags)67108864L:
			if (Context.Options == null)
			{
				return null;
			}
			return Context.Options.Category;
		case (CellFlags)134217728L:
			if (Context.Options == null)
			{
				return null;
			}
			return Context.Options.Manager;
		case (CellFlags)536870912L:
			if (Context.Options == null)
			{
				return null;
			}
			return Context.Options.Version;
		case (CellFlags)2097152L:
			if (Context.Options == null)
			{
				return null;
			}
			return Context.Options.LastAuthor;
		case (CellFlags)16777216L:
			if (Context.Options == null)
			{
				return null;
			}
			return Context.Options.CreatedTime;
		case (CellFlags)524288L:
			if (Context.Options == null)
			{
				return null;
			}
			return Context.Options.Comments;
		case (CellFlags)4194304L:
			if (Context.Options == null)
			{
				return null;
			}
			return Context.Options.RevisionNumber;
		case (CellFlags)262144L:
			if (Context.Options == null)
			{
				return null;
			}
			return Context.Options.Keywords;
		case (CellFlags)33554432L:
			if (Context.Options == null)
			{
				return null;
			}
			return Context.Options.ModifiedTime;
		case (CellFlags)1048576L:
			if (Context.Options == null)
			{
				return null;
			}
			return Context.Options.Template;
		case (CellFlags)268435456L:
			if (Context.Options == null)
			{
				return null;
			}
			return Context.Options.Company;
		case (CellFlags)65536L:
			if (Context.Options == null)
			{
				return null;
			}
			return Context.Options.Subject;
		// Any value not listed returns null, including 1, 2, 1024 and any value with more than one
		// bit set.
		default:
			return null;
		}
	}
}
