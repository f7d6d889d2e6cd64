/*
 * Supplies the stream and storage names for parts of a compound storage, either as fixed strings
 * or by formatting numbers as uppercase hex of at least eight digits.
 */
using System.Xml.Serialization;

internal static class SubstorageNames
{
    public static string Stream0003Name()
    {
        return "__substg1.0_00030102";
    }

    public static string Stream0004Name()
    {
        return "__substg1.0_00040102";
    }

    public static string Stream0002Name()
    {
        return "__substg1.0_00020102";
    }

    public static string Stream3701Name()
    {
        return "__substg1.0_3701000D";
    }

    /// <summary>
    /// X8 pads to at least eight digits, so tag 0x1F gives __substg1.0_0000001F; a long above
    /// 0xFFFFFFFF prints more digits.
    /// </summary>
    public static string BuildSubstgName(long tag)
    {
        return string.Format("__substg1.0_{0:X8}", tag);
    }

    public static string BuildSubstgNameWithIndex(long tag, int index)
    {
        return string.Format("__substg1.0_{0:X8}-{1:X8}", tag, index);
    }

    /// <summary>
    /// Index 3 gives __recip_version1.0_#00000003.
    /// </summary>
    public static string BuildRecipientName(int index)
    {
        return string.Format("__recip_version1.0_#{0:X8}", index);
    }

    public static string BuildAttachmentName(int index)
    {
        return string.Format("__attach_version1.0_#{0:X8}", index);
    }

    public static string NameIdStreamName()
    {
        return "__nameid_version1.0";
    }

    public static string PropertiesStreamName()
    {
        return "__properties_version1.0";
    }
}
