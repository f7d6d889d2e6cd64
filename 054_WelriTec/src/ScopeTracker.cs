using System;
using System.Collections;
using System.IO;
using WelriTec;
using WelriTec.Formatting;

#if WELRITEC_UNNAMED_CLASSES // ScopeTracker (over DocumentContext10): named by no file
internal class ScopeTracker {
    internal ScopeTracker (DocumentContext10 A_0) {
        context = A_0;
    }
    internal ScanState PeekState () {
        if (stack.Count > 0) {
            return (ScanState) stack [stack.Count - 1];
        }
        return ScanState.None;
    }
    internal void ReplaceTop (ScanState A_0) {
        stack [stack.Count - 1] = A_0;
    }
    internal void Traverse (FlagState A_0) {
        if (A_0.Depth > depth) {
            OpenToDepth (A_0);
            return;
        }
        if (A_0.Depth < depth) {
            CloseLevel (A_0);
            return;
        }
        if (A_0.Depth > 0 && !A_0.IsEnabled ()) {
            EnsureCell ();
        }
    }
    internal void ProcessRow (FlagState A_0, RowFormat A_1, char A_2) {
        if (A_0.IsEnabled ()) {
            EndRow (A_1);
            return;
        }
        if (A_2 == '\u0007' || A_0.Dirty) {
            EndCell ();
        }
    }
    void OpenToDepth (FlagState A_0) {
        if (depth > 0) {
            EnsureCell ();
        }
        while (depth < A_0.Depth) {
            context.__n19581e27de7ced00ff1ce50b ();
            Push (ScanState.TableOpen);
            EnsureCell ();
            depth++;
        }
    }
    void CloseLevel (FlagState A_0) {
        if (PeekState () == ScanState.CellOpen) {
            A_0.Depth = depth;
            return;
        }
        if (PeekState () == ScanState.RowOpen) {
            EnsureCell ();
            A_0.Depth = depth;
            return;
        }
        if (PeekState () != ScanState.TableOpen) {
            throw new InvalidOperationException (BookmarkStart.b ("", 4));
        }
        context.__n4a44dc15364204a80fe80e90 ();
        Pop ();
        depth--;
    }
    void EndRow (RowFormat A_0) {
        if (PeekState () == ScanState.CellOpen) {
            EndCell ();
        }
        if (PeekState () == ScanState.TableOpen) {
            return;
        }
        context.__n5feceb66ffc86f38d952786c (A_0);
        ReplaceTop (ScanState.TableOpen);
    }
    void EndCell () {
        if (PeekState () == ScanState.None) {
            return;
        }
        if (PeekState () != ScanState.CellOpen) {
            throw new InvalidOperationException (BookmarkStart.b ("", 6));
        }
        context.__n3fdba35f04dc8c462986c992 ();
        ReplaceTop (ScanState.RowOpen);
    }
    void EnsureCell () {
        if (PeekState () == ScanState.TableOpen) {
            context.__n4fc82b26aecb47d2868c4efb ();
            ReplaceTop (ScanState.RowOpen);
        }
        if (PeekState () == ScanState.RowOpen) {
            context.__n6b51d431df5d7f141cbececc ();
            ReplaceTop (ScanState.CellOpen);
        }
    }
    void Push (ScanState A_0) {
        stack.Add (A_0);
    }
    void Pop () {
        stack.RemoveAt (stack.Count - 1);
    }
    readonly DocumentContext10 context;
    int depth;
    readonly ArrayList stack = new ArrayList ();
}
#endif

internal class DefaultRecord : RecordBase {
    internal DefaultRecord () : base (0) {
    }
}

#if WELRITEC_FIELDRECORD_LIST // a counted list of FieldRecord entries (read/written at an fc/lcb pair); nothing built names it (its namers ArchiveEncryptor.cs and EncryptedPackageWriter.cs are out and call Records/Write, which it lacks)
internal class RecordCollection : IEnumerable {
    internal void ReadRecords (BinaryReader A_0, IntPairRecord2 A_1) {
        if (A_1.afff == 0) {
            return;
        }
        A_0.BaseStream.Position = (long) A_1.affe;
        A_0.ReadUInt16 ();
        int count = A_0.ReadInt32 ();
        A_0.ReadInt16 ();
        for (int i = 0; i < count; i++) {
            records.Add (new FieldRecord (A_0));
        }
    }
    internal IntPairRecord2 WriteRecords (BinaryWriter A_0) {
        int p = 1;
        int start = (int) A_0.BaseStream.Position;
        A_0.Write ((ushort) 65535);
        A_0.Write (records.Count);
        A_0.Write ((ushort) 0);
        foreach (FieldRecord record in records) {
            record.rap (A_0, p++);
        }
        return new IntPairRecord2 (start, (int) (A_0.BaseStream.Position - start));
    }
    public FieldRecord this [int A_0] {
        get {
            return (FieldRecord) records [A_0];
        }
    }
    internal void Add (FieldRecord A_0) {
        records.Add (A_0);
    }
    public IEnumerator GetEnumerator () {
        return records.GetEnumerator ();
    }
    internal int Count {
        get {
            return records.Count;
        }
    }
    readonly ArrayList records = new ArrayList ();
}
#endif
