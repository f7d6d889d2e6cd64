/*
 * A single shared factory, built by the static constructor, turns a storage or stream name into
 * the entity that loads it. Lookup first tests fixed names and suffixes, then names in the form
 * prefix.suffix. It matches the prefix by its third character and then by a case-insensitive full
 * comparison. Property streams are resolved by a hex tag taken from the suffix. Any name that
 * matches nothing, or whose tag cannot be parsed, gets a NoOpPropertyWriter.
 */
using System;
using System.Collections;

internal class MsgNodeFactory : ILookupService
{
	private static MsgNodeFactory instance;
	private Hashtable handlers;
	private char[] separators;
	protected MsgNodeFactory()
	{
		this.separators = new char[] { '.' };
		handlers = new Hashtable();
		handlers.Add(RtfCompressedEncoder.DefaultKind, new RtfCompressedEncoder());
	}
	public static MsgNodeFactory GetInstance()
	{
		return instance;
	}
	public virtual IRemoteEntity CreateRootNode()
	{
		return new PropertySetCodec();
	}
	public virtual IRemoteEntity CreateRecipientEntry()
	{
		return new RecipientNode();
	}
	public virtual IRemoteEntity CreateRecipientNode()
	{
		return new MailAttachment();
	}
	public virtual IRemoteEntity CreateUnknownNode()
	{
		return new NameNode();
	}
	public virtual IRemoteEntity Lookup(string name)
	{
		string[] parts = name.Split(this.separators);
		// These tests run before the dotted-name checks, so a name ending in one of these suffixes
		// never reaches them.
		if (name.EndsWith("Ole"))
		{
			return new KeyedLabel(1L, name);
		}
		if (name.EndsWith("CompObj"))
		{
			return new KeyedLabel(2L, name);
		}
		if (name == "CONTENTS")
		{
			return new KeyedLabel(3L, name);
		}
		if (name.EndsWith("MailStream"))
		{
			return new KeyedLabel(4L, name);
		}
		if (parts.Length > 1 && parts[0].Length > 3)
		{
			// Index 2 is the first character after the two leading underscores; for example, it is
			// 'a' in "__attach_version1".
			switch (parts[0][2])
			{
			case 'A':
			case 'a':
				if (string.Compare(parts[0], "__attach_version1", true) == 0)
				{
					return CreateRecipientNode();
				}
				break;
			case 'N':
			case 'n':
				if (string.Compare(parts[0], "__nameid_version1", true) == 0)
				{
					return CreateUnknownNode();
				}
				break;
			case 'P':
			case 'p':
				if (string.Compare(parts[0], "__properties_version1", true) == 0)
				{
					return CreateRootNode();
				}
				break;
			case 'R':
			case 'r':
				if (string.Compare(parts[0], "__recip_version1", true) == 0)
				{
					return CreateRecipientEntry();
				}
				break;
			case 'S':
			case 's':
				if (string.Compare(parts[0], "__substg1", true) == 0)
				{
					try
					{
						// The first two characters of the suffix are skipped and at most eight hex
						// digits are kept; for example, "__substg1.0_1000001F" gives "1000001F",
						// which is tag 0x1000001F.
						string hex = parts[1].Substring(2);
						if (hex.Length > 8)
						{
							hex = hex.Substring(0, 8);
						}
						long tag = long.Parse(hex, System.Globalization.NumberStyles.HexNumber);
						IRemoteEntity handler = handlers[tag] as IRemoteEntity;
						if (handler != null)
						{
							// A registered handler is cloned, so each lookup gets its own
							// instance.
							return handler.Clone();
						}
						// For example, 0x1000001F & 0x1D is 0x1D and gives a KeyedLabel, while
						// 0x3701000D & 0x1D is 0x0D and gives a KeyedSegment.
						if ((tag & 0x1D) != 0x0D)
						{
							return new KeyedLabel(tag, name);
						}
						return new KeyedSegment(tag, name);
					}
					catch (Exception)
					{
						// A suffix shorter than two characters or one with non-hex digits throws
						// here and falls back to the no-op writer.
						return new NoOpPropertyWriter();
					}
				}
				break;
			}
		}
		return new NoOpPropertyWriter();
	}
	static MsgNodeFactory()
	{
		instance = new MsgNodeFactory();
	}
}
