// DmlCapitalization: a DrawingML text run's capitalization (cap attribute) as 062 RunProperties keeps it (Capitalization get/set
// through its property map; 062 RunPropertyDefaults' default None). Held by no folder; written from its callers, in the namespace they name: only the
// member they use (the code's own table 015 DmlTextReader.ReadCapitalization: None, Small, All; ECMA-376 ST_TextCapsType).
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Text
{
    internal enum DmlCapitalization
    {
        None
    }
}
