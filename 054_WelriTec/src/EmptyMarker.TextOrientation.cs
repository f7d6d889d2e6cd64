using Spire.CompoundFile.Doc;
using System.Collections.Generic;

internal partial class EmptyMarker
{
    internal static WelriTec.Fields.Shape.TextOrientation ParseTextOrientation(string value)
    {
        int d = 13;
        if (value == null)
        {
            return WelriTec.Fields.Shape.TextOrientation.Horizontal;
        }
        if (AlignmentLookup.wei == null)
        {
            Dictionary<string, int> p = new Dictionary<string, int>(15);
            p.Add(ClipboardData.b("", d), 0);
            p.Add(ClipboardData.b("", d), 1);
            p.Add(ClipboardData.b("", d), 2);
            p.Add(ClipboardData.b("", d), 3);
            p.Add(ClipboardData.b("", d), 4);
            p.Add(ClipboardData.b("", d), 5);
            p.Add(ClipboardData.b("", d), 6);
            p.Add(ClipboardData.b("", d), 7);
            p.Add(ClipboardData.b("", d), 8);
            p.Add(ClipboardData.b("", d), 9);
            p.Add(ClipboardData.b("", d), 10);
            p.Add(ClipboardData.b("", d), 11);
            p.Add(ClipboardData.b("", d), 12);
            p.Add(ClipboardData.b("", d), 13);
            p.Add(ClipboardData.b("", d), 14);
            AlignmentLookup.wei = p;
        }
        int index;
        if (!AlignmentLookup.wei.TryGetValue(value, out index))
        {
            return WelriTec.Fields.Shape.TextOrientation.Horizontal;
        }
        switch (index)
        {
            case 0:
            case 1:
            case 2:
                return WelriTec.Fields.Shape.TextOrientation.Upward;
            case 3:
            case 4:
            case 5:
                return WelriTec.Fields.Shape.TextOrientation.Horizontal;
            case 6:
            case 7:
            case 8:
                return WelriTec.Fields.Shape.TextOrientation.HorizontalRotatedFarEast;
            case 9:
            case 10:
            case 11:
                return WelriTec.Fields.Shape.TextOrientation.VerticalFarEast;
            case 12:
            case 13:
            case 14:
                return WelriTec.Fields.Shape.TextOrientation.Downward;
            default:
                return WelriTec.Fields.Shape.TextOrientation.Horizontal;
        }
    }

    internal static string FormatTextOrientation(WelriTec.Fields.Shape.TextOrientation orientation,
                                                 bool alternateForm)
    {
        int c = 3;
        switch (orientation)
        {
            case WelriTec.Fields.Shape.TextOrientation.Horizontal:
                if (alternateForm)
                {
                    return ClipboardData.b("", c);
                }
                return ClipboardData.b("", c);
            case WelriTec.Fields.Shape.TextOrientation.Downward:
                if (alternateForm)
                {
                    return ClipboardData.b("", c);
                }
                return ClipboardData.b("", c);
            case WelriTec.Fields.Shape.TextOrientation.Upward:
                if (alternateForm)
                {
                    return ClipboardData.b("", c);
                }
                return ClipboardData.b("", c);
            case WelriTec.Fields.Shape.TextOrientation.HorizontalRotatedFarEast:
                if (alternateForm)
                {
                    return ClipboardData.b("", c);
                }
                return ClipboardData.b("", c);
            case WelriTec.Fields.Shape.TextOrientation.VerticalFarEast:
                if (alternateForm)
                {
                    return ClipboardData.b("", c);
                }
                return ClipboardData.b("", c);
            default:
                return "";
        }
    }

#if WELRITEC_EMPTYMARKER_SORTMETHOD_UNUSED // the style-pane sort method codes: called by nothing built; StylePaneSortMethod is declared nowhere
    internal static WelriTec.Fields.Shape.StylePaneSortMethod IntToSortMethod(int value)
    {
        switch (value)
        {
            case 0:
                return WelriTec.Fields.Shape.StylePaneSortMethod.Name;
            case 1:
                return WelriTec.Fields.Shape.StylePaneSortMethod.Default;
            case 2:
                return WelriTec.Fields.Shape.StylePaneSortMethod.Font;
            case 3:
                return WelriTec.Fields.Shape.StylePaneSortMethod.BasedOn;
            case 4:
                return WelriTec.Fields.Shape.StylePaneSortMethod.StyleType;
            default:
                return WelriTec.Fields.Shape.StylePaneSortMethod.Default;
        }
    }

    internal static int SortMethodToInt(WelriTec.Fields.Shape.StylePaneSortMethod method)
    {
        switch (method)
        {
            case WelriTec.Fields.Shape.StylePaneSortMethod.Name:
                return 0;
            case WelriTec.Fields.Shape.StylePaneSortMethod.Priority:
                return 1;
            case WelriTec.Fields.Shape.StylePaneSortMethod.Default:
                return 1;
            case WelriTec.Fields.Shape.StylePaneSortMethod.Font:
                return 2;
            case WelriTec.Fields.Shape.StylePaneSortMethod.BasedOn:
                return 3;
            case WelriTec.Fields.Shape.StylePaneSortMethod.StyleType:
                return 4;
            default:
                return 1;
        }
    }
#endif
}
