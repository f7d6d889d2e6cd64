// Rest of Worksheet2 (src/Worksheet2.cs): the sheet's name under the name the reference and range callers give it.
internal partial class Worksheet2
{
    // GetName(): the self link's sheet names (ReferenceCollection) are read with it.
    internal string arec()
    {
        return name;
    }
}
