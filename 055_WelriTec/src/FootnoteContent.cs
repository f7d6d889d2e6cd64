/// <summary>
/// Footnote story: the constructor tags its subdocument as Footnote, and the overrides pass offsets
/// read through iiu to ᜈ or move that offset forward.
/// </summary>
[System.CLSCompliant(false)]
internal class FootnoteContent : StoryBase
{
    internal FootnoteContent(sprṦ A_0)
        : base(A_0)
    {
        this.ijg = WelriTec.Core.WordSubdocument.Footnote;
    }

    public override void AppendFootnoteSeparator()
    {
        this.iiu.ᜃ().ᜡ().ᜈ(this.iiu.ᜀ().ព());
        // The second offset is three past the first.
        this.iiu.ᜃ().ᜡ().ᜈ(this.iiu.ᜀ().ព() + 3);
        ᜂ('\r');
    }

    public override void CloseFootnote()
    {
        this.iiu.ᜃ().ᜡ().ᜈ(this.iiu.ᜀ().ព());
    }

    protected override void AdvancePosition(int A_0)
    {
        sprᶒ current = this.iiu.ᜀ();
        current.bar(current.ព() + A_0);
    }
}
