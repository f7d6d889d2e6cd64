/*
 * Reads shape-related XML into a drawing model and attaches picture or diagram objects to a
 * ShapeLayout2. ReadShapes walks the children of one element and builds an EntryCollection for
 * each matching child. It turns that child's sub-elements into ItemHolder2 path entries, which
 * ReadPoint feeds with coordinates. LoadShape and ApplyShapeStyle create or reuse a DrawingObject
 * for wb.Target and set its Offset. RegisterKey, RegisterMatchingKeys and CollectNames copy values
 * from the styles table into items without adding duplicates.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;
using System.Globalization;
using System.Xml;

internal partial class CellStyleReader
{
    
    void ReadShapes(XmlElement e,ShapeLayout2 wb)
    {
        XmlNodeList ws;
        BoundsTracker sheets;
        int i;
        XmlElement wse,f;
        string wsn,l;
        EntryCollection sheet;
        XmlNodeList fils;
        Point s;
        int j;
        XmlElement r;
        int c1,r1,c2,r2;
        ItemHolder2 con;
        
        f=EnumTextConverter2.FindChildElement(e,spr5433.b(0, 3));
        if(f!=null)
        {
            ws=f.ChildNodes;
            // The cast requires wb.Target to already be a ParagraphFormat, so any other target
            // type throws InvalidCastException here.
            sheets=((ParagraphFormat)wb.Target).Helper();
            for(i=0; i<ws.Count; ++i)
            {
                // Non-element children and elements with a different local name are skipped, so
                // only matching elements become collections.
                if(!(ws[i]is XmlElement)) continue;
                wse=(XmlElement)ws[i];
                wsn=wse.LocalName;
                if(wsn!=spr5433.b(0, 5)) continue;
                sheet=new EntryCollection();
                
                l=EnumTextConverter2.GetAttributeValue(wse, spr5433.b(0, 7));
                // isEnabled is only set on an exact value match and otherwise keeps its default.
                if(l!=null && l==spr5433.b(0, 11)) sheet.isEnabled=true;
                
                l=EnumTextConverter2.GetAttributeValue(wse, spr5433.b(0, 9));
                if(l!=null) sheet.kind=CodeConverter.StringToMode(l);
                
                l=EnumTextConverter2.GetAttributeValue(wse,spr5433.b(0, 15));
                if(l!=null && l==spr5433.b(0, 16)) sheet.isActive=false;
                
                l=EnumTextConverter2.GetAttributeValue(wse,spr5433.b(0, 13));
                // A missing attribute falls back to wb.RowEnd. A present one is parsed as a long
                // with the invariant culture, so non-numeric text throws FormatException.
                if(l==null) sheet.startOffset=wb.RowEnd;
                else sheet.startOffset=long.Parse(l, CultureInfo.InvariantCulture);
                
                l=EnumTextConverter2.GetAttributeValue(wse,spr5433.b(0, 6));
                if(l==null) sheet.endOffset=wb.ColumnEnd;
                else sheet.endOffset=long.Parse(l, CultureInfo.InvariantCulture);
                
                sheets.Items();
                fils=wse.ChildNodes;
                // s is the current pen position, reset for each collection. A LineTo or
                // CubicBezierTo that comes before any MoveTo therefore starts at (0,0).
                s=Point.Empty;
                for(j=0; j<fils.Count; ++j)
                {
                    if(!(fils[j]is XmlElement)) continue;
                    r=(XmlElement)fils[j];
                    if(r.LocalName==spr5433.b(0, 22))
                    {
                        // An element with the wrong number of children is skipped without an entry
                        // and leaves s unchanged.
                        if(r.ChildNodes.Count!=1) continue;
                        con=new ItemHolder2(CategoryKind.MoveTo);
                        s=ReadPoint((XmlElement)r.ChildNodes[0]);
                        con.Items().Add(s);
                        sheet.AddEntry(con);
                    }
                    else if(r.LocalName==spr5433.b(0, 17))
                    {
                        if(r.ChildNodes.Count!=3) continue;
                        // The entry stores four points: the current position, two control points
                        // and the end point, which becomes the new s. For example, s=(0,0) with
                        // children (1,2),(3,4),(5,6) stores all four points and leaves s=(5,6).
                        con=new ItemHolder2(CategoryKind.CubicBezierTo);
                        con.Items().Add(s);
                        con.Items().Add(ReadPoint((XmlElement)r.ChildNodes[0]));
                        con.Items().Add(ReadPoint((XmlElement)r.ChildNodes[1]));
                        s=ReadPoint((XmlElement)r.ChildNodes[2]);
                        con.Items().Add(s);
                        sheet.AddEntry(con);
                    }
                    else if(r.LocalName==spr5433.b(0, 10))
                    {
                        // Each of the four coordinates stays 0 when its attribute is absent.
                        c1=r1=c2=r2=0;
                        l=EnumTextConverter2.GetAttributeValue(r,spr5433.b(0, 18));
                        if(l!=null) c1=EnumTextConverter2.ParseInt(l);
                        l=EnumTextConverter2.GetAttributeValue(r,spr5433.b(0, 19));
                        if(l!=null) r1=EnumTextConverter2.ParseInt(l);
                        l=EnumTextConverter2.GetAttributeValue(r,spr5433.b(0, 20));
                        if(l!=null) c2=EnumTextConverter2.ParseInt(l);
                        l=EnumTextConverter2.GetAttributeValue(r,spr5433.b(0, 21));
                        if(l!=null) r2=EnumTextConverter2.ParseInt(l);
                        con=new ItemHolder2(CategoryKind.ArcTo);
                        // An ArcTo starts at wb.ColumnStart/RowStart rather than at s, and it does
                        // not update s. A following LineTo therefore continues from the point
                        // before the arc.
                        con.Items().Add(new Point(wb.ColumnStart, wb.RowStart));
                        con.Items().Add(new Point(c1, r1));
                        con.Items().Add(new Point(c2, r2));
                        sheet.AddEntry(con);
                    }
                    else if(r.LocalName==spr5433.b(0, 23))
                    {
                        if(r.ChildNodes.Count!=1) continue;
                        con=new ItemHolder2(CategoryKind.LineTo);
                        con.Items().Add(s);
                        s=ReadPoint((XmlElement)r.ChildNodes[0]);
                        con.Items().Add(s);
                        sheet.AddEntry(con);
                    }
                    else if(r.LocalName==spr5433.b(0, 8))
                    {
                        // Close carries no points and leaves s unchanged.
                        con=new ItemHolder2(CategoryKind.Close);
                        sheet.AddEntry(con);
                    }
                }
                
                // Every collection is terminated with End, so one with no drawing children holds
                // only the End entry.
                con=new ItemHolder2(CategoryKind.End);
                sheet.AddEntry(con);
                
                sheets.Items().Add(sheet);
            }
        }
    }
    Point ReadPoint(XmlElement e)
    {
        string s1,s2;
        s1=EnumTextConverter2.GetAttributeValue(e,spr5433.b(0, 24));
        s2=EnumTextConverter2.GetAttributeValue(e,spr5433.b(0, 25));
        // Both values go through int.Parse with the current culture. Text that is not an integer
        // throws, and so does a null value when an attribute is missing.
        return new Point(int.Parse(s1), int.Parse(s2));
    }
    void ReadDataItems(XmlElement e,ShapeLayout2 wb)
    {
        XmlElement z;
        XmlNodeList vs;
        int i;
        XmlElement s;
        string l;
        FunctionCode ver;
        StringPair va;
        
        l=EnumTextConverter2.GetAttributeValue(e,spr5433.b(0, 14));
        if(l!=null)
        {
            // The attribute text is resolved to a FunctionCode, converted to a status code and
            // narrowed to short before it is stored.
            ver=EnumTextConverter2.ResolveRecordType(l);
            wb.Target.Mode();
            wb.Target.Context.aubl().SetInstance((short)EnumTextConverter2.ToStatusCode(ver));
        }
        z=EnumTextConverter2.FindChildElement(e,spr5433.b(0, 26));
        if(z!=null)
        {
            vs=z.ChildNodes;
            for(i=0; i<vs.Count; ++i)
            {
                if(!(vs[i]is XmlElement)) continue;
                s=(XmlElement)vs[i];
                if(s.LocalName!=spr5433.b(0, 27)) continue;
                va=new StringPair();
                // XmlElement.GetAttribute returns an empty string, not null, when the attribute is
                // absent.
                va.First=s.GetAttribute(spr5433.b(0, 28));
                va.Second=s.GetAttribute(spr5433.b(0, 29));
                wb.Target.Style().Entries().Add(va);
            }
        }
    }
    XmlTextReader CreateElementReader(XmlElement node)
    {
        string s;
        XmlTextReader xtr;
        
        // The element is re-parsed from its OuterXml. The single Read() leaves the returned reader
        // positioned on the element itself, with whitespace nodes dropped.
        s=node.OuterXml;
        xtr=XmlHelper.CreateXmlReaderWithContext(s, XmlNodeType.Element, null);
        
        xtr.WhitespaceHandling=WhitespaceHandling.None;
        xtr.Read();
        return xtr;
    }
    void LoadShape(ShapeLayout2 wb)
    {
        FilePathInfo ext;
        string extfn;
        object s1;
        ArchiveEntry img;
        Stream st;
        byte[] data;
        DrawingObject shape;
        
        int extid;
        
        // The layout's file information is looked up in styles by wb.Name, and the cast expects a
        // FilePathInfo there.
        ext=(FilePathInfo)styles[wb.Name];
        // A locked layout becomes a linked picture that refers to ext.Path and returns before any
        // image bytes are loaded.
        if(wb.IsLocked)
        {
            DrawingObject link=shapes.AddLinkedPicture(0, 0, 0, 0, ext.Path);
            wb.Target=link;
            wb.ApplyLayout();
            link.Offset=new SheetInfo(true);
            return;
        }
        
        extid=0;
        if(ext.Path!=spr5433.b(0, 30))
        {
            // The cache maps a normalized path to a 1-based image id. A hit bumps the revision of
            // Store()[extid-1], and a miss loads the bytes and caches the new id. For example, if
            // LoadFrom returns 3, later pictures with the same path reuse 3 and bump Store()[2].
            extfn=EnumTextConverter2.NormalizePath(ext.Path);
            s1=itemIndex.Document.Cache[extfn];
            if(s1!=null)
            {
                extid=(int)s1;
                workbook.Sheets().SheetDrawingGroup().Store()[extid-1].IncrementRevision();
            }
            else
            {
                img=recordTable.ffk(extfn);
                if(img!=null)
                {
                    st=recordTable.fer(img);
                    data=new byte[(int)img.fjb()];
                    // A zero-length entry still records its file name in workbook.adae.glt but
                    // creates no shape.
                    if(data.Length<=0)
                    {
                        workbook.adae.glt.Add(Path.GetFileName(ext.Path));
                        return;
                    }
                    st.Read(data, 0, (int)img.fjb());
                    // The bytes are wrapped in a MemoryStream, and the id that LoadFrom returns is
                    // what the cache stores.
                    extid=workbook.Sheets().SheetDrawingGroup().LoadFrom(new MemoryStream(data));
                    itemIndex.Document.Cache.Add(extfn, extid);
                }
            }
        }
        
        ScaleMode t=ScaleMode.Default;
        // ScaleMode.Default is used unless wb.Text supplies a label to parse.
        if(wb.Text!=null) t=EnumTextConverter2.ParseLabel(wb.Text);
        
        shape=null;
        // Placement has three paths. One kind is positioned by ApplyLayout. In embedded mode the
        // relative bounds are scaled by 4000 and truncated, so a RelLeft of 0.25 becomes 1000.
        // Otherwise the picture is anchored by cells and offsets, and two kinds then override its
        // size or placement.
        if(wb.Kind==spr5433.b(0, 31))
        {
            shape=shapes.AddShape(ShapeKind.Picture, 0, 0, 0, 0, null, false);
            wb.Target=shape;
            wb.ApplyLayout();
        }
        else if(isEmbedded==true)
        {
            shape=shapes.AddShape(ShapeKind.Picture, t, (int)(wb.RelLeft*4000d), (int)(wb.RelTop*4000d), (int)(wb.RelRight*4000d), (int)(wb.RelBottom*4000d));
            wb.Target=shape;
        }
        else
        {
            shape=shapes.AddShape(ShapeKind.Picture, t, wb.FromColumn, wb.FromRow, wb.LeftOffset, wb.TopOffset, wb.RightOffset, wb.BottomOffset, wb.ToColumn, wb.ToRow, null);
            wb.Target=shape;
            if(wb.Kind==spr5433.b(0, 32))
            {
                shape.SetWidthPixels(wb.WidthUnits);
                shape.SetHeightPixels(wb.HeightUnits);
            }
            else if(wb.Kind==spr5433.b(0, 33))
            {
                shape.SetPlacement(wb.ColumnStart, wb.RowStart, wb.WidthUnits, wb.HeightUnits);
            }
        }
        ((PictureShape)shape).PartCount(extid);
        shape.Offset=new SheetInfo(true);
        workbook.adae.glt.Add(Path.GetFileName(ext.Path));
    }
    void ApplyShapeStyle(ShapeLayout2 wb, string refferId, int pos)
    {
        ShapeKind type=ShapeKind.Diagram;
        // addNew is captured before a target is created, so keys are registered only for shapes
        // created in this call.
        bool addNew=(wb.Target==null);
        if(addNew==true)
        {
            if(wb.IsVisible)
            {
                wb.Target=shapes.CreateShape(type);
                wb.ApplyLayout();
            }
            else if(isEmbedded==true)
                wb.Target=shapes.AddShape(type, ScaleMode.Fixed, 0, 0, 0, 0);
            else
            {
                wb.Target=shapes.AddShape(type, 0, 0, 0, 0, 0, 0);
                wb.ApplyLayout();
            }
        }
        // Each call replaces Offset with a new SheetInfo, so index, path and end index from a
        // previous call are discarded.
        wb.Target.Offset=new SheetInfo(true);
        wb.Target.Offset.Index=pos;
        wb.Target.Offset.Path=refferId;
        if(wb.Caption!=null)
        {
            // If the caption does not parse, EndIndex keeps its new default because the empty
            // catch swallows every exception.
            try
            {
                wb.Target.Offset.EndIndex=EnumTextConverter2.ParseInt(wb.Caption);
            }
            catch
            {
            }
        }
        
        if(addNew==true)
        {
            RegisterMatchingKeys(wb.Target.Offset.Path);
        }
    }
    void RegisterMatchingKeys(string ss)
    {
        if(styles==null) return;

        foreach (object o in styles)
        {
            string s=(string)((DictionaryEntry)o).Key;
            // This is a substring test: each styles key found anywhere in ss registers its value.
            // For example, key "ab" matches "xaby".
            if(ss.IndexOf(s) >= 0)
            {
                // Values already present in items are skipped, so items holds each value at most
                // once.
                if(items.Contains(((DictionaryEntry)o).Value)) continue;
                items.Add(((DictionaryEntry)o).Value);
            }
        }
    }
    void RegisterKey(string id)
    {
        object o;
        if(styles==null) return;
        // Ids that are not in styles, or whose value is already registered, add nothing.
        o=styles[id];
        if(o==null) return;
        if(items.Contains(o)) return;
        items.Add(o);
    }
    void CollectNames(XmlElement e,string nm)
    {
        FilePathInfo ext;
        if(styles==null) return;
        
        // Each call uses an attribute value as a styles key and adds the matching value to items
        // at most once.
        RegisterKey(EnumTextConverter2.GetAttributeValue(e,spr5433.b(0, 1)));
        RegisterKey(EnumTextConverter2.GetAttributeValue(e,spr5433.b(0, 1)));
        RegisterKey(EnumTextConverter2.GetAttributeValue(e,spr5433.b(0, 1)));
        RegisterKey(EnumTextConverter2.GetAttributeValue(e,spr5433.b(0, 1)));

        foreach (object o in styles)
        {
            ext=(FilePathInfo)((DictionaryEntry)o).Value;
            // Only the first entry whose Share matches and whose Path ends with nm is considered.
            // The break stops the search there even when that value was already registered.
            if(ext.Share==spr5433.b(0, 0) && ext.Path.EndsWith(nm)==true)
            {
                if(!items.Contains(((DictionaryEntry)o).Value))
                    items.Add(((DictionaryEntry)o).Value);
                break;
            }
        }
    }
}
