/*
 * Turns a text box into RTF text for the current section. WriteTextBox builds the opening control
 * words in a scratch buffer: character style, position from BuildPositionRtf, origins, wrapping,
 * line from BuildLineRtf and BuildLineStyleRtf, and fill. It flushes that buffer to the section
 * buffer, writes the box body through WriteBody, then appends the closing text. The helpers return
 * strings and only WriteTextBox writes to the section buffer.
 */
using System;
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
	/// <summary>
	/// Callers pass width and height already scaled, so they are added to the scaled edges
	/// unchanged. For example, left 36 and width 2000 give a left edge of 720 and a right edge of
	/// 2720.
	/// </summary>
	private string BuildPositionRtf(float left, float top, int width, int height)
	{
		string result;
		using (TextBuffer buffer = new TextBuffer())
		{
			// A box placed at 0,0 gets only its size as two integers. Any nonzero offset, even on
			// one axis, gets all four edges as floats.
			if (left != 0f || top != 0f)
			{
				buffer.AppendText(this.controlPrefix + ClipboardData.b("", 9));
				// Position is multiplied by 20, points to twips; 36 becomes 720.
				buffer.AppendFloat(left * 20f);
				buffer.AppendText(this.controlPrefix + ClipboardData.b("", 9));
				buffer.AppendFloat(top * 20f);
				buffer.AppendText(this.controlPrefix + ClipboardData.b("", 9));
				buffer.AppendFloat(left * 20f + width);
				buffer.AppendText(this.controlPrefix + ClipboardData.b("", 9));
				buffer.AppendFloat(top * 20f + height);
			}
			else
			{
				buffer.AppendText(this.controlPrefix + ClipboardData.b("", 9));
				buffer.AppendInt(width);
				buffer.AppendText(this.controlPrefix + ClipboardData.b("", 9));
				buffer.AppendInt(height);
			}
			result = buffer.ToString();
		}
		return result;
	}

	private void WriteTextBox(TextBox textBox)
	{
		using (TextBuffer buffer = new TextBuffer())
		{
			buffer.AppendText(ClipboardData.b("", 18));
			buffer.AppendText(this.BuildCharacterStyle(textBox.CharacterFormat));
			buffer.AppendText(ClipboardData.b("", 18) + this.controlPrefix + ClipboardData.b("", 18));
			buffer.AppendText(string.Concat(new string[]
			{
				ClipboardData.b("", 18),
				this.controlPrefix,
				ClipboardData.b("", 18),
				this.controlPrefix,
				ClipboardData.b("", 18)
			}));
			// Width and height are cast to int before the ×20 scaling, so fractions are dropped
			// first; a width of 100.5 becomes 2000.
			buffer.AppendText(this.BuildPositionRtf(textBox.Format.HorizontalPosition, textBox.Format.VerticalPosition, (int)textBox.Format.Width * 20, (int)textBox.Format.Height * 20));

			if (textBox.Format.IsHeaderTextBox)
			{
				buffer.AppendText(this.controlPrefix + ClipboardData.b("", 18));
			}
			else
			{
				buffer.AppendText(this.controlPrefix + ClipboardData.b("", 18));
			}

			// Only Page, Margin and Column append a keyword; any other horizontal origin adds
			// nothing.
			if (textBox.Format.HorizontalOrigin == HorizontalOrigin.Page)
			{
				buffer.AppendText(this.controlPrefix + ClipboardData.b("", 18));
			}
			else if (textBox.Format.HorizontalOrigin == HorizontalOrigin.Margin)
			{
				buffer.AppendText(this.controlPrefix + ClipboardData.b("", 18));
			}
			else if (textBox.Format.HorizontalOrigin == HorizontalOrigin.Column)
			{
				buffer.AppendText(this.controlPrefix + ClipboardData.b("", 18));
			}

			// Only Page, Margin and Paragraph append a keyword; any other vertical origin adds
			// nothing.
			if (textBox.Format.VerticalOrigin == VerticalOrigin.Page)
			{
				buffer.AppendText(this.controlPrefix + ClipboardData.b("", 18));
			}
			else if (textBox.Format.VerticalOrigin == VerticalOrigin.Margin)
			{
				buffer.AppendText(this.controlPrefix + ClipboardData.b("", 18));
			}
			else if (textBox.Format.VerticalOrigin == VerticalOrigin.Paragraph)
			{
				buffer.AppendText(this.controlPrefix + ClipboardData.b("", 18));
			}

			buffer.AppendText(this.WrappingStyleToString(textBox.Format.TextWrappingStyle, textBox.Format.TextWrappingType));

			if (textBox.Format.IsBelowText)
			{
				buffer.AppendText(this.controlPrefix + ClipboardData.b("", 18));
			}
			else
			{
				buffer.AppendText(this.controlPrefix + ClipboardData.b("", 18));
			}

			buffer.AppendText(this.WrapBetween(ClipboardData.b("", 18), ClipboardData.b("", 18)));

			if (textBox.Format.NoLine)
			{
				buffer.AppendText(this.WrapBetween(ClipboardData.b("", 18), ClipboardData.b("", 18)));
			}

			buffer.AppendText(this.BuildLineRtf(textBox.Format.LineColor, textBox.Format.LineDashing, textBox.Format.LineWidth));
			buffer.AppendText(this.BuildLineStyleRtf(textBox.Format.LineStyle));
			buffer.AppendText(this.ExportBackground(textBox.Format.FillEfects));
			buffer.AppendText(ClipboardData.b("", 18) + this.controlPrefix + ClipboardData.b("", 18));
			// The header must reach the section buffer before WriteBody runs, so the body text
			// follows it.
			this.GetSectionBuffer().AppendText(buffer.ToString());
			this.WriteBody(textBox.Body.Items);
			// The scratch buffer is cleared and reused for the closing text, so the header is not
			// written twice.
			buffer.RemoveRange(0, buffer.CharCount());
			buffer.AppendText(ClipboardData.b("", 18));
			buffer.AppendText(Environment.NewLine);
			this.GetSectionBuffer().AppendText(buffer.ToString());
		}
	}

	/// <summary>
	/// Double, ThickThin, ThinThick and Triple each have their own case. Any other style takes the
	/// final return.
	/// </summary>
	private string BuildLineStyleRtf(TextBoxLineStyle lineStyle)
	{
		switch (lineStyle)
		{
		case TextBoxLineStyle.Double:
			return this.WrapBetween(ClipboardData.b("", 17), ClipboardData.b("", 17));
		case TextBoxLineStyle.ThickThin:
			return this.WrapBetween(ClipboardData.b("", 17), ClipboardData.b("", 17));
		case TextBoxLineStyle.ThinThick:
			return this.WrapBetween(ClipboardData.b("", 17), ClipboardData.b("", 17));
		case TextBoxLineStyle.Triple:
			return this.WrapBetween(ClipboardData.b("", 17), ClipboardData.b("", 17));
		}
		return this.WrapBetween(ClipboardData.b("", 17), ClipboardData.b("", 17));
	}

	private string BuildLineRtf(Color lineColor, LineDashing lineDashing, float lineWidth)
	{
		string result;
		using (TextBuffer buffer = new TextBuffer())
		{
			// The colour is skipped when empty or when its Name matches Color.Black. A black built
			// from ARGB values has a hex name, so it is still written.
			if (!lineColor.IsEmpty && lineColor.Name != Color.Black.Name)
			{
				buffer.AppendText(this.WrapBetween(ClipboardData.b("", 19), this.ColorText(lineColor)));
			}

			// Dashing values not listed here append nothing; the width below is still written.
			switch (lineDashing)
			{
			case LineDashing.Solid:
				buffer.AppendText(this.WrapBetween(ClipboardData.b("", 19), ClipboardData.b("", 19)));
				break;
			case LineDashing.Dash:
				buffer.AppendText(this.WrapBetween(ClipboardData.b("", 19), ClipboardData.b("", 19)));
				break;
			case LineDashing.Dot:
				buffer.AppendText(this.WrapBetween(ClipboardData.b("", 19), ClipboardData.b("", 19)));
				break;
			case LineDashing.DashDot:
				buffer.AppendText(this.WrapBetween(ClipboardData.b("", 19), ClipboardData.b("", 19)));
				break;
			case LineDashing.DashDotDot:
				buffer.AppendText(this.WrapBetween(ClipboardData.b("", 19), ClipboardData.b("", 19)));
				break;
			case LineDashing.DotGEL:
				buffer.AppendText(this.WrapBetween(ClipboardData.b("", 19), ClipboardData.b("", 19)));
				break;
			case LineDashing.DashGEL:
				buffer.AppendText(this.WrapBetween(ClipboardData.b("", 19), ClipboardData.b("", 19)));
				break;
			case LineDashing.LongDashGEL:
				buffer.AppendText(this.WrapBetween(ClipboardData.b("", 19), ClipboardData.b("", 19)));
				break;
			case LineDashing.DashDotGEL:
				buffer.AppendText(this.WrapBetween(ClipboardData.b("", 19), ClipboardData.b("", 19)));
				break;
			case LineDashing.LongDashDotGEL:
				buffer.AppendText(this.WrapBetween(ClipboardData.b("", 19), ClipboardData.b("", 19)));
				break;
			case LineDashing.LongDashDotDotGEL:
				buffer.AppendText(this.WrapBetween(ClipboardData.b("", 19), ClipboardData.b("", 19)));
				break;
			}

			string property = ClipboardData.b("", 19);
			// The width is converted from points at 12700 per point. For example, 1.5 gives 19050.
			float num = lineWidth * 12700f;
			buffer.AppendText(this.WrapBetween(property, num.ToString()));
			result = buffer.ToString();
		}
		return result;
	}
}
