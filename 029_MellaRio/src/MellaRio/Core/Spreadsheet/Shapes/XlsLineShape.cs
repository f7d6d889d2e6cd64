/*
 * Models a line shape in a spreadsheet drawing and writes it out as drawing records. One
 * constructor sets defaults for a new line, and the other reads the horizontal and vertical flip
 * flags from a parsed shape record. Colour, arrowheads, dash, style, transparency and weight are
 * passed through to the inherited Line object and are not stored here. Before saving,
 * OnPrepareForSerialization must replace the inner shape record, because SerializeShape then adds
 * that record to a new shape container. Clone can also register the copy in its worksheet's line
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Spreadsheet.Shapes
{
    public class XlsLineShape : XlsShape, ILineShape
    {
        /// <summary>
        /// Holds the same value as the instance number that OnPrepareForSerialization writes to the
        /// shape record.
        /// </summary>
        private const int DEFAULT_INST_VALUE = 202;
        private float[] m_arrAdjustValAr;
        /// <summary>
        /// Holds the same value as the version number that OnPrepareForSerialization writes to the
        /// shape record.
        /// </summary>
        private const int DEFAULT_VERSION_VALUE = 2;
        internal const string lineProgId = "Forms.Line.1";

        private Dictionary<string, FillFormat> m_styleProperties;
        private float m_predefinedLine;
        private string m_textFieldId;
        private string m_textFieldType;
        private bool m_flipHorizontal;
        private bool m_flipVertical;

        /// <summary>
        /// Default bounds, also set again by the parsing constructor. New lines and loaded lines
        /// therefore start from the same rectangle.
        /// </summary>
        private Rectangle coordiantes = new Rectangle(0, 1, 2076450, 1557338);
        private Point m_startPoint;
        private Point m_endPoint;
        private long[] m_wpAdjustValues;
        private bool m_flag;
        private int m_value;
        private string m_text;
        /// <summary>
        /// Stored on a scale where 100000 is the full range, so 50000 is the midpoint.
        /// MiddleOffsetPercent converts to and from this scale.
        /// </summary>
        private int m_middleOffset = 50000;
        private LineShapeType m_lineShapeType;

        public bool FlipH
        {
            get { return m_flipHorizontal; }
            set { m_flipHorizontal = value; }
        }

        public bool FlipV 
        {
            get { return m_flipVertical; }
            set { m_flipVertical = value; } 
        }

        public Rectangle Coordinates2007
        {
            get { return coordiantes; }
            set { coordiantes = value; }
        }
        #region Properties
        internal Dictionary<string, FillFormat> StyleProperties
        {
            get
            {
                // Creates the dictionary on first read, so callers can add entries without
                // checking for null.
                if (m_styleProperties == null)
                    m_styleProperties = new Dictionary<string, FillFormat>();
                return m_styleProperties;
            }
            set { m_styleProperties = value; }
        }

        public bool HasStyleProperties
        {
            get
            {
                // Reads the field directly instead of the property, so checking for style entries
                // never creates an empty dictionary.
                if (m_styleProperties != null && m_styleProperties.Count > 0)
                    return true;
                return false;
            }
        }

        public string TextFieldId
        {
            get { return m_textFieldId; }
            set { m_textFieldId = value; }
        }

        public string TextFieldType
        {
            get { return m_textFieldType; }
            set { m_textFieldType = value; }
        }
        /// <summary>
        /// Gets and sets the start point of the line.
        /// </summary>
        public Point StartPoint
        {
            get { return m_startPoint; }
            set { m_startPoint = value; }
        }
        /// <summary>
        /// Gets and sets the end point of the line.
        /// </summary>
        public Point EndPoint
        {
            get { return m_endPoint; }
            set { m_endPoint = value; }
        }
        /// <summary>
        /// Gets and sets the color of the shape's line.
        /// </summary>
        public Color Color
        {
            // Colour and the properties below have no fields of their own. Each get and set goes
            // straight to the inherited Line object.
            get { return Line.ForeColor; }
            set { Line.ForeColor = value; }
        }
        /// <summary>
        /// Gets and sets the begin arrow head style.
        /// </summary>
        public ShapeArrowStyleType BeginArrowHeadStyle
        {
            get { return this.Line.BeginArrowHeadStyle; }
            set { this.Line.BeginArrowHeadStyle = value; }
        }
        /// <summary>
        /// Gets and sets the begin arrowhead length.
        /// </summary>
        public ShapeArrowLengthType BeginArrowheadLength
        {
            get { return this.Line.BeginArrowheadLength; }
            set { this.Line.BeginArrowheadLength = value; }
        }
        /// <summary>
        /// Gets and sets the begin arrowhead width.
        /// </summary>
        public ShapeArrowWidthType BeginArrowheadWidth
        {
            get { return this.Line.BeginArrowheadWidth; }
            set { this.Line.BeginArrowheadWidth = value; }
        }

        /// <summary>
        /// Gets and sets the end arrow head style.
        /// </summary>
        public ShapeArrowStyleType EndArrowHeadStyle
        {
            get { return this.Line.EndArrowHeadStyle; }
            set { this.Line.EndArrowHeadStyle = value; }
        }
        /// <summary>
        /// Gets and sets the end arrow head length.
        /// </summary>
        public ShapeArrowLengthType EndArrowheadLength
        {
            get { return this.Line.EndArrowheadLength; }
            set { this.Line.EndArrowheadLength = value; }
        }
        /// <summary>
        /// Gets and sets the end arrow head width.
        /// </summary>
        public ShapeArrowWidthType EndArrowheadWidth
        {
            get { return this.Line.EndArrowheadWidth; }
            set { this.Line.EndArrowheadWidth = value; }
        }
        /// <summary>
        /// Gets the dash line style.
        /// </summary>
        public ShapeDashLineStyleType DashStyle
        {
            get { return this.Line.DashStyle; }
            set { this.Line.DashStyle = value; }
        }

        /// <summary>
        /// Gets the style of the shape's line.
        /// </summary>
        public ShapeLineStyleType Style
        {
            get { return this.Line.Style; }
            set { this.Line.Style = value; }
        }

        /// <summary>
        /// Gets the transparency of the shape's line.
        /// </summary>
        public double Transparency
        {
            get { return this.Line.Transparency; }
            set { this.Line.Transparency = value; }
        }

        /// <summary>
        /// Gets the weight of the shape's line.
        /// </summary>
        public double Weight
        {
            get { return this.Line.Weight; }
            set { this.Line.Weight = value; }
        }

        public int MiddleOffset
        {
            get { return m_middleOffset; }
            set { m_middleOffset = value; }
        }

        public double MiddleOffsetPercent
        {
            //Note: the value range is from 0% to 100%, in code, 0% is equal to 0, 100% is equal to 100000.
            get { return m_middleOffset / 100000d; }
            // Multiplies by 100000 and truncates the result to an int. For example, 0.333333
            // becomes 33333, not 33333.3.
            set { m_middleOffset = (int)(value * 100000); }
        }

        public LineShapeType LineShapeType
        {
            get { return m_lineShapeType; }
            set { m_lineShapeType = value; }
        }
        #endregion

        #region Constructors
        internal XlsLineShape(IApplicationContext book, object parent)
            : base(book, parent)
        {
            // Sets two flags inherited from the base class before the shape type and line colours
            // are assigned.
            m_bSupportOptions = true;
            m_bUpdateLineFill = false;
            ShapeType = ExcelShapeType.Line;
            // A new line starts black on a transparent background, so it is visible even before
            // any colour is set.
            this.Line.ForeColor = PresetColors.Black;
            this.Line.BackColor = PresetColors.Transparent;
        }
        #endregion

        #region Serialization

        [CLSCompliant(false)]
        internal XlsLineShape(IApplicationContext book, object parent, SpContainerRecord drawingGroup, ExcelParseOptions Options)
            : base(book, parent, drawingGroup, Options)
        {
            // Restores the same bounds and middle offset as the field initialisers, so parsed
            // shapes begin from the same defaults as new ones.
            coordiantes = new Rectangle(0, 1, 2076450, 1557338);
            m_middleOffset = 50000;
            ShapeType = ExcelShapeType.Line;
            // Reads the flip flags only when the base constructor produced an inner shape record.
            // Otherwise they stay false.
            if (this.InnerSpRecord != null)
            {
                FlipH = this.InnerSpRecord.IsFlipHorizontal;
                FlipV = this.InnerSpRecord.IsFlipVertical;
            }
        }

		/// <summary>
        /// Called before serialization of object. Descendants should fill all 
        /// private variables with their values there.
        /// </summary>
        protected override void OnPrepareForSerialization()
        {
            // Replaces any parsed shape record with a new one from the registry. Only the version,
            // instance and anchor flags set here are written to it.
            this.InnerSpRecord = (ShapeRecord3)RecordRegistry.GetRecord(MsoRecords.msofbtSp);
            this.InnerSpRecord.Version = 2;
            this.InnerSpRecord.Instance = 202;
            this.InnerSpRecord.HasAnchor = true;
            this.InnerSpRecord.HasSpt = true;
        }

        [CLSCompliant(false)]
        internal override void SerializeShape(SpgrContainerRecord spgrContainer)
        {
            // A null group container is rejected before any records are created.
            if (spgrContainer == null)
                throw new ArgumentNullException();

            SpContainerRecord spContainer = 
                (SpContainerRecord)RecordRegistry.GetRecord(MsoRecords.msofbtSpContainer);
            ObjectDataContainer spOptions = 
                (ObjectDataContainer)RecordRegistry.GetRecord(MsoRecords.msofbtClientData);
            CmoSubRecord obj = null;
            // Without an existing OBJ record, builds a new one. It holds a common-object subrecord
            // marked as text, printable, locked and default-sized, followed by an end subrecord.
            if (Obj == null)
            {
                ObjRecord2 tObject = 
                    (ObjRecord2)RecordFactory.CreateRecord(TBIFFRecord.OBJ);
                obj = new CmoSubRecord();
                obj.ObjectType = TObjType.otText;
                obj.IsPrintable = true;
                obj.IsLocked = true;
                obj.IsDefaultSize = true;
                EndSubRecord endRecord = new EndSubRecord();
                tObject.AddSubRecord(obj);
                tObject.AddSubRecord(endRecord);
                spOptions.AddRecord(tObject);
            }
            else
            {
                // Reuses the existing OBJ record, treats its first subrecord as the common-object
                // record, and adds that OBJ record to the client data.
                obj = Obj.GetSubRecords()[0] as CmoSubRecord;
                spOptions.AddRecord(Obj);
            }

            // Keeps a positive earlier object id. Otherwise it takes the workbook's current object
            // id. Either value is cast to ushort, so ids above 65535 wrap.
            if (OldObjId > 0)
            {
                obj.ObjectId = (ushort)OldObjId;
            }
            else
            {
                obj.ObjectId = (ushort)ParentWorkbook.CurrentObjectId;
            }
            // The inner shape record goes in first, so OnPrepareForSerialization must already have
            // run.
            spContainer.AddChild(this.InnerSpRecord);
            // The option table is built from the shape's own settings. It is added only when it
            // has at least one entry, so an empty table is never added.
            OptionTable tOptData = SerializeOptions(spContainer);
            if (tOptData.EntryArray.Length > 0)
            {
                spContainer.AddChild(tOptData);
            }
            // After the shape record and any options, the anchor and then the client data are
            // appended. The finished container is then added to the group.
            spContainer.AddChild(ClientAnchor);
            spContainer.AddChild(spOptions);
            spgrContainer.AddChild(spContainer);
        }

        #endregion

        #region ICloneParent Members

        public override IShape Clone(object parent, Dictionary<string, string> hashNewNames, Dictionary<int, int> dicFontIndexes, bool addToCollections)
        {
            // The base class does the copying. The cast relies on it returning an XlsLineShape for
            // a line.
            XlsLineShape tempShape = (XlsLineShape)base.Clone(parent, hashNewNames, dicFontIndexes, addToCollections); 
            // The copy joins its worksheet's line collection only when the caller asks for it.
            // Otherwise it stays unregistered.
            if (addToCollections)
            {
                tempShape.Worksheet.TypedLines.AddLine(tempShape);
            }
            return tempShape;
        }

        #endregion

    }
}
