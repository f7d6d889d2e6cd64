using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

internal class ByteCodes {
	internal const Byte Code2 = 2;
	internal const Byte Code1 = 1;
	internal const Byte Code3 = 3;
	internal const Byte Code5 = 5;
	internal const Byte Code0 = 0;
	internal const Byte Code4 = 4;

	internal const Byte Code6 = 6;
	internal const Byte Code7 = 7;
}

// The attribute handle of the TextCodec rendering's HTML attribute writer (HtmlAttributeWriterBase: declared in no copy; its
// subclasses HtmlAttributeBuffer/HtmlTokenizerForwarder are left out with that rendering): named by nothing compiled.
#if RENVONEX_TEXTCODEC
/// <summary>
/// A lightweight handle pairing an owner with an index; the default value has no owner and counts
/// as detached.
/// </summary>
internal struct StorageEntryRef {
	#region Fields
	HtmlAttributeWriterBase owner;
	Int32 index;
	/// <summary>
	/// Null node
	/// </summary>
	internal static readonly StorageEntryRef Empty = new StorageEntryRef();
	#endregion

	#region Constructor
	internal StorageEntryRef(HtmlAttributeWriterBase node, int index) {
		this.owner = node;
		this.index = index;
	}
	#endregion

	#region Properties

	internal bool IsDetached() {
		return owner == null;
	}

	internal RenvoNex.Implementation.IO.Html.HtmlAttributeId AttributeId() {
		EnsureAttached();
		return owner.fyq(HtmlAttributeWriterBase.fyr(index));
	}

	internal string Text() {
		EnsureAttached();
		return owner.fyt(HtmlAttributeWriterBase.fyr(index));
	}

	internal string Value() {
		EnsureAttached();
		return owner.fys(HtmlAttributeWriterBase.fyr(index));
	}

	internal AttributePart Node() {
		EnsureAttached();
		return owner.__n6b86b273ff34fce19d6b804e(HtmlAttributeWriterBase.fyr(index));
	}

	#endregion

	#region Methods

	/// <summary>
	/// Copies N characters to the specified destination data chunk.
	/// </summary>
	internal Int32 Read(Char[] destination, Int32 destinationIndex, Int32 length) {
		EnsureAttached();
		return owner.fyq(HtmlAttributeWriterBase.fyr(index), destination, destinationIndex, length);
	}

	internal void SetBothFlags() {
		EnsureAttached();
		owner.fyq(HtmlAttributeWriterBase.fyr(index), true, true);
	}

	internal void SetFirstFlag() {
		EnsureAttached();
		owner.fyq(HtmlAttributeWriterBase.fyr(index), true, false);
	}

	internal void SetSecondFlag() {
		EnsureAttached();
		owner.fyq(HtmlAttributeWriterBase.fyr(index), false, true);
	}

	/// <summary>
	/// Every accessor checks for a detached reference first, then lets the owner validate the index
	/// before it is used.
	/// </summary>
	void EnsureAttached() {
		if(owner == null) throw new InvalidOperationException();
		owner.fyo(index);
	}

	#endregion

	public override string ToString() {
		// A detached reference prints "null" rather than throwing, unlike the other members.
		if(owner == null) return "null";
		return HtmlAttributeWriterBase.fyr(index).ToString();
	}
}
#endif

#if RENVONEX_CLIENT_COPIES // TOP command of the internal Pop3Client copy, left out with it (see RenvoNex.Mime.props)
internal class Pop3TopCommand {
	const string InvalidResponse = "The server returned an invalid response to the TOP command.";

	internal Pop3TopCommand() {
	}

	/// <summary>
	/// Parses the TOP command response.
	/// </summary>
	/// <param name="lines">Array containing the response lines.</param>
	/// <returns>The parsed message.</returns>
	static EmailMessage ParseResponse(Pop3Response[] lines) {
		if(lines == null) {
			throw new Pop3Exception(Pop3TopCommand.InvalidResponse);
		}
		if(lines.Length == 0) {
			throw new Pop3Exception(Pop3TopCommand.InvalidResponse);
		}
		if(lines[0].rny() != RenvoNex.Implementation.Pop3.Pop3StatusCode.Ok) {
			throw new Pop3Exception("The server returned an invalid response to the TOP command." + lines[0].ToString());
		}
		// A valid reply needs the status line, at least one content line and a final line; with
		// two lines or fewer there is no message to parse.
		if(lines.Length <= 2) {
			throw new Pop3Exception("The server returned an invalid response to the TOP command." + lines[0].ToString());
		}
		try {
			StringBuilder builder = new StringBuilder();
			// The status line and the final line are skipped, and only the lines between them form
			// the message text.
			for(int i = 1; i < lines.Length - 1; i++) {
				builder.AppendLine(lines[i].rnw());
			}
			StringBuilderStream mem = new StringBuilderStream(builder);
			return EmailMessage.__nef2d127de37b942baad06145(mem);
		}
		catch(Exception exception) {
			throw new Pop3Exception(Pop3TopCommand.InvalidResponse, exception);
		}
	}

	/// <summary>
	/// Writes the TOP command to the send buffer.
	/// </summary>
	/// <param name="pop3Connection">Pop3Connection class</param>
	/// <param name="num">Message number</param>
	/// <returns>TOP command as string</returns>
	static string FormatCommand(Pop3Client pop3Connection, string num) {
		string text1 = "TOP";
		// The command is written as keyword, space, message number and terminator, in that order;
		// the returned text only names the command.
		pop3Connection.get_SendBuffer().sag(Pop3Protocol.gvg);
		pop3Connection.get_SendBuffer().sag((byte)' ');
		pop3Connection.get_SendBuffer().sag(num);
		pop3Connection.get_SendBuffer().sag(Pop3Protocol.gvi);
		return text1;
	}

	/// <summary>
	/// Sends the TOP command to the end server.
	/// </summary>
	/// <param name="pop3Connection">Pop3Connection class</param>
	/// <param name="num">Message number</param>
	/// <returns>The retrieved message.</returns>
	internal EmailMessage Execute(Pop3Client pop3Connection, string num) {
		string text1 = Pop3TopCommand.FormatCommand(pop3Connection, num);
		// The reply is parsed only after the command has been written to the send buffer.
		return Pop3TopCommand.ParseResponse(Pop3Protocol.gut.oiy(pop3Connection, text1));
	}
}
#endif

// The saved lexer state of the mail-merge template reader spr3136 (declared in no copy; used only by SectionNode, out with the
// template group): named by nothing compiled.
#if RENVONEX_TEMPLATES
internal struct LexerState {
	public int Start;

	public int End;

	public int Line;

	public int Column;

	public spr3136.LexMode Mode;

	/// <summary>
	/// Parameters map by position, not by name: bufferEnd becomes Start, start becomes End,
	/// markupEnd becomes Line and tagNameHash becomes Column.
	/// </summary>
	public LexerState(int bufferEnd, int start, int markupEnd, int tagNameHash, spr3136.LexMode lexState) {
		this.Start = bufferEnd;
		this.End = start;
		this.Line = markupEnd;
		this.Column = tagNameHash;
		this.Mode = lexState;
	}
}
#endif

internal class NamedValue {
	public int Id;

	public string Name;

	public object Value;

	public NamedValue(int type, string concreteTypeName, object value) {
		this.Id = type;
		this.Name = concreteTypeName;
		this.Value = value;
	}

	public bool IsValidName() {
		return ArgumentGuard.kog(this.Name);
	}
}

[System.Reflection.DefaultMember("Item")]
internal class DirEntryList : List<DirEntry> {
	internal DirEntry GetAt(uint index) {
		return base[(int)index];
	}

	internal void SetAt(uint index, DirEntry value) {
		base[(int)index] = value;
	}

	internal DirEntry GetOrNull(uint sid) {
		// The all-ones id marks "no entry"; it and any id past the end of the list return null
		// instead of throwing.
		if(sid != 4294967295u && sid >= 0u && (long)((ulong)sid) < base.Count) {
			return this.GetAt(sid);
		}
		return null;
	}

	internal MemoryStream Serialize() {
		MemoryStream mem = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(mem, Encoding.Unicode);
		for(uint num1 = 0u; num1 < base.Count; num1 += 1u) {
			this.GetAt(num1).WriteTo(writer);
		}
		// When the entries do not fill a whole block, blank 128-byte entries are appended until
		// the stream length is a whole number of blocks.
		while(mem.Length % BlockSizing.GetActiveSize() != 0L) {
			DirEntry dirEntry = new DirEntry();
			dirEntry.WriteTo(writer);
		}
		return mem;
	}
}

internal class DirEntry {
	internal const int EntrySize = 128;

	internal const uint NoStreamId = 4294967295u;

	private const int NameFieldSize = 64;

	private const int ClassIdSize = 16;

	internal string Name;

	internal RenvoNex.Implementation.Parsing.Outlook.Storage.System.DirEntryType EntryType;

	internal RenvoNex.Implementation.Parsing.Outlook.Storage.System.DirEntryColor Color;

	internal uint LeftSiblingId;

	internal uint RightSiblingId;

	internal uint ChildId;

	internal Guid ClassId;

	internal uint StateBits;

	internal ulong CreationTime;

	internal ulong ModifiedTime;

	internal uint StartSector;

	internal long StreamSize;

	internal bool IsFlagged;

	internal DirEntry() {
		this.EntryType = RenvoNex.Implementation.Parsing.Outlook.Storage.System.DirEntryType.Invalid;
		this.Color = RenvoNex.Implementation.Parsing.Outlook.Storage.System.DirEntryColor.Black;
		// Sibling and child links default to the all-ones "no entry" id, so a fresh entry links to
		// nothing.
		this.LeftSiblingId = uint.MaxValue;
		this.RightSiblingId = uint.MaxValue;
		this.ChildId = uint.MaxValue;
		this.ClassId = Guid.Empty;
	}

	internal DirEntry(string name, bool isRoot, Guid clsidStorage)
	: this() {
		this.Name = name;
		this.EntryType = (isRoot ? RenvoNex.Implementation.Parsing.Outlook.Storage.System.DirEntryType.Root : RenvoNex.Implementation.Parsing.Outlook.Storage.System.DirEntryType.Storage);
		this.ClassId = clsidStorage;
		// A root entry starts with no sector, while any other storage starts at sector 0.
		this.StartSector = (isRoot ? uint.MaxValue : 0u);
	}

	internal DirEntry(string name, RenvoNex.Implementation.Parsing.Outlook.Storage.System.DirEntryType type, long size)
	: this() {
		this.Name = name;
		this.EntryType = type;
		this.StreamSize = size;
		// A new stream entry has no sector assigned yet, so it starts at the all-ones value.
		this.StartSector = uint.MaxValue;
	}

	internal DirEntry(BinaryReader reader) {
		// The start position is kept so an unused entry can be skipped by its fixed 128-byte size.
		int startPos = (int)reader.BaseStream.Position;
		byte[] nameData = reader.ReadBytes(64);
		int num3 = reader.ReadUInt16();
		if(num3 > 0) {
			// A length above the 64-byte name field cannot be decoded from this entry, so the
			// storage is treated as corrupt.
			if(num3 > nameData.Length) {
				throw new InvalidOperationException("The structured storage seems to be corrupt.");
			}
			// The stored length counts bytes including the two-byte terminator, so the terminator
			// is dropped when decoding; a stored 10 gives a 4-character name from 8 bytes.
			this.Name = Encoding.Unicode.GetString(nameData, 0, num3 - 2);
		}
		else {
			this.Name = null;
		}
		this.EntryType = (RenvoNex.Implementation.Parsing.Outlook.Storage.System.DirEntryType)reader.ReadByte();
		if(this.EntryType == RenvoNex.Implementation.Parsing.Outlook.Storage.System.DirEntryType.Invalid) {
			// An unused entry carries no further fields worth reading; the stream skips to the
			// start of the next 128-byte entry so the following entries stay aligned.
			reader.BaseStream.Position = (startPos + 128);
		}
		else {
			this.Color = (RenvoNex.Implementation.Parsing.Outlook.Storage.System.DirEntryColor)reader.ReadByte();
			this.LeftSiblingId = reader.ReadUInt32();
			this.RightSiblingId = reader.ReadUInt32();
			this.ChildId = reader.ReadUInt32();
			this.ClassId = new Guid(reader.ReadBytes(16));
			this.StateBits = reader.ReadUInt32();
			this.CreationTime = reader.ReadUInt64();
			this.ModifiedTime = reader.ReadUInt64();
			this.StartSector = reader.ReadUInt32();
			// Only the low 32 bits of the size are read and the next four bytes are skipped, so
			// sizes of 4 GB or more are not represented.
			this.StreamSize = (long)((ulong)reader.ReadUInt32());
			reader.ReadInt32();
		}
	}

	internal void WriteTo(BinaryWriter writer) {
		byte[] nameData = new byte[64];
		int num;
		if(ArgumentGuard.kog(this.Name)) {
			byte[] arr;
			// Names may take at most 62 bytes (31 UTF-16 characters), leaving room for the
			// two-byte terminator within the 64-byte field.
			if((arr = Encoding.Unicode.GetBytes(this.Name)).Length > 62) {
				throw new InvalidOperationException(string.Format("The name '{0}' is too long for writing to structured storage.", this.Name));
			}
			Array.Copy(arr, 0, nameData, 0, arr.Length);
			// The written length includes the terminator, matching how the reader subtracts 2.
			num = arr.Length + 2;
		}
		else {
			num = 0;
		}
		writer.Write(nameData);
		writer.Write((ushort)num);
		writer.Write((byte)this.EntryType);
		writer.Write((byte)this.Color);
		writer.Write(this.LeftSiblingId);
		writer.Write(this.RightSiblingId);
		writer.Write(this.ChildId);
		writer.Write(this.ClassId.ToByteArray());
		writer.Write(this.StateBits);
		writer.Write(this.CreationTime);
		writer.Write(this.ModifiedTime);
		writer.Write(this.StartSector);
		// The size is truncated to 32 bits, and the following zero fills the remaining four bytes
		// of the 128-byte entry.
		writer.Write((uint)this.StreamSize);
		writer.Write(0);
	}
}

// Named by nothing compiled; its NodeId2 is declared in no copy.
#if RENVONEX_UNREFERENCED
internal class NdbRoots {
	private readonly NodeId2 index;

	private readonly BlockId blockTree;

	private readonly BlockId nodeTree;

	public NdbRoots(uint size, ulong allocationMapOffset, ulong freeMapOffset, RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.FileFormatVersion version) {
		this.index = new NodeId2(size);
		this.blockTree = new BlockId(allocationMapOffset, version);
		this.nodeTree = new BlockId(freeMapOffset, version);
	}

	public NodeId2 Index() {
		return this.index;
	}

	public BlockId BlockTree() {
		return this.blockTree;
	}

	public BlockId NodeTree() {
		return this.nodeTree;
	}
}
#endif
