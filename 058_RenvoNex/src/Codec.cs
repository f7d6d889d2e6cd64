using System;

/// <summary>
/// The HTML token the markup readers hand out (BufferedReader.CurrentToken, SourceNode.Flush; the Tokenizer's TokenEmitter
/// derives from it): a TextNodeReader over the token's characters whose Context says what it is (Priority2: text, tag,
/// encoding change, end of file, nested-content markers). For a tag it carries the tag id (Grammar.Table index), the name
/// index (ContentType2), the flags, the part of the tag this token holds and the attribute list; each attribute holds its
/// name index and the node ranges of its name and value. Written from its callers (Tokenizer, WordMarkupConverter,
/// AttrCursor, CharBuffer, TokenStreamReader); no copy holds it (HtmlToken / HtmlPartCatalog in the other renderings).
/// Flag numbers from the twin TemplateParser2 (end tag 16, empty 32, space before 64, space after 128); part numbers from
/// the mask tests of AttributePart (begin 0x18, end 0x30, complete 0x38; name bits 1/2/4, value bits 8/16/32).
/// </summary>
internal class Codec : TextNodeReader
{
	[Flags]
	internal enum TagFlags : byte
	{
		None = 0,
		EndTag = 16,
		Empty = 32,
		SpaceBefore = 64,
		SpaceAfter = 128
	}

	internal enum TagPartMajor : byte
	{
		None = 0,
		Continue = 0x10,
		Start = 0x18,
		End = 0x30,
		Complete = 0x38
	}

	internal enum TagPartMinor : byte
	{
		Empty = 0,
		BeginName = 3,
		ContinueName = 2,
		EndName = 6,
		CompleteName = 7,
		Attributes = 0x38,
		CompleteNameWithAttributes = 0x3F
	}

	internal enum AttrPartMajor : byte
	{
		None = 0,
		Continue = 0x10,
		Begin = 0x18,
		End = 0x30,
		Complete = 0x38
	}

	internal enum AttrPartMinor : byte
	{
		Empty = 0,
		BeginName = 3,
		ContinueName = 2,
		EndName = 6,
		CompleteName = 7,
		BeginValue = 0x18,
		ContinueValue = 0x10,
		EndValue = 0x30,
		CompleteValue = 0x38,
		CompleteNameWithCompleteValue = 0x3F
	}

	/// <summary>One attribute of a tag token: name index, quote character, name and value node ranges, part.</summary>
	internal struct AttributeEntry
	{
		internal ContentType2 NameIndex;
		internal char Quote;
		internal TextNodeReader.NodeRange Name;
		internal TextNodeReader.NodeRange Value;
		internal AttrPartMajor Major;
		internal AttrPartMinor Minor;
	}

	internal byte tagIndex;
	internal byte originalTagIndex;
	internal ContentType2 tagNameId;
	internal TagPartMajor tagPartMajor;
	internal TagPartMinor tagPartMinor;
	internal TagFlags tagFlags;
	/// <summary>7 when the tag was written self-closing ("&lt;x/&gt;"), as the Tokenizer reads it (empty element).</summary>
	internal byte partKind;
	internal AttributeEntry[] AttributeList = new AttributeEntry[4];
	internal int AttributeCount;
	internal int CurrentAttribute = -1;
	internal TextNodeReader.ReadPosition AttributePosition;

	internal SyncState GetState()
	{
		return (SyncState)Context;
	}

	internal byte GetTagId()
	{
		return tagIndex;
	}

	internal byte TagId()
	{
		return tagIndex;
	}

	internal ContentType2 GetNameIndex()
	{
		return tagNameId;
	}

	internal TagFlags GetFlags()
	{
		return tagFlags;
	}

	internal void SetFlags(TagFlags flags)
	{
		tagFlags = flags;
	}

	internal byte GetPartKind()
	{
		return partKind;
	}

	/// <summary>This token holds the start of the tag (its name).</summary>
	internal bool IsFirstPart()
	{
		return (tagPartMajor & TagPartMajor.Start) == TagPartMajor.Start;
	}

	/// <summary>This token holds the end of the tag (the closing '&gt;').</summary>
	internal bool IsLastPart()
	{
		return (tagPartMajor & TagPartMajor.End) == TagPartMajor.End;
	}

	internal bool IsComplete()
	{
		return IsLastPart();
	}

	/// <summary>The tag's name is complete in this part, so its handlers run on it.</summary>
	internal bool IsRecognized()
	{
		return IsFirstPart();
	}

	internal bool IsClosing()
	{
		return (tagFlags & TagFlags.EndTag) != 0;
	}

	internal bool IsEndTag()
	{
		return (tagFlags & TagFlags.EndTag) != 0;
	}

	internal bool IsEmptyElement()
	{
		return (tagFlags & TagFlags.Empty) != 0;
	}

	internal NodeHandle Attributes()
	{
		return new NodeHandle(this);
	}

	/// <summary>Clears the tag half; the text half is set by the producer.</summary>
	internal void ResetTag()
	{
		tagIndex = 0;
		originalTagIndex = 0;
		tagNameId = 0;
		tagPartMajor = TagPartMajor.None;
		tagPartMinor = TagPartMinor.Empty;
		tagFlags = TagFlags.None;
		partKind = 0;
		AttributeCount = 0;
		CurrentAttribute = -1;
	}

	internal int AddAttribute()
	{
		if (AttributeCount == AttributeList.Length)
		{
			AttributeEntry[] grown = new AttributeEntry[AttributeList.Length * 2];
			Array.Copy(AttributeList, 0, grown, 0, AttributeCount);
			AttributeList = grown;
		}
		AttributeList[AttributeCount] = default(AttributeEntry);
		return AttributeCount++;
	}

	/// <summary>The attribute list of a tag token; the current attribute is the codec's, shared by all handles.</summary>
	internal struct NodeHandle
	{
		private readonly Codec codec;

		internal NodeHandle(Codec codec)
		{
			this.codec = codec;
		}

		/// <summary>The same list with the position put before the first attribute.</summary>
		internal NodeHandle Children()
		{
			codec.CurrentAttribute = -1;
			return this;
		}

		internal bool MoveNext()
		{
			if (codec.CurrentAttribute + 1 >= codec.AttributeCount)
			{
				codec.CurrentAttribute = codec.AttributeCount;
				return false;
			}
			codec.CurrentAttribute++;
			codec.AttributePosition.ResetToRange(codec.AttributeList[codec.CurrentAttribute].Value);
			return true;
		}

		internal AttrCursor Current()
		{
			return new AttrCursor(codec);
		}

		/// <summary>Positions the list on the first attribute with the name index; false when the tag has none.</summary>
		internal bool Find(ContentType2 name)
		{
			for (int i = 0; i < codec.AttributeCount; i++)
			{
				if (codec.AttributeList[i].NameIndex == name)
				{
					codec.CurrentAttribute = i;
					codec.AttributePosition.ResetToRange(codec.AttributeList[i].Value);
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>The value of the current attribute.</summary>
	internal struct AttributeHandle
	{
		private readonly Codec codec;

		internal AttributeHandle(Codec codec)
		{
			this.codec = codec;
		}

		private ref AttributeEntry Entry
		{
			get { return ref codec.AttributeList[codec.CurrentAttribute]; }
		}

		/// <summary>The value sits in one text node, so Segment can hand it out without copying.</summary>
		internal bool IsContiguous()
		{
			ref AttributeEntry entry = ref Entry;
			return entry.Value.End - entry.Value.Start <= 1
				&& (entry.Value.End == entry.Value.Start || codec.NodeArray[entry.Value.Start].Kind == ProtectionMask.Normal);
		}

		internal CharSegment Segment()
		{
			ref AttributeEntry entry = ref Entry;
			if (entry.Value.End == entry.Value.Start)
			{
				return new CharSegment(codec.Chars, entry.Value.Offset, 0);
			}
			return new CharSegment(codec.Chars, entry.Value.Offset, codec.NodeArray[entry.Value.Start].Length);
		}

		/// <summary>Copies the next value characters; 0 when the value is read out.</summary>
		internal int Read(char[] buffer, int index, int count)
		{
			return codec.ReadCharSpan(ref Entry.Value, ref codec.AttributePosition, buffer, index, count);
		}

		internal void WriteTo(CharSink sink)
		{
			codec.WriteTo(ref Entry.Value, sink);
		}

		internal void Rewind()
		{
			codec.AttributePosition.ResetToRange(Entry.Value);
		}

		/// <summary>The value as a string of at most limit characters.</summary>
		internal string ReadString(int limit)
		{
			return codec.ReadString(ref Entry.Value, limit);
		}

		/// <summary>The value is the keyword (ASCII case-insensitive, surrounding whitespace ignored).</summary>
		internal bool Matches(string keyword)
		{
			return codec.MatchKeyword(ref Entry.Value, keyword);
		}
	}

	/// <summary>The name of the current attribute.</summary>
	internal struct NameHandle
	{
		private readonly Codec codec;

		internal NameHandle(Codec codec)
		{
			this.codec = codec;
		}

		internal void WriteTo(CharSink sink)
		{
			codec.WriteTo(ref codec.AttributeList[codec.CurrentAttribute].Name, sink);
		}

		internal string ReadString(int limit)
		{
			return codec.ReadString(ref codec.AttributeList[codec.CurrentAttribute].Name, limit);
		}
	}
}
