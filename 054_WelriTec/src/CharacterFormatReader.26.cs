/*
 * Maps attribute name/value pairs onto a text box's format, classifies a buffered shape XML
 * fragment into a ContentKind, and parses small helper strings such as colon pairs, number pairs
 * and comma-separated integers. ApplyTextBoxAttribute and ParseTextBoxXml each build a
 * name-to-index dictionary in LookupTables on first use and reuse it on later calls, so later
 * calls pay only for a lookup and a switch. MoveToNamedElement advances a shared XmlReader forward
 * and leaves it on the match, so callers read that element's content from the reader afterwards.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

internal partial class CharacterFormatReader : IDisposable
{
    /// <summary>
    /// Known names are dispatched through a switch on their table index and return early; a null
    /// name, or any name not in the table, falls through to the raw property list at the end.
    /// </summary>
    private void ApplyTextBoxAttribute(WelriTec.Fields.TextBox textBox, string name, string value)
    {
        if(name!=null)
        {
        if(LookupTables.TextBoxStyleIndexes==null)
        {
        LookupTables.TextBoxStyleIndexes=new Dictionary<string,int>(22){{WelriTec.BookmarkStart.b("", 2),0},
        {WelriTec.BookmarkStart.b("", 3),1},
        {WelriTec.BookmarkStart.b("", 16),2},
        {WelriTec.BookmarkStart.b("", 13),3},
        {WelriTec.BookmarkStart.b("", 7),4},
        {WelriTec.BookmarkStart.b("", 15),5},
        {WelriTec.BookmarkStart.b("", 4),6},
        {WelriTec.BookmarkStart.b("", 6),7},
        {WelriTec.BookmarkStart.b("", 8),8},
        {WelriTec.BookmarkStart.b("", 11),9},
        {WelriTec.BookmarkStart.b("", 19),10},
        {WelriTec.BookmarkStart.b("", 20),11},
        {WelriTec.BookmarkStart.b("", 23),12},
        {WelriTec.BookmarkStart.b("", 21),13},
        {WelriTec.BookmarkStart.b("", 22),14},
        {WelriTec.BookmarkStart.b("", 17),15},
        {WelriTec.BookmarkStart.b("", 5),16},
        {WelriTec.BookmarkStart.b("", 14),17},
        {WelriTec.BookmarkStart.b("", 24),18},
        {WelriTec.BookmarkStart.b("", 18),19},
        {WelriTec.BookmarkStart.b("", 25),20},
        {WelriTec.BookmarkStart.b("", 10),21}};
        }
        int index;
        if(LookupTables.TextBoxStyleIndexes.TryGetValue(name,out index))
        {
        switch(index)
        {
        case 0:
        textBox.Format.HorizontalPosition=ParseLength(value);
        return;
        case 1:
        textBox.Format.VerticalPosition=ParseLength(value);
        return;
        case 2:
        textBox.Format.Width=ParseLength(value);
        return;
        case 3:
        textBox.Format.Height=ParseLength(value);
        return;
        case 4:
        // int.Parse throws FormatException on non-integer input, and this parse result drives
        // three properties: order index, below-text flag and wrapping style.
        int zOrder=int.Parse(value,NumberStyles.Integer,CultureInfo.InvariantCulture);
        textBox.Format.OrderIndex=zOrder;
        // Zero counts as below text: 0 or -3 give Behind, while 5 gives InFrontOfText.
        textBox.Format.IsBelowText=zOrder<=0;
        if(!textBox.Format.IsBelowText)
        {
        textBox.Format.TextWrappingStyle=WelriTec.Documents.TextWrappingStyle.InFrontOfText;
        }
        else
        {
        textBox.Format.TextWrappingStyle=WelriTec.Documents.TextWrappingStyle.Behind;
        }
        return;
        case 5:
        textBox.Format.HorizontalAlignment=ParseHorizontalAlignment(value);
        return;
        case 6:
        textBox.Format.VerticalAlignment=ParseVerticalAlignment(value);
        return;
        case 7:
        textBox.Format.VerticalOrigin=ParseVerticalOrigin(value);
        return;
        case 8:
        textBox.Format.HorizontalOrigin=ParseHorizontalOrigin(value);
        return;
        case 9:
        // The parsed length is divided by ten before storing, so a value parsing to 500 is stored
        // as 50.
        textBox.Format.LeftPercent=ParseLength(value)/10f;
        return;
        case 10:
        textBox.Format.TopPercent=ParseLength(value)/10f;
        return;
        case 11:
        textBox.Format.WidthPercent=ParseLength(value)/10f;
        return;
        case 12:
        textBox.Format.HeightPercent=ParseLength(value)/10f;
        return;
        case 13:
        textBox.Format.RelationWidth=ParseHorizontalOrigin(value);
        return;
        case 14:
        textBox.Format.RelationHeight=ParseVerticalOrigin(value);
        return;
        case 15:
        textBox.Format.TextAnchor=ParseTextAnchor(value);
        return;
        case 16:
        // Rounds to a whole number before normalising the sign; Math.Round defaults to banker's
        // rounding, so 2.5 becomes 2 and 45.6 becomes 46.
        int rotation=(int)Math.Round((double)ParseLength(value));
        // Negative angles wrap by adding 360, so -90 is stored as 270; only a single wrap is
        // applied, so -400 gives -40.
        if(rotation>=0)
        {
        textBox.Format.Rotation=(float)rotation;
        }
        else
        {
        textBox.Format.Rotation=(float)(360+rotation);
        }
        return;
        case 17:
        textBox.Format.WrapDistanceLeft=ParseLength(value);
        return;
        case 18:
        textBox.Format.WrapDistanceRight=ParseLength(value);
        return;
        case 19:
        textBox.Format.WrapDistanceTop=ParseLength(value);
        return;
        case 20:
        textBox.Format.WrapDistanceBottom=ParseLength(value);
        return;
        case 21:
        textBox.Format.TextBoxWrapMode=ParseTextBoxWrapMode(value);
        return;
        // Every index placed in the table has a case above, so this branch only matters if the
        // table gains entries without matching cases.
        default:
        break;
        }
        }
        }
        // Keeps the attribute as name, separator and value joined into one string; with a null
        // name the concatenation yields just the separator and the value.
        textBox.Format.DocxStyleProps.Add(name+WelriTec.BookmarkStart.b("", 2)+value);
    }
    /// <summary>
    /// Exactly one value maps to NoneShape; every other value, null included, yields Auto.
    /// </summary>
    private TextWrapMode ParseTextBoxWrapMode(string value)
    {
        if(value==WelriTec.BookmarkStart.b("", 1))
        {
        return TextWrapMode.NoneShape;
        }
        return TextWrapMode.Auto;
    }
    /// <summary>
    /// Values matching none of the three compared strings, including null, map to None.
    /// </summary>
    private WelriTec.ShapeVerticalAlignment ParseTextAnchor(string value)
    {
        if(value==WelriTec.BookmarkStart.b("", 8))
        {
        return WelriTec.ShapeVerticalAlignment.Center;
        }
        if(value==WelriTec.BookmarkStart.b("", 6))
        {
        return WelriTec.ShapeVerticalAlignment.Bottom;
        }
        if(value==WelriTec.BookmarkStart.b("", 5))
        {
        return WelriTec.ShapeVerticalAlignment.Top;
        }
        return WelriTec.ShapeVerticalAlignment.None;
    }
    private string[] SplitColonPair(string text)
    {
        // A fixed substring is stripped before splitting, so it cannot end up inside either half.
        text=text.Replace(WelriTec.BookmarkStart.b("", 14),string.Empty);
        char[] separators=new char[1]{':'};
        string[] parts=text.Split(separators);
        // Only an exact two-part split is returned: "a:b" gives two parts, while "a" or "a:b:c"
        // gives null.
        if(parts.Length==2)return parts;
        else
        {
        return null;
        }
    }
    /// <summary>
    /// Elements are read in document order; some return a kind as soon as they appear, others only
    /// set flags that the checks after the loop weigh in a fixed priority.
    /// </summary>
    private ContentKind ParseTextBoxXml(MemoryStream stream)
    {
        string typeValue=null;
        string kindValue=null;
        string shapeValue=null;
        string relationId=null;
        string imageLink=null;
        bool hasImageData=false;
        bool hasTextBox=false;
        bool hasKindAttributes=false;
        bool hasMarkerElement=false;
        string linkId;
        int index;
        XmlReader reader=XmlReaderFactory.Create(stream);
        if((reader.LocalName!=WelriTec.BookmarkStart.b("", 7))&&(reader.LocalName!=WelriTec.BookmarkStart.b("", 7)))
        {
        throw new XmlException(WelriTec.BookmarkStart.b("", 7));
        }
        while(reader.Read())
        {
        // Only element nodes are examined, so text, whitespace and end tags never change the
        // flags.
        if(reader.NodeType!=XmlNodeType.Element)continue;
        string elementName=reader.LocalName;
        if(elementName==null)continue;
        if(LookupTables.ShapeElementIndexes==null)
        {
        LookupTables.ShapeElementIndexes=new Dictionary<string,int>(12){{WelriTec.BookmarkStart.b("", 19),0},
        {WelriTec.BookmarkStart.b("", 10),1},
        {WelriTec.BookmarkStart.b("", 8),2},
        {WelriTec.BookmarkStart.b("", 22),3},
        {WelriTec.BookmarkStart.b("", 17),4},
        {WelriTec.BookmarkStart.b("", 18),5},
        {WelriTec.BookmarkStart.b("", 12),6},
        {WelriTec.BookmarkStart.b("", 21),7},
        {WelriTec.BookmarkStart.b("", 20),8},
        {WelriTec.BookmarkStart.b("", 23),9},
        {WelriTec.BookmarkStart.b("", 15),10},
        {WelriTec.BookmarkStart.b("", 16),11}};
        }
        if(!LookupTables.ShapeElementIndexes.TryGetValue(elementName,out index))continue;
        switch(index)
        {
        case 0:
        return ContentKind.GroupShape;
        case 1:
        return ContentKind.Line;
        case 2:
        kindValue=reader.GetAttribute(WelriTec.BookmarkStart.b("", 7));
        typeValue=reader.GetAttribute(WelriTec.BookmarkStart.b("", 0));
        hasKindAttributes=true;
        break;
        case 3:
        hasMarkerElement=true;
        break;
        case 4:
        case 5:
        hasTextBox=true;
        break;
        case 6:
        // Order dependent: this element yields TextBox only if an element from the previous case
        // came earlier in the fragment.
        if(hasTextBox)return ContentKind.TextBox;
        break;
        case 7:
        shapeValue=reader.GetAttribute(WelriTec.BookmarkStart.b("", 7));
        break;
        case 8:
        imageLink=reader.GetAttribute(WelriTec.BookmarkStart.b("", 6),namespaceUris[WelriTec.BookmarkStart.b("", 7)]);
        relationId=reader.GetAttribute(WelriTec.BookmarkStart.b("", 7),namespaceUris[WelriTec.BookmarkStart.b("", 7)]);
        hasImageData=true;
        break;
        case 9:
        case 10:
        return ContentKind.Shape;
        case 11:
        linkId=reader.GetAttribute(WelriTec.BookmarkStart.b("", 7),namespaceUris[WelriTec.BookmarkStart.b("", 7)]);
        // Requires a non-empty link attribute and an earlier element from index 2; otherwise
        // scanning continues.
        if((!string.IsNullOrEmpty(linkId))&&(hasKindAttributes))return ContentKind.Shape;
        break;
        }
        }
        // The type-prefix checks take priority over every picture and text box rule below, so an
        // element carrying a type attribute can reclassify an otherwise picture-like fragment.
        if(!string.IsNullOrEmpty(typeValue))
        {
        if((typeValue.StartsWith(WelriTec.BookmarkStart.b("", 10)))&&(hasMarkerElement))
        {
        return ContentKind.OleObject;
        }
        if((typeValue.StartsWith(WelriTec.BookmarkStart.b("", 0)))&&(!hasMarkerElement))
        {
        return ContentKind.Control;
        }
        if(typeValue.StartsWith(WelriTec.BookmarkStart.b("", 7)))
        {
        return ContentKind.Control;
        }
        }
        if((hasTextBox)&&(kindValue==WelriTec.BookmarkStart.b("", 11)))
        {
        return ContentKind.TextBox;
        }
        if((shapeValue!=null)&&(kindValue!=null)&&(shapeValue==WelriTec.BookmarkStart.b("", 7))&&(kindValue==WelriTec.BookmarkStart.b("", 7))&&(hasImageData)&&(!hasTextBox))
        {
        return ContentKind.Picture;
        }
        if((shapeValue==null)&&(kindValue==WelriTec.BookmarkStart.b("", 7))&&(!hasTextBox))
        {
        return ContentKind.Picture;
        }
        // Any non-empty link attribute on the image-data element is enough to classify the
        // fragment as a picture.
        if((imageLink!=null)&&(imageLink!=string.Empty))
        {
        return ContentKind.Picture;
        }
        // A relation id alone counts as a picture only if it is a key in ResourceEntries.
        if((relationId!=null)&&(ResourceEntries.ContainsKey(relationId)))
        {
        return ContentKind.Picture;
        }
        // Fragments that match no rule default to Shape.
        return ContentKind.Shape;
    }
    private PathPoint2[] ParseRangePairs(string text)
    {
        var regex=new Regex(WelriTec.BookmarkStart.b("", 28));
        // Each regex match is one number; consecutive matches form x and y of one point.
        var matches=regex.Matches(text);
        string[]values=new string[matches.Count];
        for(int i=0;i<matches.Count;i++)
        {
        values[i]=matches[i].Value;
        }
        // Integer division drops an unpaired trailing match, so five matches produce two points.
        PathPoint2[]points=new PathPoint2[values.Length/2];
        for(int i=0;i<values.Length/2;i++)
        {
        points[i]=new PathPoint2(SpecFormatter.ParseOffset(values[2*i]),SpecFormatter.ParseOffset(values[2*i+1]));
        }
        // Zero or one match leaves the array empty, and null is returned instead of an empty
        // array.
        if(points.Length==0)
        {
        return null;
        }
        return points;
    }
    private List<int> ParseIntList(string text)
    {
        List<int>result=new List<int>();
        string[]parts=text.Split(new char[1]{','});
        for(int i=0;i<parts.Length;i++)
        {
        string part=parts[i];
        // Empty entries are skipped, so "1,,2" gives [1, 2] and an empty string gives an empty
        // list.
        if(!string.IsNullOrEmpty(part))
        {
        // NumberStyles.Integer allows surrounding whitespace and a leading sign, so " 3" parses,
        // while "x" throws FormatException.
        int number=int.Parse(part,NumberStyles.Integer,CultureInfo.InvariantCulture);
        result.Add(number);
        }
        }
        return result;
    }
    /// <summary>
    /// Reads forward from the reader's current position and returns true with the reader on the
    /// first element whose local name and namespace URI both match; returns false after consuming
    /// the rest of the input.
    /// </summary>
    private bool MoveToNamedElement(XmlReader reader,string localName,string prefix)
    {
        reader.MoveToContent();
        while(reader.Read())
        {
        // The node prefix is lower-cased before comparing, so the prefix argument only matches
        // when it is given in lower case.
        if((reader.AttributeCount>0)&&(reader.Prefix.ToLower()==prefix))
        {
        ReadNamespaceAttributes(reader);
        // Called after the attribute pass so the reader is back on a content node before the
        // element check runs.
        reader.MoveToContent();
        }
        if((reader.NodeType==XmlNodeType.Element)&&(reader.LocalName==localName))
        {
        // Matching the local name alone is not enough; the namespace URI registered for the prefix
        // must match too.
        if(reader.NamespaceURI==namespaceUris[prefix])
        {
        return true;
        }
        }
        }
        return false;
    }
}
