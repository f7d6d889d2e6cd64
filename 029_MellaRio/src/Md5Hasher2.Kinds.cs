// Written from their callers: the digest kind and the result code of Md5Hasher2 (WrapInput/UpdateHash/ComputeHash,
// HashInput.Algorithm), held nowhere. SheetCipher asks for HashKind.MD5 and goes on with the session; Md5Hasher2 makes a
// session for that one kind only, as its twin Md5Hasher.2.cs:14 (out) does for ByteSource.Md5. The result codes are the ones
// Md5Hasher2 returns; SheetCipher ignores them and nothing stores or writes either enum: fresh distinct values.

internal enum HashKind
{
    MD5 = 0
}

internal enum HyperlinkKind
{
    SUCCESS = 0,
    ERR_NULL_ARGUMENT = 1,
    ERR_UNSUPPORTED_ALGORITHM = 2,
    ERR_INVALID_LENGTH = 3
}
