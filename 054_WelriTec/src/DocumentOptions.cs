/*
 * Holds a document's settings as mostly plain internal fields, with small helpers that read or set
 * groups of them. Protection is stored as a numeric ProtectionKind plus the ProtectionPending and
 * HasProtectionRestriction flags. SetProtection writes them from a ProtectionType, GetProtection
 * maps them back, and SetFormFieldRestricted uses that mapped value to pick which lock flag to
 * change. SetProtectionWithPassword chains these calls and then stores a password hash. The layout
 * and the custom-property dictionary are created on first read, and Clone starts from a memberwise
 * copy and then replaces selected reference fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Documents;

class DocumentOptions
{
	/// <summary>
	/// Both are created lazily by their getters. Clone doesn't reassign them, so once created they
	/// are shared between a clone and its source until SetLayout assigns another layout.
	/// </summary>
	private LayoutSettings layout;
	private Document document;

	private const int StateDefault = 0x0;
	internal const int StateNone = 0x0;
	internal const int StateOne = 0x1;
	internal const int StateTwo = 0x2;
	internal const int StateThree = 0x3;
	internal const int StateFour = 0x4;
	internal const int DefaultIndentTwips = 720;
	internal const int DefaultHalfIndentTwips = 360;
	internal const int DefaultDpi = 96;
	internal const LineStyle2 DefaultSpacingMode = LineStyle2.Doc97;
	internal const int DefaultHeaderDistance = 180;
	internal const int DefaultFooterDistance = 180;
	internal const int DefaultZoomFactor = 1;
	internal const int DefaultScale = 1;
	internal const int DefaultPageWidth = 1800;
	internal const int DefaultPageHeight = 1440;

	/// <summary>
	/// Starts at 11 and is read and written only as a whole byte through GetViewMode and
	/// SetViewMode, with no range check.
	/// </summary>
	private byte viewMode = 11;
	private Dictionary<string, string> customProperties;
	internal bool AutoHyphenate;
	internal bool ShowBookmarks;
	internal bool ShowHiddenText;
	internal bool ShowFieldCodes;
	internal bool ShowParagraphMarks;
	internal bool ShowTabs;
	internal bool ShowSpaces;
	internal bool ShowObjects;
	internal bool ShowPictures = true;
	internal bool ShowDrawings;
	internal bool ShowTextBoundaries;
	internal bool ReadOnlyRecommended;
	internal bool EnforceProtection;
	internal bool TrackRevisions;
	internal bool ShowRevisions;
	internal bool UseGridSnap;
	internal BlockLink HeaderStyle;
	internal BlockLink FooterStyle;
	internal string Notes = string.Empty;
	internal bool AllowSpellCheck;
	internal bool AllowGrammarCheck;
	internal bool ShowComments;
	internal bool ShowMarkup;
	internal bool UseDefaultTabs = true;
	internal BackgroundFill Background;
	internal ColorScheme2 ColorScheme = new ColorScheme2();
	internal bool CompatibilityMode;
	internal bool ShowInkMarks = true;
	internal bool ShowMoveMarks = true;
	internal bool ShowFormatMarks = true;
	internal bool ShowInsertMarks = true;
	internal bool ShowDeleteMarks = true;
	internal float DefaultPageHeightPoints = 720f;
	internal bool IsCompact;
	internal int ZoomPercent;
	internal int DefaultHalfWidth = 360;
	internal bool UseBorders;
	internal bool UseTableGrid;
	internal bool ShowRuler;
	internal bool ShowStatusBar;
	internal bool HasProtectionRestriction;
	internal int ProtectionKind;
	internal bool ProtectionPending;
	internal uint ProtectionPasswordHash;
	internal bool FormsLocked;
	internal bool RevisionsLocked;
	internal bool FormFieldsLocked;
	internal bool ShowPageBreaks;
	internal bool ShowSectionBreaks;
	internal bool ShowHeaderFooter;
	internal int PageCount;
	internal int DefaultHeaderHeight = 180;
	internal int DefaultFooterHeight = 180;
	internal int DefaultLineSpacing = 1;
	internal int DefaultParagraphSpacing = 1;
	internal bool UseSnapToMargins = true;
	internal int DefaultMarginWidth = 1800;
	internal int DefaultMarginHeight = 1440;
	internal bool IsEmbedded;
	internal bool UseAutoFormat = true;
	internal CharacterSpacing Spacing;
	internal bool IsDraft;
	internal bool AutoFit;
	internal LocaleIDs Locale;
	internal string Author;
	internal string Title;
	internal string Subject;
	internal bool AutoSave;
	internal bool ShowGutter;
	internal bool UseNumbering;
	internal bool ShowLineNumbers;
	internal bool UseSmartQuotes;
	internal bool UseAutoCorrect;
	internal bool UseKerning;
	internal int DefaultDpiScale = 96;
	internal LineStyle2 DefaultNumberingStyle = LineStyle2.Doc97;
	internal bool UseDefaultStyles = true;
	internal bool UseTextWrap;
	internal bool UseLineWrap;
	internal bool UseSoftHyphen;
	internal bool ShowWatermark;
	internal bool UseMirrorMargins;
	internal bool PrintHidden;
	internal bool PrintDrafts;
	internal string Keywords;
	internal bool IsLandscape;
	internal bool UseTwoPages;
	internal bool UseBookFold;
	internal int Columns;
	internal int Gutter;
	internal FootEndnoteOptions FootnoteOptions;
	internal LocaleFormatSetter PrintSettings = new LocaleFormatSetter();
	internal ImageSettings ImageSettings = new ImageSettings();
	internal ArrayList Bookmarks = new ArrayList();
	internal int DefaultOutlineLevel = 9;
	internal WelriTec.Formatting.ViewSetup View;
	internal bool ShowBorders;
	internal bool UseCustomTabs;
	internal bool IsPrinted;
	internal bool ShowCharts;
	internal bool UseCompression = true;
	internal bool UseHyperlinks;
	internal bool ShowNotes;
	internal bool IsPreview;
	internal bool UseSnapToGrid;
	internal int TabStop;
	internal int LeftIndent;
	internal int DefaultLineWidth = 4095;
	internal int DefaultTwipsWidth = 20516;
	internal GridSettings GridSettings = new GridSettings();
	internal ZoomMode ZoomMode = ZoomMode.Auto;
	internal StyleSheet StyleSheet = new StyleSheet();

	internal bool IsLockedForEditing()
{
// With default field values UseGridSnap is false, so a freshly constructed instance reports true.
// It returns false only when UseGridSnap is true and the other four flags are all false.
return !UseGridSnap || ReadOnlyRecommended || ShowHeaderFooter || ShowSectionBreaks || IsDraft;
}

	internal bool AllOptionsEnabled()
{
// True when at least one of the five mark flags is set, not only when all are; all five start as
// true.
return ShowInkMarks || ShowMoveMarks || ShowFormatMarks || ShowInsertMarks || ShowDeleteMarks;
}

	/// <summary>
	/// Sets the same five flags that AllOptionsEnabled reads, so SetAllOptions(false) makes it
	/// return false and SetAllOptions(true) makes it return true.
	/// </summary>
	internal void SetAllOptions(bool A_0)
{
ShowInkMarks = A_0;
ShowMoveMarks = A_0;
ShowFormatMarks = A_0;
ShowInsertMarks = A_0;
ShowDeleteMarks = A_0;
}

	internal byte GetViewMode()
{
return viewMode;
}

	internal void SetViewMode(byte A_0)
{
viewMode = A_0;
}

	internal LayoutSettings GetLayout()
{
// A null layout, including one passed to SetLayout, is replaced by a new LayoutSettings on the
// next read, so callers never receive null.
if(layout == null)
{
layout = new LayoutSettings();
}
return layout;
}

	internal void SetLayout(LayoutSettings A_0)
{
layout = A_0;
}

	internal Dictionary<string, string> GetCustomProperties()
{
// Returns the stored dictionary itself, so entries a caller adds stay on this instance.
if(customProperties == null)
{
customProperties = new Dictionary<string, string>();
}
return customProperties;
}

	/// <summary>
	/// Trace: kind 3 reads as AllowOnlyReading only while ProtectionPending is true. With it false,
	/// kind 3 falls through to NoProtection, which is how SetProtection(NoProtection) is read back.
	/// Kind 7 and any value other than 0 to 3 also give NoProtection.
	/// </summary>
	internal ProtectionType GetProtection()
{
if(ProtectionKind==7)
{
return ProtectionType.NoProtection;
}
if(ProtectionKind==2)
{
return ProtectionType.AllowOnlyFormFields;
}
if(ProtectionPending &&ProtectionKind==3)
{
return ProtectionType.AllowOnlyReading;
}
if(ProtectionKind==1)
{
return ProtectionType.AllowOnlyComments;
}
if(ProtectionKind==0)
{
return ProtectionType.AllowOnlyRevisions;
}
return ProtectionType.NoProtection;
}

	internal void SetProtection(ProtectionType A_0)
{
// These resets run before the switch, so they also apply when an invalid value reaches the default
// branch and throws. ProtectionPending is changed only by the NoProtection and AllowOnlyReading
// cases.
HasProtectionRestriction = false;
ProtectionKind = 3;
switch(A_0)
{
case ProtectionType.NoProtection:
{
ProtectionPending = false;
HasProtectionRestriction = false;
ProtectionKind = 3;
// At this point ProtectionKind is 3 and ProtectionPending is false, so GetProtection inside this
// call yields NoProtection and all three lock flags are cleared.
SetFormFieldRestricted(false);
break;
}
case ProtectionType.AllowOnlyRevisions:
{
HasProtectionRestriction = true;
ProtectionKind = 0;
break;
}
case ProtectionType.AllowOnlyComments:
{
HasProtectionRestriction = true;
ProtectionKind = 1;
break;
}
case ProtectionType.AllowOnlyFormFields:
{
HasProtectionRestriction = true;
ProtectionKind = 2;
break;
}
case ProtectionType.AllowOnlyReading:
{
ProtectionPending = true;
HasProtectionRestriction = true;
ProtectionKind = 3;
break;
}
default:
{
throw new ArgumentException("Parameter \"protection\" is invalid.");
}
}
}

	internal bool IsFormFieldRestricted()
{
return FormsLocked || RevisionsLocked || FormFieldsLocked;
}

	internal void SetFormFieldRestricted(bool A_0)
{
// The flag chosen depends on the current mode read back through GetProtection, so SetProtection
// must run first. Comments and reading modes share FormsLocked, and for NoProtection the argument
// is ignored and every flag is cleared.
switch(GetProtection())
{
case ProtectionType.AllowOnlyFormFields:
{
FormFieldsLocked = A_0;
break;
}
case ProtectionType.AllowOnlyComments:
case ProtectionType.AllowOnlyReading:
{
FormsLocked = A_0;
break;
}
case ProtectionType.AllowOnlyRevisions:
{
RevisionsLocked = A_0;
break;
}
case ProtectionType.NoProtection:
{
FormsLocked = false;
FormFieldsLocked = false;
RevisionsLocked = false;
break;
}
}
}

	internal DocumentOptions(Document A_0)
{
document = A_0;
// Both need the owning document, so they are built here rather than in field initializers. The
// document is also kept for Clone, which passes it when replacing View.
FootnoteOptions = new FootEndnoteOptions(document, true);
View = new WelriTec.Formatting.ViewSetup(document);
}

	internal DocumentOptions Clone()
{
// MemberwiseClone copies value fields and references. The lines below reassign the listed
// reference fields from calls on the source's members, while layout and customProperties keep
// referring to the same objects.
var d = (DocumentOptions)MemberwiseClone();
d.StyleSheet = StyleSheet.aeoo();
d.ColorScheme = ColorScheme.kgc();
d.FootnoteOptions = (FootEndnoteOptions)FootnoteOptions.jeb();
d.View = View.ajrj(document);
d.GridSettings = new GridSettings(GridSettings.abcl());
d.PrintSettings = PrintSettings.lpo();
d.ImageSettings = ImageSettings.dbl();
// A new list is filled entry by entry, so adding or removing bookmarks on the clone leaves the
// source list unchanged. The foreach casts each entry to string, so a non-string entry throws
// InvalidCastException.
d.Bookmarks = new ArrayList();
foreach(string s in Bookmarks)
{
d.Bookmarks.Add(s);
}
return d;
}

	internal void SetProtectionWithPassword(ProtectionType A_0, string A_1)
{
// Order matters: SetProtection fixes the mode first, so the following SetFormFieldRestricted(true)
// sets the lock flag matching that mode.
SetProtection(A_0);
if(A_0 != ProtectionType.NoProtection)
{
SetFormFieldRestricted(true);
}
// A null or empty password sets the hash to 0 even when a restriction was just applied.
if(string.IsNullOrEmpty(A_1))
{
ProtectionPasswordHash = 0;
return;
}
// A non-empty password with NoProtection leaves the previous hash value in place; only restricted
// modes compute a new one.
if(A_0 != ProtectionType.NoProtection)
{
ProtectionPasswordHash = PasswordHasher2.aauz(A_1);
}
}
}
