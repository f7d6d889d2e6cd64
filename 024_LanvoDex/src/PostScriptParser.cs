/// <summary>
/// Plugs PostScriptObjectReader2 into PostScriptWriterBase. CreateObject wraps each buffer in that
/// reader, and ProcessObject asks for the object's type, then sends names to
/// acrv().__n3fdba35f04dc8c462986c992 and integers, widened to double, to acro.amfi.
/// </summary>
internal class PostScriptParser : PostScriptWriterBase
{
    public PostScriptParser()
    {
    }
    
    public PostScriptParser(PsProcessorOptions options) : base(options)
    {
    }
    
    protected override void ProcessObject(PostScriptObject item) 
    {
        // The cast relies on items coming from CreateObject below; any other PostScriptObject type
        // throws InvalidCastException.
        PostScriptObjectReader2 reader = (PostScriptObjectReader2)item; 
        switch (reader.ReadObjectType()) 
        {
            case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name:
                string name = reader.ReadName(); 
                if (name != null) 
                {
                    this.acrv().__n3fdba35f04dc8c462986c992(name); 
                }
                else
                {
                    this.__n2c624232cdd221771294dfbb(name); 
                }
                break;
            case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int:
                this.acro.amfi((double)reader.ReadInteger()); 
                break;
            case LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real:
                this.acro.amfi(reader.ReadReal()); 
                break;
        }
    }
    
    protected override PostScriptObject CreateObject(SegmentedByteBuffer buffer) 
    {
        return new PostScriptObjectReader2(buffer); 
    }
} 
