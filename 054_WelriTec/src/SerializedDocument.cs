using System;
using System.IO;
using System.Text;

[CLSCompliant(false)]
internal class SerializedDocument
{
	internal const int FormatSize = 1018;
	private ushort versionMajor;
	private ushort headerCount;
	private int recordCount;
	private int pageCount;
	private int indexOffset;
	private int dataOffset;
	private int layoutWidth;
	private int layoutHeight;
	private int marginTop;
	private int marginBottom;
	private int marginLeft;
	private int marginRight;
	private ushort headerDistance;
	private ushort footerDistance;
	private ushort columnSpacing;
	private ushort gutterWidth;
	private ushort lineSpacing;
	private ushort extraWord0;
	private ushort extraWord1;
	private ushort extraWord2;
	private ushort extraWord3;
	private ushort extraWord4;
	private ushort extraWord5;
	private ushort extraWord6;
	private ushort extraWord7;
	private ushort extraWord8;
	private short orientation;
	private ushort paperCode;
	private int objectCount;
	private int styleCount;
	private int listCount;
	private int fontCount;
	private int imageCount;
	private int tableCount;
	private int sectionCount;
	private int paragraphCount;
	private int runCount;
	private int bookmarkCount;
	private int fieldCount;
	private int commentCount;
	private int noteCount;
	private int shapeCount;
	private int hyperlinkCount;
	private int controlCount;
	private int revisionCount;
	private int trackCount;
	private ushort language;
	private int zoom;
	private int viewMode;
	private int checksum;
	private int revision;
	private int seed;
	private int generation;
	private int flags;
	private int reserved0;
	private int reserved1;
	private int reserved2;
	private int reserved3;
	private int reserved4;
	private int reserved5;
	private int reserved6;
	private int reserved7;
	private int reserved8;
	private int reserved9;
	private int reserved10;
	private int reserved11;
	private int reserved12;
	private int reserved13;
	private int reserved14;
	private int reserved15;
	private int reserved16;
	private int reserved17;
	private int reserved18;
	private int reserved19;
	private int reserved20;
	private int reserved21;
	private int reserved22;
	private int reserved23;
	private int reserved24;
	private int reserved25;
	private int reserved26;
	private int reserved27;
	private int reserved28;
	private ushort reserved29;
	private int reserved30;
	private int reserved31;
	private int reserved32;
	private int reserved33;
	private int reserved34;
	private int reserved35;
	private int reserved36;
	private int reserved37;
	private int reserved38;
	private int reserved39;
	private int reserved40;
	private int reserved41;
	private int reserved42;
	private int reserved43;
	private int reserved44;
	private int reserved45;
	private int reserved46;
	private int reserved47;
	private int reserved48;
	private int reserved49;
	private int reserved50;
	private int reserved51;
	private int reserved52;
	private int reserved53;
	private int reserved54;
	private int reserved55;
	private int reserved56;
	private int reserved57;
	private int reserved58;
	private int reserved59;
	private int reserved60;
	private int reserved61;
	private int reserved62;
	private int reserved63;
	private int reserved64;
	private int reserved65;
	private short reserved66;
	private int reserved67;
	private int reserved68;
	private int reserved69;
	private int reserved70;
	private int reserved71;
	private int reserved74;
	private int reserved75;
	private int reserved76;
	private int reserved77;
	private int reserved78;
	private int reserved79;
	private int reserved80;
	private int reserved81;
	private int reserved82;
	private int reserved83;
	private int reserved84;
	private int reserved85;
	private int reserved86;
	private int reserved87;
	private int reserved88;
	private int reserved89;
	private int reserved90;
	private int reserved91;
	private int reserved92;
	private int reserved93;
	private int reserved94;
	private int reserved95;
	private int reserved96;
	private int reserved97;
	private int reserved98;
	private int reserved99;
	private int reserved100;
	private int reserved101;
	private int reserved102;
	private int reserved103;
	private int reserved104;
	private short reserved105;
	private int reserved106;
	private int reserved107;
	private int reserved108;
	private int size;
	private int extent;
	private int reserved109;
	private int reserved110;
	private int reserved111;
	private int reserved112;
	private int extra0;
	private int extra1;
	private int extra2;
	private int extra3;
	private int extra4;
	private int extra5;
	private int extra6;
	private int extra7;
	private int extra8;
	private int extra9;
	private int extra10;
	private int extra11;
	private int extra12;
	private int extra13;
	private int extra14;
	private int extra15;
	private int extra16;
	private int extra17;
	private int extra18;
	private int extra19;
	private int reserved113;
	private int reserved114;
	private int reserved115;
	private int reserved116;
	private int reserved117;
	private int reserved118;
	private int reserved119;
	private int reserved120;
	private int extra20;
	private int extra21;
	private int extra22;
	private int extra23;
	private int extra24;
	private int extra25;
	private int extra26;
	private int extra27;
	private int extra28;
	private int extra29;
	private int extra30;
	private int extra31;
	private int extra32;
	private int extra33;
	private int extra34;
	private int extra35;
	private int reserved121;
	private int reserved122;
	private int reserved123;
	private int reserved124;
	private int extra36;
	private int extra37;
	private int offset2;
	private int index;
	private int extra38;
	private int extra39;
	private int reserved72;
	private int reserved73;
	private int reserved125;
	private int reserved126;
	private int extra40;
	private int extra41;
	private int reserved127;
	private int reserved128;
	private int reserved129;
	private int reserved130;
	private int reserved131;
	private bool isHidden;
	private bool isLocked;
	private bool isProtected;
	private bool isReadOnly;
	private int priority;
	private bool isTemplate;
	private bool isCompressed;
	private bool isEncrypted;
	private ushort tag;
	private uint crc;
	private ushort width;
	private byte kind;
	private bool isAnchored;
	private bool isFloating;
	private bool isLinked;
	private bool isVisible;
	private bool isEnabled;
	private bool isSelected;
	private ushort left;
	private ushort top;
	private int count2;
	private ushort savedHeaderDistance;
	private ushort savedPaperCode;
	private bool isMarked;
	private bool reservedFlagA;
	private bool reservedFlagB;
	private bool isDirty;
	private ushort ordinal2;
	private ushort mode;
	private Encoding textEncoding;

	internal SerializedDocument() : base()
	{
		textEncoding = Encoding.Unicode;
		this.versionMajor = 42476;
		this.language = 193;
		this.reserved29 = 16437;
		this.reserved66 = 1033;
		this.isProtected = false;
		this.isEncrypted = true;
		this.tag = 191;
		this.isEnabled = true;
		this.isSelected = false;
		this.headerDistance = 14;
		this.footerDistance = 27234;
		this.columnSpacing = 27234;
		this.gutterWidth = 13007;
		this.lineSpacing = 13007;
		this.orientation = 1033;
		this.paperCode = 22;
		this.commentCount = this.noteCount = this.shapeCount = 1048575;
		this.headerCount = 108;
		this.styleCount = 11404;
		this.listCount = 11404;
		this.Count2 = 2048;
		this.IsCompressed = true;
	}

	// Properties
	internal bool IsReserved()
	{
		return this.IsProtected;
	}

	internal string BuildSignature()
	{
		string prefix;
		if(this.IsCompressed)
		{
			prefix = "601C=";
		}
		else
		{
			prefix = "61C=";
		}
		return prefix + "~~<4A17AA7§~${?Ε!।ﬂઁ";
	}

	internal Encoding TextEncoding
	{
		get
		{
			return this.textEncoding;
		}
		set
		{
			this.textEncoding = value;
		}
	}

	internal int GetEncodingCode()
	{
		if(this.textEncoding != Encoding.UTF8)
		{
			return 2;
		}
		return 1;
	}

	internal ushort VersionMajor
	{
		get
		{
			return this.versionMajor;
		}
		set
		{
			this.versionMajor = value;
		}
	}

	internal ushort HeaderCount
	{
		get
		{
			return this.headerCount;
		}
		set
		{
			this.headerCount = value;
		}
	}

	internal int RecordCount
	{
		get
		{
			return this.recordCount;
		}
		set
		{
			this.recordCount = value;
		}
	}

	internal int PageCount
	{
		get
		{
			return this.pageCount;
		}
		set
		{
			this.pageCount = value;
		}
	}

	internal int IndexOffset
	{
		get
		{
			return this.indexOffset;
		}
		set
		{
			this.indexOffset = value;
		}
	}

	internal int DataOffset
	{
		get
		{
			return this.dataOffset;
		}
		set
		{
			this.dataOffset = value;
		}
	}

	internal int LayoutWidth
	{
		get
		{
			return this.layoutWidth;
		}
		set
		{
			this.layoutWidth = value;
		}
	}

	internal int LayoutHeight
	{
		get
		{
			return this.layoutHeight;
		}
		set
		{
			this.layoutHeight = value;
		}
	}

	internal int MarginTop
	{
		get
		{
			return this.marginTop;
		}
		set
		{
			this.marginTop = value;
		}
	}

	internal int MarginBottom
	{
		get
		{
			return this.marginBottom;
		}
		set
		{
			this.marginBottom = value;
		}
	}

	internal int MarginLeft
	{
		get
		{
			return this.marginLeft;
		}
		set
		{
			this.marginLeft = value;
		}
	}

	internal int MarginRight
	{
		get
		{
			return this.marginRight;
		}
		set
		{
			this.marginRight = value;
		}
	}

	internal ushort HeaderDistance
	{
		get
		{
			return this.headerDistance;
		}
		set
		{
			this.headerDistance = value;
		}
	}

	internal ushort FooterDistance
	{
		get
		{
			return this.footerDistance;
		}
		set
		{
			this.footerDistance = value;
		}
	}

	internal ushort ColumnSpacing
	{
		get
		{
			return this.columnSpacing;
		}
		set
		{
			this.columnSpacing = value;
		}
	}

	internal ushort GutterWidth
	{
		get
		{
			return this.gutterWidth;
		}
		set
		{
			this.gutterWidth = value;
		}
	}

	internal ushort LineSpacing
	{
		get
		{
			return this.lineSpacing;
		}
		set
		{
			this.lineSpacing = value;
		}
	}

	internal short Orientation
	{
		get
		{
			return this.orientation;
		}
		set
		{
			this.orientation = value;
		}
	}

	internal ushort PaperCode
	{
		get
		{
			return this.paperCode;
		}
		set
		{
			this.paperCode = value;
		}
	}

	internal int ObjectCount
	{
		get
		{
			return this.objectCount;
		}
		set
		{
			this.objectCount = value;
		}
	}

	internal int StyleCount
	{
		get
		{
			return this.styleCount;
		}
		set
		{
			this.styleCount = value;
		}
	}

	internal int ListCount
	{
		get
		{
			return this.listCount;
		}
		set
		{
			this.listCount = value;
		}
	}

	internal int FontCount
	{
		get
		{
			return this.fontCount;
		}
		set
		{
			this.fontCount = value;
		}
	}

	internal int ImageCount
	{
		get
		{
			return this.imageCount;
		}
		set
		{
			this.imageCount = value;
		}
	}

	internal int TableCount
	{
		get
		{
			return this.tableCount;
		}
		set
		{
			this.tableCount = value;
		}
	}

	internal int SectionCount
	{
		get
		{
			return this.sectionCount;
		}
		set
		{
			this.sectionCount = value;
		}
	}

	internal int ParagraphCount
	{
		get
		{
			return this.paragraphCount;
		}
		set
		{
			this.paragraphCount = value;
		}
	}

	internal int RunCount
	{
		get
		{
			return this.runCount;
		}
		set
		{
			this.runCount = value;
		}
	}

	internal int BookmarkCount
	{
		get
		{
			return this.bookmarkCount;
		}
		set
		{
			this.bookmarkCount = value;
		}
	}

	internal int FieldCount
	{
		get
		{
			return this.fieldCount;
		}
		set
		{
			this.fieldCount = value;
		}
	}

	internal int CommentCount
	{
		get
		{
			return this.commentCount;
		}
		set
		{
			this.commentCount = value;
		}
	}

	internal int NoteCount
	{
		get
		{
			return this.noteCount;
		}
		set
		{
			this.noteCount = value;
		}
	}

	internal int ShapeCount
	{
		get
		{
			return this.shapeCount;
		}
		set
		{
			this.shapeCount = value;
		}
	}

	internal int HyperlinkCount
	{
		get
		{
			return this.hyperlinkCount;
		}
		set
		{
			this.hyperlinkCount = value;
		}
	}

	internal int ControlCount
	{
		get
		{
			return this.controlCount;
		}
		set
		{
			this.controlCount = value;
		}
	}

	internal int RevisionCount
	{
		get
		{
			return this.revisionCount;
		}
		set
		{
			this.revisionCount = value;
		}
	}

	internal int TrackCount
	{
		get
		{
			return this.trackCount;
		}
		set
		{
			this.trackCount = value;
		}
	}

	internal ushort Language
	{
		get
		{
			return this.language;
		}
		set
		{
			this.language = value;
		}
	}

	internal int Zoom
	{
		get
		{
			return this.zoom;
		}
		set
		{
			this.zoom = value;
		}
	}

	internal int ViewMode
	{
		get
		{
			return this.viewMode;
		}
		set
		{
			this.viewMode = value;
		}
	}

	internal int Checksum
	{
		get
		{
			return this.checksum;
		}
		set
		{
			this.checksum = value;
		}
	}

	internal int Revision
	{
		get
		{
			return this.revision;
		}
		set
		{
			this.revision = value;
		}
	}

	internal int Seed
	{
		get
		{
			return this.seed;
		}
		set
		{
			this.seed = value;
		}
	}

	internal int Generation
	{
		get
		{
			return this.generation;
		}
		set
		{
			this.generation = value;
		}
	}

	internal int Flags
	{
		get
		{
			return this.flags;
		}
		set
		{
			this.flags = value;
		}
	}

	internal int Reserved0
	{
		get
		{
			return this.reserved0;
		}
		set
		{
			this.reserved0 = value;
		}
	}

	internal int Reserved1
	{
		get
		{
			return this.reserved1;
		}
		set
		{
			this.reserved1 = value;
		}
	}

	internal int Reserved2
	{
		get
		{
			return this.reserved2;
		}
		set
		{
			this.reserved2 = value;
		}
	}

	internal int Reserved3
	{
		get
		{
			return this.reserved3;
		}
		set
		{
			this.reserved3 = value;
		}
	}

	internal int Reserved4
	{
		get
		{
			return this.reserved4;
		}
		set
		{
			this.reserved4 = value;
		}
	}

	internal int Reserved5
	{
		get
		{
			return this.reserved5;
		}
		set
		{
			this.reserved5 = value;
		}
	}

	internal int Reserved11
	{
		get
		{
			return this.reserved6;
		}
		set
		{
			this.reserved11 = value;
		}
	}

	internal int Reserved6
	{
		set
		{
			this.reserved6 = value;
		}
	}

	internal int Reserved7
	{
		get
		{
			return this.reserved7;
		}
		set
		{
			this.reserved7 = value;
		}
	}

	internal int Reserved8
	{
		get
		{
			return this.reserved8;
		}
		set
		{
			this.reserved8 = value;
		}
	}

	internal int Reserved9
	{
		get
		{
			return this.reserved9;
		}
		set
		{
			this.reserved9 = value;
		}
	}

	internal int Reserved10
	{
		get
		{
			return this.reserved10;
		}
		set
		{
			this.reserved10 = value;
		}
	}

	internal int ReservedExtra
	{
		get
		{
			return this.reserved11;
		}
	}

	internal int Reserved12
	{
		get
		{
			return this.reserved12;
		}
		set
		{
			this.reserved12 = value;
		}
	}

	internal int Reserved13
	{
		get
		{
			return this.reserved13;
		}
		set
		{
			this.reserved13 = value;
		}
	}

	internal int Reserved14
	{
		get
		{
			return this.reserved14;
		}
		set
		{
			this.reserved14 = value;
		}
	}

	internal int Reserved15
	{
		get
		{
			return this.reserved15;
		}
		set
		{
			this.reserved15 = value;
		}
	}

	internal int Reserved16
	{
		get
		{
			return this.reserved16;
		}
		set
		{
			this.reserved16 = value;
		}
	}

	internal int Reserved17
	{
		get
		{
			return this.reserved17;
		}
		set
		{
			this.reserved17 = value;
		}
	}

	internal int Reserved18
	{
		get
		{
			return this.reserved18;
		}
		set
		{
			this.reserved18 = value;
		}
	}

	internal int Reserved19
	{
		get
		{
			return this.reserved19;
		}
		set
		{
			this.reserved19 = value;
		}
	}

	internal int Reserved20
	{
		get
		{
			return this.reserved20;
		}
		set
		{
			this.reserved20 = value;
		}
	}

	internal int Reserved21
	{
		get
		{
			return this.reserved21;
		}
		set
		{
			this.reserved21 = value;
		}
	}

	internal int Reserved22
	{
		get
		{
			return this.reserved22;
		}
		set
		{
			this.reserved22 = value;
		}
	}

	internal int Reserved23
	{
		get
		{
			return this.reserved23;
		}
		set
		{
			this.reserved23 = value;
		}
	}

	internal int Reserved24
	{
		get
		{
			return this.reserved24;
		}
		set
		{
			this.reserved24 = value;
		}
	}

	internal int Reserved25
	{
		get
		{
			return this.reserved25;
		}
		set
		{
			this.reserved25 = value;
		}
	}

	internal int Reserved26
	{
		get
		{
			return this.reserved26;
		}
		set
		{
			this.reserved26 = value;
		}
	}

	internal int Reserved27
	{
		get
		{
			return this.reserved27;
		}
		set
		{
			this.reserved27 = value;
		}
	}

	internal int Reserved28
	{
		get
		{
			return this.reserved28;
		}
		set
		{
			this.reserved28 = value;
		}
	}

	internal ushort Reserved29
	{
		get
		{
			return this.reserved29;
		}
		set
		{
			this.reserved29 = value;
		}
	}

	internal int Reserved30
	{
		get
		{
			return this.reserved30;
		}
		set
		{
			this.reserved30 = value;
		}
	}

	internal int Reserved31
	{
		get
		{
			return this.reserved31;
		}
		set
		{
			this.reserved31 = value;
		}
	}

	internal int Reserved32
	{
		get
		{
			return this.reserved32;
		}
		set
		{
			this.reserved32 = value;
		}
	}

	internal int Reserved33
	{
		get
		{
			return this.reserved33;
		}
		set
		{
			this.reserved33 = value;
		}
	}

	internal int Reserved34
	{
		get
		{
			return this.reserved34;
		}
		set
		{
			this.reserved34 = value;
		}
	}

	internal int Reserved35
	{
		get
		{
			return this.reserved35;
		}
		set
		{
			this.reserved35 = value;
		}
	}

	internal int Reserved36
	{
		get
		{
			return this.reserved36;
		}
		set
		{
			this.reserved36 = value;
		}
	}

	internal int Reserved37
	{
		get
		{
			return this.reserved37;
		}
		set
		{
			this.reserved37 = value;
		}
	}

	internal int Reserved38
	{
		get
		{
			return this.reserved38;
		}
		set
		{
			this.reserved38 = value;
		}
	}

	internal int Reserved39
	{
		get
		{
			return this.reserved39;
		}
		set
		{
			this.reserved39 = value;
		}
	}

	internal int Reserved40
	{
		get
		{
			return this.reserved40;
		}
		set
		{
			this.reserved40 = value;
		}
	}

	internal int Reserved41
	{
		get
		{
			return this.reserved41;
		}
		set
		{
			this.reserved41 = value;
		}
	}

	internal int Reserved42
	{
		get
		{
			return this.reserved42;
		}
		set
		{
			this.reserved42 = value;
		}
	}

	internal int Reserved43
	{
		get
		{
			return this.reserved43;
		}
		set
		{
			this.reserved43 = value;
		}
	}

	internal int Reserved44
	{
		get
		{
			return this.reserved44;
		}
		set
		{
			this.reserved44 = value;
		}
	}

	internal int Reserved45
	{
		get
		{
			return this.reserved45;
		}
		set
		{
			this.reserved45 = value;
		}
	}

	internal int Reserved46
	{
		get
		{
			return this.reserved46;
		}
		set
		{
			this.reserved46 = value;
		}
	}

	internal int Reserved47
	{
		get
		{
			return this.reserved47;
		}
		set
		{
			this.reserved47 = value;
		}
	}

	internal int Reserved48
	{
		get
		{
			return this.reserved48;
		}
		set
		{
			this.reserved48 = value;
		}
	}

	internal int Reserved49
	{
		get
		{
			return this.reserved49;
		}
		set
		{
			this.reserved49 = value;
		}
	}

	internal int Reserved50
	{
		get
		{
			return this.reserved50;
		}
		set
		{
			this.reserved50 = value;
		}
	}

	internal int Reserved51
	{
		get
		{
			return this.reserved51;
		}
		set
		{
			this.reserved51 = value;
		}
	}

	internal int Reserved52
	{
		get
		{
			return this.reserved52;
		}
		set
		{
			this.reserved52 = value;
		}
	}

	internal int Reserved53
	{
		get
		{
			return this.reserved53;
		}
		set
		{
			this.reserved53 = value;
		}
	}

	internal int Reserved54
	{
		get
		{
			return this.reserved54;
		}
		set
		{
			this.reserved54 = value;
		}
	}

	internal int Reserved55
	{
		get
		{
			return this.reserved55;
		}
		set
		{
			this.reserved55 = value;
		}
	}

	internal int Reserved56
	{
		get
		{
			return this.reserved56;
		}
		set
		{
			this.reserved56 = value;
		}
	}

	internal int Reserved57
	{
		get
		{
			return this.reserved57;
		}
		set
		{
			this.reserved57 = value;
		}
	}

	internal int Reserved58
	{
		get
		{
			return this.reserved58;
		}
		set
		{
			this.reserved58 = value;
		}
	}

	internal int Reserved59
	{
		get
		{
			return this.reserved59;
		}
		set
		{
			this.reserved59 = value;
		}
	}

	internal int Reserved60
	{
		get
		{
			return this.reserved60;
		}
		set
		{
			this.reserved60 = value;
		}
	}

	internal int Reserved61
	{
		get
		{
			return this.reserved61;
		}
		set
		{
			this.reserved61 = value;
		}
	}

	internal int Reserved62
	{
		get
		{
			return this.reserved62;
		}
		set
		{
			this.reserved62 = value;
		}
	}

	internal int Reserved63
	{
		get
		{
			return this.reserved63;
		}
		set
		{
			this.reserved63 = value;
		}
	}

	internal int Reserved64
	{
		get
		{
			return this.reserved64;
		}
		set
		{
			this.reserved64 = value;
		}
	}

	internal int Reserved65
	{
		get
		{
			return this.reserved65;
		}
		set
		{
			this.reserved65 = value;
		}
	}

	internal short Reserved66
	{
		get
		{
			return this.reserved66;
		}
		set
		{
			this.reserved66 = value;
		}
	}

	internal int Reserved67
	{
		get
		{
			return this.reserved67;
		}
		set
		{
			this.reserved67 = value;
		}
	}

	internal int Reserved68
	{
		get
		{
			return this.reserved68;
		}
		set
		{
			this.reserved68 = value;
		}
	}

	internal int Reserved69
	{
		get
		{
			return this.reserved69;
		}
		set
		{
			this.reserved69 = value;
		}
	}

	internal int Reserved70
	{
		get
		{
			return this.reserved70;
		}
		set
		{
			this.reserved70 = value;
		}
	}

	internal int Reserved71
	{
		get
		{
			return this.reserved71;
		}
		set
		{
			this.reserved71 = value;
		}
	}

	internal int Reserved72
	{
		get
		{
			return this.reserved72;
		}
		set
		{
			this.reserved72 = value;
		}
	}

	internal int Reserved73
	{
		get
		{
			return this.reserved73;
		}
		set
		{
			this.reserved73 = value;
		}
	}

	internal int Reserved74
	{
		get
		{
			return this.reserved74;
		}
		set
		{
			this.reserved74 = value;
		}
	}

	internal int Reserved75
	{
		get
		{
			return this.reserved75;
		}
		set
		{
			this.reserved75 = value;
		}
	}

	internal int Reserved76
	{
		get
		{
			return this.reserved76;
		}
		set
		{
			this.reserved76 = value;
		}
	}

	internal int Reserved77
	{
		get
		{
			return this.reserved77;
		}
		set
		{
			this.reserved77 = value;
		}
	}

	internal int Reserved78
	{
		get
		{
			return this.reserved78;
		}
		set
		{
			this.reserved78 = value;
		}
	}

	internal int Reserved79
	{
		get
		{
			return this.reserved79;
		}
		set
		{
			this.reserved79 = value;
		}
	}

	internal int Reserved80
	{
		get
		{
			return this.reserved80;
		}
		set
		{
			this.reserved80 = value;
		}
	}

	internal int Reserved81
	{
		get
		{
			return this.reserved81;
		}
		set
		{
			this.reserved81 = value;
		}
	}

	internal int Reserved82
	{
		get
		{
			return this.reserved82;
		}
		set
		{
			this.reserved82 = value;
		}
	}

	internal int Reserved83
	{
		get
		{
			return this.reserved83;
		}
		set
		{
			this.reserved83 = value;
		}
	}

	internal int Reserved84
	{
		get
		{
			return this.reserved84;
		}
		set
		{
			this.reserved84 = value;
		}
	}

	internal int Reserved85
	{
		get
		{
			return this.reserved85;
		}
		set
		{
			this.reserved85 = value;
		}
	}

	internal int Reserved86
	{
		get
		{
			return this.reserved86;
		}
		set
		{
			this.reserved86 = value;
		}
	}

	internal int Reserved87
	{
		get
		{
			return this.reserved87;
		}
		set
		{
			this.reserved87 = value;
		}
	}

	internal int Reserved88
	{
		get
		{
			return this.reserved88;
		}
		set
		{
			this.reserved88 = value;
		}
	}

	internal int Reserved89
	{
		get
		{
			return this.reserved89;
		}
		set
		{
			this.reserved89 = value;
		}
	}

	internal int Reserved90
	{
		get
		{
			return this.reserved90;
		}
		set
		{
			this.reserved90 = value;
		}
	}

	internal int Reserved91
	{
		get
		{
			return this.reserved91;
		}
		set
		{
			this.reserved91 = value;
		}
	}

	internal int Reserved92
	{
		get
		{
			return this.reserved92;
		}
		set
		{
			this.reserved92 = value;
		}
	}

	internal int Reserved93
	{
		get
		{
			return this.reserved93;
		}
		set
		{
			this.reserved93 = value;
		}
	}

	internal int Reserved94
	{
		get
		{
			return this.reserved94;
		}
		set
		{
			this.reserved94 = value;
		}
	}

	internal int Reserved95
	{
		get
		{
			return this.reserved95;
		}
		set
		{
			this.reserved95 = value;
		}
	}

	internal int Reserved96
	{
		get
		{
			return this.reserved96;
		}
		set
		{
			this.reserved96 = value;
		}
	}

	internal int Reserved97
	{
		get
		{
			return this.reserved97;
		}
		set
		{
			this.reserved97 = value;
		}
	}

	internal int Reserved98
	{
		get
		{
			return this.reserved98;
		}
		set
		{
			this.reserved98 = value;
		}
	}

	internal int Reserved99
	{
		get
		{
			return this.reserved99;
		}
		set
		{
			this.reserved99 = value;
		}
	}

	internal int Reserved100
	{
		get
		{
			return this.reserved100;
		}
		set
		{
			this.reserved100 = value;
		}
	}

	internal int Reserved101
	{
		get
		{
			return this.reserved101;
		}
		set
		{
			this.reserved101 = value;
		}
	}

	internal int Reserved102
	{
		get
		{
			return this.reserved102;
		}
		set
		{
			this.reserved102 = value;
		}
	}

	internal int Reserved103
	{
		get
		{
			return this.reserved103;
		}
		set
		{
			this.reserved103 = value;
		}
	}

	internal int Reserved104
	{
		get
		{
			return this.reserved104;
		}
		set
		{
			this.reserved104 = value;
		}
	}

	internal short Reserved105
	{
		get
		{
			return this.reserved105;
		}
		set
		{
			this.reserved105 = value;
		}
	}

	internal int Reserved106
	{
		get
		{
			return this.reserved106;
		}
		set
		{
			this.reserved106 = value;
		}
	}

	internal int Reserved107
	{
		get
		{
			return this.reserved107;
		}
		set
		{
			this.reserved107 = value;
		}
	}

	internal int Reserved108
	{
		get
		{
			return this.reserved108;
		}
		set
		{
			this.reserved108 = value;
		}
	}

	internal int Reserved109
	{
		get
		{
			return this.reserved109;
		}
		set
		{
			this.reserved109 = value;
		}
	}

	internal int Reserved110
	{
		get
		{
			return this.reserved110;
		}
		set
		{
			this.reserved110 = value;
		}
	}

	internal int Reserved111
	{
		get
		{
			return this.reserved111;
		}
		set
		{
			this.reserved111 = value;
		}
	}

	internal int Reserved112
	{
		get
		{
			return this.reserved112;
		}
		set
		{
			this.reserved112 = value;
		}
	}

	internal int Reserved113
	{
		get
		{
			return this.reserved113;
		}
		set
		{
			this.reserved113 = value;
		}
	}

	internal int Reserved114
	{
		get
		{
			return this.reserved114;
		}
		set
		{
			this.reserved114 = value;
		}
	}

	internal int Reserved115
	{
		get
		{
			return this.reserved115;
		}
		set
		{
			this.reserved115 = value;
		}
	}

	internal int Reserved116
	{
		get
		{
			return this.reserved116;
		}
		set
		{
			this.reserved116 = value;
		}
	}

	internal int Reserved117
	{
		get
		{
			return this.reserved117;
		}
		set
		{
			this.reserved117 = value;
		}
	}

	internal int Reserved118
	{
		get
		{
			return this.reserved118;
		}
		set
		{
			this.reserved118 = value;
		}
	}

	internal int Reserved119
	{
		get
		{
			return this.reserved119;
		}
		set
		{
			this.reserved119 = value;
		}
	}

	internal int Reserved120
	{
		get
		{
			return this.reserved120;
		}
		set
		{
			this.reserved120 = value;
		}
	}

	internal int Reserved121
	{
		get
		{
			return this.reserved121;
		}
		set
		{
			this.reserved121 = value;
		}
	}

	internal int Reserved122
	{
		get
		{
			return this.reserved122;
		}
		set
		{
			this.reserved122 = value;
		}
	}

	internal int Reserved123
	{
		get
		{
			return this.reserved123;
		}
		set
		{
			this.reserved123 = value;
		}
	}

	internal int Reserved124
	{
		get
		{
			return this.reserved124;
		}
		set
		{
			this.reserved124 = value;
		}
	}

	internal int Reserved125
	{
		get
		{
			return this.reserved125;
		}
		set
		{
			this.reserved125 = value;
		}
	}

	internal int Reserved126
	{
		get
		{
			return this.reserved126;
		}
		set
		{
			this.reserved126 = value;
		}
	}

	internal int Reserved127
	{
		get
		{
			return this.reserved127;
		}
		set
		{
			this.reserved127 = value;
		}
	}

	internal int Reserved128
	{
		get
		{
			return this.reserved128;
		}
		set
		{
			this.reserved128 = value;
		}
	}

	internal int Reserved129
	{
		get
		{
			return this.reserved129;
		}
		set
		{
			this.reserved129 = value;
		}
	}

	internal int Reserved130
	{
		get
		{
			return this.reserved130;
		}
		set
		{
			this.reserved130 = value;
		}
	}

	internal int Reserved131
	{
		get
		{
			return this.reserved131;
		}
		set
		{
			this.reserved131 = value;
		}
	}

	internal bool IsHidden
	{
		get
		{
			return this.isHidden;
		}
		set
		{
			this.isHidden = value;
		}
	}

	internal bool IsLocked
	{
		get
		{
			return this.isLocked;
		}
		set
		{
			this.isLocked = value;
		}
	}

	internal bool IsProtected
	{
		get
		{
			return this.isProtected;
		}
		set
		{
			this.isProtected = value;
		}
	}

	internal bool IsReadOnly
	{
		get
		{
			return this.isReadOnly;
		}
		set
		{
			this.isReadOnly = value;
		}
	}

	internal int Priority
	{
		get
		{
			return this.priority;
		}
		set
		{
			this.priority = value;
		}
	}

	internal bool IsTemplate
	{
		get
		{
			return this.isTemplate;
		}
		set
		{
			this.isTemplate = value;
		}
	}

	internal bool IsDirty
	{
		get
		{
			return this.isDirty;
		}
		set
		{
			this.isDirty = value;
		}
	}

	internal bool IsCompressed
	{
		get
		{
			return this.isCompressed;
		}
		set
		{
			this.isCompressed = value;
		}
	}

	internal bool IsEncrypted
	{
		get
		{
			return this.isEncrypted;
		}
		set
		{
			this.isEncrypted = value;
		}
	}

	internal ushort Tag
	{
		get
		{
			return this.tag;
		}
		set
		{
			this.tag = value;
		}
	}

	internal uint Crc
	{
		get
		{
			return this.crc;
		}
		set
		{
			this.crc = value;
		}
	}

	internal ushort Width
	{
		get
		{
			return this.width;
		}
		set
		{
			this.width = value;
		}
	}

	internal byte Kind
	{
		get
		{
			return this.kind;
		}
		set
		{
			this.kind = value;
		}
	}

	internal bool IsAnchored
	{
		get
		{
			return this.isAnchored;
		}
		set
		{
			this.isAnchored = value;
		}
	}

	internal bool IsFloating
	{
		get
		{
			return this.isFloating;
		}
		set
		{
			this.isFloating = value;
		}
	}

	internal bool IsLinked
	{
		get
		{
			return this.isLinked;
		}
		set
		{
			this.isLinked = value;
		}
	}

	internal bool IsVisible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}

	internal bool IsEnabled
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}

	internal bool IsSelected
	{
		get
		{
			return this.isSelected;
		}
		set
		{
			this.isSelected = value;
		}
	}

	internal ushort Left
	{
		get
		{
			return this.left;
		}
		set
		{
			this.left = value;
		}
	}

	internal ushort Top
	{
		get
		{
			return this.top;
		}
		set
		{
			this.top = value;
		}
	}

	internal int Count2
	{
		get
		{
			return this.count2;
		}
		set
		{
			this.count2 = value;
		}
	}

	internal int Offset2
	{
		get
		{
			return this.offset2;
		}
		set
		{
			this.offset2 = value;
		}
	}

	internal int Index
	{
		get
		{
			return this.index;
		}
		set
		{
			this.index = value;
		}
	}

	internal bool IsMarked
	{
		get
		{
			return this.isMarked;
		}
		set
		{
			this.isMarked = value;
		}
	}

	internal int Size
	{
		get
		{
			return this.size;
		}
		set
		{
			this.size = value;
		}
	}

	internal int Extent
	{
		get
		{
			return this.extent;
		}
		set
		{
			this.extent = value;
		}
	}

	internal ushort Ordinal2
	{
		get
		{
			return this.ordinal2;
		}
		set
		{
			this.ordinal2 = value;
		}
	}

	internal ushort Mode
	{
		get
		{
			return this.mode;
		}
		set
		{
			this.mode = value;
		}
	}

	// Methods
	internal void SaveTo(Stream stream)
	{
		this.Load(stream, false);
	}

	internal void WriteBody(Stream stream)
	{
		this.TrimCounts();
		BinaryWriter writer = new BinaryWriter(stream);
		this.WriteHeader(writer);
		writer.Write(this.objectCount);
		writer.Write(this.styleCount);
		writer.Write(this.listCount);
		writer.Write(this.fontCount);
		writer.Write(this.imageCount);
		writer.Write(this.tableCount);
		writer.Write(this.sectionCount);
		writer.Write(this.paragraphCount);
		writer.Write(this.runCount);
		writer.Write(this.bookmarkCount);
		writer.Write(this.fieldCount);
		writer.Write(this.commentCount);
		writer.Write(this.reserved127);
		writer.Write(this.reserved129);
		writer.Write(this.noteCount);
		writer.Write(this.reserved128);
		writer.Write(this.reserved130);
		writer.Write(this.shapeCount);
		writer.Write(this.hyperlinkCount);
		writer.Write(this.controlCount);
		writer.Write(this.revisionCount);
		writer.Write(this.trackCount);
		writer.Write(this.headerCount);
		writer.Write(this.recordCount);
		writer.Write(this.pageCount);
		writer.Write(this.indexOffset);
		writer.Write(this.dataOffset);
		writer.Write(this.layoutWidth);
		writer.Write(this.layoutHeight);
		writer.Write(this.marginTop);
		writer.Write(this.marginBottom);
		writer.Write(this.marginLeft);
		writer.Write(this.reserved3);
		writer.Write(this.reserved4);
		writer.Write(this.reserved5);
		writer.Write(this.reserved6);
		writer.Write(this.reserved7);
		writer.Write(this.reserved8);
		writer.Write(this.reserved9);
		writer.Write(this.reserved10);
		writer.Write(this.reserved11);
		writer.Write(this.reserved12);
		writer.Write(this.reserved13);
		writer.Write(this.reserved14);
		writer.Write(this.reserved15);
		writer.Write(this.reserved16);
		writer.Write(this.reserved17);
		writer.Write(this.reserved18);
		writer.Write(this.reserved19);
		writer.Write(this.reserved20);
		writer.Write(this.reserved21);
		writer.Write(this.reserved22);
		writer.Write(this.reserved23);
		writer.Write(this.reserved24);
		writer.Write(this.reserved25);
		writer.Write(this.reserved26);
		writer.Write(this.reserved27);
		writer.Write(this.reserved28);
		writer.Write(this.zoom);
		writer.Write(this.viewMode);
		writer.Write(this.checksum);
		writer.Write(this.revision);
		writer.Write(this.seed);
		writer.Write(this.generation);
		writer.Write(this.flags);
		writer.Write(this.reserved0);
		writer.Write(this.reserved1);
		writer.Write(this.reserved2);
		writer.Write(this.reserved40);
		writer.Write(this.reserved41);
		writer.Write(this.reserved42);
		writer.Write(this.reserved43);
		writer.Write(this.reserved44);
		writer.Write(this.reserved45);
		writer.Write(this.reserved46);
		writer.Write(this.reserved47);
		writer.Write(this.reserved48);
		writer.Write(this.reserved49);
		writer.Write(this.reserved50);
		writer.Write(this.reserved51);
		writer.Write(this.reserved52);
		writer.Write(this.reserved53);
		writer.Write(this.reserved54);
		writer.Write(this.reserved55);
		writer.Write(this.reserved56);
		writer.Write(this.reserved57);
		writer.Write(this.reserved58);
		writer.Write(this.reserved59);
		writer.Write(this.reserved60);
		writer.Write(this.reserved61);
		writer.Write(this.reserved62);
		writer.Write(this.reserved63);
		writer.Write(this.reserved64);
		writer.Write(this.reserved65);
		writer.Write(this.reserved30);
		writer.Write(this.reserved31);
		writer.Write(this.reserved32);
		writer.Write(this.reserved33);
		writer.Write(this.reserved34);
		writer.Write(this.reserved35);
		writer.Write(this.reserved36);
		writer.Write(this.reserved37);
		writer.Write(this.reserved38);
		writer.Write(this.reserved39);
		writer.Write(this.reserved79);
		writer.Write(this.reserved80);
		writer.Write(this.reserved81);
		writer.Write(this.reserved82);
		writer.Write(this.reserved83);
		writer.Write(this.reserved84);
		writer.Write(this.reserved85);
		writer.Write(this.reserved86);
		writer.Write(this.reserved87);
		writer.Write(this.reserved88);
		writer.Write(this.reserved89);
		writer.Write(this.reserved90);
		writer.Write(this.reserved91);
		writer.Write(this.reserved92);
		writer.Write(this.reserved93);
		writer.Write(this.reserved94);
		writer.Write(this.reserved95);
		writer.Write(this.reserved96);
		writer.Write(this.reserved97);
		writer.Write(this.reserved98);
		writer.Write(this.reserved99);
		writer.Write(this.reserved100);
		writer.Write(this.reserved101);
		writer.Write(this.reserved102);
		writer.Write(this.reserved103);
		writer.Write(this.reserved104);
		writer.Write(this.reserved67);
		writer.Write(this.reserved68);
		writer.Write(this.reserved69);
		writer.Write(this.reserved70);
		writer.Write(this.reserved71);
		writer.Write(this.reserved74);
		writer.Write(this.reserved75);
		writer.Write(this.reserved76);
		writer.Write(this.reserved77);
		writer.Write(this.reserved78);
		writer.Write(this.reserved106);
		writer.Write(this.reserved107);
		writer.Write(this.reserved108);
		writer.Write(this.size);
		writer.Write(this.extent);
		writer.Write(this.reserved109);
		writer.Write(this.reserved110);
		writer.Write(this.reserved111);
		writer.Write(this.reserved112);
		writer.Write(this.extra0);
		writer.Write(this.extra1);
		writer.Write(this.extra2);
		writer.Write(this.extra3);
		writer.Write(this.extra4);
		writer.Write(this.extra5);
		writer.Write(this.extra6);
		writer.Write(this.extra7);
		writer.Write(this.extra8);
		writer.Write(this.extra9);
		writer.Write(this.extra10);
		writer.Write(this.extra11);
		writer.Write(this.extra12);
		writer.Write(this.extra13);
		writer.Write(this.extra14);
		writer.Write(this.extra15);
		writer.Write(this.extra16);
		writer.Write(this.extra17);
		writer.Write(this.extra18);
		writer.Write(this.extra19);
		writer.Write(this.reserved113);
		writer.Write(this.reserved114);
		writer.Write(this.reserved115);
		writer.Write(this.reserved116);
		writer.Write(this.reserved117);
		writer.Write(this.reserved118);
		writer.Write(this.reserved119);
		writer.Write(this.reserved120);
		writer.Write(this.extra20);
		writer.Write(this.extra21);
		writer.Write(this.extra22);
		writer.Write(this.extra23);
		writer.Write(this.extra24);
		writer.Write(this.extra25);
		writer.Write(this.extra26);
		writer.Write(this.extra27);
		writer.Write(this.extra28);
		writer.Write(this.extra29);
		writer.Write(this.extra30);
		writer.Write(this.extra31);
		writer.Write(this.extra32);
		writer.Write(this.extra33);
		writer.Write(this.extra34);
		writer.Write(this.extra35);
		writer.Write(this.reserved121);
		writer.Write(this.reserved122);
		writer.Write(this.reserved123);
		writer.Write(this.reserved124);
		writer.Write(this.extra36);
		writer.Write(this.extra37);
		writer.Write(this.offset2);
		writer.Write(this.index);
		writer.Write(this.extra38);
		writer.Write(this.extra39);
		writer.Write(this.reserved72);
		writer.Write(this.reserved73);
		writer.Write(this.reserved125);
		writer.Write(this.reserved126);
		writer.Write(this.extra40);
		writer.Write(this.extra41);
		byte[] padding = new byte[FormatSize - stream.Position];
		stream.Write(padding, 0, padding.Length);
		writer.Write((ushort)2);
		writer.Write((ushort)268);
	}

	internal void SaveCompressed(Stream stream)
	{
		this.Load(stream, true);
	}

	internal void WriteMemory(MemoryStream stream)
	{
		BinaryWriter writer = new BinaryWriter(stream);
		writer.Seek(0, SeekOrigin.Begin);
		this.WriteHeader(writer);
	}

	internal void RefreshLayout()
	{
		this.MarginRight = this.Count2 + (this.FontCount + this.ImageCount + this.TableCount + this.ParagraphCount + this.RunCount + this.BookmarkCount + this.FieldCount) * this.GetEncodingCode();
	}

	private void TrimCounts()
	{
		if(this.fieldCount > 0)
		{
			this.fieldCount--;
		}
		else if(this.bookmarkCount > 0)
		{
			this.bookmarkCount--;
		}
		else if(this.runCount > 0)
		{
			this.runCount--;
		}
		else if(this.paragraphCount > 0)
		{
			this.paragraphCount--;
		}
		else if(this.tableCount > 0)
		{
			this.tableCount--;
		}
		else if(this.imageCount > 0)
		{
			this.imageCount--;
		}
	}

	private void Load(Stream stream, bool restoreSaved)
	{
		int recordStart = 0;
		BinaryReader reader = new BinaryReader(stream);
		this.versionMajor = reader.ReadUInt16();
		this.language = reader.ReadUInt16();
		if(this.language >= 101 && this.language <= 105)
		{
			throw new Exception("ˀ" + "ĉҦڜϪࠎָǶٷϘӜⴒ" + "0œק>uԒБ1ܑԦⴒ妐ஒϩ݀" + "57Ìࡏ0܊˱ղএুʦңব" + "㌨ൡՍҾੈലݥ\u0b9e፾७㍬祲" + "ࡏԵೇٻ݇۹0\x07A\u0886\u086e߉Ȱ" + "؛࿠ख़\u06f8㌨ഡ5ߙᱯ঍પ\u08ef" + "囱ऺ˰ୠ\u09fdগߙᱯ঍000001100h1" + 2U + "묻ぷ෿㌨ഡ5ܯငУ݇ט%೅" + "㔀㕔ᔵ㔔ㅡ㉨ഡ5߉Ͱॱר" + "0㉨אݭᄽ܍ॎ\u09b2" + "躀" + "图但곰" + "자" + "숀" + 14U);
		}
		this.reserved131 = 8;
		this.reserved29 = reader.ReadUInt16();
		this.reserved66 = reader.ReadInt16();
		this.reserved105 = reader.ReadInt16();
		byte bits = reader.ReadByte();
		this.isHidden = (bits & 1) != 0;
		this.isLocked = (bits & 2) != 0;
		this.isProtected = (bits & 4) != 0;
		this.isReadOnly = (bits & 8) != 0;
		this.priority = (bits & 240) >> 4;
		bits = reader.ReadByte();
		this.isTemplate = (bits & 1) != 0;
		this.isCompressed = (bits & 2) != 0;
		this.isMarked = (bits & 4) != 0;
		this.reservedFlagA = (bits & 8) != 0;
		this.isEncrypted = (bits & 16) != 0;
		this.isLinked = (bits & 32) != 0;
		this.reservedFlagB = (bits & 64) != 0;
		this.isDirty = (bits & 128) != 0;
		this.tag = reader.ReadUInt16();
		this.crc = reader.ReadUInt32();
		this.kind = reader.ReadByte();
		bits = reader.ReadByte();
		this.isAnchored = (bits & 1) != 0;
		this.isFloating = (bits & 2) != 0;
		this.isLinked = (bits & 4) != 0;
		this.isVisible = (bits & 8) != 0;
		this.isEnabled = (bits & 16) != 0;
		this.isSelected = (bits & 32) != 0;
		this.left = reader.ReadUInt16();
		this.top = reader.ReadUInt16();
		this.count2 = reader.ReadInt32();
		this.marginRight = reader.ReadInt32();
		this.headerDistance = reader.ReadUInt16();
		if(restoreSaved)
		{
			this.headerDistance = this.savedHeaderDistance;
		}
		else
		{
			this.savedHeaderDistance = this.headerDistance;
		}
		this.footerDistance = reader.ReadUInt16();
		this.columnSpacing = reader.ReadUInt16();
		this.gutterWidth = reader.ReadUInt16();
		this.lineSpacing = reader.ReadUInt16();
		this.extraWord0 = reader.ReadUInt16();
		this.extraWord1 = reader.ReadUInt16();
		this.extraWord2 = reader.ReadUInt16();
		this.extraWord3 = reader.ReadUInt16();
		this.extraWord4 = reader.ReadUInt16();
		this.extraWord5 = reader.ReadUInt16();
		this.extraWord6 = reader.ReadUInt16();
		this.extraWord7 = reader.ReadUInt16();
		this.extraWord8 = reader.ReadUInt16();
		this.orientation = reader.ReadInt16();
		this.paperCode = reader.ReadUInt16();
		if(restoreSaved)
		{
			this.paperCode = this.savedPaperCode;
		}
		else
		{
			this.savedPaperCode = this.paperCode;
		}
		this.objectCount = reader.ReadInt32();
		this.styleCount = reader.ReadInt32();
		this.listCount = reader.ReadInt32();
		this.fontCount = reader.ReadInt32();
		this.imageCount = reader.ReadInt32();
		this.tableCount = reader.ReadInt32();
		this.sectionCount = reader.ReadInt32();
		this.paragraphCount = reader.ReadInt32();
		this.runCount = reader.ReadInt32();
		this.bookmarkCount = reader.ReadInt32();
		this.fieldCount = reader.ReadInt32();
		this.commentCount = reader.ReadInt32();
		this.reserved127 = reader.ReadInt32();
		this.reserved129 = reader.ReadInt32();
		this.noteCount = reader.ReadInt32();
		this.reserved128 = reader.ReadInt32();
		this.reserved130 = reader.ReadInt32();
		this.shapeCount = reader.ReadInt32();
		this.hyperlinkCount = reader.ReadInt32();
		this.controlCount = reader.ReadInt32();
		this.revisionCount = reader.ReadInt32();
		this.trackCount = reader.ReadInt32();
		this.headerCount = reader.ReadUInt16();
		recordStart = (int)reader.BaseStream.Position;
		this.recordCount = reader.ReadInt32();
		this.pageCount = reader.ReadInt32();
		this.indexOffset = reader.ReadInt32();
		this.dataOffset = reader.ReadInt32();
		this.layoutWidth = reader.ReadInt32();
		this.layoutHeight = reader.ReadInt32();
		this.marginTop = reader.ReadInt32();
		this.marginBottom = reader.ReadInt32();
		this.marginLeft = reader.ReadInt32();
		this.reserved3 = reader.ReadInt32();
		this.reserved4 = reader.ReadInt32();
		this.reserved5 = reader.ReadInt32();
		this.reserved6 = reader.ReadInt32();
		this.reserved7 = reader.ReadInt32();
		this.reserved8 = reader.ReadInt32();
		this.reserved9 = reader.ReadInt32();
		this.reserved10 = reader.ReadInt32();
		this.reserved11 = reader.ReadInt32();
		this.reserved12 = reader.ReadInt32();
		this.reserved13 = reader.ReadInt32();
		this.reserved14 = reader.ReadInt32();
		this.reserved15 = reader.ReadInt32();
		this.reserved16 = reader.ReadInt32();
		this.reserved17 = reader.ReadInt32();
		this.reserved18 = reader.ReadInt32();
		this.reserved19 = reader.ReadInt32();
		this.reserved20 = reader.ReadInt32();
		this.reserved21 = reader.ReadInt32();
		this.reserved22 = reader.ReadInt32();
		this.reserved23 = reader.ReadInt32();
		this.reserved24 = reader.ReadInt32();
		this.reserved25 = reader.ReadInt32();
		this.reserved26 = reader.ReadInt32();
		this.reserved27 = reader.ReadInt32();
		this.reserved28 = reader.ReadInt32();
		this.zoom = reader.ReadInt32();
		this.viewMode = reader.ReadInt32();
		this.checksum = reader.ReadInt32();
		this.revision = reader.ReadInt32();
		this.seed = reader.ReadInt32();
		this.generation = reader.ReadInt32();
		this.flags = reader.ReadInt32();
		this.reserved0 = reader.ReadInt32();
		this.reserved1 = reader.ReadInt32();
		this.reserved2 = reader.ReadInt32();
		this.reserved40 = reader.ReadInt32();
		this.reserved41 = reader.ReadInt32();
		this.reserved42 = reader.ReadInt32();
		this.reserved43 = reader.ReadInt32();
		this.reserved44 = reader.ReadInt32();
		this.reserved45 = reader.ReadInt32();
		this.reserved46 = reader.ReadInt32();
		this.reserved47 = reader.ReadInt32();
		this.reserved48 = reader.ReadInt32();
		this.reserved49 = reader.ReadInt32();
		this.reserved50 = reader.ReadInt32();
		this.reserved51 = reader.ReadInt32();
		this.reserved52 = reader.ReadInt32();
		this.reserved53 = reader.ReadInt32();
		this.reserved54 = reader.ReadInt32();
		this.reserved55 = reader.ReadInt32();
		this.reserved56 = reader.ReadInt32();
		this.reserved57 = reader.ReadInt32();
		this.reserved58 = reader.ReadInt32();
		this.reserved59 = reader.ReadInt32();
		this.reserved60 = reader.ReadInt32();
		this.reserved61 = reader.ReadInt32();
		this.reserved62 = reader.ReadInt32();
		this.reserved63 = reader.ReadInt32();
		this.reserved64 = reader.ReadInt32();
		this.reserved65 = reader.ReadInt32();
		this.reserved30 = reader.ReadInt32();
		this.reserved31 = reader.ReadInt32();
		this.reserved32 = reader.ReadInt32();
		this.reserved33 = reader.ReadInt32();
		this.reserved34 = reader.ReadInt32();
		this.reserved35 = reader.ReadInt32();
		this.reserved36 = reader.ReadInt32();
		this.reserved37 = reader.ReadInt32();
		this.reserved38 = reader.ReadInt32();
		this.reserved39 = reader.ReadInt32();
		this.reserved79 = reader.ReadInt32();
		this.reserved80 = reader.ReadInt32();
		this.reserved81 = reader.ReadInt32();
		this.reserved82 = reader.ReadInt32();
		this.reserved83 = reader.ReadInt32();
		this.reserved84 = reader.ReadInt32();
		this.reserved85 = reader.ReadInt32();
		this.reserved86 = reader.ReadInt32();
		this.reserved87 = reader.ReadInt32();
		this.reserved88 = reader.ReadInt32();
		this.reserved89 = reader.ReadInt32();
		this.reserved90 = reader.ReadInt32();
		this.reserved91 = reader.ReadInt32();
		this.reserved92 = reader.ReadInt32();
		this.reserved93 = reader.ReadInt32();
		this.reserved94 = reader.ReadInt32();
		this.reserved95 = reader.ReadInt32();
		this.reserved96 = reader.ReadInt32();
		this.reserved97 = reader.ReadInt32();
		this.reserved98 = reader.ReadInt32();
		this.reserved99 = reader.ReadInt32();
		this.reserved100 = reader.ReadInt32();
		this.reserved101 = reader.ReadInt32();
		this.reserved102 = reader.ReadInt32();
		this.reserved103 = reader.ReadInt32();
		this.reserved104 = reader.ReadInt32();
		this.reserved67 = reader.ReadInt32();
		this.reserved68 = reader.ReadInt32();
		this.reserved69 = reader.ReadInt32();
		this.reserved70 = reader.ReadInt32();
		this.reserved71 = reader.ReadInt32();
		this.reserved74 = reader.ReadInt32();
		this.reserved75 = reader.ReadInt32();
		this.reserved76 = reader.ReadInt32();
		this.reserved77 = reader.ReadInt32();
		this.reserved78 = reader.ReadInt32();
		this.reserved106 = reader.ReadInt32();
		this.reserved107 = reader.ReadInt32();
		this.reserved108 = reader.ReadInt32();
		this.size = reader.ReadInt32();
		this.extent = reader.ReadInt32();
		this.reserved109 = reader.ReadInt32();
		this.reserved110 = reader.ReadInt32();
		this.reserved111 = reader.ReadInt32();
		this.reserved112 = reader.ReadInt32();
		this.extra0 = reader.ReadInt32();
		this.extra1 = reader.ReadInt32();
		this.extra2 = reader.ReadInt32();
		this.extra3 = reader.ReadInt32();
		this.extra4 = reader.ReadInt32();
		this.extra5 = reader.ReadInt32();
		this.extra6 = reader.ReadInt32();
		this.extra7 = reader.ReadInt32();
		this.extra8 = reader.ReadInt32();
		this.extra9 = reader.ReadInt32();
		this.extra10 = reader.ReadInt32();
		this.extra11 = reader.ReadInt32();
		this.extra12 = reader.ReadInt32();
		this.extra13 = reader.ReadInt32();
		this.extra14 = reader.ReadInt32();
		this.extra15 = reader.ReadInt32();
		this.extra16 = reader.ReadInt32();
		this.extra17 = reader.ReadInt32();
		this.extra18 = reader.ReadInt32();
		this.extra19 = reader.ReadInt32();
		this.reserved113 = reader.ReadInt32();
		this.reserved114 = reader.ReadInt32();
		this.reserved115 = reader.ReadInt32();
		this.reserved116 = reader.ReadInt32();
		this.reserved117 = reader.ReadInt32();
		this.reserved118 = reader.ReadInt32();
		this.reserved119 = reader.ReadInt32();
		this.reserved120 = reader.ReadInt32();
		this.extra20 = reader.ReadInt32();
		this.extra21 = reader.ReadInt32();
		this.extra22 = reader.ReadInt32();
		this.extra23 = reader.ReadInt32();
		this.extra24 = reader.ReadInt32();
		this.extra25 = reader.ReadInt32();
		this.extra26 = reader.ReadInt32();
		this.extra27 = reader.ReadInt32();
		this.extra28 = reader.ReadInt32();
		this.extra29 = reader.ReadInt32();
		this.extra30 = reader.ReadInt32();
		this.extra31 = reader.ReadInt32();
		this.extra32 = reader.ReadInt32();
		this.extra33 = reader.ReadInt32();
		this.extra34 = reader.ReadInt32();
		this.extra35 = reader.ReadInt32();
		this.reserved121 = reader.ReadInt32();
		this.reserved122 = reader.ReadInt32();
		this.reserved123 = reader.ReadInt32();
		this.reserved124 = reader.ReadInt32();
		this.extra36 = reader.ReadInt32();
		this.extra37 = reader.ReadInt32();
		this.offset2 = reader.ReadInt32();
		this.index = reader.ReadInt32();
		this.extra38 = reader.ReadInt32();
		this.extra39 = reader.ReadInt32();
		this.reserved72 = reader.ReadInt32();
		this.reserved73 = reader.ReadInt32();
		this.reserved125 = reader.ReadInt32();
		this.reserved126 = reader.ReadInt32();
		this.extra40 = reader.ReadInt32();
		this.extra41 = reader.ReadInt32();
		if(this.headerCount < 108)
		{
			return;
		}
		if(reader.BaseStream.Length <= recordStart + this.headerCount * 8 + 4)
		{
			return;
		}
		reader.BaseStream.Position = (recordStart + this.headerCount * 8);
		this.ordinal2 = reader.ReadUInt16();
		if(this.ordinal2 < 2)
		{
			return;
		}
		this.mode = reader.ReadUInt16();
	}

	private void WriteHeader(BinaryWriter writer)
	{
		byte extraFlags = 0;
		writer.Write(this.versionMajor);
		writer.Write(this.language);
		writer.Write(this.reserved29);
		writer.Write(this.reserved66);
		writer.Write(this.reserved105);
		ushort mainFlags = 0;
		if(this.isHidden)
		{
			mainFlags |= 1;
		}
		if(this.isLocked)
		{
			mainFlags |= 2;
		}
		if(this.isProtected)
		{
			mainFlags |= 4;
		}
		if(this.isReadOnly)
		{
			mainFlags |= 8;
		}
		mainFlags |= Convert.ToUInt16(240 & this.priority << 4);
		if(this.isTemplate)
		{
			mainFlags |= 256;
		}
		if(this.isCompressed)
		{
			mainFlags |= 512;
		}
		if(this.isMarked)
		{
			mainFlags |= 1536;
		}
		if(this.isEncrypted)
		{
			mainFlags |= 4096;
		}
		writer.Write(mainFlags);
		writer.Write(this.tag);
		if(this.isTemplate)
		{
			writer.Write(52);
		}
		else
		{
			writer.Write(this.crc);
		}
		writer.Write(this.kind);
		extraFlags = 0;
		if(this.isAnchored)
		{
			extraFlags |= 1;
		}
		if(this.isFloating)
		{
			extraFlags |= 2;
		}
		if(this.isLinked)
		{
			extraFlags |= 4;
		}
		if(this.isVisible)
		{
			extraFlags |= 8;
		}
		if(this.isEnabled)
		{
			extraFlags |= 16;
		}
		if(this.isSelected)
		{
			extraFlags |= 32;
		}
		writer.Write(extraFlags);
		writer.Write(this.left);
		writer.Write(this.top);
		writer.Write(this.count2);
		writer.Write(this.marginRight);
		writer.Write(this.headerDistance);
		writer.Write(this.footerDistance);
		writer.Write(this.columnSpacing);
		writer.Write(this.gutterWidth);
		writer.Write(this.lineSpacing);
		writer.Write(this.extraWord0);
		writer.Write(this.extraWord1);
		writer.Write(this.extraWord2);
		writer.Write(this.extraWord3);
		writer.Write(this.extraWord4);
		writer.Write(this.extraWord5);
		writer.Write(this.extraWord6);
		writer.Write(this.extraWord7);
		writer.Write(this.extraWord8);
		writer.Write(this.orientation);
		writer.Write(this.paperCode);
	}
}
