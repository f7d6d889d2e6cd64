/// <summary>
/// Pairs a ByteSource kind with a length, both checked by Md5Hasher.
/// </summary>
internal class InputState
    {
        public ByteSource Source;
        public uint Length;
    }
