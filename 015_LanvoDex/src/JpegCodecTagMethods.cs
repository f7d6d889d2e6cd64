/*
 * Sets, reads and prints JPEG and fax TIFF tag values, keeping them in a codec state object taken
 * from A_0.eyc and cast to ok. The setter stores handled tags in that state and passes every other
 * tag to the base class. The getter packs the stored values into sprⅩ arrays. Before the YCbCr
 * subsampling tag is read, UpdateSubsampling may first fill it in from the state.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.General.Render.Decode.Tiff.Internal;

internal class JpegCodecTagMethods : sprῙ
{
	public override bool ᜀ(spr᳝ A_0, TiffTag A_1, sprⅩ[] A_2)
	{
		// Every case below reads or writes this state, so eyc must hold an ok instance.
		ok state = A_0.eyc as ok;
		switch (A_1)
		{
		case TiffTag.PHOTOMETRIC:
		{
			bool result = base.ᜀ(A_0, A_1, A_2);
			state.iem();
			return result;
		}
		case TiffTag.JPEGTABLES:
		{
			int length = A_2[0].ᜋ();
			// A zero-length table is rejected, and nothing is stored or marked.
			if (length == 0)
			{
				return false;
			}
			state.ido = new byte[length];
			// Copies exactly length bytes into a new array, so the state keeps its own copy of the
			// table.
			Buffer.BlockCopy((Array)A_2[1].ᜉ(), 0, state.ido, 0, length);
			state.idp = length;
			// 66 is the same number the print method checks with ezd before it writes the table
			// length.
			A_0.ᜐ(66);
			break;
		}
		case TiffTag.YCBCRSUBSAMPLING:
			state.idt = true;
			return base.ᜀ(A_0, A_1, A_2);
		case TiffTag.FAXRECVPARAMS:
			state.idu = A_2[0].ᜋ();
			break;
		case TiffTag.FAXSUBADDRESS:
			spr᳝.ᜀ(out state.idv, A_2[0].ToString());
			break;
		case TiffTag.FAXRECVTIME:
			state.idw = A_2[0].ᜋ();
			break;
		case TiffTag.FAXDCS:
			spr᳝.ᜀ(out state.idy, A_2[0].ToString());
			break;
		case TiffTag.JPEGQUALITY:
			state.idq = A_2[0].ᜋ();
			// JPEGQUALITY, JPEGCOLORMODE and JPEGTABLESMODE return at once, so they skip the field
			// lookup and the DIRTYDIRECT flag below.
			return true;
		case TiffTag.JPEGCOLORMODE:
			state.idr = (JpegColorMode)A_2[0].ᜄ();
			state.iem();
			return true;
		case TiffTag.JPEGTABLESMODE:
			state.ids = (JpegTablesMode)A_2[0].ᜄ();
			return true;
		default:
			return base.ᜀ(A_0, A_1, A_2);
		}
		// Only the cases that break reach this point, which are JPEGTABLES and the four fax tags.
		// The set fails if the tag has no field; otherwise the field's number is passed to ᜐ and
		// the directory is flagged DIRTYDIRECT.
		sprṂ field = A_0.ᜂ(A_1);
		if (field == null)
		{
			return false;
		}
		A_0.ᜐ((int)field.ᜄ());
		A_0.exv |= TiffFlags.DIRTYDIRECT;
		return true;
	}

	public override sprⅩ[] ᜀ(spr᳝ A_0, TiffTag A_1)
	{
		ok state = A_0.eyc as ok;
		sprⅩ[] result = null;
		switch (A_1)
		{
		case TiffTag.JPEGTABLES:
			// JPEGTABLES gives two values, the stored length first and then the byte array.
			result = new sprⅩ[2];
			result[0].ᜀ((object)state.idp);
			result[1].ᜀ((object)state.ido);
			return result;
		case TiffTag.YCBCRSUBSAMPLING:
			// The subsampling values are refreshed from the state before the base class reads the
			// tag.
			UpdateSubsampling(A_0);
			return base.ᜀ(A_0, A_1);
		case TiffTag.FAXRECVPARAMS:
			result = new sprⅩ[1];
			result[0].ᜀ((object)state.idu);
			return result;
		case TiffTag.FAXSUBADDRESS:
			result = new sprⅩ[1];
			result[0].ᜀ((object)state.idv);
			return result;
		case TiffTag.FAXRECVTIME:
			result = new sprⅩ[1];
			result[0].ᜀ((object)state.idw);
			return result;
		case TiffTag.FAXDCS:
			result = new sprⅩ[1];
			result[0].ᜀ((object)state.idy);
			return result;
		case TiffTag.JPEGQUALITY:
			result = new sprⅩ[1];
			result[0].ᜀ((object)state.idq);
			return result;
		case TiffTag.JPEGCOLORMODE:
			result = new sprⅩ[1];
			result[0].ᜀ((object)state.idr);
			return result;
		case TiffTag.JPEGTABLESMODE:
			result = new sprⅩ[1];
			result[0].ᜀ((object)state.ids);
			return result;
		default:
			return base.ᜀ(A_0, A_1);
		}
	}

	/// <summary>
	/// Writes the table length and the four fax values, all with the same format string. Each value
	/// is written only when ezd is true for its number, 66 through 70.
	/// </summary>
	public override void ᜀ(spr᳝ A_0, Stream A_1, TiffPrintFlags A_2)
	{
		ok state = A_0.eyc as ok;
		string format = PdfNamedAction.b("", 7);
		if (A_0.ezd(66))
		{
			spr᳝.ᜀ(A_1, format, state.idp);
		}
		if (A_0.ezd(67))
		{
			spr᳝.ᜀ(A_1, format, state.idu);
		}
		if (A_0.ezd(68))
		{
			spr᳝.ᜀ(A_1, format, state.idv);
		}
		if (A_0.ezd(69))
		{
			spr᳝.ᜀ(A_1, format, state.idw);
		}
		if (A_0.ezd(70))
		{
			spr᳝.ᜀ(A_1, format, state.idy);
		}
	}

	/// <summary>
	/// Fills in the YCbCr subsampling tag at most once. It stops if idl.ᜂ() is false, if idt is
	/// already set (setting the tag sets it too) or if photometric is not YCbCr.
	/// </summary>
	private static void UpdateSubsampling(spr᳝ A_0)
	{
		ok state = A_0.eyc as ok;
		state.ᜀ(false, false);
		if (!state.idl.ᜂ() || state.idt)
		{
			return;
		}
		if (A_0.exx.ᜋ != Photometric.YCBCR)
		{
			return;
		}
		state.idt = true;
		// idt is already true here, so a false check is not tried again later.
		bool apply = A_0.ᜧ() ? A_0.eza(0) : A_0.eyz(0);
		if (!apply)
		{
			return;
		}
		A_0.ᜀ(TiffTag.YCBCRSUBSAMPLING, state.idm, state.idn);
		// Runs after the tag has been set from idm and idn.
		A_0.exz = -1;
	}
}
