using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Collections;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records.Formula;

namespace MellaRio.Core.Spreadsheet.Shapes
{
#pragma warning disable 1591 // disable warning "Missing XML comment for visible type or member"
    public partial class XlsShape : XlsObject, IShape, IDisposable, ICloneParent, INamedObject
    {
        #region Const
        protected const int DEF_SIZETEXTTOFITSHAPE_FALSE_VALUE = 524296;
        protected const int DEF_SIZETEXTTOFITSHAPE_TRUE_VALUE = 655370;
        protected const int DEF_NOFILLHITTEST_VALUE = 1048592;

        internal const int ColumnWidthUnits = 1024;
        internal const int RowHeightUnits = 256;

        internal const double TransparencyScale = 655;
        internal const double MaxFixedPoint = 65500;
        internal const double EmuPerPoint = 12700;

        protected readonly static Color DEF_FORE_COLOR = PresetColors.White;
        protected readonly static Color DEF_BACK_COLOR = PresetColors.White;
        #endregion

        private static readonly MsoOptions[] s_fillOptions = new MsoOptions[]{ MsoOptions.FillType, MsoOptions.ForeColor, MsoOptions.BackColor, MsoOptions.NoFillHitTest};
        private static readonly MsoOptions[] s_lineOptions = new MsoOptions[]{ MsoOptions.NoLineDrawDash, MsoOptions.LineStyle, MsoOptions.LineWeight, MsoOptions.LineDashStyle, MsoOptions.ContainRoundDot,
                                                                    MsoOptions.LineTransparency, MsoOptions.LineColor, MsoOptions.LineBackColor, MsoOptions.ContainLinePattern, MsoOptions.LinePattern,
                                                                    MsoOptions.LineStartArrow, MsoOptions.LineEndArrow, MsoOptions.StartArrowLength, MsoOptions.EndArrowLength, MsoOptions.StartArrowWidth,
                                                                    MsoOptions.EndArrowWidth};

        #region Fields
        protected bool m_bSupportOptions = false;

        private String _name = String.Empty,
                      _alternativeText = String.Empty;

        private EscherRecord _record;
        private XlsWorkbook _book;
        private ExcelShapeType _iShapeType;

        protected ShapeCollectionBase m_shapes;

        private ShapeRecord3 _innerRecord;
        private ClientAnchor2 _clientAnchor;
        private OptionTable _options;
        private ObjRecord2 _obj;

        private Rectangle _bounds = new Rectangle();

        private XlsShapeFill _fill;

        private XlsShapeLineFormat _lineFormat;

        protected bool m_bUpdateLineFill = true;

        private Boolean _bAutoSize;

        private Stream _xmlDataStream, _xmlTypeStream;

        private NamedFlag _imageRelation;
        private string _imageRelationId;

        private bool m_bUpdatePositions = true;

        private bool _bVmlShape;

        private int _shapeId;

        /// <summary>
        /// Contains the formula text for when the shape is clicked on
        /// </summary>
        private Ptg[] _onActionPtgs;

        private bool _bVisible = true;

        private ChartShadow _shadow;
        private Format3D _threeDFormat;

        private bool _bAutoShape;

        private List<XlsShape> _childShapes;
        private ChildAnchorRecord _childAnchor;
        private GroupShapeRecord _modelInnerRecord;
        private Dictionary<string, string> _styleProperties;
        private bool _isHyperlink;

        private int m_iRotation;

        private bool _hasBorder;
        private bool _isRelative;

        internal List<Stream> xmlStreams;
        internal List<Stream> typeStreams;
        internal List<Stream> blobStreams;
        internal List<Stream> extraStreams;
        internal Dictionary<int, List<int>> relationIndexMap;
        internal bool isInitialized;
        #endregion

        #region Constructors

        internal XlsShape(IApplicationContext application, object parent)
            : base(application, parent)
        {
            SetParents();
            AttachEvents();
            _hasBorder = false;

            if (m_shapes.Worksheet == null)
                m_bUpdatePositions = false;

            _clientAnchor = (ClientAnchor2)RecordRegistry.GetRecord(MsoRecords.msofbtClientAnchor);
        }

        internal XlsShape(IApplicationContext application, object parent, XlsShape srcShape)
            : this(application, parent)
        {
            m_bIsDisposed = srcShape.m_bIsDisposed;

            m_bSupportOptions = srcShape.m_bSupportOptions;
            _bounds = srcShape._bounds;
            _iShapeType = srcShape._iShapeType;
            _alternativeText = srcShape._alternativeText;
            _name = srcShape._name;
            EscherRecord record = srcShape._record;
            if (record != null)
                _record = (EscherRecord)ArrayCloner.CloneInContext(record, null);
            else if (srcShape._innerRecord != null)
                _innerRecord = (ShapeRecord3)ArrayCloner.CloneInContext(srcShape._innerRecord, null);
            CloneClientAnchor(srcShape._clientAnchor);

            _obj = (ObjRecord2)ArrayCloner.CloneObject(srcShape._obj);
        }

        internal XlsShape(IApplicationContext application, object parent, EscherRecord[] msoRecords, int start)
            : this(application, parent)
        {
            _record = (SpContainerRecord)msoRecords[start];

            Parse();
        }

        internal XlsShape(IApplicationContext application, object parent, SpContainerRecord msoRecord)
            : this(application, parent, msoRecord, ExcelParseOptions.Default)
        {
        }

        internal XlsShape(IApplicationContext application, object parent, SpContainerRecord msoRecord, ExcelParseOptions options)
            : this(application, parent)
        {
            _record = msoRecord;

            Parse(options);
            this.m_bSupportOptions = true;
        }

        internal XlsShape(IApplicationContext application, object parent, EscherRecord msoRecord)
            : this(application, parent, msoRecord, ExcelParseOptions.Default)
        {
        }

        internal XlsShape(IApplicationContext application, object parent, EscherRecord msoRecord, ExcelParseOptions options)
            : this(application, parent)
        {
            _record = msoRecord;
        }
        #endregion

        #region Option writing helpers

#if MELLARIO_OPTIONCONTAINER_UNUSED // the option writers over IOptionContainer (declared nowhere) call only each other; built code writes options through WriteOption(OptionTable, ...) below
        [CLSCompliant(false)]
        internal static void WriteOption(IOptionContainer container, MsoOptions id, byte[] value)
        {
            WriteOption(container, id, value, (byte[])null, false);
        }

        [CLSCompliant(false)]
        internal static void WriteOption(IOptionContainer container, MsoOptions id, byte[] value, byte[] data, bool isBid)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            WriteOption(container, id, BitConverter.ToInt32(value, 0), data, isBid);
        }

        [CLSCompliant(false)]
        internal static void WriteOption(IOptionContainer container, MsoOptions id, int value)
        {
            WriteOption(container, id, value, (byte[])null, false);
        }

        [CLSCompliant(false)]
        internal static void WriteOption(IOptionContainer container, MsoOptions id, int value, byte[] data, bool isBid)
        {
            if (container == null)
                throw new ArgumentNullException("container");

            OptionTable.OptionEntry option = new OptionTable.OptionEntry();
            option.Id = id;
            option.Value = (uint)value;
            option.HasBlipId = isBid;
            option.IsComplex = false;

            if (data != null)
            {
                option.IsComplex = true;
                option.Data = data;
                option.Value = (uint)data.Length;
            }

            container.AddOption(option);
        }
#endif
        #endregion

        #region Vitrual Methods

        protected virtual void CreateDefaultFillLineFormats()
        {
        }
        #endregion

        #region Internal methods

        private void Parse()
        {
            Parse(ExcelParseOptions.Default);
        }

        private void Parse(ExcelParseOptions options)
        {
            _iShapeType = ExcelShapeType.Unknown;

            SpContainerRecord container = _record as SpContainerRecord;
            CreateDefaultFillLineFormats();

            if (container == null)
                return;

            List<EscherRecord> records = container.GetChildList();
            for (int i = 0, length = records.Count; i < length; i++)
            {
                EscherRecord rec = records[i];
                MsoRecords type = rec.MsoType;

                if (type == MsoRecords.msofbtSpgrContainer)
                {
                    ParseShapeGroupContainer((SpgrContainerRecord)rec);
                    continue;
                }

                switch (type)
                {
                    case MsoRecords.msofbtSpgr:
                        ParseShapeGroup((GroupShapeRecord)rec);
                        break;
                    case MsoRecords.msofbtSp:
                        ParseShape((ShapeRecord3)rec);
                        break;
                    case MsoRecords.msofbtOPT:
                        if (m_bUpdateLineFill)
                        {
                            ParseOptions((OptionTable)rec);
                        }
                        else
                        {
                            OptionTable optionTable = rec as OptionTable;
                            _options = optionTable;
                            ExtractOptions(optionTable);
                        }
                        break;
                    case MsoRecords.msofbtClientAnchor:
                        ParseClientAnchor((ClientAnchor2)rec);
                        break;
                    case MsoRecords.msofbtClientData:
                        ParseClientData((ObjectDataContainer)rec, options);
                        break;
                    case MsoRecords.msofbtChildAnchor:
                        ParseChildAnchor((ChildAnchorRecord)rec);
                        break;
                    default:
                        ParseOtherRecords(rec, options);
                        break;
                }
            }

            if (ID != 0)
                _shapeId = ID;
        }

        internal virtual void ParseClientData(ObjectDataContainer clientData, ExcelParseOptions options)
        {
            _obj = clientData.ClientData();
            List<ObjSubRecord> records = _obj.GetSubRecords();
            ObjSubRecord record;

            _book.CurrentObjectId = Math.Max(_book.CurrentObjectId, (int)(records[0] as CmoSubRecord).ObjectId);

            int i = 1, length = records.Count;
            for (; i < length; i++)
            {
                record = records[i];
                if (record.SubRecordType == TObjSubRecordType.ftMacro)
                {
                    MacroSubRecord macro = (MacroSubRecord)record;
                    this._onActionPtgs = macro.MacroFormula();
                    return;
                }
            }
        }

        internal virtual void ParseOtherRecords(EscherRecord subRecord, ExcelParseOptions options)
        {
        }

        private void ParseOptions(OptionTable options)
        {
            if (options == null)
                throw new ArgumentNullException("options");

            _options = options;
            OptionTable.OptionEntry[] entries = options.EntryArray;

            for (int j = 0, i = entries.Length; j < i; j++)
            {
                ParseOption(entries[j]);
            }
        }

        private bool ParseFillStyle(OptionTable.OptionEntry option)
        {
            if (_fill == null && Array.IndexOf(s_fillOptions, option.Id) >= 0)
            {
                _fill = new XlsShapeFill((ExcelObjectFactory)ReservedHandle, this);
            }

            if (_fill == null)
                return false;

            return _fill.ParseOption(option);
        }

        private bool ParseLineFormat(OptionTable.OptionEntry option)
        {
            if (_lineFormat == null && Array.IndexOf(s_lineOptions, option.Id) >= 0)
                _lineFormat = new XlsShapeLineFormat(AppImplementation, this);

            if (_lineFormat == null)
                return false;

            return _lineFormat.ParseOption(option);
        }

        [CLSCompliant(false)]
        internal virtual bool ParseOption(OptionTable.OptionEntry option)
        {
            if (ParseFillStyle(option))
                return true;

            if (ParseLineFormat(option))
                return true;

            MsoOptions type = option.Id;
            if (type == MsoOptions.SizeTextToFitShape)
            {
                _bAutoSize = option.Value == 655370u;
                return true;
            }

            switch (type)
            {
                case MsoOptions.ShapeName:
                    _name = ReadString(option);
                    return true;
                case MsoOptions.AlternativeText:
                    _alternativeText = ReadString(option);
                    break;
            }

            return false;
        }

        internal virtual void ParseShape(ShapeRecord3 shapeRecord)
        {
            if (shapeRecord == null)
                throw new ArgumentNullException("shapeRecord");

            _innerRecord = (ShapeRecord3)shapeRecord.Clone();
        }

        internal virtual void ParseClientAnchor(ClientAnchor2 clientAnchor)
        {
            if (clientAnchor == null)
                throw new ArgumentNullException("clientAnchor");

            _clientAnchor = clientAnchor;

            if (!_clientAnchor.IsShortForm())
            {
                EvaluateTopLeftPosition();
                UpdateHeight();
                UpdateWidth();
            }
        }

        protected virtual void SetParents()
        {
            m_shapes = FindParent(typeof(ShapeCollectionBase), true) 
                as ShapeCollectionBase;

            if (m_shapes == null)
                throw new ArgumentNullException("_shapes");

            _book = m_shapes.Workbook;
        }

        protected void AttachEvents()
        {
            XlsWorksheet worksheet = m_shapes.WorksheetBase 
                as XlsWorksheet;
            if (worksheet != null)
            {
                (_book.Styles[ExtendedFormatRecord.DEF_STYLE_XF_INDEX].Font as FontWrapper).AfterChangeEvent += new EventHandler(OnDrawingFontAfterChange);

                worksheet.ColumnWidthChanged += new XlsEventHandler(OnColumnWidthChanged);

                worksheet.RowHeightChanged += new XlsEventHandler(OnRowHeightChanged);
            }
        }

        protected void DetachEvents()
        {
            XlsWorksheet worksheet = m_shapes.WorksheetBase 
                as XlsWorksheet;

            if (worksheet != null)
            {
                if (_book.Styles.Count > ExtendedFormatRecord.DEF_STYLE_XF_INDEX)
                    (_book.Styles[ExtendedFormatRecord.DEF_STYLE_XF_INDEX].Font as FontWrapper).AfterChangeEvent -= new EventHandler(OnDrawingFontAfterChange);

                worksheet.ColumnWidthChanged -= new XlsEventHandler(OnColumnWidthChanged);
                worksheet.RowHeightChanged -= new XlsEventHandler(OnRowHeightChanged);
            }
        }

        internal virtual void ParseShapeGroup(GroupShapeRecord shapeGroup)
        {
            _modelInnerRecord = shapeGroup;
        }

        internal virtual void ParseShapeGroupContainer(SpgrContainerRecord subRecord)
        {
        }

        internal virtual void ParseChildAnchor(ChildAnchorRecord childAnchor)
        {
            if (childAnchor == null)
            {
                throw new ArgumentNullException("childAnchor");
            }

            _childAnchor = childAnchor;
        }

        /// <summary>
        /// Separates the color data from the option value
        /// </summary>
        /// <param name="option">Option containing the color</param>
        /// <returns>Color, in Color</returns>
        internal Color ReadColor(OptionTable.OptionEntry option)
        {
            Byte[] bytes = BitConverter.GetBytes(option.Value);

            if (bytes[3] == 8)
            {
                ExcelColors xc = (ExcelColors)bytes[0];
                return _book.GetPaletteColor(xc);
            }
            else
                return Color.FromArgb(0, (int)bytes[0], (int)bytes[1],
                    bytes[2]);
        }

        internal string ReadString(OptionTable.OptionEntry option)
        {
            if (option == null)
                throw new ArgumentNullException("option");

            Byte[] bytes = option.Data;

            string strRet = null;

            if (bytes != null && bytes.Length > 0)
            {
                strRet = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
                strRet = strRet.Substring(0, strRet.Length - 1);
            }

            return strRet;
        }

        private void ExtractOptions(OptionTable options)
        {
            if (options == null)
                throw new ArgumentNullException("options");

            IList<OptionTable.OptionEntry> records = options.Entries;
            int i = 0, nCount = records.Count;
            OptionTable.OptionEntry option;
            for (; i < nCount; i++)
            {
                option = records[i];
                ExtractNecessaryOption(option);
            }
        }

        [CLSCompliant(false)]
        internal virtual bool ExtractNecessaryOption(OptionTable.OptionEntry option)
        {
            if (option == null)
                throw new ArgumentNullException("option");

            MsoOptions num = option.Id;

            if (num == MsoOptions.SizeTextToFitShape)
            {
                _bAutoSize = (option.Value == 655370u);
                return true;
            }

            switch (num)
            {
                case MsoOptions.ShapeName:
                    _name = ReadString(option);
                    return true;
                case MsoOptions.AlternativeText:
                    _alternativeText = ReadString(option);
                    return true;
            }
            return false;
        }
        #endregion

        #region Properties

        #region IShape Members

        public ResizeBehaveType ResizeBehave
        {
            get
            {
                if (this is XlsComboBoxShape || this is CommentShape || this is RadioButton)
                {
                    if (IsMoveWithCell && IsSizeWithCell)
                    {
                        IsMoveWithCell = false;
                        IsSizeWithCell = false;
                    }
                }

                if (IsMoveWithCell)
                {
                    if (IsSizeWithCell)
                        return ResizeBehaveType.MoveAndResize;
                    else
                        return ResizeBehaveType.MoveNotResize;
                }

                if (IsSizeWithCell)
                {
                    IsMoveWithCell = false;
                    IsSizeWithCell = false;
                }

                return ResizeBehaveType.FreeFloating;
            }

            set
            {
                if (value == ResizeBehaveType.MoveAndResize)
                {
                    if (!(this is XlsComboBoxShape || this is CommentShape || this is RadioButton))
                    {
                        IsMoveWithCell = true;
                        IsSizeWithCell = true;
                    }
                }
                else if (value == ResizeBehaveType.MoveNotResize)
                {
                    IsMoveWithCell = true;
                    IsSizeWithCell = false;
                }
                else
                {
                    IsMoveWithCell = false;
                    IsSizeWithCell = false;
                }
            }
        }

        public int Height
        {
            get
            {
                return _bounds.Height;
            }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("Height");

                if (_bounds.Height != value)
                {
                    _bounds.Height = value;
                    UpdateBottomRow();
                }
            }
        }

        /// <summary>
        /// Gets shape's inner identificator
        /// </summary>
        public int ID
        {
            get
            {
                SpContainerRecord container = _record as SpContainerRecord;

                if (container != null)
                {
                    ShapeRecord3 shapeRecord = container.GetChildList()[0] as ShapeRecord3;
                    if (shapeRecord != null)
                        return shapeRecord.ShapeId;
                }

                if (_shapeId > 0)
                {
                    return _shapeId;
                }
                else
                {
                    return 0;
                }
            }
        }

        public IFormat3D ThreeD
        {
            get
            {
                if (_threeDFormat == null)
                {
                    _threeDFormat = new Format3D(AppImplementation, this);
                }

                return _threeDFormat;
            }
        }

        public IShadow Shadow
        {
            get
            {
                if (_shadow == null)
                {
                    _shadow = new ChartShadow(AppImplementation, this);
                }
                return _shadow;
            }
        }

        public int Left
        {
            get
            {
                return _bounds.X;
            }
            set
            {
                if (_bounds.X != value)
                {
                    _bounds.X = value;
                    UpdateLeftColumn();
                    UpdateRightColumn();
                }
            }
        }

        internal bool EnableAlternateContent
        {
            get
            {
                return _bAutoShape;
            }
            set
            {
                _bAutoShape = value;
            }
        }

        public virtual String Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public int Top
        {
            get
            {
                return _bounds.Y;
            }
            set
            {
                if (_bounds.Y != value)
                {
                    _bounds.Y = value;
                    UpdateTopRow();
                    UpdateBottomRow();
                }
            }
        }

        public int Width
        {
            get
            {
                return _bounds.Width;
            }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("Width");

                if (_bounds.Width != value)
                {
                    _bounds.Width = value;
                    UpdateRightColumn();
                }
            }
        }

        public ExcelShapeType ShapeType
        {
            get
            {
                return _iShapeType;
            }
            set
            {
                _iShapeType = value;
            }
        }

        public Boolean Visible
        {
            get
            {
                return _bVisible;
            }
            set
            {
                _bVisible = value;
            }
        }

        public string AlternativeText
        {
            get
            {
                return _alternativeText;
            }
            set
            {
                _alternativeText = value;
            }
        }

        /// <summary>
        /// Specifies whether the shape
        /// is to move with the underlying anchor or not
        /// </summary>
        protected internal bool IsMoveWithCell
        {
            get
            {
                return ClientAnchor.GetSizeWithCells();
            }
            set
            {
                ClientAnchor.SetSizeWithCells(value);
            }
        }

        /// <summary>
        /// Specifies whether the shape
        /// is to be resized with anchorcell
        /// </summary>
        protected internal bool IsSizeWithCell
        {
            get
            {
                return ClientAnchor.GetMoveWithCells();
            }
            set
            {
                ClientAnchor.SetMoveWithCells(value);
            }
        }

        public IShapeFill Fill
        {
            get
            {
                if (!m_bSupportOptions)
                {
                    throw new NotSupportedException("The current shape does not support fill.");
                }

                if (!m_bUpdateLineFill)
                {
                    CreateFillLineRecords(_options);
                    return _fill;
                }

                if (_fill == null)
                {
                    _fill = new XlsShapeFill((ExcelObjectFactory)ReservedHandle, this);
                }

                return _fill;
            }
        }

        public IShapeLineFormat Line
        {
            get
            {
                if (this.m_bSupportOptions)
                {
                    if (!m_bUpdateLineFill)
                    {
                        CreateFillLineRecords(_options);
                        return _lineFormat;
                    }
                    else if (_lineFormat == null)
                    {
                        _lineFormat = new XlsShapeLineFormat((ExcelObjectFactory)ReservedHandle, this);

                        return _lineFormat;
                    }
                    else
                    {
                        return _lineFormat;
                    }
                }
                else
                {
                    throw new NotSupportedException("The current shape does not support fill.");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether size the text box automatically.
        /// </summary>
        public Boolean AutoSize
        {
            get
            {
                return _bAutoSize;
            }
            set
            {
                _bAutoSize = value;
            }
        }

        /// <summary>
        /// Specifies xml stream of this shape.
        /// </summary>
        public Stream XmlDataStream
        {
            get
            {
                return _xmlDataStream;
            }
            set
            {
                _xmlDataStream = value;
            }
        }

        /// <summary>
        /// Specifies xml type stream of this shape.
        /// </summary>
        public Stream XmlTypeStream
        {
            get
            {
                return _xmlTypeStream;
            }
            set
            {
                _xmlTypeStream = value;
            }
        }

        public bool VmlShape
        {
            get { return _bVmlShape; }
            set { _bVmlShape = value; }
        }

        /// <summary>
        /// Gets or sets the value of MACRO connected with this shape.
        /// </summary>
        public string OnAction
        {
            get
            {
                if (_onActionPtgs == null)
                    return null;

                return _book.FormulaUtil.ToFormulaString(_onActionPtgs);
            }

            set
            {
                if (value != null)
                    _onActionPtgs = _book.FormulaUtil.ParseFormulaString(value);
                else
                    _onActionPtgs = null;
            }
        }

        internal string ImageRelationId
        {
            get { return _imageRelationId; }
            set { _imageRelationId = value; }
        }

        internal NamedFlag ImageRelation
        {
            get { return _imageRelation; }
            set { _imageRelation = value; }
        }

        public int Rotation
        {
            get
            {
                return m_iRotation;
            }
            set
            {
                m_iRotation = value;
            }
        }

        #endregion

        public bool IsRelative
        {
            get { return _isRelative; }
            set { _isRelative = value; }
        }

        internal bool HasBorder
        {
            get { return _hasBorder; }
            set { _hasBorder = value; }
        }

        protected internal IWorkbook Workbook
        {
            get { return _book; }
        }

        protected internal XlsWorkbook ParentWorkbook
        {
            get { return _book; }
        }

        protected internal ShapeCollectionBase ParentShapes
        {
            get { return m_shapes; }
        }

        protected internal XlsWorksheetBase Worksheet
        {
            get { return m_shapes.WorksheetBase; }
        }

        internal ObjRecord2 Obj
        {
            get { return _obj; }
        }

        internal ClientAnchor2 ClientAnchor
        {
            get { return _clientAnchor; }
        }

        public int TopRow
        {
            get
            {
                return ClientAnchor.GetLeftColumn() + 1;
            }
            set
            {
                ClientAnchor.SetLeftColumn(value - 1);
                if (m_bUpdatePositions)
                    OnTopAnchorChanged();
            }
        }

        public int LeftColumn
        {
            get
            {
                return ClientAnchor.GetRightColumn() + 1;
            }
            set
            {
                ClientAnchor.SetRightColumn(value - 1);
                if (m_bUpdatePositions)
                    OnLeftAnchorChanged();
            }
        }

        public int BottomRow
        {
            get
            {
                return ClientAnchor.GetTopRow() + 1;
            }
            set
            {
                ClientAnchor.SetTopRow(value - 1);
                if (m_bUpdatePositions)
                    UpdateHeight();
            }
        }

        public int RightColumn
        {
            get
            {
                return ClientAnchor.GetBottomRow() + 1;
            }
            set
            {
                ClientAnchor.SetBottomRow(value - 1);
                if (m_bUpdatePositions)
                    UpdateWidth();
            }
        }

        public bool IsGroup
        {
            get { return ChildShapes.Count > 0; }
        }

        public int TopRowOffset
        {
            get
            {
                return ClientAnchor.GetLeftOffset();
            }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");

                ClientAnchor.SetLeftOffset(value);
                EvaluateTopPosition();
                OnTopAnchorChanged();
            }
        }

        public int LeftColumnOffset
        {
            get
            {
                return ClientAnchor.GetRightOffset();
            }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");

                ClientAnchor.SetRightOffset(value);
                EvaluateLeftPosition();
                OnLeftAnchorChanged();
            }
        }

        public int BottomRowOffset
        {
            get
            {
                return ClientAnchor.GetTopOffset();
            }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");

                ClientAnchor.SetTopOffset(value);
                UpdateHeight();
            }
        }

        public int RightColumnOffset
        {
            get
            {
                return ClientAnchor.GetBottomOffset();
            }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");

                ClientAnchor.SetBottomOffset(value);
                EvaluateTopPositionOld();
                if (m_bUpdatePositions)
                    UpdateWidth();
            }
        }

        [CLSCompliant(false)]
        protected internal uint OldObjId
        {
            get
            {
                if (_obj != null)
                    return (_obj.GetSubRecords()[0] as CmoSubRecord).ObjectId;
                return 0u;
            }
            set
            {
                if (_obj != null)
                    (_obj.GetSubRecords()[0] as CmoSubRecord).ObjectId = (ushort)value;
            }
        }

        internal EscherRecord Record
        {
            get { return _record; }
        }

        internal ShapeRecord3 InnerSpRecord
        {
            get { return _innerRecord; }
            set { _innerRecord = value; }
        }

        public bool IsShortVersion
        {
            get { return _clientAnchor.IsShortForm(); }
            set { _clientAnchor.SetShortForm(value); }
        }

        public int ShapeCount
        {
            get
            {
                SpgrContainerRecord container = _record as SpgrContainerRecord;
                if (container == null)
                    return 1;
                return container.GetChildList().Count;
            }
        }

        public bool UpdatePositions
        {
            get { return m_bUpdatePositions; }
            set { m_bUpdatePositions = value; }
        }

        public virtual int Instance
        {
            get
            {
                if (_innerRecord == null)
                    return -1;
                return _innerRecord.Instance;
            }
        }

        public bool HasFill
        {
            get
            {
                return _fill != null;
            }
            set
            {
                if (!value)
                    _fill = null;
            }
        }

        public bool HasLineFormat
        {
            get
            {
                return _lineFormat != null;
            }
            set
            {
                if (!value)
                    _lineFormat = null;
            }
        }

        public int ShapeId
        {
            get { return _shapeId; }
            set { _shapeId = value; }
        }

        [CLSCompliant(false)]
        internal ShapeRecord3 ShapeRecord
        {
            get
            {
                if (_innerRecord == null)
                    _innerRecord = (ShapeRecord3)RecordRegistry.GetRecord(MsoRecords.msofbtSp);
                return _innerRecord;
            }
        }

#if MELLARIO_UNSETTLED_PIOGRBIT // read by nothing; the ftPioGrbit sub-record PioGrbitSubRecord is declared nowhere
        internal bool IsActiveX
        {
            get
            {
                PioGrbitSubRecord pioGrbit = (PioGrbitSubRecord)Obj.FindSubRecord(TObjSubRecordType.ftPioGrbit);
                if (pioGrbit != null)
                    return pioGrbit.IsActiveXControl();
                return false;
            }
        }
#endif

        internal Dictionary<string, string> StyleProperties
        {
            get
            {
                if (_styleProperties == null)
                    return new Dictionary<string, string>();
                return _styleProperties;
            }
            set
            {
                _styleProperties = value;
            }
        }

        internal bool IsHyperlink
        {
            get { return _isHyperlink; }
            set { _isHyperlink = value; }
        }

        private OptionTable ShapeOptions
        {
            get
            {
                if (_options == null)
                    _options = CreateDefaultOptions();
                return _options;
            }
        }

        internal List<XlsShape> ChildShapes
        {
            get
            {
                if (_childShapes == null)
                    _childShapes = new List<XlsShape>();
                return _childShapes;
            }
        }

        internal ChildAnchorRecord ChildAnchor
        {
            get { return _childAnchor; }
        }

        #endregion

        public void Remove()
        {
            OnDelete();
            m_shapes.Remove(this);
        }

        public void Scale(int scaleWidth, Int32 scaleHeight)
        {
            if (scaleWidth < 0)
                throw new ArgumentOutOfRangeException("scaleWidth");

            if (scaleHeight < 0)
                throw new ArgumentOutOfRangeException("scaleHeight");

            Width = (int)(Width * scaleWidth / 100d);
            Height = (int)(Height * scaleHeight / 100d);
        }

        internal virtual void GenerateDefaultName()
        {
            Name = CollectionExtended<IShape>.GenerateDefaultName((ICollection<IShape>)m_shapes, "Shape");
        }

        protected virtual void OnDelete()
        {
        }

        internal void SetObjRecord(ObjRecord2 obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            _obj = obj;
        }

        public virtual IShape Clone(object parent, Dictionary<string, string> hashNewNames, Dictionary<int, int> dicFontIndexes, bool addToCollections)
        {
            XlsShape result = (XlsShape)MemberwiseClone();
            result.SetParent(parent);
            result.SetParents();
            result.CopyFrom(this, hashNewNames, dicFontIndexes);
            result.CloneLineFill(this);

            if (addToCollections)
                result.m_shapes.AddShape(result);

            result.AttachEvents();
            result.OldObjId = 0u;
            return result;
        }

        public object Clone(object parent)
        {
            return Clone(parent, null, null, true);
        }

        protected internal virtual void CopyFrom(XlsShape xlsShape, Dictionary<string, string> hashNewNames, Dictionary<int, int> dicFontIndexes)
        {
            EscherRecord record = xlsShape._record;
            if (record != null)
                _record = (EscherRecord)record.Clone();

            CloneClientAnchor(xlsShape.ClientAnchor);
            _shapeId = xlsShape._shapeId;
        }
        
        #region Protected methods
        protected override void OnDispose()
        {
            base.OnDispose();
            DetachEvents();
        }

        internal void SerializeShapeTree(SpgrContainerRecord spgrContainer)
        {
            if (this.ChildShapes.Count > 0)
            {
                SerializeShape(spgrContainer, true);
            }
            else
                SerializeShape(spgrContainer);
        }

        internal void WriteShape(SpgrContainerRecord spgrContainer, bool isGroupShape)
        {
            SerializeShape(spgrContainer, isGroupShape);
        }

        internal virtual void SerializeShape(SpgrContainerRecord spgrContainer)
        {
            if (spgrContainer == null)
            {
                return;
            }

            spgrContainer.AddChild(_record);
        }

        internal virtual void SerializeShape(SpgrContainerRecord spgrContainer, bool isGroupShape)
        {
            List<XlsShape> childShapes = ChildShapes;

            if (childShapes.Count > 0)
            {
                this.Worksheet.TypedOptionButtons.UpdateGroups();
                SpgrContainerRecord groupContainer = (SpgrContainerRecord)RecordRegistry.GetRecord(MsoRecords.msofbtSpgrContainer);
                spgrContainer.AddChild(groupContainer);

                foreach (XlsShape childShape in childShapes)
                {
                    childShape.WriteShape(groupContainer, true);
                }
                return;
            }

            if (_record == null)
                return;

            spgrContainer.AddChild(_record);
        }

        private void SerializeOptionRecord(SpContainerRecord container)
        {
            if (container == null)
                throw new ArgumentNullException("container");

            if (_options == null)
                _options = CreateDefaultOptions();

            if (_iShapeType == ExcelShapeType.Unknown)
                return;

            if (m_bUpdateLineFill)
                _options = ApplyFillAndLine(_options);

            List<EscherRecord> records = container.GetChildList();
            for (int i = 0, count = records.Count; i < count; i++)
            {
                if (records[i] is OptionTable)
                {
                    records[i] = _options;
                    return;
                }
            }
        }

        internal OptionTable ApplyFillAndLine(OptionTable options)
        {
            if (options == null)
                throw new ArgumentNullException("options");

            if (_fill != null)
            {
                RemoveFillOptions(options);
                options = _fill.SerializeOptions(options);
            }

            if (m_bSupportOptions && _lineFormat != null)
            {
                _lineFormat.SerializeOptions(options);
            }

            SerializeCommentShadow(options);
            return options;
        }

        internal virtual OptionTable SerializeOptions(EscherRecord parent)
        {
            if (_options == null)
            {
                _options = CreateDefaultOptions();
            }
            return _options;
        }

        internal void WriteTextToFitOption(OptionTable options)
        {
            int value;
            if (_bAutoSize)
            {
                value = DEF_SIZETEXTTOFITSHAPE_TRUE_VALUE;
            }
            else
            {
                value = DEF_SIZETEXTTOFITSHAPE_FALSE_VALUE;
            }

            WriteOption(options, MsoOptions.SizeTextToFitShape, (uint)value);
        }

        internal void WriteNoFillHitTest(OptionTable options)
        {
            WriteOption(options, MsoOptions.NoFillHitTest, (uint)DEF_NOFILLHITTEST_VALUE);
        }

        internal OptionTable.OptionEntry AddOption(OptionTable options, MsoOptions msoOptions, uint value)
        {
            if (options == null)
                throw new ArgumentNullException("options");

            OptionTable.OptionEntry drawingOption = new OptionTable.OptionEntry();

            drawingOption.Id = msoOptions;
            drawingOption.Value = value;
            drawingOption.HasBlipId = false;
            drawingOption.IsComplex = false;

            options.SetEntry(drawingOption);
            options.InsertSorted(drawingOption);

            return drawingOption;
        }

        internal void WriteOption(OptionTable options, MsoOptions msoOptions, int value)
        {
            if (options == null)
                throw new ArgumentNullException("options");

            OptionTable.OptionEntry drawingOption = new OptionTable.OptionEntry();
            drawingOption.Id = msoOptions;
            drawingOption.Value = (uint)value;
            drawingOption.HasBlipId = false;
            drawingOption.IsComplex = false;

            options.SetEntry(drawingOption);
        }

        internal void WriteOption(OptionTable options, MsoOptions msoOptions, uint value)
        {
            if (options == null)
                throw new ArgumentNullException("options");

            OptionTable.OptionEntry drawingOption = new OptionTable.OptionEntry();

            drawingOption.Id = msoOptions;
            drawingOption.Value = value;
            drawingOption.HasBlipId = false;
            drawingOption.IsComplex = false;

            options.InsertSorted(drawingOption);
        }

        internal void WriteShapeName(OptionTable options)
        {
            WriteStringOption(options, MsoOptions.ShapeName, _name);
        }

        internal void WriteStringOption(OptionTable options, MsoOptions msoOptions, string value)
        {
            int len;
            String strFinalString;
            byte[] byRet;
            OptionTable.OptionEntry option;

            if (value == null || value.Length == 0)
                return;

            if (options == null)
                throw new ArgumentNullException("options");

            len = value.Length;
            strFinalString = value;

            if (value[len - 1] != 0)
            {
                strFinalString += '\0';
            }

            byRet = Encoding.Unicode.GetBytes(strFinalString);

            option = new OptionTable.OptionEntry();

            option.Id = msoOptions;
            option.Value = (uint)byRet.Length;
            option.HasBlipId = true;
            option.IsComplex = true;
            option.Data = byRet;

            options.InsertSorted(option);
        }

        [CLSCompliant(false)]
        internal virtual OptionTable CreateDefaultOptions()
        {
            return (OptionTable)RecordRegistry.GetRecord(MsoRecords.msofbtOPT);
        }

        private void RemoveFillOptions(OptionTable options)
        {
            if (options == null)
                throw new ArgumentNullException("options");

            for (int id = 384; id <= 412; id++)
            {
                options.RemoveMsoOption(id);
            }
        }

        [CLSCompliant(false)]
        internal virtual void SerializeCommentShadow(OptionTable option)
        {
        }

        private void CreateFillLineRecords(OptionTable options)
        {
            _fill = new XlsShapeFill((ExcelObjectFactory)ReservedHandle, this);
            _fill.Visible = false;

            _lineFormat = new XlsShapeLineFormat((ExcelObjectFactory)ReservedHandle, this);
            _lineFormat.Visible = false;

            m_bUpdateLineFill = true;

            if (options != null)
                ParseOptions(options);
        }

        [CLSCompliant(false)]
        internal virtual bool UpdateMso(EscherRecord mso)
        {
            if (mso == null)
                throw new ArgumentNullException("mso");

            if (mso is ClientAnchor2)
            {
                _clientAnchor = mso as ClientAnchor2;
                return (true);
            }

            if (mso is ObjectDataContainer)
            {
                _obj = (mso as ObjectDataContainer).ClientData();
                return (true);
            }

            if (mso is OptionTable)
            {
                _options = mso as OptionTable;
                return (true);
            }

            if (mso is ShapeRecord3)
            {
                _innerRecord = mso as ShapeRecord3;
                return (true);
            }
            else
            {
                return (false);
            }
        }
        #endregion

        private void CloneClientAnchor(ClientAnchor2 clientAnchor)
        {
            if (clientAnchor == null)
                throw new ArgumentNullException("clientAnchor");

            SpContainerRecord container = _record as SpContainerRecord;
            if (container == null)
            {
                _clientAnchor = (ClientAnchor2)clientAnchor.Clone();
                return;
            }

            IList records = container.GetChildList();
            for (int i = 0, count = records.Count; i < count; i++)
            {
                EscherRecord record = records[i] as EscherRecord;
                UpdateMso(record);
            }
        }

        protected void CloneLineFill(XlsShape sourceShape)
        {
            if (sourceShape != null)
            {
                if (m_bUpdateLineFill)
                {
                    if (sourceShape._fill != null)
                    {
                        _fill = sourceShape._fill.Clone(this);
                    }
                    if (sourceShape._lineFormat != null)
                    {
                        _lineFormat = sourceShape._lineFormat.Clone(this);
                    }
                }
            }
            else
            {
                throw new ArgumentNullException("sourceShape");
            }
        }

        internal void CopyFillAndLine(XlsShape sourceShape, IDictionary hashNewNames)
        {
            if (sourceShape._lineFormat != null)
            {
                _lineFormat = sourceShape._lineFormat.Clone(this);
            }
            if (sourceShape._fill != null)
            {
                _fill = sourceShape._fill.Clone(this);
            }
        }

        internal void PrepareShapeId()
        {
            if (OldObjId == 0u)
            {
                _book.CurrentObjectId += 1;
                OldObjId = (uint)_book.CurrentObjectId;
            }

            OnPrepareForSerialization();
            ShapeRecord.ShapeId = _shapeId;
        }

        protected virtual void OnPrepareForSerialization()
        {
            SpContainerRecord container = _record as SpContainerRecord;
            if (container != null)
                SerializeOptionRecord(container);

            if (_obj != null)
                UpdateMacroRecord();
        }

        private void UpdateMacroRecord()
        {
            List<ObjSubRecord> records = _obj.GetSubRecords();
            MacroSubRecord macro = null;

            for (int i = 0, count = records.Count; i < count; i++)
            {
                ObjSubRecord record = records[i];
                if (record.SubRecordType == TObjSubRecordType.ftMacro)
                {
                    macro = (MacroSubRecord)record;
                    if (_onActionPtgs == null)
                        records.RemoveAt(i);
                    break;
                }
            }

            if (macro == null && _onActionPtgs != null)
            {
                macro = new MacroSubRecord();
                records.Insert(records.Count - 2, macro);
            }

            if (_onActionPtgs != null)
                macro.SetMacroFormula(_onActionPtgs);
        }

        internal void SetShapeInstance(int instance)
        {
            ShapeRecord.Instance = instance;
        }

        internal void WriteOptionValue(MsoOptions id, int value)
        {
            OptionTable.OptionEntry option = new OptionTable.OptionEntry();
            option.Id = id;
            option.IntValue = value;
            ShapeOptions.SetEntry(option);
        }

        internal void RemapFormulaIds(int[] ids)
        {
            if (_onActionPtgs != null)
                _book.FormulaUtil.ApplyTokens(_onActionPtgs, ids);
        }

        internal void RemapFormulaIndexes(IDictionary<int, int> indexes)
        {
            if (_onActionPtgs != null)
                _book.FormulaUtil.RemapReferenceTokens(_onActionPtgs, indexes);
        }

        internal void ResetOffsets(bool reset)
        {
            if (reset)
            {
                ClientAnchor.SetRightOffset(0);
                ClientAnchor.SetBottomOffset(0);
                ClientAnchor.SetTopOffset(0);
                ClientAnchor.SetLeftOffset(0);
            }
        }

        internal void SetClientAnchor(ClientAnchor2 clientAnchor)
        {
            if (clientAnchor == null)
                throw new ArgumentOutOfRangeException("clientAnchor");

            _clientAnchor = clientAnchor;
        }

        #region Events
        private void OnColumnWidthChanged(object sender, XlsEventArgs args)
        {
            bool isEmptyAnchor;
            if (_clientAnchor == null)
                isEmptyAnchor = true;
            else if (_clientAnchor.GetRightOffset() != _clientAnchor.GetBottomOffset()
                || _clientAnchor.GetBottomOffset() != _clientAnchor.GetLeftOffset()
                || _clientAnchor.GetLeftOffset() != _clientAnchor.GetTopOffset())
                isEmptyAnchor = false;
            else
                isEmptyAnchor = _clientAnchor.GetLeftOffset() == 0;

            if (_book.Loading || isEmptyAnchor)
                return;

            int oldValue = (int)args.oldValue;
            if (oldValue > RightColumn)
                return;

            if (oldValue < LeftColumn)
            {
                if (IsMoveWithCell)
                    EvaluateLeftPosition();
                else
                {
                    UpdateLeftColumn();
                    UpdateRightColumn();
                }
            }
            else if (oldValue != LeftColumn && oldValue == RightColumn)
            {
                if (IsSizeWithCell)
                    AdjustRightOffset();
                else
                    UpdateRightColumn();
            }
            else
            {
                if (IsSizeWithCell)
                    UpdateWidth();
                else
                    UpdateRightColumn();
            }
        }

        private void AdjustRightOffset()
        {
            if (_book.Loading)
                return;

            XlsWorksheet sheet = m_shapes.Worksheet;
            if (sheet == null)
                return;

            int iCount;
            int iColumnWidth;

            iCount = ComputeLeftOrRightCoordinate(LeftColumn, LeftColumnOffset, RightColumn, RightColumnOffset, false);
            iColumnWidth = sheet.GetColumnWidthPixels(RightColumn);
            if (iColumnWidth == 0)
                return;

            RightColumnOffset += GetParralValue(Math.Min(Width - iCount, iColumnWidth), iColumnWidth);
            UpdateWidth();
        }

        private void OnDrawingFontAfterChange(object sender, EventArgs e)
        {
            if (_book.Loading)
                return;

            if (IsMoveWithCell)
            {
                EvaluateTopLeftPosition();
            }
            else
            {
                UpdateLeftColumn();
                UpdateTopRow();
            }

            if (IsSizeWithCell)
            {
                UpdateWidth();
                UpdateHeight();
            }
            else
            {
                UpdateRightColumn();
                UpdateBottomRow();
            }
        }

        private void OnRowHeightChanged(object sender, XlsEventArgs e)
        {
            if (_book.Loading)
                return;

            int value = (int)e.oldValue;

            if (value > BottomRow)
                return;

            if (value < TopRow)
            {
                if (IsMoveWithCell)
                    EvaluateTopPosition();
                else
                {
                    UpdateTopRow();
                    UpdateBottomRow();
                }
            }
            else if (value == TopRow)
            {
                UpdateTopRow();
                if (IsSizeWithCell)
                    UpdateHeight();
                else
                    UpdateBottomRow();
            }
            else if (value == BottomRow)
            {
                if (IsSizeWithCell)
                    AdjustRightOffset();
                else
                    UpdateBottomRow();
            }
            else
            {
                if (IsSizeWithCell)
                    UpdateHeight();
                else
                    UpdateBottomRow();
            }
        }

        internal void FitAnchorToColumn()
        {
            int offset = ClientAnchor.GetRightOffset();
            int column = ClientAnchor.GetRightColumn() + 1;
            int columnWidth = m_shapes.Worksheet.GetColumnWidthPixels(column);
            int offsetPixels = ConvertUnitsToPixels(column, offset, true);

            if (columnWidth < offsetPixels)
            {
                ClientAnchor.SetRightColumn(ClientAnchor.GetRightColumn() + 1);
                ClientAnchor.SetRightOffset(offsetPixels - column);
            }
        }
        #endregion

        #region Evaluate position methods

        private void UpdateLeftColumn()
        {
            XlsWorksheet sheet = m_shapes.Worksheet;
            if (sheet == null)
            {
                ClientAnchor.SetRightColumn(_bounds.Left);
                ClientAnchor.SetRightOffset(0);
                return;
            }

            int total = 0;
            int column = 0;
            while (total <= _bounds.Left)
            {
                column++;
                if (column > _book.MaxColumnCount)
                {
                    ClientAnchor.SetRightColumn(_book.MaxColumnCount - 1);
                    ClientAnchor.SetRightOffset(ColumnWidthUnits);
                    return;
                }
                total += sheet.GetColumnWidthPixels(column);
            }

            int columnWidth = sheet.GetColumnWidthPixels(column);
            total -= columnWidth;
            int offset = _bounds.Left - total;
            ClientAnchor.SetRightColumn(column - 1);
            ClientAnchor.SetRightOffset(GetParralValue(offset, columnWidth));
        }

        private void UpdateTopRow()
        {
            XlsWorksheet sheet = m_shapes.Worksheet;
            if (sheet == null)
            {
                ClientAnchor.SetLeftColumn(_bounds.Y);
                ClientAnchor.SetLeftOffset(0);
                return;
            }

            int total = 0;
            int row = 0;
            while (total <= _bounds.Top)
            {
                row++;
                total += sheet.GetRowHeightPixels(row);
            }

            int rowHeight = sheet.GetRowHeightPixels(row);
            total -= rowHeight;
            int offset = _bounds.Top - total;
            ClientAnchor.SetLeftColumn(row - 1);
            ClientAnchor.SetLeftOffset(GetRowParralValue(offset, rowHeight));
        }

        protected internal void UpdateRightColumn(int iCount)
        {
            XlsWorksheet sheet = m_shapes.Worksheet;
            if (sheet == null)
            {
                _bounds.Location = new Point(ClientAnchor.GetRightColumn(), _bounds.Top);
                ClientAnchor.SetBottomRow(_bounds.Left + _bounds.Width);
                ClientAnchor.SetBottomOffset(0);
                return;
            }

            int width = Width;
            int column = LeftColumn;
            int offset = LeftColumnOffset;

            while (width >= 0)
            {
                if (column > _book.MaxColumnCount)
                {
                    bool updatePositions = m_bUpdatePositions;
                    m_bUpdatePositions = false;
                    RightColumn = _book.MaxColumnCount;
                    RightColumnOffset = ColumnWidthUnits;
                    m_bUpdatePositions = updatePositions;
                    return;
                }

                int rest = sheet.GetColumnWidthPixels(column + iCount) - ConvertUnitsToPixels(column, offset, true);
                if (rest < 0)
                {
                    column++;
                    int columnWidth = sheet.GetColumnWidthPixels(column);
                    offset = -1 * rest * ColumnWidthUnits / columnWidth;
                }
                else if (rest <= width)
                {
                    width -= rest;
                    column++;
                    offset = 0;
                }
                else
                {
                    RightColumn = column;
                    RightColumnOffset = offset + ConvertOffsetToUnits(column, width, true);
                    return;
                }
            }
        }

        protected internal void UpdateRightColumn()
        {
            UpdateRightColumn(0);
        }

        protected internal void UpdateBottomRow()
        {
            XlsWorksheet sheet = m_shapes.Worksheet;
            if (sheet == null)
            {
                _bounds.Location = new Point(_bounds.Left, ClientAnchor.GetLeftColumn());
                ClientAnchor.SetTopRow(_bounds.Top + _bounds.Height);
                ClientAnchor.SetTopOffset(0);
                return;
            }

            int height = Height;
            int row = TopRow;
            int offset = TopRowOffset;

            while (height >= 0)
            {
                if (row > _book.MaxRowCount)
                {
                    BottomRow = _book.MaxRowCount;
                    BottomRowOffset = RowHeightUnits;
                    return;
                }

                int rest = sheet.GetRowHeightPixels(row) - ConvertUnitsToPixels(row, offset, false);
                if (rest < 0)
                    rest = 0;

                if (rest <= height)
                {
                    height -= rest;
                    row++;
                    offset = 0;
                }
                else
                {
                    BottomRow = row;
                    BottomRowOffset = offset + ConvertOffsetToUnits(row, height, false);
                    return;
                }
            }
        }

        internal void RecalculateAnchors()
        {
            UpdateTopRow();
            UpdateBottomRow();
            UpdateLeftColumn();
            UpdateRightColumn();
        }

        protected internal void UpdateWidth()
        {
            _bounds.Width = ComputeLeftOrRightCoordinate(LeftColumn, LeftColumnOffset, RightColumn, RightColumnOffset, false);
        }

        protected internal void UpdateWidth(int leftColumn, int leftColumnOffset, int rightColumn, int rightColumnOffset)
        {
            ClientAnchor.SetRightColumn(leftColumn - 1);
            ClientAnchor.SetRightOffset(leftColumnOffset);
            ClientAnchor.SetBottomRow(rightColumn - 1);
            ClientAnchor.SetBottomOffset(rightColumnOffset);
            UpdateWidth();
        }

        protected internal void UpdateHeight()
        {
            _bounds.Height = ComputeTopOrBottomCoordinate(TopRow, TopRowOffset, BottomRow, BottomRowOffset, false);
        }

        protected internal void UpdateHeight(int topRow, int topRowOffset, int bottomRow, int bottomRowOffset)
        {
            ClientAnchor.SetLeftColumn(topRow - 1);
            ClientAnchor.SetLeftOffset(topRowOffset);
            ClientAnchor.SetTopRow(bottomRow - 1);
            ClientAnchor.SetTopOffset(bottomRowOffset);
            UpdateHeight();
        }

        internal int ConvertUnitsToPixels(int index, int units, bool isWidth)
        {
            XlsWorksheet sheet = m_shapes.Worksheet;
            if (sheet == null)
                return 0;

            double result;
            if (isWidth)
            {
                int width = sheet.GetColumnWidthPixels(index);
                result = units * width / 1024d;
            }
            else
            {
                double height = sheet.GetRowHeightPixels(index);
                result = units * height / 256d;
            }
            return (int)Math.Round(result);
        }

        internal int ConvertOffsetToUnits(int index, int pixels, bool isWidth)
        {
            XlsWorksheet sheet = m_shapes.Worksheet;
            if (sheet == null)
                return 0;

            if (pixels < 0)
                throw new ArgumentOutOfRangeException("pixels");

            if (isWidth)
            {
                int width = sheet.GetColumnWidthPixels(index);
                if (width == 0)
                    return width;
                return pixels * ColumnWidthUnits / width;
            }

            int height = sheet.GetRowHeightPixels(index);
            if (height != 0)
                return pixels * RowHeightUnits / height;
            return RowHeightUnits;
        }

        /// <summary>
        /// Computes the pixel distance between two column anchors
        /// </summary>
        private int ComputeLeftOrRightCoordinate(int left, int leftOffset, int right, int rightOffset, bool isPixels)
        {
            XlsWorksheet sheet = m_shapes.Worksheet;
            if (sheet == null)
                return right - left;

            if (left < 1 || left > _book.MaxColumnCount)
                throw new ArgumentOutOfRangeException("Error in XlsShape.ComputeWidth");

            if (rightOffset == 0)
            {
                right--;
                rightOffset = ColumnWidthUnits;
            }

            if (left > right)
                return 0;

            if (right < 1 || right > _book.MaxColumnCount)
                throw new ArgumentOutOfRangeException("Error in XlsShape.ComputeWidth");

            if (left == right && leftOffset > rightOffset)
                return 0;

            int leftWidth = sheet.GetColumnWidthPixels(left);
            int rightWidth = sheet.GetColumnWidthPixels(right);

            int result = ProportnCoord(rightWidth, Math.Min(rightOffset, ColumnWidthUnits), isPixels)
                - ProportnCoord(leftWidth, Math.Min(leftOffset, ColumnWidthUnits), isPixels);

            int i = left;
            for (; i < right; i++)
            {
                result += sheet.GetColumnWidthPixels(i);
            }
            return result;
        }

        /// <summary>
        /// Computes the pixel distance between two row anchors
        /// </summary>
        private int ComputeTopOrBottomCoordinate(int left, int leftOffset, int right, int rightOffset, bool isPixels)
        {
            XlsWorksheet sheet = m_shapes.Worksheet;
            if (sheet == null)
                return right - left;

            if (left < 1 || left > _book.MaxRowCount)
                throw new ArgumentOutOfRangeException("Error in XlsShape.ComputeWidth");

            if (right < 1 || right > _book.MaxRowCount)
                throw new ArgumentOutOfRangeException("Error in XlsShape.ComputeWidth");

            if (right < left)
                return 0;

            if (left == right && leftOffset > rightOffset)
                return 0;

            int leftHeight = sheet.GetRowHeightPixels(left);
            int rightHeight = sheet.GetRowHeightPixels(right);

            int result = ParralCoord(rightHeight, rightOffset, isPixels) - ParralCoord(leftHeight, leftOffset, isPixels);

            if (_book.Loading)
            {
                result += sheet.RowHeightHelper.GetTotalHeight(right - 1) - sheet.RowHeightHelper.GetTotalHeight(left - 1);
            }
            else
            {
                int i = left;
                for (; i < right; i++)
                {
                    result += sheet.GetRowHeightPixels(i);
                }
            }
            return result;
        }

        private int ProportnCoord(int pixels, int parrals, bool isPixels)
        {
            int result = parrals;
            if (!isPixels)
                result = (int)Math.Round(parrals * pixels / 1024.0);
            return result;
        }

        private static int ParralCoord(int pixels, int parrals, bool isPixels)
        {
            int result = parrals;
            if (!isPixels)
                result = (int)Math.Round(parrals * pixels / 256.0);
            return result;
        }

        private int GetParralValue(int pixels, int cellPixels)
        {
            return pixels * ColumnWidthUnits / cellPixels;
        }

        private int GetRowParralValue(int pixels, int cellPixels)
        {
            if (pixels < 0 || pixels > cellPixels)
                throw new ArgumentOutOfRangeException("pixels");

            return pixels * RowHeightUnits / cellPixels;
        }

        /// <summary>
        /// Updates position and dimentions of the left-top shape anchor dependably on  topLeft anchor position
        /// </summary>
        protected internal void EvaluateTopLeftPosition()
        {
            EvaluateLeftPosition();
            EvaluateTopPosition();
        }

        /// <summary>
        /// Evaluates X coordinate for left side of shape bounds
        /// </summary>
        private void EvaluateLeftPosition()
        {
            _bounds.X = ComputeLeftOrRightCoordinate(1, 0, LeftColumn,
                LeftColumnOffset, false);
        }

        private void EvaluateTopPositionOld()
        {
            _bounds.Y = ComputeTopOrBottomCoordinate(1, 0, TopRow,
                TopRowOffset, false);
        }

        /// <summary>
        /// Evaluates Y coordinate for top side of shape bounds
        /// </summary>
        private void EvaluateTopPosition()
        {
            _bounds.Y = ComputeTopOrBottomCoordinate(1, 0, TopRow,
                TopRowOffset, false);
        }

        private void OnLeftAnchorChanged()
        {
            if (IsSizeWithCell)
            {
                UpdateWidth();
                return;
            }
            UpdateRightColumn();
        }

        private void OnTopAnchorChanged()
        {
            EvaluateTopPosition();
            if (IsSizeWithCell)
            {
                UpdateHeight();
                return;
            }
            UpdateBottomRow();
        }
        #endregion

        #region main evalation methods

        private void EvaluateTopLeftPosition(int position, bool isRow)
        {
            if (isRow)
            {
                ClientAnchor.SetLeftColumn(ClientAnchor.GetLeftColumn() + position);
                ClientAnchor.SetTopRow(ClientAnchor.GetTopRow() + position);

                EvaluateTopPosition();
            }
            else
            {
                ClientAnchor.SetRightColumn(ClientAnchor.GetRightColumn() + position);
                ClientAnchor.SetBottomRow(ClientAnchor.GetBottomRow() + position);

                EvaluateLeftPosition();
            }
        }

        public bool CanInsertRowColumn(int index, int count, bool isRowMode, int maxIndex)
        {
            if (IsMoveWithCell || IsSizeWithCell)
            {
                if (IsBeforeTopLeft(index, isRowMode))
                {
                    if (!IsMoveWithCell)
                        return true;

                    if (GetTopLeftIndex(isRowMode) + count < 0)
                        return false;

                    return GetBottomRightIndex(isRowMode) + count <= maxIndex;
                }

                if (IsBeforeBottomRight(index, isRowMode) && IsSizeWithCell)
                    return GetBottomRightIndex(isRowMode) + count <= maxIndex;
            }

            return true;
        }

        private int GetTopLeftIndex(bool isRow)
        {
            if (!isRow)
                return LeftColumn;
            else
                return TopRow;
        }

        private int GetBottomRightIndex(bool isRow)
        {
            if (!isRow)
                return RightColumn;
            else
                return BottomRow;
        }

        private bool IsBeforeTopLeft(int index, bool isRow)
        {
            if (!isRow)
                return index <= LeftColumn;
            return index <= TopRow;
        }

        private bool IsBeforeBottomRight(int index, bool isRow)
        {
            if (isRow)
                return index <= BottomRow;
            return index <= RightColumn;
        }

        public void Remove(int index, int count, bool isRow)
        {
            int bottomRight = isRow ? BottomRow : RightColumn;
            bool b = index <= bottomRight;

            if (b && !IsMoveWithCell && !IsSizeWithCell)
            {
                UpdateNotSizeNotMoveShape(isRow, index, -count);
                b = false;
            }

            if (b)
            {
                int removedBefore = GetRemovedBeforeCount(index, count, isRow);
                if (removedBefore > 0)
                    EvaluateTopLeftPosition(-removedBefore, isRow);
                count -= removedBefore;
                b = count > 0;
            }

            if (b && IsTopLeftRemoved(index, count, isRow))
            {
                RemoveTopLeftCell(isRow, -1);
                count--;
                b = count > 0;
            }

            if (b)
            {
                int removedInside = GetRemovedInsideCount(index, count, isRow);
                if (removedInside > 0)
                    ResizeRowColumn(-removedInside, isRow);
                count -= removedInside;
                b = count > 0;
            }

            if (b)
                RemoveBottomRightCell(isRow);
        }

        public void InsertRowColumn(int iIndex, int iCount, bool bRow)
        {
            if (!IsSizeWithCell && !IsMoveWithCell)
            {
                UpdateNotSizeNotMoveShape(bRow, iIndex, iCount);
                return;
            }

            if (IsBeforeTopLeft(iIndex, bRow))
            {
                if (IsMoveWithCell)
                    ShiftAnchor(iCount, bRow);
            }
            else if (IsBeforeBottomRight(iIndex, bRow) && IsSizeWithCell)
            {
                ExtendAnchor(iCount, bRow);
            }
        }

        private void ShiftAnchor(int delta, bool isRow)
        {
            if (isRow)
            {
                if (ClientAnchor.GetLeftColumn() + delta < 0)
                    ClientAnchor.SetLeftOffset(0);
                else
                    ClientAnchor.SetLeftColumn(ClientAnchor.GetLeftColumn() + delta);

                ClientAnchor.SetTopRow(ClientAnchor.GetTopRow() + delta);
                EvaluateTopPosition();
            }
            else
            {
                if (ClientAnchor.GetRightColumn() + delta < 0)
                    ClientAnchor.SetRightOffset(0);
                else
                    ClientAnchor.SetRightColumn(ClientAnchor.GetRightColumn() + delta);

                ClientAnchor.SetBottomRow(ClientAnchor.GetBottomRow() + delta);
                EvaluateLeftPosition();
            }
        }

        private void ExtendAnchor(int delta, bool isRow)
        {
            if (isRow)
            {
                ClientAnchor.SetTopRow(ClientAnchor.GetTopRow() + delta);
                UpdateHeight();
                return;
            }

            ClientAnchor.SetBottomRow(ClientAnchor.GetBottomRow() + delta);
            UpdateWidth();
        }

        private int GetRemovedBeforeCount(int index, int count, bool isRow)
        {
            int topLeft = isRow ? TopRow : LeftColumn;
            if (index >= topLeft)
                return 0;

            return Math.Min(count, topLeft - index);
        }

        private int GetRemovedInsideCount(int index, int count, bool isRow)
        {
            int last = isRow ? BottomRow - 1 : RightColumn - 1;
            if (index > last)
                return 0;

            int first = isRow ? TopRow + 1 : LeftColumn + 1;
            int removeEnd = index + count - 1;
            int result = Math.Min(last, removeEnd) - Math.Max(first, index) + 1;
            if (result > 0)
                return result;
            return 0;
        }

        private bool IsTopLeftRemoved(int index, int count, bool isRow)
        {
            int topLeft = isRow ? TopRow : LeftColumn;
            int bottomRight = isRow ? BottomRow : RightColumn;

            if (topLeft == bottomRight)
                return false;

            topLeft -= index;
            if (topLeft < 0)
                return false;

            return topLeft < count;
        }

        private void RemoveTopLeftCell(bool isRow, int delta)
        {
            if (isRow)
            {
                ClientAnchor.SetLeftOffset(0);
                ClientAnchor.SetTopRow(ClientAnchor.GetTopRow() + delta);
                int width = Width;
                EvaluateTopPosition();
                if (!IsSizeWithCell)
                    Width = width;
            }
            else
            {
                ClientAnchor.SetRightOffset(0);
                ClientAnchor.SetBottomRow(ClientAnchor.GetBottomRow() + delta);
                int height = Height;
                EvaluateLeftPosition();
                if (!IsSizeWithCell)
                    Height = height;
            }

            if (!IsSizeWithCell)
                UpdateNotSizeNotMoveShape(isRow, 0, delta);
        }

        private void ResizeRowColumn(int delta, bool isRow)
        {
            if (!IsSizeWithCell)
            {
                UpdateNotSizeNotMoveShape(isRow, 0, delta);
                return;
            }

            if (isRow)
            {
                ClientAnchor.SetTopRow(ClientAnchor.GetTopRow() + delta);
                EvaluateTopPosition();
                return;
            }

            ClientAnchor.SetBottomRow(ClientAnchor.GetBottomRow() + delta);
            EvaluateTopPositionOld();
        }

        private void RemoveBottomRightCell(bool isRow)
        {
            if (!IsSizeWithCell)
            {
                UpdateNotSizeNotMoveShape(isRow, 0, 1);
                return;
            }

            if (isRow)
            {
                ClientAnchor.SetTopOffset(0);
                EvaluateTopPosition();
                return;
            }

            ClientAnchor.SetBottomOffset(0);
            EvaluateLeftPosition();
        }

        protected virtual void UpdateNotSizeNotMoveShape(bool bRow, int iIndex, int iCount)
        {
            if (bRow)
            {
                UpdateTopRow();
                UpdateBottomRow();
                return;
            }

            UpdateLeftColumn();
            UpdateRightColumn();
        }

        public virtual void UpdateFormula(int currentIndex, int sourceIndex, Rectangle sourceRect, int destIndex, Rectangle destRect)
        {
        }
        #endregion

        #region Public methods

        public void SetName(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (name.Length == 0)
                throw new ArgumentException("Name can't be an empty string");

            _name = name;
        }

        #endregion

        #region Methods
        internal virtual void RegisterInSubCollection()
        {
        }

        internal virtual bool CanCopyShapesOnRangeCopy(Rectangle sourceRec,
            Rectangle destRec, out Rectangle newPosition)
        {
            bool canCopy;
            bool isOutside;
            int left = LeftColumn;
            int top = TopRow;

            if (left != RightColumn)
                isOutside = false;
            else if (left > sourceRec.Right)
                isOutside = true;
            else
                isOutside = left < sourceRec.Left;

            if (!isOutside)
            {
                if (top != BottomRow)
                    isOutside = false;
                else if (top > sourceRec.Bottom)
                    isOutside = true;
                else
                    isOutside = top < sourceRec.Top;
            }

            canCopy = IsMoveWithCell && !isOutside;
            newPosition = new Rectangle(0, 0, 0, 0);

            if (canCopy)
            {
                newPosition.Y = top - sourceRec.Top + destRec.Top;
                canCopy = sourceRec.Top - 1 <= top && newPosition.Top > 0;
            }

            if (canCopy)
            {
                newPosition.X = left - sourceRec.Left + destRec.Left;
                canCopy = sourceRec.Left - 1 <= left && newPosition.Left > 0;
            }

            if (canCopy)
            {
                int bottomCol = destRec.Bottom - (sourceRec.Bottom - BottomRow);
                canCopy = sourceRec.Bottom + 1 >= BottomRow && bottomCol <= _book.MaxRowCount;
                newPosition.Height = bottomCol - newPosition.Y;
            }

            if (canCopy)
            {
                int rightCol = destRec.Right - (sourceRec.Right - RightColumn);
                canCopy = sourceRec.Right + 1 >= RightColumn && rightCol <= _book.MaxColumnCount;
                newPosition.Width = rightCol - newPosition.X;
            }

            if (canCopy && (_book.Version == ExcelVersion.Version2007 ||
                _book.Version == ExcelVersion.Version2010 ||
                _book.Version == ExcelVersion.Version2013 ||
                _book.Version == ExcelVersion.Version2016))
            {
                if (_xmlDataStream != null && _xmlDataStream.Length > 0)
                    canCopy = false;
            }

            return canCopy;
        }

        public virtual XlsShape CopyMoveShape(XlsWorksheet sheet,
            Rectangle destRec, bool bIsCopy)
        {
            XlsShape ret;
            CollectionBase2 collection;
            CollectionBase2 oldCollection;

            if (sheet == null)
                throw new ArgumentNullException("sheet");

            ret = this;
            collection = (CollectionBase2)sheet.Shapes;

            if (bIsCopy)
            {
                ret = (XlsShape)ret.Clone(collection, null, null, true);
            }
            else if (sheet != this.Worksheet)
            {
                oldCollection = (CollectionBase2)this.Worksheet.Shapes;
                oldCollection.Remove(this);
                collection.AddShape(ret);
            }

            int height = Height;
            int width = Width;

            if (IsMoveWithCell && IsSizeWithCell)
            {
                ret.ClientAnchor.SetLeftColumn(destRec.Top - 1);
                ret.ClientAnchor.SetRightColumn(destRec.Left - 1);
                ret.ClientAnchor.SetTopRow(destRec.Bottom - 1);
                ret.ClientAnchor.SetBottomRow(destRec.Right - 1);
                ret.UpdateWidth();
                ret.UpdateHeight();
            }

            if (IsMoveWithCell && !IsSizeWithCell)
            {
                ret.ClientAnchor.SetLeftColumn(destRec.Top - 1);
                ret.ClientAnchor.SetRightColumn(destRec.Left - 1);
                ret.Height = height;
                ret.Width = width;
                ret.UpdateBottomRow();
                ret.UpdateRightColumn();
            }

            if (!IsMoveWithCell && !IsSizeWithCell)
            {
                ret.UpdateTopRow();
                ret.UpdateLeftColumn();
                ret.Height = height;
                ret.Width = width;
                ret.UpdateBottomRow();
                ret.UpdateRightColumn();
            }

            return ret;
        }

        #endregion

    }
}
