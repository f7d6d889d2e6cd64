using System;

internal class RecordCipher
{
    private bool _haskey;
    private ulong _streamposition;
    private ushort _lastoffset;
    private SheetCipher _rc4;
    private ushort[] _passwordchars;
    private byte[] _salt;
    private SegmentReader _reader;
    internal byte[] verifier;
    internal byte[] verifierHash;
    internal string password;

    public RecordCipher(string password, byte[] salt, byte[] verifier, byte[] verifierHash)
    {
        if (salt.Length != 16)
            throw new ArgumentException();
        if (verifier.Length != 16)
            throw new ArgumentException();
        if (verifierHash.Length != 16)
            throw new ArgumentException();
        if (password.Length == 0 || password.Length > 15)
            throw new ArgumentException("");

        _lastoffset = 0;
        _haskey = false;
        _streamposition = 0xFFFFFFFF;
        _reader = new SegmentReader();
        _passwordchars = new ushort[16];
        _salt = new byte[16];
        _rc4 = new SheetCipher();
        InitializeKey(password, salt, verifier, verifierHash);
    }

    internal byte[] Salt
    {
        get { return _salt; }
    }

    #region RC4 handling

    internal byte[] DecryptRange(byte[] cipherText, ushort offset, ushort tosize, uint originaloffset)
    {
        if (cipherText == null)
            throw new ArgumentException();
        if (tosize <= 0)
            throw new ArgumentException();
        if (offset + tosize > cipherText.Length)
            throw new ArgumentException();

        byte[] results = new byte[tosize];
        _reader.Attach(cipherText, offset, originaloffset);

        if (!_haskey)
        {
            _reader.Read(results, 0, tosize);
            return results;
        }

        //the key stream has to follow the position of the data
        SyncPosition(_reader, _lastoffset);
        DecryptInto(_reader, results, tosize);
        _streamposition = _reader.GetEnd();

        return results;
    }

    private void SyncPosition(SegmentReader reader, ushort offset)
    {
        if (!_haskey)
            return;

        uint position = reader.GetEnd();
        if (_streamposition != position || _lastoffset != offset)
        {
            InitializeKeyForBlock(_streamposition, position, offset);
            _streamposition = position;
            _lastoffset = offset;
        }
    }

    private void InitializeKeyForBlock(ulong streamposition, ulong newstreamposition, ushort offset)
    {
        if (newstreamposition == streamposition)
            return;

        uint oldblocknumber = GetBlockNumberFromStreamPosition(streamposition);
        ushort oldblockoffset = GetPositionInBlockFromStreamPosition(streamposition);

        uint newblocknumber = GetBlockNumberFromStreamPosition(newstreamposition);
        ushort newblockoffset = GetPositionInBlockFromStreamPosition(newstreamposition);

        if (newblocknumber != oldblocknumber ||
            newblockoffset < oldblockoffset)
        {
            _rc4.VerifyKey(newblocknumber);
            oldblockoffset = 0;
        }

        //if we stay in the same block, we just need to
        //advance the stream by the offset
        if (newblockoffset > oldblockoffset)
            _rc4.ProcessLength((uint)newblockoffset - (uint)oldblockoffset);
    }

    private ushort DecryptInto(SegmentReader reader, byte[] buffer, ushort length)
    {
        ushort total = 0;
        ushort position = 0;
        ushort remaining = length;

        while (remaining > 0)
        {
            ushort available = (ushort)(1024 - GetPositionInBlockFromStreamPosition(reader.GetEnd()));
            ushort chunk = Math.Min(remaining, available);
            total += (ushort)reader.Read(buffer, (int)position, (uint)chunk);
            _rc4.EncryptBlock(buffer, (uint)position, (uint)chunk, buffer, (uint)position, (uint)chunk);

            if (GetPositionInBlockFromStreamPosition(reader.GetEnd()) == 0)
                _rc4.VerifyKey(GetBlockNumberFromStreamPosition(reader.GetEnd()));

            position += chunk;
            remaining -= chunk;
        }

        return total;
    }

    private void InitializeKey(string password, byte[] salt, byte[] verifier, byte[] verifierHash)
    {
        int length = password.Length;
        Array.Clear(_passwordchars, 0, _passwordchars.Length);
        for (int i = 0; i < length; i++)
            _passwordchars[i] = password[i];

        Array.Copy(salt, _salt, salt.Length);
        _rc4.HashBlocks(_passwordchars, _salt);
        _rc4.VerifyData(verifier, verifierHash);
        _haskey = true;
        this.verifier = verifier;
        this.verifierHash = verifierHash;
        this.password = password;
    }

    private uint GetBlockNumberFromStreamPosition(ulong streamposition)
    {
        return (uint)(streamposition / 1024ul);
    }

    private ushort GetPositionInBlockFromStreamPosition(ulong streamposition)
    {
        return (ushort)(streamposition % 1024ul);
    }
    #endregion
}
