/*
 * Writes sections to dig, recording each section's start offset and byte length through dia. On
 * reading, it seeks dif back to those stored offsets before the base class reads.
 */
using System;
using System.IO;

[System.CLSCompliant(false)]
internal class PageIndexSerializer : PageSerializer {
internal PageIndexSerializer() : base() {
}
internal PageIndexSerializer(System.IO.Stream Stream, sprᴨ SPRCon) : base(Stream,SPRCon) {
}
    protected override void WriteIndex() {
        if (dib.Count > 0) {
            dia.ᜭ((int)dig.BaseStream.Position);
            ᜆ();
            // The length is the current position minus the start offset that was stored before ᜆ
            // wrote.
            dia.អ((int)(dig.BaseStream.Position - dia.ប()));
        }
    }
    protected override void WriteEntries() {
        if (die.Count > 0) {
            dia.nfz((int)dig.BaseStream.Position);
            ᜆ(dil);
            Int16 s = 0;
            // Each entry takes two bytes, which matches ReadInt16 in ReadRecord.
            for (int i = 0; i < die.Count; i++) {
                s = (Int16)die[i];
                dig.Write(s);
            }
            dia.ᝬ((int)(dig.BaseStream.Position - dia.nic()));
        }
    }
    protected override void ReadHeader() {
        int sec = dia.ជ();
        if(sec > 0) {
            dif.BaseStream.Position = (long)dia.ប();
            // ᜅ gets a quarter of the stored size, so 20 gives 5.
            int i = sec / 4;
            ᜅ(i);
        }
    }
    protected override void ReadBody() {
        if (dia.nhe() > 0) {
            dif.BaseStream.Position = (long)dia.nic();
            dia.nhe();
            dif.ReadBytes(dia.nhe());
            // ReadBytes moved the stream forward, so it is rewound before ᜁ reads.
            dif.BaseStream.Position = (long)dia.nic();
            ᜁ(dia.nhe(), 2);
            base.ReadBody();
        }
    }
    protected override void ReadRecord(System.IO.BinaryReader A_0, int A_1, int A_2) {
        // Once the end of the stream is reached, nothing more is added.
        if (A_0.BaseStream.Position < A_0.BaseStream.Length)
        {
            die.Add(A_0.ReadInt16());
            base.ReadRecord(A_0, A_1, A_2);
        }
    }
}
