/*
 * Holds the PDF keywords as string constants, covering file structure (objects, streams,
 * cross-reference table, trailer, header) and content-stream operators for paths, text, colour,
 * clipping and graphics state. The class can't be instantiated: its only constructor is private
 * and throws, so only the constants are used.
 */
using System;
using System.IO;

using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class Operators : Object
{
	public const string ObjDef = "obj";
	public const string ObjEnd = "endobj";
	public const string ObjRef = "R";

	public const string WhiteSpace = " ";
	public const string Slash = "/";
	public const string StartDic = "<";
	public const string EndDic = ">";

	/// <summary>
	/// PDF line ends are written as carriage return plus line feed.
	/// </summary>
	public const string NewLine = "\r\n";
	/// <summary>
	/// This is a verbatim literal, so it holds backslash characters and letters rather than control
	/// characters.
	/// </summary>
	public const string NewLineEscaped = @"\\r\\n";

	public const string BeginStream = "stream";
	public const string EndStream = "endstream";

	public const string XRefTable = "xref";
	/// <summary>
	/// "f" also appears as Fill and "n" as EndPath. The meaning depends on whether the text is in
	/// the cross-reference table or in a content stream.
	/// </summary>
	public const string XRefFreeEntry = "f";
	public const string XRefUsedEntry = "n";
	public const string Trailer = "trailer";
	public const string StartXRef = "startxref";
	public const string EOF = "%%EOF";

	/// <summary>
	/// Sets the file's declared PDF version in the header comment.
	/// </summary>
	public const string HeaderPdf = "%PDF-1.5";

	public const string BeginText = "BT";
	public const string EndText = "ET";
	public const string MoveTo = "m";
	public const string LineTo = "l";
	public const string Stroke = "S";
	public const string Fill = "f";
	/// <summary>
	/// The starred variants use the even-odd fill rule instead of nonzero winding.
	/// </summary>
	public const string FillEvenOddRule = "f*";
	public const string FillStroke = "B";
	public const string FillStrokeEvenOddRule = "B*";
	public const string CurveTo = "c";
	public const string Rectangle = "re";
	public const string SaveState = "q";
	public const string RestoreState = "Q";
	public const string PaintXObject = "Do";
	public const string Concat = "cm";
	public const string TextMatrix = "Tm";
	public const string SetLineWidth = "w";
	public const string LineCap = "J";
	public const string LineJoin = "j";
	public const string DashArray = "d";
	public const string Flatness = "i";
	public const string ClosePath = "h";
	public const string CloseStroke = "s";
	public const string CloseFillStroke = "b";
	public const string CharSpacing = "Tc";
	public const string WordSpacing = "Tw";
	public const string HorizontalScaling = "Tz";
	public const string TextLeading = "TL";
	public const string TextFont = "Tf";
	public const string TextRender = "Tr";
	public const string TextRise = "Ts";
	/// <summary>
	/// This holds the same operator as HorizontalScaling, under a second name.
	/// </summary>
	public const string TextHScaling = "Tz";
	public const string MoveText = "Td";
	public const string MoveSetLeading = "TD";
	public const string MoveRightText = "T*";
	public const string ShowText = "Tj";
	public const string ShowAdjusedText = "TJ";
	/// <summary>
	/// Single and double quote are complete PDF text operators. The double-quote form also sets
	/// word and character spacing.
	/// </summary>
	public const string MoveShowText = "'";
	public const string MoveSetShowText = "\"";
	public const string ColorSpace = "CS";
	public const string FillColorSpace = "cs";
	public const string RgbStroke = "RG";
	public const string RgbNonStroke = "rg";
	public const string CMYKStroke = "K";
	public const string CMYKNonStroke = "k";
	public const string StrokeGray = "G";
	public const string NonStrokeGray = "g";
	public const string ColorPattern = "Pattern";
	public const string SetStrokeColor = "scn";
	public const string SetStrokeColor2 = "SCN";
	public const string ClipPath = "W";
	public const string ClipPathEvenOdd = "W*";
	public const string EndPath = "n";
	public const string SetGState = "gs";
	public const string Comment = "%";
	public const string Asterisk = ".*";
	public const string BeginMarkedContentSeq = "BMC";
	public const string EndMarkedContentSeq = "EMC";
	public const string Section = "*";


	// Path construction operators
	public const string CurveCP = "v";
	public const string CurveTP = "y";

	public const string SetFlatness = "M";
	public const string SetIntent = "ri";

	// Color setting operators
	public const string SetStrokeColor1 = "SC";
	public const string SetNonStrokeColor1 = "sc";

	/// <summary>
	/// The constructor throws NotSupportedException even if reflection calls it.
	/// </summary>
	private Operators()
	{
		throw new NotSupportedException();
	}
}
