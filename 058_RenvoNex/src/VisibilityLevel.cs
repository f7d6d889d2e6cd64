// The .pst file format a structure is read or written in: Unicode files (the default, 64-bit block
// and node keys) or ANSI files (32-bit keys). FileHeader.GetFormatKind picks it from the version;
// DirectoryNode treats any value other than the default as the ANSI (smaller) layout.
internal enum VisibilityLevel
{
    Unicode = 0,
    Ansi = 1,
    Default = Unicode,
    UsePst64BitKey = Unicode,
    UsePst32BitKey = Ansi,
    x64 = Unicode,
}
