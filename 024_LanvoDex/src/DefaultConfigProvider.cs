/// <summary>
/// Supplies the default PackedHeader by configuring a fresh ConfigBuilder through tpm, tpk and tpj,
/// then calling its parameterless tpk.
/// </summary>
internal class DefaultConfigProvider : ProviderBase
{
    public static ConfigBuilder CreateDefault()
    {
        ConfigBuilder obj = new ConfigBuilder();
        obj.tpm(1);
        obj.tpk((short)0);
        obj.tpk(61449);
        obj.tpj(16L);
        return obj;
    }

    protected override PackedHeader CreateDefaultResult()
    {
        return CreateDefault().tpk();
    }
}
