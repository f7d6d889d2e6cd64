using System;
using System.Collections.Generic;
using WelriTec.Collections;

internal class FormatConstants
{
    public const int Nibble0Mask = 15;
    public const int Nibble1Mask = 3840;
    public const int Nibble2Mask = 61440;
    public const int Nibble3Mask = 983040;
    public const int MaskNone = 0;
    public const int Value64 = 64;
    public const int Value32 = 32;
    public const int Size4 = 4;
    public const int CodeX = 88;
    public const int CodeZ = 90;
    public const int Two = 2;
    public const int Width4 = 4;
    public const int Count4 = 4;
    public const uint AllBits = 4294967295u;

    public FormatConstants()
    {
    }
}

// Second ElementList (a list of ListElement): no caller uses it; the laid-out element list ElementList (TordeVio.cs) is built.
#if WELRITEC_LISTELEMENT_ELEMENTLIST_COPY
internal class ElementList : IDisposable
{
    private List<ListElement> items;

    public List<ListElement> GetItems()
    {
        return items;
    }

    public ElementList()
    {
        items = new List<ListElement>();
    }

    public void Dispose()
    {
        if (items == null)
        {
            return;
        }
        int count = items.Count;
        for (int i = 0; i < count; i++)
        {
            ListElement element = items[i];
            if (element != null)
            {
                element.Dispose();
            }
            items[i] = null;
        }
        items.Clear();
        items = null;
    }
}
#endif

internal partial class CalloutWriter
{
    private MarkupWriter writer;
    private int changedCount;
    private string calloutType;
    private string gap;
    private string angle;
    private string drop;
    private string distance;
    private string length;
    private string option1Value;
    private string option2Value;
    private string option3Value;
    private string option4Value;
    private string option5Value;
    private string option6Value;
    private string option7Value;

    internal CalloutWriter(MarkupWriter a)
    {
        writer = a;
    }

    internal void ApplyProperty(int propertyId, object value)
    {
        if (!(value is bool))
        {
            changedCount++;
        }
        else
        {
            bool flag = (bool)value;
            if (propertyId == 889 || propertyId == 891)
            {
                if (!flag)
                {
                    changedCount++;
                }
            }
            else if (flag)
            {
                changedCount++;
            }
        }

        switch (propertyId)
        {
        case 832:
            calloutType = ShapeEnumConverter.CalloutTypeToName((WelriTec.Fields.Shape.CalloutType)value);
            return;
        case 833:
            gap = PropertyFormatter.FormatStyleReference((int)value);
            return;
        case 834:
            angle = ShapeEnumConverter.CalloutAngleToName((WelriTec.Fields.Shape.CalloutAngle)value);
            return;
        case 835:
            drop = ShapeEnumConverter.CalloutDropTypeToName((WelriTec.Fields.Shape.CalloutDropType)value);
            return;
        case 836:
            distance = PropertyFormatter.FormatStyleReference((int)value);
            return;
        case 837:
            length = PropertyFormatter.FormatBorderReference((int)value);
            return;
        case 889:
            option1Value = PropertyFormatter.FormatChangedBool(value, true);
            return;
        case 890:
            option2Value = PropertyFormatter.FormatChangedBool(value, false);
            return;
        case 891:
            option3Value = PropertyFormatter.FormatChangedBool(value, true);
            return;
        case 892:
            option4Value = PropertyFormatter.FormatChangedBool(value, false);
            return;
        case 893:
            option5Value = PropertyFormatter.FormatChangedBool(value, false);
            return;
        case 894:
            option6Value = PropertyFormatter.FormatChangedBool(value, false);
            return;
        case 895:
            option7Value = PropertyFormatter.FormatChangedBool(value, false);
            return;
        }
    }

    internal void Commit()
    {
        int key = 17;
        if (changedCount <= 0)
        {
            return;
        }
        writer.WriteStartElement(ColumnCollection.b("", key));
        writer.WriteNonEmpty(ColumnCollection.b("", key), ColumnCollection.b("", key));
        writer.WriteNonEmpty(ColumnCollection.b("", key), calloutType);
        writer.WriteNonEmpty(ColumnCollection.b("", key), gap);
        writer.WriteNonEmpty(ColumnCollection.b("", key), angle);
        writer.WriteNonEmpty(ColumnCollection.b("", key), drop);
        writer.WriteNonEmpty(ColumnCollection.b("", key), distance);
        writer.WriteNonEmpty(ColumnCollection.b("", key), length);
        writer.WriteNonEmpty(ColumnCollection.b("", key), option1Value);
        writer.WriteNonEmpty(ColumnCollection.b("", key), option2Value);
        writer.WriteNonEmpty(ColumnCollection.b("", key), option3Value);
        writer.WriteNonEmpty(ColumnCollection.b("", key), option4Value);
        writer.WriteNonEmpty(ColumnCollection.b("", key), option5Value);
        writer.WriteNonEmpty(ColumnCollection.b("", key), option6Value);
        writer.WriteNonEmpty(ColumnCollection.b("", key), option7Value);
        writer.WriteEndElement();
    }
}
