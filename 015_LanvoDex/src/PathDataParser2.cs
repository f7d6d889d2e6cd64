/*
 * Sets up state for drawing an XPS fixed page onto a PDF page. The constructor stores the target
 * page and its canvas, the package reader and the fixed page, and starts an empty ICC color space
 * cache. The accessors hand out that canvas and the document-wide private font collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;

internal partial class PathDataParser2 : IDisposable
{
	private PdfCanvas canvas;
	private PdfPageBase page;
	private FixedPage fixedPage;
	private PdfUnitConvertor unitConvertor;
	private XpsPackageReader context;
	private bool isFlushed;
	private Transform2 lastTransform;
	private Canvas canvas2;
	private Dictionary<IccProfileKey, PdfICCColorSpace> colorSpaces;
	private int nextObjectId;
	private bool cacheBitmaps;
	char[] separators = { ',' };

	public PathDataParser2(PdfPageBase A_0, XpsPackageReader A_1, FixedPage A_2, bool A_3)
	{
		// Only the page is null-checked; the reader and fixed page are stored as given, even if
		// null.
		if (A_0 == null)
			throw new ArgumentNullException(PdfNamedAction.b("湨繪焀諚鰜魖鬶鑺梢彟彧忕撉揙攻檧毒矕炛瘵蕓譁鈅蘲间囹壃惟掆斷暲樱沽眔瞩榕奖纆茠腠膶釬颪鋼狀縗葌萲覤鸡鷗归弊毘埢咀櫲蚳黍麘", 19));
		fixedPage = A_2;
		this.page = A_0;
		// The canvas is read once here, so Canvas() keeps returning this same object.
		this.canvas = A_0.Canvas;
		unitConvertor = new PdfUnitConvertor();
		context = A_1;
		this.colorSpaces = new Dictionary<IccProfileKey, PdfICCColorSpace>();
		this.cacheBitmaps = A_3;
	}

	[SpecialName]
	internal PdfCanvas Canvas()
	{
		return canvas;
	}

	[SpecialName]
	internal PrivateFontCollection PrivateFonts()
	{
		return PdfDocumentBase.PrivateFonts;
	}
}
