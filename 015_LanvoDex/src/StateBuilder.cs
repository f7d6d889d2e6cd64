/// <summary>
/// Plays metafile records through a MetafilePlayer created in the setup override and exposes its
/// object stack. After each record it marks the layout cache busy once the player reports an
/// unsupported record, and that flag is never cleared here.
/// </summary>
internal class StateBuilder : MetafilePlayerBase
{
    private MetafilePlayer player;

    public StateBuilder(RenderContext6 context, LayoutCache cache)
        : base(context, cache)
    {
    }

    protected override void __n4e07408562bedb8b60ce05c1()
    {
        player = new MetafilePlayer(klb(), kky(), binaryReader, klc(), kla());
    }

    protected override DrawingElement __nef2d127de37b942baad06145()
    {
        return player.ObjectStack;
    }

    protected override void OnRecordStart()
    {
        player.PlayRecord(metafileReader.adis());
        LayoutCache cache = kla();
        cache.IsBusy = cache.IsBusy | player.HasUnsupportedRecord;
    }
}
