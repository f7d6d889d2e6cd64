/// <summary>
/// A font table whose Font getter calls ᜧ before returning the stored ContentSource; SaveFields,
/// after the base call, seeks the given reader to the position from ᜨ, takes a ContentSource from
/// the ᜥ chain and passes it that same position.
/// </summary>
internal class CffFont : FontTable
{
    public const string PrimaryTag = "cff";
    public const string SecondaryTag = "cff";
    private ContentSource font;

    public ContentSource Font
    {
        get
        {
            this.ᜧ();
            return this.font;
        }
    }

    public CffFont(sprᮣ file, uint tag, uint offset, uint length)
      : base(file, tag, offset, length)
    {
    }

    internal override void LoadFields(sprᾫ reader)
    {
        base.LoadFields(reader);
    }

    protected override void SaveFields(sprᾫ reader)
    {
        base.SaveFields(reader);
        reader.SeekTo((long)this.ᜨ());
        this.font = (ContentSource)this.ᜥ().ᜀ().ᜁ().ᜁ();
        this.font.ᜀ((long)this.ᜨ());
    }
}
