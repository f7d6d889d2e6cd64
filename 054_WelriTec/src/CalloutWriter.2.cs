/*
 * Collects callout options keyed by numeric code, converting each value to a string, and emits
 * them together through a ShapeWriter when Flush is called. Each ApplyCalloutOption call also
 * counts whether the option departs from its default. Flush writes nothing while that count is
 * zero; otherwise it writes every field, including any never set, which are passed as null.
 */
using WelriTec.Fields.Shape;

internal class CalloutWriter
{
	internal CalloutWriter(ShapeWriter writer)
	{
		this.m_writer = writer;
	}

	internal void ApplyCalloutOption(int code, object value)
	{
		bool isBool = value is bool;
		if (isBool)
		{
			// Codes 889 and 891 default to true and every other bool option to false, matching the
			// defaults given to ldv below; so false for 889 is counted, while false for 890 is
			// not.
			bool defaultValue = code == 889 || code == 891;
			if ((bool)value != defaultValue)
			{
				this.m_optionCount++;
			}
		}
		else
		{
			// Any non-bool value is counted even if it equals the default, and an unknown code is
			// counted without being stored.
			this.m_optionCount++;
		}
		switch (code)
		{
		case 832:
			// The casts expect the exact boxed type for each code; a mismatched value throws
			// InvalidCastException before anything is stored.
			this.m_calloutType = EnumConverter.rgd((CalloutType)value);
			break;
		case 833:
			this.m_calloutGap = ValueConverter.lds((int)value);
			break;
		case 834:
			this.m_calloutAngle = EnumConverter.rgd((CalloutAngle)value);
			break;
		case 835:
			this.m_calloutDropType = EnumConverter.rgd((CalloutDropType)value);
			break;
		case 836:
			this.m_calloutDrop = ValueConverter.lds((int)value);
			break;
		case 837:
			this.m_calloutLength = ValueConverter.ldt((int)value);
			break;
		case 889:
			this.m_callout = ValueConverter.ldv(value, true);
			break;
		case 890:
			this.m_accentBar = ValueConverter.ldv(value, false);
			break;
		case 891:
			this.m_textBorder = ValueConverter.ldv(value, true);
			break;
		case 892:
			this.m_minusX = ValueConverter.ldv(value, false);
			break;
		case 893:
			this.m_minusY = ValueConverter.ldv(value, false);
			break;
		case 894:
			this.m_dropAuto = ValueConverter.ldv(value, false);
			break;
		case 895:
			this.m_lengthSpecified = ValueConverter.ldv(value, false);
			break;
		}
	}

	internal void Flush()
	{
		int key = 10;
		bool flag = this.m_optionCount <= 0;
		if (!flag)
		{
			// Fields go to ddc in a fixed order between the opening call and the closing call, so
			// any change to the order changes the output.
			this.m_writer.__n19581e27de7ced00ff1ce50b(WelriTec.BookmarkStart.b("", key));
			this.m_writer.ddc(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
			this.m_writer.ddc(WelriTec.BookmarkStart.b("", key), this.m_calloutType);
			this.m_writer.ddc(WelriTec.BookmarkStart.b("", key), this.m_calloutGap);
			this.m_writer.ddc(WelriTec.BookmarkStart.b("", key), this.m_calloutAngle);
			this.m_writer.ddc(WelriTec.BookmarkStart.b("", key), this.m_calloutDropType);
			this.m_writer.ddc(WelriTec.BookmarkStart.b("", key), this.m_calloutDrop);
			this.m_writer.ddc(WelriTec.BookmarkStart.b("", key), this.m_calloutLength);
			this.m_writer.ddc(WelriTec.BookmarkStart.b("", key), this.m_callout);
			this.m_writer.ddc(WelriTec.BookmarkStart.b("", key), this.m_accentBar);
			this.m_writer.ddc(WelriTec.BookmarkStart.b("", key), this.m_textBorder);
			this.m_writer.ddc(WelriTec.BookmarkStart.b("", key), this.m_minusX);
			this.m_writer.ddc(WelriTec.BookmarkStart.b("", key), this.m_minusY);
			this.m_writer.ddc(WelriTec.BookmarkStart.b("", key), this.m_dropAuto);
			this.m_writer.ddc(WelriTec.BookmarkStart.b("", key), this.m_lengthSpecified);
			this.m_writer.__n2c624232cdd221771294dfbb();
		}
	}

	private ShapeWriter m_writer;

	/// <summary>
	/// Never reset, so a second Flush writes the same group again.
	/// </summary>
	private int m_optionCount;

	private string m_calloutType;

	private string m_calloutGap;

	private string m_calloutAngle;

	private string m_calloutDropType;

	private string m_calloutDrop;

	private string m_calloutLength;

	private string m_callout;

	private string m_accentBar;

	private string m_textBorder;

	private string m_minusX;

	private string m_minusY;

	private string m_dropAuto;

	private string m_lengthSpecified;
}
