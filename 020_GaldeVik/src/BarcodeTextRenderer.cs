/*
 * Builds the bar/space pattern string for a 12-digit code and then draws its human-readable
 * caption. Decode trims or pads the digits and stores the display value. It then emits a start
 * pattern, six left digits using the odd or even table chosen by the first digit, a guard, the
 * right digits, an optional check digit and an end pattern. DrawCaption reads the DisplayValue and
 * Suffix that Decode set through SetDisplayValue and SetSuffix, so Decode must run first.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

/// <summary>
/// UPCI码
/// </summary>
internal class BarcodeTextRenderer : EncoderBase
{
	/// <summary>
	/// 初始化UPCAE编码器 
	/// </summary>
	/// <param name="BaseCode">基本条码</param>
	internal BarcodeTextRenderer(BarcodeControl BaseCode)
		: base(BaseCode) { }

	/// <summary>
	/// 获得UPCA条码的编码字符串
	/// </summary>
	/// <param name="Content">条码值</param>
	/// <returns>编码字符串</returns>
	internal override string Decode(string Content)
	{
		string hidtext = "";
		string binString = "";
		const int limitedLength = 12;
		// The display value is recorded from StripAndPad's result before the local trim or pad
		// below, so the caption shows the StripAndPad output.
		string code = EncodingTables.StripAndPad(Content, EncodingTables.StartPattern, limitedLength);
		SetDisplayValue(code);

		//截断或补齐为12位
		if (code.Length > limitedLength)
		{
			// Longer input keeps its first 12 characters; shorter input is right-padded with '0',
			// e.g. "12345" becomes "123450000000".
			code = code.Substring(0, limitedLength);
		}
		else
		{
			while (code.Length < limitedLength)
				code = string.Concat(code, '0');
		}

		//起始符
		binString += EncodingTables.EndPattern;

		//首位决定左侧数据的奇偶组合
		switch (code[0])
		{
			// The first digit picks a parity string; if code[0] is not '0'–'9', hidtext stays
			// empty and indexing it in the next loop throws.
			case '0':
				hidtext = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("0G3;=>;sutGa4407D<D3:3G8JNqؖvr3" + "3`20", 2);
				break;
			case '1':
				hidtext = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("=4======?48?21?22?=;863=", 2);
				break;
			case '2':
				hidtext = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("7F24g24f<54<64<524859732909337", 2);
				break;
			case '3':
				hidtext = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("3D<423DG7FK23D7C685C3<>C<[rg3>D423743<484==", 2);
				break;
			case '4':
				hidtext = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("0c3;==b43C?8>5B27<=7;>79;3<::33360", 2);
				break;
			case '5':
				hidtext = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("3?3<9276;=9>98>:468879I4<92=132<7", 2);
				break;
			case '6':
				hidtext = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("6H8942>I>B68:44;787:7<<88288<769", 2);
				break;
			case '7':
				hidtext = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("4<4=>549545=6<<=5=4=5=935839<:7<3", 2);
				break;
			case '8':
				hidtext = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("2E8;CDG4=B0<805<:98<3733;364:>:", 2);
				break;
			case '9':
				hidtext = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("6:<>:59@922c0:7:329I4<=D353434<8", 2);
				break;
		}

		//左侧数据
		for (int i = 1; i < 7; i++)
		{
			// Character i-1 of the parity string chooses the odd table for 'A' and the even table
			// for 'B'; any other character adds no pattern. code[i] - 48 maps '0'..'9' to 0..9,
			// e.g. '7' gives index 7.
			if (hidtext[i - 1] == 'A')
				binString += EncodingTables.OddDigitPatterns[code[i] - 48];
			else if (hidtext[i - 1] == 'B')
				binString += EncodingTables.EvenDigitPatterns[code[i] - 48];
		}

		//中间的分隔符
		binString += EncodingTables.GuardPattern;

		//右侧数据
		for (int i = 7; i < limitedLength; i++)
		{
			// Positions 7 to 11, five digits, use the third table; a check digit, when enabled, is
			// appended after them.
			binString += EncodingTables.ThirdDigitPatterns[code[i] - 48];
		}

		//右侧校验位
		if (Theme == TokenKind.Disable && CheckDigitCalculator.IsMandatory(Source.Symbology))
			throw new BarcodeEncodingException(String.Format(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("<:332=6238=4/7bҘȮ78>329015 1 1#4;@<!>?E674514<", 2), Source.Symbology));

		// Under ForceEnable or Enable, a non-null result becomes the caption suffix and its first
		// character is encoded; a null segment or null digits add nothing.
		if (Theme == TokenKind.ForceEnable || Theme == TokenKind.Enable)
		{
			EncodedSegment segment = new CheckDigitCalculator().Calculate(Source.Symbology, code);
			if (segment != null)
			{
				string checkDigit = segment.GetDigits();
				if (checkDigit != null)
				{
					SetSuffix(checkDigit);
					binString += EncodingTables.ThirdDigitPatterns[checkDigit[0] - 48];
				}
			}
		}

		//终止符
		binString += EncodingTables.EndPattern;
		return binString;
	}

	/// <summary>
	/// 画出制作好的UPCA条码，条码文本位于条码下方
	/// </summary>
	/// <param name="g">此画面的GDI+绘图图面</param>
	/// <param name="p">条码出图区域坐标</param>
	/// <param name="s">条码出图区域大小</param> 
	/// <param name="rotatedheight">旋转后的条码高度</param>
	/// <param name="textbrush">条码文字的颜色</param>
	/// <param name="brush">条码文字区域的填充颜色</param>
	/// <param name="m">模块数计算类的对象</param>
	/// <param name="format">条码的文字对齐格式</param>
	/// <returns>条码文本字体栅格的高度</returns>
	internal override float DrawCaption(Graphics g, PointF p, SizeF s, int rotatedheight,
		Brush textbrush, Brush brush,
		DerivedFieldDescriptor m, StringFormat format)
	{
		string str1, str2, str3;
		// The caption is split 1 + 6 + 5 characters, with Suffix joined to the right group, so
		// DisplayValue must hold at least 12 characters.
		str1 = DisplayValue.Substring(0, 1);
		str2 = DisplayValue.Substring(1, 6);
		str3 = DisplayValue.Substring(7, 5) + Suffix;

		float ont = 0f;

		//求出字体大小
		SizeF size = g.MeasureString(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("D32200:;4", 19), Source.Font);
		// The measured height of the sample text is returned as the caption height.
		ont = size.Height;

		//条码最左的字符
		g.DrawString(str1, Source.Font, textbrush,
			(-1 * size.Width - 5) / 6 - 2, rotatedheight - size.Height + 2);

		// These are module counts: text blocks start 3 modules in, each block is 42 modules wide,
		// the right block starts at module 50 and the whole symbol spans 95.
		const int areaheight = 2;
		const int endmargin = 3;
		const int blockmargin = 42;
		const int middlemargin = 50;
		const int totalmodules = 95;

		// This centres the text in a block, e.g. module width 2 gives 84 px; with 60 px of text,
		// head is (84 - 60) / 2 = 12.
		float head = 0f;
		if (m.GetModuleWidth() * blockmargin > size.Width)
			head = (m.GetModuleWidth() * blockmargin - size.Width) / 2;
		else
			head = 0f;

		//消除象素点时附加的宽度
		int offset = 0;
		// Anti-aliased or high-quality drawing widens the boxes by one pixel to cover blended edge
		// pixels.
		if ((g.SmoothingMode == System.Drawing.Drawing2D.SmoothingMode.AntiAlias) || (g.SmoothingMode == System.Drawing.Drawing2D.SmoothingMode.HighQuality))
			offset = 1;

		//左侧文字区域
		RectangleF area = new RectangleF(m.GetModuleWidth() * endmargin, rotatedheight - size.Height + areaheight,
			m.GetModuleWidth() * blockmargin + offset, size.Height - areaheight);
		// Filling with the background brush clears the bars behind the left digits.
		g.FillRectangle(brush, area);

		//右侧文字区域
		area = new RectangleF(m.GetModuleWidth() * middlemargin - offset, rotatedheight - size.Height + areaheight,
			m.GetModuleWidth() * blockmargin, size.Height - areaheight);
		g.FillRectangle(brush, area);

		//条码底部区域
		area = new RectangleF(0f - offset, rotatedheight - size.Height / 2,
			m.GetModuleWidth() * totalmodules + 2 * offset, size.Height / 2 + offset);
		// This strip is half the text height across all 95 modules, blanking the lower bar ends.
		g.FillRectangle(brush, area);

		//画条码数据
		g.DrawString(str2, Source.Font, textbrush, m.GetModuleWidth() * endmargin + head,
			rotatedheight - size.Height + areaheight);

		g.DrawString(str3, Source.Font, textbrush, m.GetModuleWidth() * middlemargin + head,
			rotatedheight - size.Height + areaheight);

		return ont;
	}
}
