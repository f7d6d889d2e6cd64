// Written from its callers: the picture shape of a sheet (ExcelPicture; the xlsx picture reader/writer, the VML
// picture reader/writer, the header/footer pictures, XlsPicturesCollection). Its picture lives in the workbook's
// picture store (XlsWorkbook.ShapesData.Pictures): BlipId is the picture's entry there, counted from 1 (MS-ODRAW pib);
// setting Picture adds an entry, which the readers then link to the part it came from. The rest is kept as read for
// writing back: crop offsets, recolouring (ColorFrom/ColorTo), gain and black level, the macro, the DDE/camera
// flags and linked range, and the raw spPr/blipFill/srcRect xml of a loaded file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

namespace MellaRio.Core.Spreadsheet.Shapes
{
    public class XlsBitmapShape : XlsShape, IPictureShape
    {
        // MS-ODRAW 2.3.23 Blip property set: pib, the picture's entry in the store, counted from 1.
        private const int BlipIdOption = 0x0104;

        private Image m_picture;
        private uint m_blipId;

        internal XlsBitmapShape(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        [CLSCompliant(false)]
        internal XlsBitmapShape(IApplicationContext application, object parent, SpContainerRecord container)
            : base(application, parent, container)
        {
        }

        internal XlsBitmapShape(IApplicationContext application, object parent, bool fromDeserialization)
            : base(application, parent)
        {
        }

        // The picture; one read from an .xls file comes from its store entry.
        public Image Picture
        {
            get
            {
                if (m_picture == null && m_blipId > 0)
                {
                    List<BlipStoreEntry> pictures = ParentWorkbook.ShapesData.Pictures;
                    if (m_blipId <= pictures.Count && pictures[(int)m_blipId - 1].Blip() != null)
                        m_picture = pictures[(int)m_blipId - 1].Blip().Picture;
                }
                return m_picture;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                m_picture = value;

                BlipStoreEntry entry = new BlipStoreEntry(null);
                IBlipData blip;
                if (value is Metafile)
                    blip = new EscherTypeNone(entry);
                else
                    blip = new BitmapBlipRecord(entry);
                blip.Picture = value;
                entry.Blip(blip);
                entry.ReferenceCount(1);

                List<BlipStoreEntry> pictures = ParentWorkbook.ShapesData.Pictures;
                pictures.Add(entry);
                m_blipId = (uint)pictures.Count;
            }
        }

        [CLSCompliant(false)]
        public uint BlipId
        {
            get { return m_blipId; }
            set { m_blipId = value; }
        }

        // The relation id the picture had in the drawing it was read from (kept when written back).
        public string RelationId { get; set; }

        public string Macro { get; set; }

        public int CropTopOffset { get; set; }
        public int CropBottomOffset { get; set; }
        public int CropLeftOffset { get; set; }
        public int CropRightOffset { get; set; }

        // Recolouring (a:clrChange from/to); Color.Empty when there is none.
        public Color ColorFrom { get; set; }
        public Color ColorTo { get; set; }

        // VML image data gain and black level, as written.
        public string Gain { get; set; }
        public string Blacklevel { get; set; }

        public bool IsDDE { get; set; }
        public bool IsCamera { get; set; }
        public string RefRange { get; set; }

        internal Stream ShapePropertiesStream { get; set; }
        internal Stream BlipSubNodesStream { get; set; }
        internal Stream SourceRectStream { get; set; }

        [CLSCompliant(false)]
        internal override bool ParseOption(OptionTable.OptionEntry option)
        {
            if ((int)option.Id == BlipIdOption)
            {
                m_blipId = option.Value;
                return true;
            }
            return base.ParseOption(option);
        }

        internal override OptionTable SerializeOptions(EscherRecord parent)
        {
            OptionTable options = base.SerializeOptions(parent);
            if (m_blipId > 0)
            {
                OptionTable.OptionEntry entry = new OptionTable.OptionEntry();
                entry.Id = (MsoOptions)BlipIdOption;
                entry.Value = m_blipId;
                entry.HasBlipId = true;
                entry.IsComplex = false;
                options.InsertSorted(entry);
            }
            return options;
        }
    }
}
