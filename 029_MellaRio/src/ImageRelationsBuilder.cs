/*
 * Builds the relation list for a worksheet's drawing part from a PackageWriter4. The constructor
 * gathers picture shapes and copies existing extra relations. It then adds relations for shared
 * picture parts, alt notes and embedded image bytes, and assigns names to image descriptors and
 * source records. Every id comes from NextRelationNumber, which reads Relations, so each relation
 * must be added through that list for numbering to stay unique. Image records kept along the way
 * let FindImageId map a shape back to its relation id after construction, and the constructor ends
 * by reserving a drawing id and registering the part with the writer.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Collections;

internal class ImageRelationsBuilder
{
    internal string Output;
    internal string IdSuffix;
    internal PackageWriter4 Source;
    /// <summary>
    /// Holds FilePathInfo entries in insertion order; NextRelationNumber reads them, so each new id
    /// depends on what is already here.
    /// </summary>
    internal ArrayList Relations = new ArrayList();
    /// <summary>
    /// Maps a picture's PartCount to the relation id created for it, so pictures sharing one part
    /// get a single relation.
    /// </summary>
    internal Hashtable FormatIds = new Hashtable();
    internal Hashtable Lookup = new Hashtable();
    internal ArrayList Shapes = new ArrayList();
    /// <summary>
    /// ImageData2 records made by AddImage and searched by FindImageId.
    /// </summary>
    internal ArrayList ImageRecords = new ArrayList();

    internal ImageRelationsBuilder()
    {
    }

    internal ImageRelationsBuilder(PackageWriter4 writer)
    {
        this.Source = writer;
        // Shapes are collected before the emptiness test because their count is one of its
        // conditions.
        this.Shapes = this.CollectImageShapes();

        // When there is nothing to relate, construction stops here and Output and IdSuffix stay
        // null.
        if (!this.Source.HasPendingItems() && !this.Source.HasRelatedContent() && !this.Source.HasSheets()
            && this.Shapes.Count == 0 && !this.Source.HasUnlinkedItems())
        {
            return;
        }

        if (this.Source.Workbook.Pictures != null && this.Source.Workbook.Pictures.Extras.Count > 0)
        {
            foreach (FilePathInfo part in this.Source.Workbook.Pictures.Extras)
            {
                this.Relations.Add(part);
            }
        }

        if (this.Source.Workbook.PictureList().Count > 0)
        {
            for (int c = 0; c < this.Source.Workbook.PictureList().Count; c++)
            {
                DrawingObject shape = this.Source.Workbook.PictureList().GetItem(c);
                if (shape.Offset == null || shape.Offset.SheetTitle == null) continue;

                if (shape.Mode() == ShapeKind.Picture)
                {
                    PictureShape picture = (PictureShape)shape;
                    if (!this.FormatIds.ContainsKey(picture.PartCount()))
                    {
                        // The relation path is the writer's string-table entry at the picture's
                        // PartCount.
                        string definedNameRange = string.Empty + (string)this.Source.PackageState.StringIndex[picture.PartCount()];
                        string definedName = this.AddRelation(string.Empty, definedNameRange);
                        this.FormatIds.Add(picture.PartCount(), definedName);
                    }
                }
            }
        }

        int l = this.Source.ImageDescriptors.Count;

        for (int n = 0; n < l; n++)
        {
            ImageDescriptor index = (ImageDescriptor)this.Source.ImageDescriptors[n];

            if (index.ImageNote != null)
            {
                index.ImageAlt = this.AddRelation(string.Empty, string.Empty + index.ImageNote);
            }

            // The name comes from the trailing integer of the sheet title, then of the offset
            // name, and is generated from position n only when neither is set.
            if (index.Owner.Offset != null && index.Owner.Offset.SheetTitle != null)
            {
                index.ImageName = EnumTextConverter2.ToInvariantString(EnumTextConverter2.ParseTrailingInteger(index.Owner.Offset.SheetTitle));
            }
            else if (index.Owner.Offset != null && index.Owner.Offset.Name != null)
            {
                index.ImageName = EnumTextConverter2.ToInvariantString(EnumTextConverter2.ParseTrailingInteger(index.Owner.Offset.Name));
            }
            else
            {
                index.ImageName = this.CreateImageName(n);
            }
        }

        // Source records are numbered after the l descriptors, so with three descriptors the first
        // record asks CreateImageName for 3 and cannot repeat a descriptor's number.
        int r = l;

        if (this.Source.SourceRecords != null)
        {
            for (int s = 0; s < this.Source.SourceRecords.Count; s++)
            {
                SourceRecord conditionalRange = (SourceRecord)this.Source.SourceRecords[s];

                if (conditionalRange.Detail != null)
                {
                    conditionalRange.Caption = this.AddRelation(String.Empty, string.Empty + conditionalRange.Detail);
                }

                if (conditionalRange.Source.Offset != null && conditionalRange.Source.Offset.SheetTitle != null)
                {
                    conditionalRange.Address = EnumTextConverter2.ToInvariantString(EnumTextConverter2.ParseTrailingInteger(conditionalRange.Source.Offset.SheetTitle));
                }
                else if (conditionalRange.Source.Offset != null && conditionalRange.Source.Offset.Name != null)
                {
                    conditionalRange.Address = EnumTextConverter2.ToInvariantString(EnumTextConverter2.ParseTrailingInteger(conditionalRange.Source.Offset.Name));
                }
                else
                {
                    conditionalRange.Address = this.CreateImageName(s + r);
                }
            }
        }

        // Image relations are added after all other relations, so they receive the highest ids.
        if (this.Source.HasPendingItems())
        {
            foreach (CellEntry2 dv in this.Source.Workbook.GetCellEntries())
            {
                DrawingObject i1 = dv.Body;
                this.AddImage(i1);
            }
        }

        foreach (Object item in this.Shapes)
        {
            DrawingObject external = (DrawingObject)item;
            this.AddImage(external);
        }

        // The drawing id is reserved last, and Output then holds the id the writer returns for the
        // new part.
        this.IdSuffix = string.Empty + EnumTextConverter2.ToInvariantString(this.Source.PackageState.NextDrawingId()) + string.Empty;

        string s0 = string.Empty + IdSuffix;
        this.Output = this.Source.AddPartWithId(string.Empty, s0);

    }


    private void AddImage(DrawingObject shape)
    {
        // Shapes without image bytes get no record and no relation, so FindImageId returns null
        // for them.
        byte[] bytes = shape.Fill().ImageBytes();
        if (bytes == null)
        {
            return;
        }

        ImageData2 sr = new ImageData2();
        sr.Bytes = bytes;
        using (MemoryStream ms = new MemoryStream(bytes))
        {
            // The image is decoded only to read RawFormat, which sets the format part of the file
            // name next to the next image id from the package state.
            Image image = Image.FromStream(ms);
            sr.FileName = EnumTextConverter2.FormatFileName("img", this.Source.PackageState.NextImageId(), image.RawFormat);
        }
        sr.Tag = shape;
        this.ImageRecords.Add(sr);
        // The record is already in ImageRecords; the returned relation id is stored on it so
        // FindImageId can answer later.
        sr.RelationId = this.AddRelationWithTarget("img", "img" + sr.FileName, null);
    }

    internal string FindImageId(DrawingObject shape)
    {
        // Matches by reference with a linear scan, so only the same DrawingObject instance passed
        // to AddImage is found.
        foreach (ImageData2 sr in this.ImageRecords)
        {
            if (sr.Tag == shape) return sr.RelationId;
        }

        return null;
    }

    private string CreateImageName(int number)
    {
        // Worked example: sheet index 0 and number 7 give "1" + "0007" = "10007".
        string prefix = EnumTextConverter2.ToInvariantString(this.Source.Workbook.GetSheetIndex() + 1);

        string result = prefix + PadNumber(number, 4);

        if (this.Source.HasRelatedContent())
        {
            // While a name in Batch contains the candidate, i grows and the number is re-padded to
            // width i; the first pass yields width 4 again, and later passes add one leading zero
            // each, giving "100007" next.
            int i = 3;

            while (this.ContainsName(result))
            {
                i++;
                result = prefix + PadNumber(number, i);
            }
        }

        return result;
    }

    /// <summary>
    /// Prepends zeros until the text reaches width and keeps longer numbers whole, so PadNumber(42,
    /// 4) is "0042" and PadNumber(12345, 4) is "12345".
    /// </summary>
    internal static string PadNumber(int number, int width)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(width);
        string text = (number).ToString();
        stringBuilder.Append(text);
        for (int i = 0; i < width - text.Length; i++)
        {
            stringBuilder.Insert(0, '0');
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// This is a substring test, not equality: "10007" counts as present if any Batch entry merely
    /// contains it, such as "100071".
    /// </summary>
    private bool ContainsName(string name)
    {
        ArrayList defNames = this.Source.Workbook.Pictures.Batch;
        int num = defNames.Count;
        int i = 0;

        while (i < num)
        {
            string text = (string)defNames[i];
            if (text.IndexOf(name) != -1)
            {
                return true;
            }
            i++;
        }
        return false;
    }

    /// <summary>
    /// Both add methods take the id from NextRelationNumber before appending, so it reflects the
    /// list as it stood; this one leaves the target null.
    /// </summary>
    internal string AddRelation(string kind, string path)
    {
        string text = string.Concat(string.Empty, this.NextRelationNumber());
        FilePathInfo item = new FilePathInfo(text, kind, path, null);
        this.Relations.Add(item);
        return text;
    }

    internal string AddRelationWithTarget(string kind, string path, string target)
    {
        string text = string.Concat(string.Empty, this.NextRelationNumber());
        FilePathInfo item = new FilePathInfo(text, kind, path, target);
        this.Relations.Add(item);
        return text;
    }

    private int NextRelationNumber()
    {
        // The count is the floor: when no drive parses, an empty list yields 1 and a two-entry
        // list yields 3.
        int num4 = this.Relations.Count;
        int count = this.Relations.Count;
        for (int i = 0; i < count; i++)
        {
            FilePathInfo sr = (FilePathInfo)Relations[i];
            try
            {

                // Parses each drive from its fourth character, and drives that are too short or
                // not numeric throw and are skipped. With two entries whose drives parse to 5 and
                // 1, the result is 6.
                int number = EnumTextConverter2.ParseInt(sr.Drive.Substring(3));
                if (number > num4)
                {
                    num4 = number;
                }

            }
            catch
            { continue; }

        }
        return num4 + 1;
    }


    /// <summary>
    /// Only top-level shapes and the direct children of group shapes are tested, so a group nested
    /// in a group is not searched; a null Source gives an empty list.
    /// </summary>
    private ArrayList CollectImageShapes()
    {
        ArrayList arrayList = new ArrayList();
        if (this.Source != null)
        {
            foreach (DrawingObject expression in this.Source.Workbook.GetShapes())
            {
                if (EnumTextConverter2.IsSkippableCell(expression))
                {
                    arrayList.Add(expression);
                }
                else
                {
                    if (expression.Mode() == ShapeKind.Group)
                    {
                        // Group shapes are read as StyledCell to reach the child shapes held by
                        // their SheetContext.
                        SheetContext context = ((StyledCell)expression).StyleValue();
                        if (context.PeekShapes() != null && context.PeekShapes().Count > 0)
                        {
                            foreach (DrawingObject innerExpression in context.PeekShapes())
                            {
                                if (EnumTextConverter2.IsSkippableCell(innerExpression))
                                {

                                    arrayList.Add(innerExpression);

                                }
                            }
                        }
                    }
                }
            }
        }
        return arrayList;
    }

}
