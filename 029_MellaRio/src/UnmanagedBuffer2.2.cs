/*
 * Owns one block of unmanaged memory from AllocHGlobal, with size holding its byte count. The
 * typed read and write methods take element indices, turn them into byte offsets and check the
 * last byte against size before calling Marshal. Resize allocates or reallocates the block and can
 * zero the grown tail; Dispose frees it and suppresses finalization, and the finalizer calls
 * Dispose.
 */
using System.Runtime.InteropServices;

internal class UnmanagedBuffer2 : System.IDisposable
{
    /// <summary>
    /// Byte length of the block; zero until Resize succeeds and again after Dispose.
    /// </summary>
    private int size = 0;

    private System.IntPtr buffer = System.IntPtr.Zero;

    public UnmanagedBuffer2()
    {
    }

    public UnmanagedBuffer2(int newSize, bool clear)
    {
        Resize(newSize, clear);
    }

    ~UnmanagedBuffer2()
    {
        Dispose();
    }

    public void Dispose()
    {
        if (buffer != System.IntPtr.Zero)
        {
            Marshal.FreeHGlobal(buffer);
            buffer = System.IntPtr.Zero;
            size = 0;
            System.GC.SuppressFinalize(this);
        }
    }

    public int ReadInt32(int index)
    {
        // Element index 3 covers bytes 12 to 15, so size must be at least 16; the 16-bit methods
        // use 2 * index the same way.
        if (4 * index + 4 > size)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("土噭奍娏巑晓汕怹㍷㉳㩥ቧᡩᥫ〭੯਱⵳㹵⵷㱹㵻㱽፿ᅁᵃⱅㅇⱉㅋㅍⵏ㕑㍓⭕㝗", 19));
        }

        return Marshal.ReadInt32(buffer, 4 * index);
    }

    public int ReadInt16(int index)
    {
        if (2 * index + 2 > size)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("土噭奍娏巑晓汕怹㍷㉳㩥ቧᡩᥫ〭੯਱⵳㹵⵷㱹㵻㱽፿ᅁᵃⱅㅇⱉㅋㅍⵏ㕑㍓⭕㝗", 14));
        }

        return Marshal.ReadInt16(buffer, 2 * index);
    }

    public byte ReadByte(int index)
    {
        // A byte index is its own offset, so valid indices run up to size - 1.
        if (index >= size)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("土噭奍娏巑晓汕怹㍷㉳㩥ቧᡩᥫ〭੯਱⵳㹵⵷㱹㵻㱽፿ᅁᵃⱅㅇⱉㅋㅍⵏ㕑㍓⭕㝗", 7));
        }

        return Marshal.ReadByte(buffer, index);
    }

    public void WriteInt32(int index, int value)
    {
        if (4 * index + 4 > size)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("土噭奍娏巑晓汕怹㍷㉳㩥ቧᡩᥫ〭੯਱⵳㹵⵷㱹㵻㱽፿ᅁᵃⱅㅇⱉㅋㅍⵏ㕑㍓⭕㝗", 2));
        }

        Marshal.WriteInt32(buffer, 4 * index, value);
    }

    public void WriteInt16(int index, short value)
    {
        if (2 * index + 2 > size)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("土噭奍娏巑晓汕怹㍷㉳㩥ቧᡩᥫ〭੯਱⵳㹵⵷㱹㵻㱽፿ᅁᵃⱅㅇⱉㅋㅍⵏ㕑㍓⭕㝗", 10));
        }

        Marshal.WriteInt16(buffer, 2 * index, value);
    }

    public void WriteByte(int index, byte value)
    {
        if (index >= size)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("土噭奍娏巑晓汕怹㍷㉳㩥ቧᡩᥫ〭੯਱⵳㹵⵷㱹㵻㱽፿ᅁᵃⱅㅇⱉㅋㅍⵏ㕑㍓⭕㝗", 8));
        }

        Marshal.WriteByte(buffer, index, value);
    }

    public void Resize(int newSize, bool clear)
    {
        if (newSize <= 0)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("土噭奍娏巑晓汕怹㍷㉳㩥ቧᡩᥫ〭੯਱⵳㹵⵷㱹㵻㱽፿ᅁᵃⱅㅇⱉㅋㅍⵏ㕑㍓⭕㝗", 16));
        }

        if (buffer != System.IntPtr.Zero)
        {
            // ReAllocHGlobal keeps the old contents up to the smaller of the two sizes.
            buffer = Marshal.ReAllocHGlobal(buffer, (System.IntPtr)newSize);
        }
        else
        {
            buffer = Marshal.AllocHGlobal(newSize);
        }

        // size still holds the old length here, which marks where the new bytes begin: growing
        // from 8 to 20 with clear zeros bytes 8 through 19, while shrinking zeros nothing.
        if (clear && newSize > size)
        {
            System.IntPtr start = (System.IntPtr)(buffer.ToInt64() + size);
            MellaRio.Core.Spreadsheet.Memory.RtlZeroMemory(start, newSize - size);
        }

        size = newSize;
    }

    public void CopyFrom(UnmanagedBuffer2 source)
    {
        if (source == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("土噭奍娏巑晓汕怹㍷㉳㩥ቧᡩᥫ〭੯਱⵳㹵⵷㱹㵻㱽፿ᅁᵃⱅㅇⱉㅋㅍⵏ㕑㍓⭕㝗", 9));
        }

        // The byte count is this buffer's own size, so source needs at least that many bytes.
        MellaRio.Core.Spreadsheet.Memory.CopyMemory(buffer, source.buffer, size);
    }

    public void Clear()
    {
        MellaRio.Core.Spreadsheet.Memory.RtlZeroMemory(buffer, size);
    }
}
