using System;

using PdfActs = LanvoDex.IO.PdfActs;

internal class ActionCodeTable
{
    public const int PDFNAMEDACTION_TYPEMASK	= 0xE000;
    public const int KindZero	= 0x0000;
    public const int KindOne	= 0x2000;
    public const int KindTwo	= 0x4000;
    public const int KindThree	= 0x6000;

    public const int PDFNAMEDACTION_VIEWERMASK	= 0x00E0;
    public const int PDFNAMEDACTION_VIEWER_SIMPLE	= 0x0080;
    public const int PDFNAMEDACTION_VIEWER_BOOKMARK	= 0x0060;
    public const int PDFNAMEDACTION_VIEWER_OTHER	= 0x0040;
    public const int PDFNAMEDACTION_VIEWER_ACROBAT	= 0x0020;
    public const int PDFNAMEDACTION_VIEWER_NONE	= 0x0000;
    public const int PDFNAMEDACTION_VIEWERPAGESTATE	= 0xF8;
    public const int PDFNAMEDACTION_LOWMASK	= 0xFF;

    public const int PDFNAMEDACTION_NONE		= 0x0000;
    public const int PDFNAMEDACTION_NULL		= 0x2000;
    public const int PDFNAMEDACTION_DOCOPEN		= 0x2001;
    public const int PDFNAMEDACTION_DOCSAVE		= 0x2010;
    public const int PDFNAMEDACTION_PRINT		= 0x2011;
    public const int PDFNAMEDACTION_NEWTAB		= 0x2012;
    public const int PDFNAMEDACTION_OPENTAB		= 0x2013;
    public const int PDFNAMEDACTION_CLOSETAB		= 0x2014;
    public const int PDFNAMEDACTION_OPENINVENTORY	= 0x2015;
    public const int CodeTwentyTwo		= 0x2016;
    public const int CodeTwentyThree		= 0x2017;
    public const int PDFNAMEDACTION_MYFILTER		= 0x2018;
    public const int PDFNAMEDACTION_RMFILTER		= 0x2019;
    public const int CodeTwentySix		= 0x201A;
    public const int CodeTwentySeven		= 0x201B;
    public const int CodeTwentyEight		= 0x201C;
    public const int CodeTwentyNine		= 0x201D;
    public const int CodeThirty		= 0x201E;
    public const int CodeThirtyOne		= 0x201F;

    public const int CodeHighA		= 0x4087;
    public const int CodeHighB		= 0x4061;
    public const int CodeHighC		= 0x405B;
    public const int CodeHighD		= 0x4052;
    public const int CodeHighE		= 0x4049;
    public const int CodeHighF		= 0x4020;
    public const int CodeHighG		= 0x4021;
    public const int CodeHighH		= 0x401C;
    public const int CodeHighI		= 0x4013;
    public const int CodeHighJ		= 0x400A;
    public const int CodeHighK		= 0x4009;

    public const int KindThreeBase		= 0x6000;
    public const int KindThreeOne		= 0x6001;
    public const int KindThreeTwo		= 0x6002;
    public const int KindThreeThree		= 0x6003;
    public const int KindThreeFour		= 0x6004;

    public const int CodeHighMax		= 0x4087;

    public static readonly string[] PdfNamedAction = new string[]
    {
	    "",
	    "Null",
	    "DocOpen",
	    "DocSave",
	    "Print",
	    "NewTab",
	    "OpenTab",
	    "CloseTab",
	    "OpenInventory",
	    "OpenMHTML",
	    "FilterTool",
	    "MyFilter",
	    "RmFilter",
	    "OpenPortfolio",
	    "SubmitForm",
	    "ResetForm",
	    "ImportData",
	    "ExportData",
	    "Cart:CollectCart",
	    "Cart:ExchangeContent",
	    "Cart:Initemize",
	    "LaunchAttachment",
	    "Cart:UploadChangeContent",
	    "BrowserOpenAction",
	    "MyOpenAction"
    };

    public static readonly int[] PdfNamedActionTypes = new int[]
    {
	    PDFNAMEDACTION_NONE,
	    PDFNAMEDACTION_NULL,
        PDFNAMEDACTION_DOCOPEN,
	    PDFNAMEDACTION_DOCSAVE,
	    PDFNAMEDACTION_PRINT,
	    PDFNAMEDACTION_NEWTAB,
	    PDFNAMEDACTION_OPENTAB,
	    PDFNAMEDACTION_CLOSETAB,
	    PDFNAMEDACTION_OPENINVENTORY,
	    CodeTwentyTwo,
	    CodeTwentyThree,
	    PDFNAMEDACTION_MYFILTER,
	    PDFNAMEDACTION_RMFILTER,
	    CodeHighA,
	    CodeHighB,
	    CodeHighC,
	    CodeHighD,
	    CodeHighE,
	    CodeHighF,
	    CodeHighG,
	    CodeHighH,
	    CodeHighI,
	    CodeHighJ,
	    CodeHighK,
	    KindThreeFour
    };

    private static readonly Char[] WHITESPACE_SEPARATORS = new char[] { ' ', '\t' };

    private ActionCodeTable()
    {
    }

    public static bool IsNamedAction( int val )
    {
        return ( val & PDFNAMEDACTION_TYPEMASK ) == PDFNAMEDACTION_NULL;
    }

    public static bool IsAction( int val )
    {
        return IsNamedAction( val ) && ( val & PDFNAMEDACTION_LOWMASK ) >= 16;
    }

    public static bool IsKindTwo( int val )
    {
        return ( val & PDFNAMEDACTION_TYPEMASK ) == KindTwo;
    }

    public static bool IsActionWithoutViewer( int val )
    {
        return
            IsKindTwo( val ) &&
            ( val & PDFNAMEDACTION_VIEWERMASK ) == PDFNAMEDACTION_VIEWER_NONE;
    }

    public static bool IsActionInLinkAnnotation( int val )
    {
        return
            IsKindTwo( val ) &&
            ( val & PDFNAMEDACTION_VIEWERMASK ) == PDFNAMEDACTION_VIEWER_SIMPLE;
    }

    public static bool IsActionInBookmark( int val )
    {
        return
            IsKindTwo( val ) &&
            ( val & PDFNAMEDACTION_VIEWERMASK ) == PDFNAMEDACTION_VIEWER_BOOKMARK;
    }

    public static bool IsActionInTextMarkupAnnotation( int val )
    {
        return
            IsKindTwo( val ) &&
            ( val & PDFNAMEDACTION_VIEWERMASK ) == PDFNAMEDACTION_VIEWER_OTHER;
    }

    public static bool IsActionInWidgetAnnotation( int val )
    {
        return
            IsKindTwo( val ) &&
            ( val & PDFNAMEDACTION_VIEWERMASK ) == PDFNAMEDACTION_VIEWER_ACROBAT;
    }

    public static bool IsLevelBelowHighG( int val )
    {
        return GetLevel( val ) < GetLevel( CodeHighG );
    }

    public static bool IsLevelAtLeastHighB( int val )
    {
        return GetLevel( val ) >= GetLevel( CodeHighB );
    }

    public static bool IsLevelAtLeastHighG( int val )
    {
        return GetLevel( val ) >= GetLevel( CodeHighG );
    }

    public static bool IsLevelAtLeastHighE( int val )
    {
        return GetLevel( val ) >= GetLevel( CodeHighE );
    }

    public static bool IsLevelAtLeastHighD( int val )
    {
        return GetLevel( val ) >= GetLevel( CodeHighD );
    }

    public static bool IsLevelAtLeastHighC( int val )
    {
        return GetLevel( val ) >= GetLevel( CodeHighC );
    }

    public static int GetLevel( int val )
    {
        if( !IsKindTwo( val ) )
            return 0;
        return val & PDFNAMEDACTION_VIEWERPAGESTATE;
    }

    public static bool Contains( string name )
    {
        name = name.ToLower().Trim( WHITESPACE_SEPARATORS );

        for( int i = 0; i < PdfNamedAction.Length; i++ )
        {
            if( PdfNamedAction[i].ToLower() == name )
                return true;
        }
        return false;
    }

    public static string GetByTypeId( int type )
    {
        for( int i = 0; i < PdfNamedActionTypes.Length; i++ )
        {
            if( PdfNamedActionTypes[i] == type )
                return PdfNamedAction[i];
        }

        throw new InvalidOperationException( PdfActs.S_0 );
    }

    public static int GetTypeId( string id )
    {
        id = id.ToLower().Trim( WHITESPACE_SEPARATORS );

        for( int i = 0; i < PdfNamedAction.Length; i++ )
        {
            if( PdfNamedAction[i].ToLower() == id )
                return PdfNamedActionTypes[i];
        }

        throw new System.ArgumentException( PdfActs.S_1 + id + PdfActs.S_1 );
    }
}
