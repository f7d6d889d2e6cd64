/*
 * Writes a PDF 1.4 document as text straight into a stream, encoding each fragment with the
 * owner's current encoding. A caller runs BeginDoc to write the header, then NewPage and drawing
 * calls (StringOut, TextOut, Line, FillRect) that write content operators into the open page
 * stream, then EndDoc, which closes the last page and appends the proc set, fonts, page tree,
 * catalog, cross-reference table and trailer. NewObject numbers every object and records the
 * stream length at that moment, which later becomes that object's offset in the xref table. Page
 * content references are kept as strings in pageContents until the page dictionaries are written.
 * The current fill and line colours are kept in fields so drawing calls can compare against them
 * before switching.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Collections;
using System.IO;
using System.Resources;
using Spire.DataExport.Common;
using Spire.DataExport.Collections;
using Spire.DataExport.ResourceMgr;
using System.ComponentModel;

namespace Spire.DataExport.PDF
{ 
	//PDF 文档导出相关的内部类
	internal class PdfWriter 
	{ 
        //文档关联的导出类
        ExportBase owner = null;
        //导出 PDF 流
		Stream stream = null;
		//各页面内容对象的引用
		StringListCollection pageContents = new StringListCollection();
        //对象偏移地址表
		ArrayList objectOffsets = new ArrayList();
        //文档中包含的所有字体对象
		SortedList fonts = new SortedList();
        //生成PDF文档所需要的字体信息
        PdfFont font = new PdfFont();
        //当前页面内容流的起始位置
		int pageStreamStart = 0;
        //当前对象编号
		int objectCount = 0;
        //线条宽度
		double lineWidth = 1;
        //行间距
		double lineSpacing = 1;
		//当前的画笔颜色
		Color lineColor = Color.Black;
        //当前的填充色
		Color fillColor = Color.Black;
        //纸张宽度及高度
		PageMargins mediaBox = null;
		//文档的内容区域,默认设置距纸张的四周为 50 个单位
		PageMargins trimBox = null;
        //地区信息
        private System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;

        //构造函数 参数：文档相应的导出类
        public PdfWriter(ExportBase Owner, Stream Stream)
		{
			owner = Owner;
			stream = Stream;
            if (owner != null)
            {
                // A new culture is built from the owner's LCID so that its number format can be
                // changed on the next line.
                culture = new CultureInfo(owner.Culture.LCID);
            }

            // Every number written through Format, such as coordinates, font sizes and colour
            // components, uses this decimal separator.
            culture.NumberFormat.NumberDecimalSeparator = Resources.GetString("PdfDecimalSeparator");

			// The default media box is 612 by 792 units, which is US Letter at 72 points per inch.
			mediaBox = new PageMargins();
			mediaBox.Left = 0;
			mediaBox.Bottom = 0;
			mediaBox.Right = 612;
			mediaBox.Top = 792;

            // The trim box is inset 50 units on each side: 612 - 50 = 562 and 792 - 50 = 742.
            trimBox = new PageMargins();
			trimBox.Left = 50;
			trimBox.Bottom = 50;
			trimBox.Right = 562;
			trimBox.Top = 742;
		}
		
		// 新建对象，并将其偏移地址加入对象偏移地址表
		private int NewObject() {
			objectCount = objectCount + 1;
			// Because Write always appends at the end, the current length is the byte offset where
			// this object's "N 0 obj" will begin. Offsets are stored in number order, so entry i
			// belongs to object i + 1.
			objectOffsets.Add((int)stream.Length);
			return objectCount;
		}

        // 格式化字符串输出
        private string Format(string format, params object[] args)
		{
            return string.Format(culture, format, args);
		}

        // 将字符串写入到输出流中
        private void Write(string text){
            // Seeking to the end first makes every write append, even if Position was moved
            // elsewhere.
            stream.Seek(0, SeekOrigin.End);
            byte[] bytes;

            if (owner != null )
            {
                // Text is converted to bytes with the owner's CurrentEncoding, so the owner is
                // expected to be a TextExport.
                bytes = (owner as TextExport).CurrentEncoding.GetBytes(text);
            }
            else
            {
                throw new NullReferenceException ("Pdf is not initiated successfully");
            }
			stream.Write (bytes, 0, bytes.Length);
		}
		
		// 第一部分 PDF头部
		private void WriteHeader() {
			Write("%PDF-1.4\r\n");
		}
		
        // 第二部分 PDF 目录
		private int WriteCatalog(int pagesObject, int procSetObject) {
			int catalogObject = NewObject();
			Write(Format("{0} 0 obj\n<</Type/Catalog/Pages {1} 0 R/ProcSet {2} 0 R>>\nendobj\n", catalogObject, pagesObject, procSetObject));
			return catalogObject;
		}
		
        // 第三部分 PDF 过程集
		private int WriteProcSet() {
			int procSetObject = NewObject();
            Write(Format("{0} 0 obj\n[/PDF/Text]\nendobj\n", procSetObject));
			return procSetObject;
		}

        // 第四部分 PDF 字体
        private int WriteFonts()
        {
            // The same width list is shared by every font and covers character codes 32 through
            // 255, as declared by FirstChar and LastChar.
            StringBuilder widths = new System.Text.StringBuilder(FontTables.FontBaseWidths.Length);

            for (int i = 0; i < FontTables.FontBaseWidths.Length; i++)
            {
                widths.AppendFormat(culture, "{0}{1}", FontTables.FontBaseWidths[i].ToString(), ' ');
            }

            string widthList = widths.ToString();
            StringBuilder fontRefs = new System.Text.StringBuilder(fonts.Count);

            // 创建 PDF 文件字体
            for (int i = 0; i < fonts.Count; i++)
            {
                PdfFont pdfFont = fonts.GetByIndex(i) as PdfFont;
                int fontObject = NewObject();
                Write(Format("{0} 0 obj\n<</Type/Font/Subtype/Type1/Name/{1}/BaseFont/{2}/Encoding/{3}/FirstChar 32/LastChar 255/Widths[{4}]>>\nendobj\n", fontObject, pdfFont.FontName, FontTables.PdfFontStringName[(int)pdfFont.PdfFontName], FontTables.PdfEncodingStringName[(int)pdfFont.Encoding], widthList));
                // Collects "/Name N 0 R" pairs that build the font resource dictionary each page
                // points to.
                fontRefs.AppendFormat(culture, "/{0} {1} 0 R", pdfFont.FontName, fontObject);
            }

            // The font dictionary is written after all font objects so that it can reference their
            // numbers.
            int fontsObject = NewObject();
            string fontList = fontRefs.ToString();
            Write(Format("{0} 0 obj\n<<{1}>>\nendobj\n", fontsObject, fontList));

            return fontsObject;
        }

        // 第五部分 PDF 页面树及页面
		private int WritePages(int fontsObject)  {
			StringBuilder kids = new System.Text.StringBuilder(pageContents.Count);
			for (int i = 0; i < pageContents.Count; i++)
			{
				// Kid numbers are predicted before they are allocated: the page tree takes
				// objectCount + 1, and the pages follow it one by one. For example, with
				// objectCount 10 and 3 pages, the tree is 11 and the pages are 12, 13 and 14. This
				// holds only while nothing else calls NewObject in between.
				kids.AppendFormat(culture, "  {0} 0 R\n", objectCount + 2 + i);
			}

			string kidList = kids.ToString();
			int pagesObject = NewObject();
			// Argument {1} is the page count and {2} is the kid list.
			Write(Format("{0} 0 obj\n<</Type/Pages\n/Kids [{2}]\n/Count {1}\n>>\nendobj\n", pagesObject, pageContents.Count, kidList));

			for (int i = 0; i < pageContents.Count; i++)
			{
				int pageObject = NewObject();
                // Argument {11} is the "N 0 R" content reference recorded by NewPage. Media and
                // trim boxes are read at this point, so every page gets the box values current
                // when EndDoc runs.
                Write(Format("{0} 0 obj\n<</Parent {1} 0 R/Contents {11}/MediaBox[{3} {4} {5} {6}]/TrimBox[{7} {8} {9} {10}]\n/Resources<</Font {2} 0 R/ProcSet [/PDF/Text]>>>>\nendobj\n", pageObject, pagesObject, fontsObject, mediaBox.Left, mediaBox.Bottom, mediaBox.Right, mediaBox.Top, trimBox.Left, trimBox.Bottom, trimBox.Right, trimBox.Top, pageContents[i]));
			}

            return pagesObject;
		}

        // 第六部分 Xref
		private int WriteXref()
		{
			// After a Write, Position sits at the end of the stream, so this is the byte offset
			// that startxref must point to.
			int xrefPosition = (int)stream.Position;

            // The entry count includes the free entry for object 0, so it is objectCount + 1.
            Write(Format("xref\n0 {0}\n0000000000 65535 f \n", objectCount + 1));
            foreach (object offset in objectOffsets)
            {
                // Offsets are zero-padded to ten digits, for example 1234 becomes 0000001234. This
                // keeps each entry exactly 20 bytes including the trailing space and newline.
                Write(Format("{0:D10} 00000 n \n", (int)offset));
            }

            return xrefPosition;
		}

        // 第七部分 Trailer
		private void WriteTrailer(int catalogObject, int xrefPosition) {
            Write(Format("trailer\n<</Size {0}/Root {1} 0 R>>\nstartxref\n{2}\n", objectCount + 1, catalogObject, xrefPosition));
		}

        // 第八部分 文档结束部分
		private void WriteEnd()
		{
            Write("%%EOF\n");
		}

		// 对外接口部分

		/// <summary>
		/// 文档的创建
		/// </summary>
		public void BeginDoc()
		{
			// The state is reset, but the stream itself is not cleared, so the header is appended
			// at its current end.
			pageContents.Clear();
			objectOffsets.Clear();
			objectCount  = 0;

			fonts.Clear();
			lineWidth = 1;
			lineSpacing = 1;
			lineColor = Color.Black;
			fillColor = Color.Black;

            WriteHeader();
		}

		/// <summary>
		/// 文档的结束
		/// </summary>
		public void EndDoc()
		{
            // Closes the last open page. When no page was ever started, EndPage writes nothing.
            EndPage();

            // This order matters: WritePages predicts its own object numbers, the catalog needs
            // the pages and proc set numbers, and the xref must come after every object so that
            // all offsets are listed.
            int procSetObject = WriteProcSet();
            int fontsObject = WriteFonts();
            int pagesObject = WritePages(fontsObject);
            int catalogObject = WriteCatalog(pagesObject, procSetObject);
            int xrefPosition = WriteXref();
            WriteTrailer(catalogObject, xrefPosition);

            WriteEnd();
        }

		/// <summary>
		/// 文档添加字体
		/// </summary>
		public void AddFont(PdfFont NewFont)
		{
            // The first match throws, so this loop never repeats; a font name that is already
            // present raises an Exception with a localized message.
            while (fonts.ContainsKey(NewFont.FontName))
            {
                string message = ResManager.GetResourceManager().GetString("Pdf_FontNameExist");
                throw new Exception(Format(message, NewFont.FontName));
            }

            // Because SortedList is keyed by name, font objects are later written in name order.
            fonts.Add(NewFont.FontName, NewFont);
            return;
		}

		/// <summary>
		/// 页面添加
		/// </summary>
		public void NewPage()
		{
            int contentObject;

            // Closes the previous page stream if one is open.
            EndPage();	//等效于另一个BeginPage(),且结尾时如果还没有EndPage会自动EndPage.
			contentObject = NewObject();
			pageContents.Add(Format("{0} 0 R", contentObject));
			// The stream length is not known yet, so Length refers to object contentObject + 1,
			// which EndPage writes as the very next object.
			Write(Format("{0} 0 obj\n<</Length {1} 0 R>>\nstream\n", contentObject, contentObject + 1));
			// Marks the first byte of stream data so EndPage can measure the content length.
			pageStreamStart = (int)stream.Position;
		}

        /// <summary>
        /// 当前页结束
        /// </summary>
        public void EndPage()
        {
            int length;

            if (pageContents.Count > 0)
            {
                // The length is measured before "endstream" is written, so it counts only the
                // content bytes.
                length = (int)(stream.Position - pageStreamStart);
                Write("endstream\nendobj\n");
                // NewObject here returns contentObject + 1, matching the reference written in
                // NewPage, provided no object was created while the page was open.
                Write(Format("{0} 0 obj\n{1}\nendobj\n", NewObject(), length));
            }
        }
		/// <summary>
		/// 输出字符串
		/// </summary>
		public void StringOut(int x, int y, string Str, Color Color)
		{
			// x,y 为PDF内容坐标
            Color previousColor = Color.Black;

			if (Color != fillColor)
				previousColor = ChangeFillColor(Color);
			// Writes a text object: BT, select the font by resource name and size, move to x,y,
			// show Str inside parentheses as given, then ET.
			Write(Format("BT\n/{0} {1} Tf\n{2} {3} Td\n({4})Tj\nET\n", font.FontName, font.Size, x, y, Str));

            if (Color != fillColor)
                ChangeFillColor(previousColor);
		}

		/// <summary>
		/// 输出字符串链表(字符串间均默认为换行)
		/// </summary>
		public void TextOut(int x, int y, StringListCollection Text)
		{
			for (int i = 0; i < Text.Count; i++)
			{
				StringOut(x, y - (int)(i * lineSpacing * font.Size), Text[i], fillColor);
			}

		}

		/// <summary>
		/// 输出线条
		/// </summary>
		public void Line(double x1, double y1, double x2, double y2, Color Color)
		{
            Color previousColor = Color.Black;

            if (Color != lineColor)
                previousColor = ChangeLineColor(Color);

			// Writes a moveto (m) to x1,y1, a lineto (l) to x2,y2, and strokes the path (S).
			Write(Format("{0} {1} m\n{2} {3} l S\n", x1, y1, x2, y2, lineWidth));

            if (Color != lineColor)
                ChangeLineColor(previousColor);
        }


		/// <summary>
		/// 输出矩形
		/// </summary>
		public void FillRect(double x1, double y1, double x2, double y2, Color Color)
		{
            Color previousColor = Color.Black;

            if (Color != fillColor)
            {
                previousColor = ChangeFillColor(Color);
            }

			// The PDF re operator reads its third and fourth operands as width and height, so x2
			// and y2 are written in those positions.
			Write(Format("{0} {1} {2} {3} re f\n", x1, y1, x2, y2));

            if (Color != fillColor)
            {
                ChangeFillColor(previousColor);
            }
		}

		/// <summary>
		/// 设置文本字体
		/// </summary>
		public void SetTextFont(PdfFont Value)
		{
			// Stores the result of Value.Clone() rather than Value itself.
			font = Value.Clone() as PdfFont;
			
		}

		/// <summary>
		/// 改变填充颜色，并返回原填充颜色(输出不透明的颜色)
		/// </summary>
		public Color ChangeFillColor(Color Color)
		{
			Color previousColor = fillColor;

            // Each component is scaled to the 0..1 range, so R = 255 gives 1 and R = 51 gives 0.2.
            // The rg operator sets the non-stroking RGB colour, and alpha is dropped.
            Write(Format("{0} {1} {2} rg \n", (double)Color.R / 255, (double)Color.G / 255, (double)Color.B / 255));
			fillColor = Color;

            return previousColor;
        }

		/// <summary>
		/// 改变画线颜色，并返回原画线颜色(输出不透明的颜色)
		/// </summary>
		public Color ChangeLineColor(Color Color)
		{
			Color previousColor = lineColor;

			// RG sets the stroking colour, using the same 0..1 scaling as ChangeFillColor.
			Write(Format("{0} {1} {2} RG \n", (float)Color.R / 255, (float)Color.G / 255, (float)Color.B / 255));
			
			lineColor = Color;

            return previousColor;
        }

		#region PDF属性

		/// <summary>
		/// 本地化地区格式
		/// </summary>
		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Browsable(false),
		]
		public CultureInfo Culture
		{
			get { return culture; }
			set 
			{
                // A null value is ignored, and the culture already in use is kept.
                if (value != null && value != culture)
                {
                    culture = value;
                }
            }
		}

		/// <summary>
		/// ObjNumber
		/// </summary>
		[
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		 DefaultValue(0)
		]
		public int ObjNumber
		{
			// Returns how many object numbers have been allocated so far, which is also the
			// highest object number.
			get {return objectCount;}
		}

		/// <summary>
		/// 使用的字体
		/// </summary>
		[
			TypeConverter(typeof(ExpandableObjectConverter)),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public PdfFont Font
		{
			get {return font;}
			set 
			{
                // Unlike SetTextFont, this setter stores the given instance itself and ignores
                // null.
                if (value != null && value != font)
                {
                    font = value;
                }
			}
		}

		/// <summary>
		/// 线宽
		/// </summary>
		[
			DefaultValue(1.0),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public double LineWidth
		{
			get {return lineWidth;}
			set {lineWidth = value;}
		}

		/// <summary>
		/// 行间距
		/// </summary>
		[
			DefaultValue(1.0),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public double LineSpacing
		{
			get {return lineSpacing;}
			set {lineSpacing = value;}
		}

		/// <summary>
		/// 当前画笔颜色
		/// </summary>
		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public Color LineColor
		{
			get {return lineColor;}
		}
		/// <summary>
		/// 当前填充颜色
		/// </summary>
		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public Color FillColor
		{
			get {return fillColor;}
		}

        //当前页的大小
		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            TypeConverter(typeof(ExpandableObjectConverter))
		]
		public PageMargins MediaBox
		{
			get {return mediaBox;}
			set
			{
                // A null value is ignored. The box is read only when EndDoc writes the pages, so a
                // change made before then applies to every page.
                if (value != null && value != mediaBox)
                {
                    mediaBox = value;
                }
            }
		}

        //裁剪页的大小
		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            TypeConverter(typeof(ExpandableObjectConverter))
		]
		public PageMargins TrimBox
		{
			get {return trimBox;}
			set
			{
                if (value != null && value != trimBox)
                {
                    trimBox = value;
                }
            }
		}
		#endregion
	}
}
