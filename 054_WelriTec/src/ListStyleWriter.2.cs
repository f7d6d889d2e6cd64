/// <summary>
/// Writes list references into a bit writer as a short list id followed by a level byte, while
/// caching ids per LFO style name and per custom style name. The id and level read back after the
/// latest write are remembered so WriteSavedListInfo can repeat them.
/// </summary>
internal class ListStyleWriter
{
	private DocumentProperties bookmarkProvider;
	private BitWriter tokenStream;
	/// <summary>
	/// offset keeps the short from GetShort after a list id is written, and lastCount the byte from
	/// GetByte after a level is written.
	/// </summary>
	private short offset;
	private byte lastCount;
	private System.Collections.Generic.Dictionary<string, short> lfoStyleIds = new System.Collections.Generic.Dictionary<string, short>();
	private System.Collections.Generic.Dictionary<string, short> customStyleIds = new System.Collections.Generic.Dictionary<string, short>();
	internal ListStyleWriter(DocumentProperties bookmarkProvider, BitWriter stream)
	{
		this.bookmarkProvider = bookmarkProvider;
		tokenStream = stream;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public byte ReadCurrentLevel()
	{
		return tokenStream.GetByte();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetLevel(byte value)
	{
		tokenStream.WriteByte(value);
		lastCount = tokenStream.GetByte();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.Generic.Dictionary<string, short> GetCustomStyleIds()
	{
		return customStyleIds;
	}
	public void WriteDefaultListId()
	{
		tokenStream.WriteShort(bookmarkProvider.GetDefaultListId());
		offset = tokenStream.GetShort();
		tokenStream.WriteByte(0);
	}
	public void WriteSavedListInfo()
	{
		tokenStream.WriteShort(offset);
		tokenStream.WriteByte(lastCount);
	}
	public void WriteListTemplate()
	{
		tokenStream.WriteShort(bookmarkProvider.GetListTemplateId());
		offset = tokenStream.GetShort();
		tokenStream.WriteByte(0);
	}
	public void IncrementLevel()
	{
		// The byte cast wraps, so level 255 increments to 0 and level 0 decrements to 255.
		SetLevel((byte)(ReadCurrentLevel() + 1));
	}
	public void DecrementLevel()
	{
		SetLevel((byte)(ReadCurrentLevel() - 1));
	}
	public void ClearListInfo()
	{
		tokenStream.WriteShort(0);
		tokenStream.WriteByte(0);
	}
	internal void WriteListStyle(LzwCompressor compressor, WelriTec.Formatting.ListFormat listFormat, StyleSheet2 styleSheet)
	{
		string styleName = listFormat.LFOStyleName;
		// An LFO name reuses or creates a cached id; otherwise a known custom name reuses its id;
		// if neither applies no id is written, only the level byte. CustomStyleName must not be
		// null on that path, as Dictionary lookups throw on null keys.
		if (styleName != null)
		{
			if (lfoStyleIds.ContainsKey(styleName))
			{
				tokenStream.WriteShort(lfoStyleIds[styleName]);
			}
			else
			{
				tokenStream.WriteShort(bookmarkProvider.GetListStyleId(compressor, listFormat, styleSheet));
				lfoStyleIds.Add(styleName, tokenStream.GetShort());
			}
		}
		else if (customStyleIds.ContainsKey(listFormat.CustomStyleName))
		{
			tokenStream.WriteShort(customStyleIds[listFormat.CustomStyleName]);
		}
		tokenStream.WriteByte((byte)listFormat.ListLevelNumber);
	}
	internal int GetOrCreateListStyleId(LzwCompressor compressor, WelriTec.Formatting.ListFormat listFormat, StyleSheet2 styleSheet, bool write)
	{
		// AddListStyle is called on every call; write only controls output. The LFO cache keeps
		// its first id while the custom cache takes the newest, e.g. ids 5 then 7 for one name
		// leave 5 and 7 respectively.
		short styleId = bookmarkProvider.AddListStyle(compressor, listFormat, styleSheet);
		if (write)
		{
			tokenStream.WriteShort(styleId);
			tokenStream.WriteByte((byte)listFormat.ListLevelNumber);
		}
		if (listFormat.LFOStyleName != null && !lfoStyleIds.ContainsKey(listFormat.LFOStyleName))
		{
			lfoStyleIds.Add(listFormat.LFOStyleName, styleId);
		}
		if (customStyleIds.ContainsKey(listFormat.CustomStyleName))
		{
			customStyleIds[listFormat.CustomStyleName] = styleId;
		}
		else
		{
			customStyleIds.Add(listFormat.CustomStyleName, styleId);
		}
		return styleId;
	}
	internal int RegisterCustomStyle(LzwCompressor compressor, WelriTec.Formatting.ListFormat listFormat, StyleSheet2 styleSheet)
	{
		short styleId = bookmarkProvider.AddListStyle(compressor, listFormat, styleSheet);
		// Add throws ArgumentException if the custom name is already registered.
		customStyleIds.Add(listFormat.CustomStyleName, styleId);
		return styleId;
	}
	internal void WriteLevelInfo(byte level, bool write)
	{
		if (write)
		{
			tokenStream.WriteByte(level);
		}
		// lastCount is refreshed even when nothing is written.
		lastCount = tokenStream.GetByte();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal BitWriter GetBitWriter()
	{
		return tokenStream;
	}
}
