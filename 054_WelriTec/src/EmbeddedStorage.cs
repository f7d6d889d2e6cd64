/*
 * Keeps named entries in a SortedList ordered by LengthComparer and tags this level with a Guid.
 * Each entry is either a MemoryStream or a nested EmbeddedStorage folder. Lookups use the
 * SortedList indexer, which yields null for an absent name, and the Required variants turn that
 * null into an InvalidOperationException.
 */
using System;
using System.Collections;
using System.IO;

internal partial class EmbeddedStorage : SortedList
{
	private Guid id;

	internal Guid Id
	{
		get
		{
			return this.id;
		}
		set
		{
			this.id = value;
		}
	}

	internal EmbeddedStorage() : this(Guid.Empty)
	{
	}

	internal EmbeddedStorage(Guid storageId) : base(new LengthComparer())
	{
		id = Guid.Empty;
		id = storageId;
	}

	internal void Add(string name, MemoryStream stream)
	{
		// SortedList.Add throws ArgumentException when the comparer finds the name already
		// present.
		base.Add(name, stream);
	}

	internal void Add(string name, EmbeddedStorage storage)
	{
		base.Add(name, storage);
	}

	internal MemoryStream GetStream(string name)
	{
		MemoryStream memoryStream = (base[name] as MemoryStream);
		if (memoryStream != null)
		{
			// Rewinds the stored stream so each caller reads from the start; the same instance is
			// returned every time, so callers share its position.
			memoryStream.Position = 0L;
		}
		return memoryStream;
	}

	internal MemoryStream GetStreamRequired(string name)
	{
		int key = 15;
		MemoryStream memoryStream = this.GetStream(name);
		if (memoryStream == null)
		{
			throw new InvalidOperationException(string.Format(WelriTec.BookmarkStart.b("皉簝త剟᱗\u2def\ua18f\uaa51嵳\u1b55ᗗ碙譛\u213f揹ᩋ톍囏漑鮓腕得鉙趛쁝棟틡ศ㭣儥</5'𐉫狭ꍯေᵳ頵餷擹ሻ讽ꝿ讁辇뱉物퍵鱷붹긽㹿쑁ࡃ壅罇淉靋阍闏䉑\ue1df퉡㩣覥駧笩뭫Ⅱ㕯煱揳渵췷쇹벻㍽㿿₁䅃\u0fc5臇捉鏋∐㽓닗㍙㵛\u20dd\uf5d8ㅷᕼ׾ᝀ҂掄㡆᥈\u0866⡊⩌㝎ௐ\u0c52ₔᑖ魘譚噜\u2022ᙠ\u279aॴ丶䍸㝺⍼⹾螀䡂螄莆㥈㝊閌钎𘐐螒\u0996檔楖㭘ꃚ崜筞ಠꈢ稤莦२鼪㹬㚮ꗰ蕲᭔❶⑸ⵚ㝼賾례頂폄閆Ꙉコㇳ㥵᝷渹肻鄽븿殁톃ꈅ趇᱉ꁋ㙍雏睑㭓㑕\u2157㍗Þ輛࡝鱟慡Ờཥဧṩ\u2b2b歭ᆯ", key), name));
		}
		return memoryStream;
	}

	internal EmbeddedStorage GetFolder(string name)
	{
		// The cast throws InvalidCastException when the name holds a stream rather than a folder.
		return (EmbeddedStorage)base[name];
	}

	internal EmbeddedStorage GetFolderRequired(string name)
	{
		int key = 6;
		EmbeddedStorage storage = this.GetFolder(name);
		if (storage == null)
		{
			throw new InvalidOperationException(string.Format(WelriTec.BookmarkStart.b("皉簝త剟᱗\u2def\ua18f\uaa51嵳\u1b55ᗗ碙譛\u213f揹ᩋ톍囏漑鮓腕得鉙趛쁝棟틡ศ㭣儥</5'𐉫狭ꍯေᵳ頵餷擹ሻ讽ꝿ讁辇뱉物퍵鱷붹긽㹿쑁ࡃ壅罇淉靋阍闏䉑\ue1df퉡㩣覥駧笩뭫Ⅱ㕯煱揳渵췷쇹벻㍽㿿₁䅃\u0fc5臇捉鏋∐㽓닗㍙㵛\u20dd\uf5d8ㅷᕼ׾ᝀ҂掄㡆᥈\u0866⡊⩌㝎ௐ\u0c52ₔᑖ魘譚噜\u2022ᙠ\u279aॴ丶䍸㝺⍼⹾螀䡂螄莆㥈㝊閌钎𘐐螒\u0996檔楖㭘ꃚ崜筞ಠꈢ稤莦२鼪㹬㚮ꗰ蕲᭔❶⑸ⵚ㝼賾례頂폄閆Ꙉコㇳ㥵᝷渹肻鄽븿殁톃ꈅ轇᱉ꁋ㙍雏睑㭓㑕\u2157㍗Þ輛࡝鱟慡Ờཥဧṩ\u2b2b業ᆯ䥱⽳⍵訷㙹״⁻≽㝿\u2083釅哇䭉⅋ᝍ汏䭑ሓォ愕⥗㡙斛汝쥟匡╣", key), name));
		}
		return storage;
	}
}
