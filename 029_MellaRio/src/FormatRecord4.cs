/// <summary>
/// Wraps one cell format either as a ShapeTemplate range for superscript formats or as a CellEntry3
/// style otherwise, so PartBuilder can compare formats and reuse an existing Index.
/// </summary>
internal class FormatRecord4
{
    internal int Index;
    internal CellEntry3 Style;
    internal ShapeTemplate Range;
    internal static FormatRecord4 ReadFormat(CellFormat7 format)
    {
        FormatRecord4 record=new FormatRecord4();
        if(format.IsSuperscript())
        {
            record.Range=ShapeTemplate.CreateFrom(format);
        }
        else
        {
            record.Style=CellEntry3.Read(format);
        }
        return record;
    }
    /// <summary>
    /// Two nulls match; otherwise both Style and Range must match, and Index is not compared.
    /// </summary>
    internal static bool SameAs(FormatRecord4 first,FormatRecord4 second)
    {
        if(first ==null)
        {
            return second ==null;
        }
        if(second ==null)
        {
            return false;
        }
        if(!CellEntry3.IsSame(first.Style,second.Style))
        {
            return false;
        }
        return ShapeTemplate.MatchesShape(first.Range,second.Range);
    }
}
