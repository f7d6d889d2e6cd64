/*
 * Holds a form field's settings as keyed attributes in the AttrCollection base: name, texts,
 * flags, sizes, position, drop-down items and text type. Each property reads or writes one numeric
 * key, and each string setter calls StringHelper and then cuts the value to a fixed length before
 * storing it. GetDefValue and the static DefaultInstance give matching defaults key by key.
 * FieldKind is a plain field kept outside the attribute store.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class FormFieldAttributes : AttrCollection
{
	/// <summary>
	/// Built once by the static constructor, with an explicit value for each of the twenty keys
	/// used by the properties below.
	/// </summary>
	private static readonly FormFieldAttributes DefaultInstance;

	/// <summary>
	/// The setters below pass their own literals to Truncate rather than these constants, so
	/// changing a constant alone does not change what gets stored.
	/// </summary>
	internal const int MaxNameLength = 20;

	internal const int MaxTextLength = 255;

	internal const int MaxFormatLength = 64;

	internal const int MaxLabelLength = 138;

	internal const int MaxValueLength = 255;

	internal const int MaxShortTextLength = 32;

	/// <summary>
	/// Kept as an ordinary field and not as an attribute, so it has no key and no default in
	/// GetDefValue.
	/// </summary>
	protected FormFieldType FieldKind;

	/// <summary>
	/// Returns the fallback for a key. The Locked, Enabled, Checked, Multiline and ReadOnly flags
	/// give false, MaxLength gives 20, and Visible and Editable give true. Size, Index and Position
	/// give 0, every text key gives an empty string, and TextType gives RegularText. Any other key,
	/// including 21060 for drop-down items, gives null.
	/// </summary>
	protected override object GetDefValue(int key)
	{
		switch (key)
		{
		case 21000:
		case 21010:
		case 21020:
		case 21112:
		case 21132:
			return false;
		case 21030:
			return 20;
		case 21040:
		case 21080:
			return true;
		case 21050:
		case 21070:
		case 21160:
			return 0;
		case 21090:
		case 21100:
		case 21110:
		case 21120:
		case 21130:
		case 21140:
		case 21150:
			return string.Empty;
		case 21170:
			return TextFormFieldType.RegularText;
		default:
			return null;
		}
	}

	internal string Name
	{
		get
		{
			return (string)base.boj(21120);
		}
		set
		{
			// The StringHelper call runs before truncation. For example, a 25-character name is
			// stored as its first 20 characters.
			StringHelper.ᜀ(value, BookmarkStart.b("", 6));
			SetAttr(21120, Truncate(value, 20));
		}
	}

	internal bool Editable
	{
		get
		{
			return (bool)base.boj(21080);
		}
		set
		{
			SetAttr(21080, value);
		}
	}

	internal bool Locked
	{
		get
		{
			return (bool)base.boj(21000);
		}
		set
		{
			SetAttr(21000, value);
		}
	}

	internal string HelpText
	{
		get
		{
			return (string)base.boj(21090);
		}
		set
		{
			StringHelper.ᜀ(value, BookmarkStart.b("", 7));
			// Help text is cut to 32 characters, so a 40-character string keeps characters 0
			// through 31.
			SetAttr(21090, Truncate(value, 32));
		}
	}

	internal string StatusText
	{
		get
		{
			return (string)base.boj(21100);
		}
		set
		{
			StringHelper.ᜀ(value, BookmarkStart.b("", 18));
			// Status text uses the same 32-character cut as HelpText.
			SetAttr(21100, Truncate(value, 32));
		}
	}

	internal bool Multiline
	{
		get
		{
			return (bool)base.boj(21112);
		}
		set
		{
			SetAttr(21112, value);
		}
	}

	internal string Title
	{
		get
		{
			return (string)base.boj(21110);
		}
		set
		{
			StringHelper.ᜀ(value, BookmarkStart.b("", 13));
			// Titles keep at most 255 characters.
			SetAttr(21110, Truncate(value, 255));
		}
	}

	internal bool ReadOnly
	{
		get
		{
			return (bool)base.boj(21132);
		}
		set
		{
			SetAttr(21132, value);
		}
	}

	internal string Label
	{
		get
		{
			return (string)base.boj(21130);
		}
		set
		{
			StringHelper.ᜀ(value, BookmarkStart.b("", 11));
			// Labels are cut at 138 characters, so a 150-character label loses its last 12.
			SetAttr(21130, Truncate(value, 138));
		}
	}

	internal int Position
	{
		get
		{
			return (int)base.boj(21160);
		}
		set
		{
			SetAttr(21160, value);
		}
	}

	internal TextFormFieldType TextType
	{
		get
		{
			return (TextFormFieldType)base.boj(21170);
		}
		set
		{
			SetAttr(21170, value);
		}
	}

	internal string DefaultValue
	{
		get
		{
			return (string)base.boj(21140);
		}
		set
		{
			StringHelper.ᜀ(value, BookmarkStart.b("", 17));
			// The stored default value is cut at 255 characters.
			SetAttr(21140, Truncate(value, 255));
		}
	}

	internal string Format
	{
		get
		{
			return (string)base.boj(21150);
		}
		set
		{
			StringHelper.ᜀ(value, BookmarkStart.b("", 16));
			// Format strings keep at most 64 characters.
			SetAttr(21150, Truncate(value, 64));
		}
	}

	internal bool Visible
	{
		get
		{
			return (bool)base.boj(21040);
		}
		set
		{
			SetAttr(21040, value);
		}
	}

	internal int MaxLength
	{
		get
		{
			return (int)base.boj(21030);
		}
		set
		{
			SetAttr(21030, value);
		}
	}

	internal bool Checked
	{
		get
		{
			return (bool)base.boj(21020);
		}
		set
		{
			SetAttr(21020, value);
		}
	}

	internal bool Enabled
	{
		get
		{
			return (bool)base.boj(21010);
		}
		set
		{
			SetAttr(21010, value);
		}
	}

	internal bool EnabledState
	{
		get
		{
			// Unlike Enabled, which casts the stored value, this passes key 21010 to the base's
			// dvv and returns that boolean.
			return dvv(21010);
		}
	}

	internal int Size
	{
		get
		{
			return (int)base.boj(21050);
		}
		set
		{
			SetAttr(21050, value);
		}
	}

	internal int Index
	{
		get
		{
			return (int)base.boj(21070);
		}
		set
		{
			SetAttr(21070, value);
		}
	}

	internal bool IndexFlag
	{
		get
		{
			// Passes the Index key 21070 to dvv instead of reading the stored integer.
			return dvv(21070);
		}
	}

	internal DropDownCollection DropDownItems
	{
		get
		{
			// Lazily created: when nothing is stored under 21060, a new collection tied to a fresh
			// Document is built and stored. Later reads can then get that same instance back
			// instead of a new empty one.
			DropDownCollection dropDownCollection = (DropDownCollection)base.boj(21060);
			if (dropDownCollection == null)
			{
				dropDownCollection = new DropDownCollection(new Document());
				SetAttr(21060, dropDownCollection);
			}
			return dropDownCollection;
		}
	}

	internal FormFieldType FieldKind2
	{
		get
		{
			return FieldKind;
		}
		set
		{
			FieldKind = value;
		}
	}

	private static string Truncate(string text, int maxLength)
	{
		// Returns text unchanged when it fits, otherwise its first maxLength characters. Text must
		// not be null, because its Length is read directly.
		if (text.Length > maxLength)
		{
			return text.Substring(0, maxLength);
		}
		return text;
	}

	/// <summary>
	/// Writes the defaults in ascending key order, including an explicit null for 21060, so
	/// drop-down items start absent until DropDownItems first creates them.
	/// </summary>
	static FormFieldAttributes()
	{
		DefaultInstance = new FormFieldAttributes();
		DefaultInstance.SetAttr(21000, false);
		DefaultInstance.SetAttr(21010, false);
		DefaultInstance.SetAttr(21020, false);
		DefaultInstance.SetAttr(21030, 20);
		DefaultInstance.SetAttr(21040, true);
		DefaultInstance.SetAttr(21050, 0);
		DefaultInstance.SetAttr(21060, null);
		DefaultInstance.SetAttr(21070, 0);
		DefaultInstance.SetAttr(21080, true);
		DefaultInstance.SetAttr(21090, "");
		DefaultInstance.SetAttr(21100, "");
		DefaultInstance.SetAttr(21110, "");
		DefaultInstance.SetAttr(21112, false);
		DefaultInstance.SetAttr(21120, "");
		DefaultInstance.SetAttr(21130, "");
		DefaultInstance.SetAttr(21132, false);
		DefaultInstance.SetAttr(21140, "");
		DefaultInstance.SetAttr(21150, "");
		DefaultInstance.SetAttr(21160, 0);
		DefaultInstance.SetAttr(21170, TextFormFieldType.RegularText);
	}
}
