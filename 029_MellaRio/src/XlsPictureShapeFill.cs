/*
 * Represents a picture fill whose settings are held in a ShapeRecordTable. The table is either
 * passed in and parsed during construction, or taken from the record factory. Colour and pattern
 * properties are read and written through the parent FillFormat. CollectRecords writes the fill
 * back by updating and serializing the table, then appending records from a clone of it.
 * SetPicture packs image bytes, a hash and a length into one option blob on the given picture
 * data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.IO;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio;
using MellaRio.Core;
using System.Security.Cryptography;

internal class XlsPictureShapeFill : XlsShapeFill, IShapeFill, IGradient
{
    internal XlsPictureShapeFill(ApplicationHost application, object owner)
        : base(application, owner)
    {
        // Takes the table from the factory and, unlike the table-taking constructor, parses
        // nothing.
        recordTable = (ShapeRecordTable)RecordFactory.GetRecord(TBIFFRecord.ChartGelFrame);
        m_bIsShapeFill = false;
    }

    internal XlsPictureShapeFill(ApplicationHost application, object owner, ShapeRecordTable table)
        : base(application, owner)
    {
        if (table == null)
            throw new ArgumentNullException("custGelFill");

        recordTable = table;

        m_bIsShapeFill = false;

        // Parsing runs last, after recordTable and m_bIsShapeFill are set, because ParseRecords
        // reads the table.
        ParseRecords();
    }

    private void ParseRecords()
    {
        IList customFill = recordTable.List;
        for (int i = 0, len = customFill.Count; i < len; i++)
        {
            // Items that are not a PictureRecord reach ParseRecord as null through the as cast.
            ParseRecord(customFill[i] as PictureRecord);
        }

        PictureRecord picture = ParsePictureData;
        if (picture != null)
        {
            // The flag is true only when the fill type is Picture.
            ParsePictureOrUserDefinedTexture(m_fillType == ShapeFillType.Picture);
        }
    }

    [CLSCompliant(false)]
    public void CollectRecords(IList<IRecordStorage> list)
    {
        // Automatic fills add nothing to the list.
        if ((this.Parent as FillFormat).IsAutomaticFormat)
            return;

        if (Visible)
        {
            recordTable.UpdateRecords();
            RecordCollection collection = new RecordCollection(recordTable.List);
            this.SerializeData(collection);

            // The list receives the records of a clone, not the ones held by recordTable.
            ShapeRecordTable tmp = (recordTable.Clone() as ShapeRecordTable);
            IList<BiffRecordRaw> records = tmp.Records;
            int index = 0, count = records.Count;
            while (index < count)
            {
                list.Add(records[index]);
                index++;
            }
        }
    }

    #region Properties

    public override double GradientAngle
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public override double GradientOffset
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public override OColor ForeColorObject
    {
        get
        {
            return (Parent as FillFormat).ForeGroundColorObject;
        }
    }

    public override OColor BackColorObject
    {
        get
        {
            return (Parent as FillFormat).BackGroundColorObject;
        }
    }

    public override bool IsPatterned
    {
        get
        {
            return (Parent as FillFormat).Pattern != ExcelPatternType.None;
        }
        set
        {
            FillFormat parent = Parent as FillFormat;
            // Any explicit change turns off automatic formatting first.
            parent.IsAutomaticFormat = false;
            if (!value)
            {
                parent.Pattern = ExcelPatternType.None;
            }
            else
            {
                // Setting true keeps an existing pattern and picks Solid only when there was none.
                if (parent.Pattern == ExcelPatternType.None)
                {
                    parent.Pattern = ExcelPatternType.Solid;
                }
            }
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Sets picture on IFill object
    /// </summary>
    /// <param name="data">Picture data to fill.</param>
    /// <returns>Method returns the picture data.</returns>
    [CLSCompliant(false)]
    internal override PictureData SetPicture(PictureData data)
    {
        if (data == null)
            throw new ArgumentNullException();

        MemoryStream stream = new MemoryStream();
        // The bytes come from m_picture in its raw format; data only receives the packed result.
        m_picture.Save(stream, m_picture.RawFormat);
        byte[] imageData = stream.ToArray();
        // Layout: 4 header bytes, a 4-byte length at offset 4, the hash from offset 8, 255 at
        // offset 24 and the image from offset 25, so a 100-byte image gives 125 bytes.
        byte[] result = new byte[imageData.Length + 25];
        byte[] header = new byte[] { 160, 70, 29, 240 };

        // Rewinds after Save so the hash covers the whole image.
        stream.Position = 0;
        try
        {
            new MD5CryptoServiceProvider().ComputeHash(stream).CopyTo(result, 8);
        }
        catch (InvalidOperationException)
        {
            new MACTripleDES().ComputeHash(stream).CopyTo(result, 8);
        }

        result[24] = 255;
        imageData.CopyTo(result, 25);
        // The length counts everything after the first 8 bytes: for a 100-byte image it is 117,
        // which is 125 minus 8.
        BitConverter.GetBytes(imageData.Length + 17).CopyTo(result, 4);
        header.CopyTo(result, 0);
        XlsShape.SetOption(data, MsoOptions.PatternTexture, 0, result, true);
        return data;
    }

    protected override int SetPictureToBse(Image image, string type)
    {
        // Returns 0 without using the image.
        return 0;
    }

    [CLSCompliant(false)]
    internal override PictureData SerializeTransparency(PictureData rec)
    {
        return rec;
    }

    protected override void ChangeVisible()
    {
        // In every other case, Visible is left as it was.
        if ((Parent as FillFormat).IsAutomaticFormat || Parent is XlsChartFrameFormat)
        {
            Visible = true;
        }
    }

    #endregion
}
