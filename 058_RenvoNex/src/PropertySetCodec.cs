/*
 * Decodes a byte block of 16-byte property records into an IRangeCursor. Load reads entry.Size()
 * bytes from a stream in the given storage and hands them to Generate. The three-argument Generate
 * handles the header and can be overridden; the two-argument Generate then passes each record's
 * tag, flags and 8-byte value to kg.Rewind. When the data is too short,
 * PropertySetTruncatedException ends the load early, and Load catches it.
 */
using System;

internal class PropertySetCodec : BinaryPayload {
	
    public override void Load(IRangeCursor kg, EntryDescriptor entry, CompoundStorage keyDirEntry) {
        try {
            var source = keyDirEntry.GetStream(entry.__nef2d127de37b942baad06145());
            // The size must fit in the bytes left after the stream's current position, or nothing
            // is read.
            if (source == null || entry.Size() < 0 || entry.Size() > source.Length - source.Position) {
                throw new PropertySetTruncatedException();
            }
            byte[] tempStreamBytes = new byte[entry.Size()];
            source.Read(tempStreamBytes, 0, (int)entry.Size());
            Generate(kg, tempStreamBytes);
        }
        catch(PropertySetTruncatedException) {
        }
    }
    
    public static long GetUint32(byte[] byteStr, int idx) {
        int val;
        int num2;
        // Little-endian: for bytes 01 02 03 04 starting at idx, the result is 0x04030201.
        int i = idx + 3;
        val = byteStr[i];
        
        for(num2 = 1; num2 < 4; num2++)
        {
          val = (val << 8) + byteStr[i-num2];
        }
        
        return val;
    }

    public virtual void Generate(IRangeCursor kg, byte[] byteStr, ref int i) {
        int propsMarkPos;
        propsMarkPos = byteStr.Length;
        // The two header values are written from bytes 8 to 11 and 12 to 15; an 8-byte block at 23
        // to 30 is skipped only when all of it is zero, leaving i at 31 instead of 23.
        Advance(ref i,8,propsMarkPos);
        RequireBytes(byteStr, i, 4);
        kg.Write(GetUint32(byteStr, i), PropertyValue.DefaultKind, ConstantTable.abpn);
        Advance(ref i,4,propsMarkPos);
        RequireBytes(byteStr, i, 4);
        kg.Write(GetUint32(byteStr, i), PropertyValue.DefaultKind, ConstantTable.yvu);
        Advance(ref i, 11, propsMarkPos);
        RequireBytes(byteStr, i, 8);
        bool found = true;
        int j = 0;
        while (j < 8) {
            if(byteStr[i+j] != 0) {
                found = false;
            }
            j++;
        }
        
        if(found) {
            Advance(ref i,8,propsMarkPos);
        }
    }

    public virtual void Generate(IRangeCursor kg, byte[] byteStr) {
        int i = 0;
        int propsMarkPos = byteStr.Length;
        Generate(kg, byteStr, ref i);
        int idx;
        int flags;
        long propertyTag;
        
        while (TryAdvance(ref i, 16, propsMarkPos)) {
            // i now points at a record's last byte, so with i at 23 the first record covers bytes
            // 24 to 39: its tag is bytes 0 to 3 (little-endian), its flags byte 4 and its value
            // bytes 8 to 15.
            idx = i - 15;
            propertyTag = byteStr[idx + 3];
            
            int k = 2;
            while (k >= 0) {
                propertyTag = (propertyTag << 8) + byteStr[idx + k];
                k--;
            }
            
            flags = byteStr[idx + 4];
            var val = GetRecipientProperty(byteStr, idx + 8, 8, flags, propertyTag);
            kg.Rewind(val, flags, propertyTag);
        }
    }

    private static PropertyValue GetRecipientProperty(byte[] byteStr, long idxPropsMarker, long offset, long flags, long propertyTag) {
        byte[] array = new byte[offset];
        Array.Copy(byteStr, idxPropsMarker, array, 0L, offset);
        return new PropertyValue(propertyTag, flags, array);
    }

    private static void RequireBytes(byte[] byteStr, int idx, int count) {
        if (idx < 0 || idx > byteStr.Length - count) {
            throw new PropertySetTruncatedException();
        }
    }

    public static void Advance(ref int A0, int A1, int A2) {
        // The test is strict, so a step that lands exactly on the array length counts as
        // truncation.
        if (A0 + A1 < A2) {
            A0 = A0 + A1;
            return;
        }
        throw new PropertySetTruncatedException();
    }

    public static bool TryAdvance(ref int A0, int A1, int A2) {
        if (A0 + A1 < A2) {
            A0 = A0 + A1;
            return true;
        }
        return false;
    }

    public override IRemoteEntity Clone() {
        return new PropertySetCodec();
    }

    public override string EntityName() {
        return "PropertySet";
    }

    public override long EntityVersion() {
        return 9223372036854774807L;
    }
}
