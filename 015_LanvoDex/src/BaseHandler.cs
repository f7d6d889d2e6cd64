/*
 * Builds one integer-to-integer lookup table the first time the type is used. Every instance then
 * passes that same table to the MappedKeyResolver base, so this class only supplies data and the
 * lookup behaviour comes from the base. The table is filled once and is not changed anywhere in
 * this class.
 */
using System.Drawing.Text;
using System.Collections;

class BaseHandler : MappedKeyResolver
{
    private static readonly System.Collections.Hashtable charCodes;

    static BaseHandler()
    {
        BaseHandler.charCodes = new System.Collections.Hashtable();
        // Every key in this list is distinct; Hashtable.Add throws on a repeated key, so any new
        // entry must not reuse an existing key.
        BaseHandler.charCodes.Add(8364, 128);
        BaseHandler.charCodes.Add(8218, 130);
        BaseHandler.charCodes.Add(402, 131);
        BaseHandler.charCodes.Add(8222, 132);
        BaseHandler.charCodes.Add(8230, 133);
        BaseHandler.charCodes.Add(8224, 134);
        BaseHandler.charCodes.Add(8225, 135);
        BaseHandler.charCodes.Add(710, 136);
        BaseHandler.charCodes.Add(8240, 137);
        BaseHandler.charCodes.Add(352, 138);
        BaseHandler.charCodes.Add(8249, 139);
        BaseHandler.charCodes.Add(338, 140);
        BaseHandler.charCodes.Add(381, 142);
        BaseHandler.charCodes.Add(8216, 145);
        BaseHandler.charCodes.Add(8217, 146);
        BaseHandler.charCodes.Add(8220, 147);
        BaseHandler.charCodes.Add(8221, 148);
        BaseHandler.charCodes.Add(8226, 149);
        BaseHandler.charCodes.Add(8211, 150);
        BaseHandler.charCodes.Add(8212, 151);
        BaseHandler.charCodes.Add(732, 152);
        BaseHandler.charCodes.Add(8482, 153);
        BaseHandler.charCodes.Add(353, 154);
        BaseHandler.charCodes.Add(8250, 155);
        BaseHandler.charCodes.Add(339, 156);
        BaseHandler.charCodes.Add(382, 158);
        BaseHandler.charCodes.Add(376, 159);
    }

    public BaseHandler() : base(BaseHandler.charCodes)
    {
    }
}
