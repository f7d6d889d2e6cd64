/*
 * Adapts the shape-fill model to chart fill formats. Colours and the filled state are read from
 * and written to the parent, which every use casts to ChartFillFormatBase. Fill properties are
 * held in an OfficeDataReader record. That record is either an empty gel-frame clone or one passed
 * in, and Init replays the passed-in record's properties into the base fill. CollectRecords writes
 * the records out only when the parent is not automatic and the fill is visible. Transparency and
 * Tint throw NotSupportedException, and the BSE and transparency hooks do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;

internal class ChartShapeFill : XlsShapeFill, IShapeFill, IGradient
{
    #region Contstructor

    internal ChartShapeFill(CollectionOwner mso, object parent)
        : base(mso, parent)
    {
        // Starts from an empty gel-frame record, so there are no properties to replay and Init is
        // not called.
        m_mso = (OfficeDataReader)RecordFactory.CreateEmptyClone(TBIFFRecord.ChartGelFrame);
        m_bIsShapeFill = false;
    }

    internal ChartShapeFill(CollectionOwner mso, object parent, OfficeDataReader properties)
        : base(mso, parent)
    {
        if (properties == null)
            throw new ArgumentNullException("properties");

        m_mso = properties;
        m_bIsShapeFill = false;
        // Init runs only in this constructor, where the given record already holds properties to
        // load.
        Init();
    }

    #endregion

    # region Method

    private void Init()
    {
        IList properties = m_mso.Properties;
        for (int i = 0, length = properties.Count; i < length; i++)
        {
            // An item that is not an Msofbtopt reaches AddProperty as null through the as cast.
            base.AddProperty(properties[i] as Msofbtopt);
        }

        if (ParsePictureData != null)
        {
            // The flag is true only when the fill type is Picture.
            ParsePictureOrUserDefinedTexture(m_fillType == ShapeFillType.Picture);
        }
    }

    [CLSCompliant(false)]
    public void CollectRecords(IList<IRecordStorage> records)
    {
        // An automatic parent format adds no records at all, even when the fill is visible.
        if ((Parent as ChartFillFormatBase).IsAutomaticFormat)
        {
            return;
        }

        if (this.Visible)
        {
            m_mso.Remove();

            ShapeOptionContainer listContainer = new ShapeOptionContainer(m_mso.Properties);
            Initsp(listContainer);

            OfficeDataReader resultReader = (OfficeDataReader)m_mso.Clone();
            IList<BiffRecordRaw> resultList = resultReader.Records;

            for (int i = 0, length = resultList.Count; i < length; i++)
            {
                records.Add(resultList[i]);
            }
        }
    }
    #endregion

    #region Properties

    public override double Transparency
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

    public override double Tint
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

    public override OColor ForeColor
    {
        get
        {
            return (Parent as ChartFillFormatBase).ForeGroundColorObject;
        }
    }

    public override OColor BackColor
    {
        get
        {
            return (Parent as ChartFillFormatBase).BackGroundColorObject;
        }
    }

    public override bool IsFilled
    {
        get
        {
            ExcelPatternType pattern = (Parent as ChartFillFormatBase).Pattern;
            return pattern != ExcelPatternType.None;
        }
        set
        {
            ChartFillFormatBase XlsChartFillFormatBase = Parent as ChartFillFormatBase;
            // Any explicit setting turns automatic formatting off, which lets CollectRecords write
            // the fill.
            XlsChartFillFormatBase.IsAutomaticFormat = false;

            // True keeps an existing pattern and only changes None to Solid. False always sets
            // None.
            if (value)
            {
                if (XlsChartFillFormatBase.Pattern == ExcelPatternType.None)
                {
                    XlsChartFillFormatBase.Pattern = ExcelPatternType.Solid;
                }
            }
            else
            {
                XlsChartFillFormatBase.Pattern = ExcelPatternType.None;
            }
        }
    }

    #endregion

    [CLSCompliant(false)]
    internal override ShapeOptionRecord SetPicture(ShapeOptionRecord picture)
    {
        if (picture == null)
            throw new ArgumentNullException("picture");
        using (var stream = new MemoryStream())
        {
            m_picture.Save(stream, m_picture.RawFormat);
            byte[] streamBuffer = stream.GetBuffer();
            // Layout is bytes 0 to 3 for the header, 4 to 7 for a length, 8 onward for the hash,
            // byte 24 for a 0xFF marker, and the image from byte 25. A 1000-byte stream buffer
            // gives a 1025-byte buffer and a length field of 1017, which counts every byte after
            // the first 8.
            byte[] buffer = new byte[streamBuffer.Length + 25];

            byte[] headerContent = new byte[] { 160, 70, 29, 240 /* 0xF01D46A0 LE */ };

            try
            {
                new MD5CryptoServiceProvider().ComputeHash(stream).CopyTo(buffer, 8);
            }
            catch (InvalidOperationException)
            {
                // MACTripleDES gives an 8-byte result, so bytes 16 to 23 stay zero on this path.
                new MACTripleDES().ComputeHash(stream).CopyTo(buffer, 8);
            }

            buffer[24] = 0xFF;
            streamBuffer.CopyTo(buffer, 25);
            BitConverter.GetBytes(streamBuffer.Length + 17).CopyTo(buffer, 4);

            headerContent.CopyTo(buffer, 0);

            XlsShape.SetShapeProperty(picture, MsoOptions.PatternTexture, 0, buffer, true);
        }
        return picture;
    }

    protected override int SetPictureToBse(System.Drawing.Image picture, String name)
    {
        // Stores nothing and returns 0.
        return 0;
    }

    [CLSCompliant(false)]
    internal override ShapeOptionRecord SerializeTransparency(ShapeOptionRecord mso)
    {
        return mso;
    }

    protected override void ChangeVisible()
    {
        if ((this.Parent as ChartFillFormatBase).IsAutomaticFormat || this.Parent is XlsChartFrameFormat)
        {
            // Otherwise Visible is left unchanged.
            Visible = true;
        }
    }
}
