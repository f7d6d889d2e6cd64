// The default rest-after property under the names its callers use: RotationAccessor Initial(), FenteRa.7 /
// RestProperty.2 DefaultValue() (015 RestAfterProperty.cs names it CreateDefault; the Aupu1 copy named it Initial()).
internal partial class RestAfterProperty
{
    public static RestAfterProperty Initial()
    {
        return CreateDefault;
    }

    public static RestAfterProperty DefaultValue()
    {
        return CreateDefault;
    }
}
