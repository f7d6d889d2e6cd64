/*
 * Builds an OutlookProperty from raw property metadata by splitting its tag into id and type, then
 * decoding the value.
 */
using RenvoNex.Implementation.Parsing.Outlook.Message;

internal class OutlookPropertyParser : PropertyParserBase
{
    protected override OutlookProperty ParseValueCore(StreamStorage storage, IWriteContext context, byte[] metadata)
    {
        base.ParseValueCore(storage, context, metadata);

        long num = PropertyParserBase.ReadPropertyTag(metadata);
        // Low 16 bits are the type and the rest is the id, e.g. tag 0x0037001F gives type 0x001F,
        // id 0x0037.
        OutlookType type = (OutlookType)(int)(num & (long)0xffff);
        // The value is decoded from byte 8 of the metadata onward.
        object offset = PropertyParserBase.DecodeValue(metadata, 8, type, context);
        OutlookProperty retval = new OutlookProperty((int)(num >> 16), type, PropertyParserBase.GetPropertyFlags(metadata), offset);
        return retval;
    }
}
