/*
 * Derives display flags for a chart or shape from its ChartOptions. Apply reads the kind and the
 * enabled state, then sets flags according to the ShapeCollection2 category the kind falls into.
 * It only ever sets flags to true, so calling it twice on one instance adds to the earlier
 * results.
 */
using MellaRio.Core.Spreadsheet.Collections;
internal class ChartAxisFlags
{
    internal bool IsLocked;
    internal bool IsHidden;
    internal bool IsWrapped;
    internal bool IsShrunk;
    internal bool IsItalic;
    internal bool IsBold;
    internal bool IsUnderlined;
    internal bool IsStrikethrough;
    internal bool IsAngled;
    internal bool IsVertical;
    internal void Apply(ChartOptions options)
    {
        int key=13;
        FunctionId kind=options.Kind();
        // Text-based and comment kinds return before any flag is set, so every field of a fresh
        // instance stays false.
        if(ShapeCollection2.IsTextBased(kind))
        {
            return;
        }
        if(ShapeCollection2.IsCommentShape(kind))
        {
            return;
        }
        IsAngled=true;
        // In each disabled/enabled pair below, a disabled option sets the first flag (Wrapped,
        // Italic, Underlined, Locked) and an enabled option sets the second.
        bool disabled=!options.Enabled();
        string first=null;
        string second=null;
        if(ShapeCollection2.IsConnector(kind) || ShapeCollection2.IsPictureLike(kind))
        {
            EnumTextConverter2.ResolveNamePair(options.Kind(),out second,out first);
            if(second ==RecordTableEnumerator.b("",key))
            {
                if(disabled)
                {
                    IsWrapped=true;
                }
                else
                {
                    IsShrunk=true;
                }
            }
        }
        else if(ShapeCollection2.IsLegacyDrawing(kind))
        {
            first=EnumTextConverter2.GetFormatName(options.Kind());
        }
        else if(ShapeCollection2.IsAutoShapeType(kind) || ShapeCollection2.IsFormControl(kind))
        {
            if(disabled)
            {
                IsItalic=true;
            }
            else
            {
                IsBold=true;
            }
        }
        // first stays null unless a connector, picture-like or legacy-drawing kind filled it
        // above.
        if(first ==RecordTableEnumerator.b("",key))
        {
            if(disabled)
            {
                IsUnderlined=true;
            }
            else
            {
                IsStrikethrough=true;
            }
        }
        if(disabled)
        {
            IsLocked=true;
        }
        else
        {
            IsHidden=true;
        }
        if(ShapeCollection2.IsChartType(kind))
        {
            IsVertical=true;
        }
    }
}
