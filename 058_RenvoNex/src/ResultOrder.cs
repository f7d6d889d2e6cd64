// Which string form an Outlook message is written in: ANSI (8-bit code page) or Unicode (UTF-16).
// Callers compare `(ResultOrder)1` with the Unicode path and pass `0` for ANSI; Decrypt and Attachment
// are the names some callers give the Unicode form, Default the ANSI one.
internal enum ResultOrder
{
    Ansi = 0,
    Unicode = 1,
    Default = Ansi,
    Decrypt = Unicode,
    Attachment = Unicode,
}
