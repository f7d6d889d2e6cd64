/*
 * Checks whether an image's sample depth, channel count and photometric interpretation suit RGBA
 * conversion, stores and swaps a file name, sends errors and warnings to whatever GetErrorHandler
 * returns, and reads tiles and strips raw or decoded. Decoded reads follow one order: CheckRead, a
 * bound check against gkl.StripCount, clamping of count, FillTile or FillStrip, the gkq decoder
 * for the plane derived from the index, then PostDecode over the decoded bytes. Each read method
 * returns -1 when its own checks fail.
 */
using System.Globalization;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.General.Render.Decode.Tiff.Internal;

internal partial class Tiff
{
	/// <summary>
	/// Checks run in a fixed order and the first failure sets errorMessage and returns false, so
	/// later checks never run; true is returned only with errorMessage still null.
	/// </summary>
	public bool RgbaImageOK(out string errorMessage)
	{
		int key = 2;
		errorMessage = null;
		// When gll is false nothing in gkl is examined.
		if (!this.gll)
		{
			errorMessage = PdfNamedAction.DecodeString("萢萎菋蒢蒡蒌菆菺蒜莅菠菛菅荶萠莂噮菆蒡菺荨蒶蒴荄菓茙蒏菑茈茜菘荂菽荞莤荱菴萰菰葉葑萼茝葰蒧菛菰蒎菂葺艉葸蓊菠菺葑菼萚萞葶菩菘艾莼菽菲莤茑荚", key);
			return false;
		}

		// Only depths of 1, 2, 4, 8 and 16 bits pass; a depth such as 12 fails here.
		short bitsPerSample = this.gkl.BitsPerSample;
		switch (bitsPerSample)
		{
		case 1:
		case 2:
		case 4:
		case 8:
		case 16:
			break;
		default:
			errorMessage = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecodeString("菅艠蕆蓷螞艑萋荒菡菓莤艳蜆蜮菳莨螆艭艠蕆萸莤艧蓴螛艆菴蓌艣萔蒽螑荤蒽莢艡艦萛蒨萳螀艤菇莨莤艡螏菈艦荱荖蒩荮莤艵菮荼艃蹱蒽萬螃蒛蕪蒡蕜蒷艙蹒菍螆袱共薆蓊菎耶刿葮萠菓蒥蹺蒿蒨菍", key), new object[]
			{
				this.gkl.BitsPerSample
			});
			return false;
		}

		// Extra samples are subtracted from the colour count, so SamplesPerPixel 4 with
		// ExtraSamples 1 gives 3 colour channels.
		int colorChannels = this.gkl.SamplesPerPixel - this.gkl.ExtraSamples;
		Photometric photometric = Photometric.RGB;
		// A PHOTOMETRIC tag value is used as read; only without the tag is the interpretation
		// inferred, 1 channel giving MINISBLACK, 3 giving RGB and any other count failing.
		BoxedValue[] result = this.GetField(TiffTag.PHOTOMETRIC);
		if (result != null)
		{
			photometric = (Photometric)result[0].Value();
		}
		else
		{
			switch (colorChannels)
			{
			case 1:
				photometric = Photometric.MINISBLACK;
				break;
			case 3:
				photometric = Photometric.RGB;
				break;
			default:
				errorMessage = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecodeString("萹菕莍菽蜣荹蜯薧莵萳萵萣莨蒵萁萛蹋莺菅蹻莯蜎菽萷蓅蜩莢", key), new object[]
				{
					PdfNamedAction.DecodeString("", key)
				});
				return false;
			}
		}

		switch (photometric)
		{
		case Photometric.MINISWHITE:
		case Photometric.MINISBLACK:
		case Photometric.PALETTE:
			// Grey and palette images with contiguous planes fail only when they hold several
			// samples per pixel below 8 bits, such as 2 samples of 4 bits; one sample, or 8 bits
			// and up, passes.
			if (this.gkl.PlanarConfig == PlanarConfig.CONTIG && this.gkl.SamplesPerPixel != 1 && this.gkl.BitsPerSample < 8)
			{
				errorMessage = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecodeString("藳艵荷萹蹹贻糽糽臿薁葂艄蹆蹆萄菅蒆", key), new object[]
				{
					PdfNamedAction.DecodeString("臭薅薇薡芤芤萧沩蹫蹫蹫蹫贻蓷蓸", key),
					photometric,
					PdfNamedAction.DecodeString("", key),
					this.gkl.SamplesPerPixel,
					this.gkl.BitsPerSample
				});
				return false;
			}
			break;
		case Photometric.RGB:
			// RGB needs at least three colour channels once extra samples are removed.
			if (colorChannels < 3)
			{
				errorMessage = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecodeString("萲菇莨莤艡艦萛蒨萳荭蹹蹪菔艁蒛衵芆莈艚莢艌蹞螄菈艦荭艦蒠荾菞艻蒕蜜蕳蹕蓻莭蹙荿艌蒒荖菡蜾菒蕂萠蓯蒸茠蹢蒡蓀莣菍蓄萿萪菇莨崮螜莦菇莨蜙萺荽蒔噓熶", key), new object[]
				{
					PdfNamedAction.DecodeString("", key),
					colorChannels
				});
				return false;
			}
			break;
		case Photometric.SEPARATED:
		{
			// The defaulted getter gives INKSET a value even when the tag is absent; only CMYK
			// with at least 4 samples per pixel passes.
			result = this.GetFieldDefaulted(TiffTag.INKSET);
			InkSet inkSet = (InkSet)result[0].ToByte();
			if (inkSet != InkSet.CMYK)
			{
				errorMessage = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecodeString("鶞鱋獜颦魫鬫鰶碦鱉颶鮢雵髐髛鲞犸鹓麎麣礶蜒霓鋏碨隗獘觶癊綠錅麻獘靟駔郮鴺鴻蛌鷼餐屷鵏攇酋嶫嵝噩傫坛屩峅乭嗒墜屮嶰庽攚楕峚攡碨粖傷嶪嵯峆嶝庁巵攎峻巑墜钾峧諅恹低嶣檙腞嶫嵚墴耑峄崖崚腝櫱崑欛$", key), new object[]
				{
					PdfNamedAction.DecodeString("", key),
					inkSet
				});
				return false;
			}
			if (this.gkl.SamplesPerPixel < 4)
			{
				errorMessage = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecodeString("萲艤莢蕽蹒蹒蹖艼蕪莢蹳艽莰菮蕲蒸咵蕽莲荈蕄蕽蒨蕸艹惲惲蒿艼菢菞惨荗荠蒰惰蒰蒜蹌蹩艙蓷蹋蹝艤", key), new object[]
				{
					PdfNamedAction.DecodeString("葲莦菇蒷蒿", key),
					this.gkl.SamplesPerPixel
				});
				return false;
			}
			break;
		}
		case Photometric.YCBCR:
		case Photometric.CIELAB:
			break;
		case Photometric.LOGL:
			// LogL passes only with SGILOG compression.
			if (this.gkl.Compression != Compression.SGILOG)
			{
				errorMessage = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecodeString("萣蕖蒠蒠蕳蕳蹦蓞蓲蕅蹊荮菉荸荵荮蒠噑菆荸蓙荴蓙蒠蕳蕳蹆蓞萨葳菏蒕荰惓蹦荴荦荱螒葢葳萹荥荮蕮蹧螃荱菴萫艅葢禵蒒荹蒒蒄蹅艇荫蹋", key), new object[]
				{
					PdfNamedAction.DecodeString("菪蒠艚蕒蓷蓷艺", key),
					Compression.SGILOG
				});
				return false;
			}
			break;
		case Photometric.LOGLUV:
			// LogLuv accepts SGILOG or SGILOG24 and also needs contiguous planar configuration.
			if (this.gkl.Compression != Compression.SGILOG && this.gkl.Compression != Compression.SGILOG24)
			{
				errorMessage = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecodeString("莄華蒵荮莢艣莢蒱菃萲蕪莤莄蹁艣菲菞荱蕦莄荶蓴蹖艌莢荢艣蕥荦艼蓴萳蹖菇莨莂艼蹒菦菘莤蒡菊蜢荜菪螾螧莡蒁蕽莤華蹵艽茰蒁萠蕫蹹螧荺蒇荒徿萡萛蒱菞螀茱茡茠蒒蹒菗艼蹈", key), new object[]
				{
					PdfNamedAction.DecodeString("", key),
					Compression.SGILOG,
					Compression.SGILOG24
				});
				return false;
			}
			if (this.gkl.PlanarConfig != PlanarConfig.CONTIG)
			{
				errorMessage = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecodeString("艄荖蒩荮莤茓荖萲螃艄艄艦蹇灧蒕荲咮菴莅犻羰蒨萹艕荲琞咲萝誒犹羾萰萳艌艦萋菴艅艁菈蒩莮蒫荸蒸荂荦菵菕萚菒菴莨艙䡥薨荿蒝菆蒖蒻蜢菱莯艓莯蒓菓蒡蒒菸菻蓶莸萹螈蹕荒菉蹁罿다艭萼莤艦萳荶萦菣蒳蓉蒧", key), new object[]
				{
					PdfNamedAction.DecodeString("", key),
					this.gkl.PlanarConfig
				});
				return false;
			}
			break;
		// Any other photometric value fails, including one read from the tag.
		default:
			errorMessage = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecodeString("艦荖蒩荮莤萵萣莨蒵萁萛蹋莺莤蹅艅萛蓛蹓艩莲蒅艛萼菮艘菢菳葳蓪萍蓷萔蒶葰菵萺荸莣茡蒰蒳蒆艒菿蒠螂葆蒡葻萙蕻艜罠荺蕔蹌蒸蒷艥荄荢蒭荲莍艋蹙華菨艌蕠葊藶艁蒞蒻蕉蹞艪蒯艋▉萬蓳蒓荾蹵艕蹞艒蓸荧荠荓菶蹚菂蕄艍蕏蓼菢薭蹞艪蒹艪蹉蒾蓺蒐荍薔蒗萉莍蹋菻蹸蕛菓菮蕕菴蕐蒨荼薗莯蒿艧蕠菰薜蒛艜薗蓿菲蒫萵萣莨蒵萁萛蹋莺艖蹜艌蕠葊藶艁蒞艦荖蕘艦萲艋荠荓菶蹚菂蕏蓼菢華蹝菄萩艓藨莭薟蓾蕄蒰蕏菁荒菥蓦蓨艜蕀菆蒷蕜蕫菄蒮萩艬萨蓰荎蒡艀蒉蕘荦蒗蒿艞蕬荃蓞蒙菀艢蓒蕨菔莋蓂萨薭菱蓔蒽菹蕊蒺莛薔菠薑艘葻菾蒄薖蒲菴蓰菲莟薐蹢蒮艳荎蒙菉骸蓰薓菔菏莈艻菫荰蒸蓜蓂菀菇菕菭萋菄菸蹡蕫薒菬蔎荾菟蓏菿蹪荑萼蜠菗菧菊蒍蒹膐蒬蔏葱菭蓷荻萨菊蓈蹨菆菙薰蓷菗莛葩蕏蓷荄菌蓁菤萳菻蜒荜菁荰萣菨華艧菘賲菨菼僙蜶蜰萞萋萒菭蓊荓菋蜧菘蜡菰莚蓣莤莧蒝菑菰蔀菱蓧菺萧蕣蕃荧蒨菺薙菧蔥菕萏菼𗰸菮𗰦菹𗰷菥𗰜菧𗰈菁荴蓍薲菾𗰤蒛菽蜵菡慙菴萬菻菖𗰫菿昈僣戈蓤艎莢蕘萯萹荾蒱昈攓攐戈蜢菠密蕜菓蒞慙菴萬菻菜蒭蒚萋荷蓩荢菨蒈蜨蓕菔菹菛蒰莸萰蒿艷蕔萰慴荍蓍蓊艏菮菽蒠菲菌菠噂曡匪菨菛噂幋奟菎菽菿菖菃慴菮菿萚慺", key), new object[]
			{
				PdfNamedAction.DecodeString("", key),
				photometric
			});
			return false;
		}
		return true;
	}

	public string GetFileName()
	{
		return this.gkh;
	}

	/// <summary>
	/// Returns the name held before the change, so a caller can put it back.
	/// </summary>
	public string SetFileName(string name)
	{
		string previous = this.gkh;
		this.gkh = name;
		return previous;
	}

	/// <summary>
	/// If GetErrorHandler returns null the message is dropped; otherwise the plain and then the
	/// extended handler method are called, the latter with null client data.
	/// </summary>
	public static void Error(Tiff tif, string method, string format, params object[] args)
	{
		TiffErrorHandler handler = GetErrorHandler(tif);
		if (handler == null)
		{
			return;
		}
		handler.ErrorHandler(tif, method, format, args);
		handler.ErrorHandlerExt(tif, (object)null, method, format, args);
	}

	public static void Error(string method, string format, params object[] args)
	{
		Error((Tiff)null, method, format, args);
	}

	/// <summary>
	/// Like Error, but clientData reaches the extended handler.
	/// </summary>
	public static void ErrorExt(Tiff tif, object clientData, string method, string format, params object[] args)
	{
		TiffErrorHandler handler = GetErrorHandler(tif);
		if (handler == null)
		{
			return;
		}
		handler.ErrorHandler(tif, method, format, args);
		handler.ErrorHandlerExt(tif, clientData, method, format, args);
	}

	public static void ErrorExt(object clientData, string method, string format, params object[] args)
	{
		ErrorExt((Tiff)null, clientData, method, format, args);
	}

	/// <summary>
	/// Mirrors Error, calling the handler's warning pair instead.
	/// </summary>
	public static void Warning(Tiff tif, string method, string format, params object[] args)
	{
		TiffErrorHandler handler = GetErrorHandler(tif);
		if (handler == null)
		{
			return;
		}
		handler.WarningHandler(tif, method, format, args);
		handler.WarningHandlerExt(tif, (object)null, method, format, args);
	}

	public static void Warning(string method, string format, params object[] args)
	{
		Warning((Tiff)null, method, format, args);
	}

	public static void WarningExt(Tiff tif, object clientData, string method, string format, params object[] args)
	{
		TiffErrorHandler handler = GetErrorHandler(tif);
		if (handler == null)
		{
			return;
		}
		handler.WarningHandler(tif, method, format, args);
		handler.WarningHandlerExt(tif, clientData, method, format, args);
	}

	public static void WarningExt(object clientData, string method, string format, params object[] args)
	{
		WarningExt((Tiff)null, clientData, method, format, args);
	}

	public static TiffErrorHandler SetErrorHandler(TiffErrorHandler errorHandler)
	{
		return ReplaceErrorHandler(errorHandler);
	}

	public static TagExtender SetTagExtender(TagExtender extender)
	{
		return ReplaceTagExtender(extender);
	}

	/// <summary>
	/// Converts x, y, z and plane to an index with ComputeTile after both checks pass, then decodes
	/// the whole tile by passing count -1.
	/// </summary>
	public int ReadTile(byte[] buffer, int offset, int x, int y, int z, short plane)
	{
		if (!this.CheckRead(true) || !this.CheckTile(x, y, z, plane))
		{
			return -1;
		}
		return this.ReadEncodedTile(this.ComputeTile(x, y, z, plane), buffer, offset, -1);
	}

	public int ReadEncodedTile(int tile, byte[] buffer, int offset, int count)
	{
		int key = 6;
		if (!this.CheckRead(true))
		{
			return -1;
		}
		// Tile indices are checked against gkl.StripCount, the same bound the strip readers use.
		if (tile >= this.gkl.StripCount)
		{
			ErrorExt(this, this.gkw, this.gkh, PdfNamedAction.DecodeString("鯏銎靍餀餀闇靝鯟桧鯅幟鬛幠鱩鲀銎靍馓馓闛銚鲀銓銟頼啧決銐銘鯒桁靻靨靨鱯銟顏鞥靷魿魥癅", key), new object[]
			{
				tile,
				this.gkl.StripCount
			});
			return -1;
		}
		// A count of -1, or above gkp, becomes gkp, so at most gkp bytes are decoded.
		if (count == -1 || count > this.gkp)
		{
			count = this.gkp;
		}
		if (!this.FillTile(tile))
		{
			return -1;
		}
		// The plane is the index divided by StripsPerImage: with 4 per image, index 9 decodes as
		// plane 2.
		if (!this.gkq.DecodeTile(buffer, offset, count, (short)(tile / this.gkl.StripsPerImage)))
		{
			return -1;
		}
		// PostDecode runs only after a successful decode, over the same count bytes that are
		// returned.
		this.PostDecode(buffer, offset, count);
		return count;
	}

	public int ReadRawStrip(int strip, byte[] buffer, int offset, int count)
	{
		int key = 8;
		if (!this.CheckRead(true))
		{
			return -1;
		}
		if (strip >= this.gkl.StripCount)
		{
			ErrorExt(this, this.gkw, this.gkh, PdfNamedAction.DecodeString("鯏銎靍餀餀闇靝鯟桧鯅幟鬛幠鱩鲀銎靍馓馓闛銚鲀銓銟頼啧決銐銘鯒桁靻靨靨鱯銟顏鞥靷魿魥癅", key), new object[]
			{
				strip,
				this.gkl.StripCount
			});
			return -1;
		}
		// Raw reading is refused when gkj has the NOREADRAW flag.
		if ((this.gkj & TiffFlags.NOREADRAW) == TiffFlags.NOREADRAW)
		{
			ErrorExt(this.gkw, this.gkh, PdfNamedAction.DecodeString("鯏銎靍餀餀闇靝鯟桧鯅幟鬛幠鱩鲀銎靍馓馓闛銚鲀銓銟頼啧決銐銘鯒桁靻靨靨鱯銟顏鞥靷魿魥癅", key), new object[0]);
			return -1;
		}
		uint byteCount = this.gkl.StripByteCounts[strip];
		// count can only shorten the read below the strip's recorded byte count; -1 or a larger
		// count reads the whole strip, and any other negative count converts to a large unsigned
		// value and also reads it all.
		if (count != -1 && (uint)count < byteCount)
		{
			byteCount = (uint)count;
		}
		return this.ReadRawStripData(strip, buffer, offset, (int)byteCount, PdfNamedAction.DecodeString("鯏銎靍餀餀闇靝鯟桧鯅幟鬛幠鱩鲀銎靍馓馓闛銚鲀銓銟頼啧決銐銘鯒桁靻靨靨鱯銟顏鞥靷魿魥癅", key));
	}

	public int ReadRawTile(byte[] buffer, int x, int y, int z, short plane)
	{
		return this.ReadRawTile(buffer, 0, x, y, z, plane);
	}

	public int ReadRawTile(byte[] buffer, int offset, int x, int y, int z, short plane)
	{
		// Only the coordinates are checked here, not read state, before delegating by index with
		// count -1.
		if (!this.CheckTile(x, y, z, plane))
		{
			return -1;
		}
		return this.ReadRawTile(this.ComputeTile(x, y, z, plane), buffer, offset, -1);
	}

	public int ReadEncodedStrip(int strip, byte[] buffer, int offset, int count)
	{
		int key = 7;
		if (!this.CheckRead(false))
		{
			return -1;
		}
		if (strip >= this.gkl.StripCount)
		{
			ErrorExt(this, this.gkw, this.gkh, PdfNamedAction.DecodeString("", key), new object[]
			{
				strip,
				this.gkl.StripCount
			});
			return -1;
		}

		int stripsPerPlane;
		// Strips per plane is the ceiling of ImageLength over RowsPerStrip, or 1 when one strip
		// covers the image: 100 rows at 30 per strip gives (100 + 29) / 30 = 4.
		if (this.gkl.RowsPerStrip < this.gkl.ImageLength)
		{
			stripsPerPlane = (this.gkl.ImageLength + this.gkl.RowsPerStrip - 1) / this.gkl.RowsPerStrip;
		}
		else
		{
			stripsPerPlane = 1;
		}

		int stripInPlane = strip % stripsPerPlane;
		// Only a plane's last strip can be short: with 100 rows at 30 per strip, its strip 3 has
		// 100 % 30 = 10 rows; with 90 rows the remainder is 0 and every strip has 30.
		int rows = this.gkl.ImageLength % this.gkl.RowsPerStrip;
		if (stripInPlane != stripsPerPlane - 1 || rows == 0)
		{
			rows = this.gkl.RowsPerStrip;
		}

		// The byte size of that row count caps count, as gkp does for tiles.
		int stripSize = this.VStripSize(rows);
		if (count == -1 || count > stripSize)
		{
			count = stripSize;
		}
		if (!this.FillStrip(strip))
		{
			return -1;
		}
		if (!this.gkq.DecodeStrip(buffer, offset, count, (short)(strip / this.gkl.StripsPerImage)))
		{
			return -1;
		}
		this.PostDecode(buffer, offset, count);
		return count;
	}
}
