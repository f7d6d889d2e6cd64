/*
 * Writes and reads a binary page layout through a base serializer, storing each section's start
 * offset and byte length in a header object while writing and seeking back to those offsets while
 * reading. Entries are 16-bit values, with flagged entries numbered from a running counter.
 */
using System;
using System.IO;

[CLSCompliant(false)] internal class PageSerializer : sprἴ
{
    internal PageSerializer() {
    }

    internal PageSerializer(Stream A_0, sprᴨ A_1) : base(A_0, A_1) {
    }

    [System.Runtime.CompilerServices.SpecialName] internal int Revision() {
        return dij;
    }
    
    [System.Runtime.CompilerServices.SpecialName] internal void SetRevision(int A_0) {
		dij = A_0;
	}

    protected override void WriteIndex() {
		if (dib.Count > 0) {
            dia.ឌ((int)dig.BaseStream.Position);
            ᜆ();
            // The length is the position after writing minus the start offset recorded above, so a
            // start of 100 and an end of 160 gives 60.
            dia.nfw((int)(dig.BaseStream.Position - dia.nfu()));
        }
    }

	protected override void WriteEntries() {
        if (die.Count > 0) {
            dia.ᝂ((int)dig.BaseStream.Position); 
            ᜆ(dil);
			foreach (short num in die) {
                dig.Write(num);
            }
            dia.ឥ((int)(dig.BaseStream.Position - dia.ᝤ()));
        }
    }

	protected override void ReadHeader() {
        int size = dia.nfv();
        if (size > 0) {
            dif.BaseStream.Position = dia.nfu();
            // Each index item takes four bytes, so a 40-byte section gives 10 items.
            int num = size / 4;
            ᜅ(num);
        }
    }

	protected override void ReadBody() {
        if (dia.ខ() > 0) {
            dif.BaseStream.Position = dia.ᝤ();
            dia.ខ();
            dif.ReadBytes(dia.ខ());
            // This seeks back to the section start after skipping its bytes, so ᜁ reads the same
            // range. It passes 2, matching the two-byte shorts that WriteEntries writes.
            dif.BaseStream.Position = dia.ᝤ();
            ᜁ(dia.ខ(), 2);
			base.ReadBody();
        }
    }

	protected override void ReadRecord(BinaryReader A_0, int A_1, int A_2) {
		// Reading stops at the end of the stream, so a short section yields fewer entries.
		if (A_0.BaseStream.Position < A_0.BaseStream.Length) {
			die.Add(A_0.ReadInt16());
			base.ReadRecord(A_0, A_1, A_2);
		}
	}

	internal void AddEntry(int A_0, bool A_1) {	
        dic.Add(A_0);
		if (A_1) {
			++dik;
        }
		// Flagged entries take the next counter value and unflagged ones take 0. Starting from a
		// counter of 0, the flags true, false, true store 1, 0, 2.
		die.Add((short)(A_1 ? dik : 0));
    }
	
    internal int GetEntry(int A_0) {
		return die[A_0];
    }
}
