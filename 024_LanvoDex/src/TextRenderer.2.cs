/*
 * Writes drawing commands for element groups into the content stream held in aaga, reading and
 * updating shared state through the page context. DrawElement runs each element through a fixed
 * sequence: an optional line, BeginStrikeout, font, position, render mode and colours, optional
 * offsets, the text bytes, and finally EndStrikeout. The runOpen flag tracks an open text run.
 * Most state changes call CloseRun first, and WriteText reopens the run lazily. lastPosition and
 * expectedPosition let UpdatePosition skip or shorten repositioning between elements.
 */
using System;
using System.Drawing;

internal partial class TextRenderer
{
	/// <summary>
	/// Used as the skew entry of the text matrix when pen.oal() is true, and 0 otherwise.
	/// </summary>
	private const float SkewFactor = 0.34906587f;

	private const float DefaultLineWidth = 0.5f;

	private static string[] knownNames;

	private PageContext pageContext;

	private bool needsMatrix;

	private bool runOpen;

	private PointF lastPosition;

	private PointF expectedPosition;

	private string pendingOperator;

	private float elementSpacing;

	private TextRenderer()
	{
	}

	/// <summary>
	/// Both break-tag spellings are removed and the result is lowercased before comparison, but
	/// entries are compared unchanged, so only lowercase entries can match.
	/// </summary>
	internal bool MatchesKnownName(string name)
	{
		string text = name.Replace("<br/>", "");
		text = text.Replace("<br />", "");
		string[] array = knownNames;
		foreach (string knownName in array)
		{
			if (knownName.Equals(text.ToLower()))
			{
				return true;
			}
		}
		return false;
	}

	internal TextRenderer(PageContext context, ContentStream2 stream)
	{
		pageContext = context;
		aaga = stream;
	}

	internal void DrawElement(ElementGroup element)
	{
		// Draws a line across the element's width before the text. For example, with ine() = 100
		// and a height of 10, y = 100 - 5 - 2 = 93, and the line width is the font size divided by
		// 25.4.
		if (element.imt().ynu().HasFlag(FontStyle.Strikeout))
		{
			pageContext.aspc().aczp(aaga);
			pageContext.aspc().aczp(element.imt().yoa() / 25.4f, aaga);
			aaga.nyk("9wRgIFnHqBp1cgzHKaB6Kg==", PdfArrayWrapper.aczd(element.imv().aavb()), "9wRgIFnHqBp1cgzHKaB6Kg==");
			aaga.nyk("9wRgIFnHqBp1cgzHKaB6Kg==", PdfArrayWrapper.aczd(element.inf()), PdfArrayWrapper.aczd(element.ine() - element.imz().Height / 2f - 2f));
			aaga.nyk("9wRgIFnHqBp1cgzHKaB6Kg==", PdfArrayWrapper.aczd(element.inf() + element.imz().Width), PdfArrayWrapper.aczd(element.ine() - element.imz().Height / 2f - 2f));
			aaga.nyj("9wRgIFnHqBp1cgzHKaB6Kg==");
			pageContext.aspc().aczo(aaga);
		}
		BeginStrikeout();
		bool useImage = true;
		FontHandle font = element.imt();
		PenState pen = pageContext.asox().nyy(font.ynz(), font.ynu(), useImage);
		elementSpacing = element.inh();
		// The zero operand is written only when neither of the two offsets below will be written.
		if (!element.imf && !element.ime)
		{
			aaga.nyk("9wRgIFnHqBp1cgzHKaB6Kg==", 0, "9wRgIFnHqBp1cgzHKaB6Kg==");
		}
		SetFont(pen, font.yoa());
		UpdatePosition(pen, element);
		// With pen.oam() true, the stroke width is size / 30 (size 12 gives 0.4). The stroke
		// colour comes from imw() when imv().aauz() holds, and from imv() otherwise.
		if (!element.imw().aauz() || pen.oam())
		{
			CloseRun();
			if (element.imv().aauz())
			{
				ApplyRenderMode(1);
			}
			else
			{
				ApplyRenderMode(2);
				pageContext.aspc().aczp(element.imv().aavb(), false, aaga);
			}
			if (pen.oam())
			{
				float lineWidth = element.imt().yoa() / 30f;
				aaga.nyk("9wRgIFnHqBp1cgzHKaB6Kg==", PdfArrayWrapper.aczd(lineWidth));
				Color strokeColor = element.imv().aauz() ? element.imw().aavb() : element.imv().aavb();
				pageContext.aspc().aczp(strokeColor, true, aaga);
			}
			else
			{
				aaga.nyk("9wRgIFnHqBp1cgzHKaB6Kg==", PdfArrayWrapper.aczd(DefaultLineWidth));
				pageContext.aspc().aczp(element.imw().aavb(), true, aaga);
			}
		}
		else
		{
			// The run is closed only when the fill colour or adaq() changes or a matrix is
			// pending, so consecutive matching elements share one run.
			if (needsMatrix || pageContext.aspc().aczp().adam() != element.imv().aavb() || pageContext.aspc().aczp().adaq() != 0)
			{
				CloseRun();
			}
			ApplyRenderMode(0);
			pageContext.aspc().aczp(element.imv().aavb(), false, aaga);
		}
		if (element.imf)
		{
			// With size 12, this offset is 1.2, and the ime offset below is 7.2.
			float value = element.imt().yoa() * 0.1f;
			aaga.nyk("9wRgIFnHqBp1cgzHKaB6Kg==", PdfArrayWrapper.aczd(value), "9wRgIFnHqBp1cgzHKaB6Kg==");
		}
		if (element.ime)
		{
			float value = element.imt().yoa() * 0.6f;
			aaga.nyk("9wRgIFnHqBp1cgzHKaB6Kg==", PdfArrayWrapper.aczd(value), "9wRgIFnHqBp1cgzHKaB6Kg==");
		}
		WriteText(element, pen, useImage);
		// Advancing by the element's width lets an element that starts exactly here skip
		// repositioning.
		expectedPosition.X += element.imz().Width;
		needsMatrix = false;
		EndStrikeout();
	}

	internal void BeginStrikeout()
	{
		aaga.nyj("9wRgIFnHqBp1cgzHKaB6Kg==");
		needsMatrix = true;
		pendingOperator = "9wRgIFnHqBp1cgzHKaB6Kg==";
	}

	internal void EndStrikeout()
	{
		CloseRun();
		aaga.nyj("9wRgIFnHqBp1cgzHKaB6Kg==");
	}

	/// <summary>
	/// Writes a full text matrix, nothing at all, or a relative move. From (10,20) to (50,34), dx =
	/// 40 and dy = 14 is written as 40, -14, because the matrix flips Y.
	/// </summary>
	private void UpdatePosition(PenState pen, ElementGroup element)
	{
		if (needsMatrix || pen.oal() || pageContext.aspc().aczp().adap().oal())
		{
			CloseRun();
			SetTextMatrix(pen, element);
			return;
		}
		if (element.imu() == expectedPosition)
		{
			return;
		}
		CloseRun();
		PointF pointF = element.imu();
		float num = pointF.X - lastPosition.X;
		pointF = element.imu();
		float num2 = pointF.Y - lastPosition.Y;
		if (num2 != pageContext.aspc().aczp().adan())
		{
			if (element.imu().X != lastPosition.X)
			{
				aaga.nyk("9wRgIFnHqBp1cgzHKaB6Kg==", PdfArrayWrapper.aczd(num), PdfArrayWrapper.aczd(0f - num2));
				pageContext.aspc().aczp().adao(num2);
			}
			else
			{
				// When X is unchanged, only the vertical step goes through aczo, and
				// pendingOperator is set so CloseRun emits it.
				pageContext.aspc().aczo(num2, aaga);
				pendingOperator = "9wRgIFnHqBp1cgzHKaB6Kg==";
			}
		}
		else if (element.imu().X != lastPosition.X)
		{
			aaga.nyk("9wRgIFnHqBp1cgzHKaB6Kg==", PdfArrayWrapper.aczd(num), PdfArrayWrapper.aczd(0f - num2));
		}
		else
		{
			pendingOperator = "9wRgIFnHqBp1cgzHKaB6Kg==";
		}
		lastPosition = element.imu();
		expectedPosition = element.imu();
	}

	private void ApplyRenderMode(int mode)
	{
		CloseRun();
		// elementSpacing must already be set from inh(), as DrawElement does before it calls this.
		pageContext.aspc().aczo(mode, aaga);
		pageContext.aspc().aczq(elementSpacing, aaga);
	}

	private void SetFont(PenState pen, float size)
	{
		CloseRun();
		pageContext.aspc().aczp(pen, size, aaga);
	}

	private void SetTextMatrix(PenState pen, ElementGroup element)
	{
		float skew = pen.oal() ? SkewFactor : 0f;
		float x = element.imu().X;
		PointF pointF = element.imu();
		// The -1 entry inverts the Y axis. Both stored positions are reset here so the next
		// element compares against this origin.
		aaga.nyh(1f, 0f, skew, -1f, x, pointF.Y, "9wRgIFnHqBp1cgzHKaB6Kg==");
		lastPosition = element.imu();
		expectedPosition = element.imu();
	}

	private void WriteText(ElementGroup element, PenState pen, bool useImage)
	{
		OpenRun();
		if (useImage)
		{
			WriteRun(element, (ImageElement)pen);
			return;
		}
		WriteRun(element, (ObjectElement)pen);
	}

	private void OpenRun()
	{
		if (runOpen)
		{
			return;
		}
		aaga.nyi("9wRgIFnHqBp1cgzHKaB6Kg==");
		runOpen = true;
	}

	private void CloseRun()
	{
		if (!runOpen)
		{
			return;
		}
		// The pending operator is written and then reset, so each value set earlier is emitted
		// once at the next close.
		aaga.nyk("9wRgIFnHqBp1cgzHKaB6Kg==", pendingOperator);
		pendingOperator = "9wRgIFnHqBp1cgzHKaB6Kg==";
		runOpen = false;
	}

	private void WriteRun(ElementGroup element, ObjectElement target)
	{
		target.asoq(element.__n6affdae3b3c1aa6aa7689e9b());
		aaga.nyk(element.__n6affdae3b3c1aa6aa7689e9b());
	}

	private void WriteRun(ElementGroup element, ImageElement target)
	{
		// The text is converted to bytes by the target and written raw, whereas the ObjectElement
		// overload passes the text through asoq and writes it directly.
		byte[] bytes = target.asof(element.__n6affdae3b3c1aa6aa7689e9b());
		aaga.nyh(bytes);
	}

	static TextRenderer()
	{
		knownNames = new string[0];
	}
}
