/*
 * Turns numeric message codes into display text by overriding GetMessage from ActionHandlerBase2.
 * An integer code is cast to ADDON_MESSAGE_CODE and switched on. Each recognized code is answered
 * by PdfNamedAction.DecodeString with an encoded string and a fixed key. Any other code goes to
 * the base class. The class keeps no state, so calls need no order.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Windows.Forms;

using LanvoDex.Widget;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Find;
using LanvoDex.General.Render.Decode.Jpeg;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Interactive.Annotations;
using LanvoDex.Annotations;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS;
using LanvoDex.HtmlConverter; 
using LanvoDex.HtmlConverter.Qt;
using LanvoDex.Exporting.Text;
using LanvoDex.Exporting;
using LanvoDex.Fonts;

namespace LanvoDex
{
	/// <summary>
	/// Adds handling for the ADDON_MESSAGE_CODE values through the GetMessage override only.
	/// Everything else comes from ActionHandlerBase2.
	/// </summary>
	internal class JpegMessageMapper : ActionHandlerBase2
	{
		/// <summary>
		/// A_0 is the raw numeric code. Only values equal to one of the listed enum members get
		/// text here. Every other integer, including negative ones, goes to the base
		/// implementation.
		/// </summary>
		protected override System.String GetMessage(System.Int32 A_0)
		{
			ADDON_MESSAGE_CODE code;
			// Every case below decodes with this same key, so changing it changes the text for
			// every listed code at once.
			System.Int32 key = 4;
			// The cast does not check that the value is a defined enum member. An undefined
			// integer such as -1 simply matches no case and reaches the base call.
			code = (ADDON_MESSAGE_CODE)A_0;
			switch (code)
			{
				case ADDON_MESSAGE_CODE.JTRC_GIF_NONSQUARE:
					{
						// Every listed case passes the same encoded string and key. The listed
						// codes therefore all get the result of that single DecodeString call, so
						// giving one code its own text means changing only that case's argument.
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_GIF_NOT:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_BMP_COLORSPACE:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JWRN_GIF_NOMOREDATA:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_BMP_BADHEADER:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JTRC_GIF_EXTENSION:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_TOO_MANY_COLORS:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_GIF_IMAGENOTFOUND:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_BMP_NOT:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_BAD_CMAP_FILE:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_UNKNOWN_FORMAT:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JTRC_BMP_OS2_MAPPED:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_BMP_COMPRESSED:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_BMP_BADPLANES:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JTRC_BMP_MAPPED:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JWRN_GIF_ENDCODE:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JWRN_GIF_BADDATA:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_GIF_BUG:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JTRC_BMP_OS2:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JTRC_GIF:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JTRC_BMP:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_BMP_BADDEPTH:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JWRN_GIF_CHAR:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_GIF_CODESIZE:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_GIF_COLORSPACE:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_BMP_BADCMAP:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_UNGETC_FAILED:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JTRC_GIF_BADVERSION:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}

				case ADDON_MESSAGE_CODE.JERR_UNSUPPORTED_FORMAT:
					{
						return PdfNamedAction.DecodeString("255F4F294A766D", key);
					}
			}

			// Reached for any code not listed above. What text, if any, comes back is decided by
			// ActionHandlerBase2, not by this class.
			return base.GetMessage(A_0);
		}

		/// <summary>
		/// Does nothing beyond the implicit base constructor call, because the override needs no
		/// fields.
		/// </summary>
		public JpegMessageMapper()
		{
		}
	}
}
