/*
 * Reads a structure of dictionaries from a reader and writes it back with recomputed offsets. The
 * constructor follows offsets stored in the owner store to a select block, an index of
 * dictionaries, and each entry's private dictionary and optional local table. Writing clears stale
 * offsets, recomputes them from the encoded part sizes, then writes the parts in the order those
 * offsets assume.
 */
using System;
 using System.Collections;
 using LanvoDex.Actions;

internal class ActionTable : ActionParser
{
	private ByteBlock selectBlock;
	private MetadataStore[] dictionaries;
	private MetadataStore[] privateDictionaries;
	private PackedTable[] localTables;

	/// <summary>
	/// Throws InvalidOperationException when the owner's TrailerCount or ExtraCount is zero, or
	/// when any indexed dictionary has a zero FlagsSecond; a localTables entry stays null when its
	/// private dictionary's Width is zero.
	/// </summary>
	public ActionTable(PdfDataReader reader, RawBlock factory, PackedTable elements, MetadataStore owner, PackedTable extras,
		PackedTable arguments, PackedTable parameters, EmbeddedStreamData parseState)
		: base(factory, elements, owner, extras, arguments, parameters, parseState)
	{
		PackedTable localXDictionary;
		int i;
		MetadataStore obj;

		if (owner.TrailerCount() == 0) {
			throw new InvalidOperationException (PdfNamedAction.b ("", 7));
		}

		if (owner.ExtraCount () != 0) {
			reader.Seek (owner.TrailerCount ());
			selectBlock = ByteBlock.Read (reader, parameters.GetCount ());
			reader.Seek (owner.ExtraCount ());
			localXDictionary = reader.AsNodeView ();
			dictionaries = new MetadataStore[localXDictionary.GetCount ()];
			privateDictionaries = new MetadataStore[localXDictionary.GetCount ()];
			localTables = new PackedTable[localXDictionary.GetCount ()];
			for (i = 0; i < localXDictionary.GetCount (); i++) {
				obj = DictionaryCodec.ReadDictionary (localXDictionary.GetEntry (i));
				dictionaries [i] = obj;
				if (obj.FlagsSecond () != 0) {
					reader.Seek (obj.FlagsSecond ());
					MetadataStore newObj = DictionaryCodec.ReadDictionary (reader.ReadBytes (obj.Flags ()));
					privateDictionaries [i] = newObj;
					if (newObj.Width () != 0) {
						// Width is relative to the private dictionary's start, which is how
						// ComputeOffsets writes it.
						reader.Seek (obj.FlagsSecond () + newObj.Width ());
						localTables [i] = reader.AsNodeView ();
					} else {
						localTables [i] = null;
					}
					continue;
				}
				throw new InvalidOperationException (PdfNamedAction.b ("", 7));
			}
		} else {
			throw new InvalidOperationException (PdfNamedAction.b ("", 7));
		}
	}

	public override void __n5feceb66ffc86f38d952786c(BigEndianWriter2 writer)
	{
		// ComputeOffsets stores offsets that WriteAll then serialises, so this order is required.
		ResetOffsets ();
		ComputeOffsets ();
		WriteAll (writer);
	}

	private void ResetOffsets()
	{
		int i;

		// Count is cleared only when there is no parse state, since ComputeOffsets sets it only
		// when parse state exists.
		Owner.ClearOffset ();
		Owner.ClearFlags ();
		if (ParseState == null) {
			Owner.ClearCount ();
		}
		for (i = 0; i < dictionaries.Length; i++) {
			dictionaries [i].ClearCount ();
			dictionaries [i].ClearOffset ();
			if (localTables [i] == null) {
				privateDictionaries [i].ClearWidth ();
			}
		}
	}

	private void ComputeOffsets()
	{
		int localNum;
		int clrNum;
		int localNum2;
		int localSize;
		int position;
		int stubTotalSize;
		int streamLength;
		int dictionaryOffset;
		int streamOffset;
		position = Owner.ByteLength ();
		streamOffset = PackedTable.ComputeEncodedSize (1, position);
		// Sums the sizes written before the parse state, counting the owner as a one-entry packed
		// table.
		dictionaryOffset = Factory.Length () + Elements.GetEncodedSize () + streamOffset + Extras.GetEncodedSize () + Arguments.GetEncodedSize ();
		streamLength = 0;
		if (ParseState != null) {
			Owner.Count (dictionaryOffset);
			streamLength = ParseState.Length ();
		}

		// Example: a dictionaryOffset of 45 plus a 100-byte parse state gives TrailerCount 145; a
		// 30-byte select block makes Length 175; 12 parameter bytes make ExtraCount 187, where the
		// index starts.
		Owner.TrailerCount (dictionaryOffset + streamLength);
		Owner.Length (Owner.TrailerCount () + selectBlock.Length);
		Owner.ExtraCount (Owner.Length () + Parameters.GetEncodedSize ());

		clrNum = 0;
		for (int j = 0; j < dictionaries.Length; j++) {
			clrNum += dictionaries [j].ByteLength ();
		}

		stubTotalSize = PackedTable.ComputeEncodedSize (dictionaries.Length, clrNum);
		localNum2 = Owner.ExtraCount () + stubTotalSize;
		for (int j = 0; j < dictionaries.Length; j++) {
			// Each private dictionary gets its absolute offset and size; a following local table
			// gets a Width equal to that size, and the cursor moves past both.
			dictionaries [j].FlagsSecond (localNum2);
			localNum = privateDictionaries [j].ByteLength ();
			dictionaries [j].Flags (localNum);
			localSize = 0;
			if (localTables [j] != null) {
				privateDictionaries [j].Width (localNum);
				localSize = localTables [j].GetEncodedSize ();
			}
			localNum2 += localNum + localSize;
		}
	}

	private void WriteAll(BigEndianWriter2 writer)
	{
		int i;
		ByteWriter obj;

		obj = new ByteWriter (writer);
		Factory.Write (obj);
		Elements.Write (obj);
		AppendArgument (obj);
		Extras.Write (obj);
		Arguments.Write (obj);
		if (ParseState != null) {
			ParseState.WriteTo (obj);
		}
		selectBlock.Write (obj);
		Parameters.Write (obj);
		WriteDictionaryIndex (obj);
		for (i = 0; i < privateDictionaries.Length; i++)
		{
			privateDictionaries [i].WriteTo (writer);
			if (localTables [i] != null) {
				localTables [i].Write (obj);
			}
		}
	}

	private void WriteDictionaryIndex(ByteWriter writer)
	{
		System.Collections.ArrayList localArrayList;
		int i;
		PackedTable localXDictionary;

		// Re-encoding each dictionary picks up the offsets just computed.
		localArrayList = new System.Collections.ArrayList ();
		for (i = 0; i < dictionaries.Length; i++)
		{
			localArrayList.Add(dictionaries[i].ToBytes());
		}
		localXDictionary = new PackedTable (localArrayList);
		localXDictionary.Write (writer);
	}
}
