/// <summary>
/// Runs one parsed PostScript object according to its type: a non-null name goes to ᜄ().ᜀ, a null
/// name goes to ᜀ, and integers and reals go to PsOutput.ᜀ as doubles. CreateObject builds the
/// PsObject instances that Execute casts to.
/// </summary>
class ObjectInterpreter : PsOperatorBase
{
    public ObjectInterpreter() : base()
    { }

    public ObjectInterpreter(PsContext proc) : base(proc)
    { }

    protected override void Execute(PostScriptParserBase token)
    {
        string name = null;

        var t = (PsObject)token;
        // Types other than Name, Int and Real fall through and do nothing.
        switch (t.ᜁ())
        {
            case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name:
                name = t.ᜃ();
                if (name != null)
                {
                    ᜄ().ᜀ(name);
                }
                else
                {
                    ᜀ(name);
                }
                break;
            case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int:
                PsOutput.ᜀ((double)t.ᜂ());
                break;
            case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real:
                PsOutput.ᜀ(t.ᜀ());
                break;
        }
    }

    protected override PostScriptParserBase CreateObject(spr᪽ source)
    {
        return new PsObject(source);
    }
}
