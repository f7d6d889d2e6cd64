/// <summary>
/// Holds a title and a value string, each read back as empty instead of null; the override builds
/// its result from the value only when non-empty, and Clone copies both strings before passing the
/// copy to ᜀ.
/// </summary>
internal class TitledElement : sprḩ
{
    public string Title()
    {
        if (lqt == null)
        {
            lqt = string.Empty;
        }
        return lqt;
    }

    public void ParseValue( string A_0 )
    {
        lqt = A_0;
    }

    public string Value()
    {
        if (lqs == null)
        {
            lqs = string.Empty;
        }
        return lqs;
    }

    public void SetValue( string A_0 )
    {
        lqs = A_0;
    }

    protected override sprᶔ ᜀ( ColorSpace A_0 )
    {
        if (Value().Length != 0)
        {
            return sprᩱ.ᜀ( Value() );
        }
        return sprᶔ.ទ;
    }

    public override spr៝ Clone()
    {
        TitledElement copy = new TitledElement();
        // ParseValue stores into the title field, so this line copies the title, not the value.
        copy.ParseValue( Title() );
        copy.SetValue( Value() );
        ᜀ( copy );
        return copy;
    }
}
