/*
 * Drives the JPEG codec classes in both directions. WriteImage pulls rows one at a time from an
 * ImageSource into a CompressState that writes to a stream. ReadImage opens a DecompressState on
 * an input stream, then hands a FrameInfo header and each decoded row to an ImageTarget. Both
 * state objects are created once per instance and reused by every call. Settings come from two
 * fields: _streamEncodeParam, an ImageInfo, configures the compressor, and _streamDecodeParam, a
 * CompressParameters, configures the decompressor.
 */
using LanvoDex.Graphics;
using LanvoDex.Fields;
using LanvoDex.Widget;
using Spire.License;
using System;
using LanvoDex.Annotations;
using System.IO;
using LanvoDex.Graphics.DataFormats;
using LanvoDex.Exporting.XPS;
using LanvoDex.Graphics.Fonts;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General.Render.Decode.Jpeg;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal class JpegEncoder
{
	private CompressState _streamEncoder = new CompressState(new JpegErrorManager());
	private DecompressState _streamDecoder = new DecompressState(new JpegErrorManager());
	private ImageInfo _streamEncodeParam = new ImageInfo();
	private CompressParameters _streamDecodeParam = new CompressParameters();

	[System.Runtime.CompilerServices.SpecialName]
	public ImageInfo GetInfo()
	{
		return this._streamEncodeParam;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetInfo(ImageInfo value)
	{
		// Null is rejected so that ApplyInfo in WriteImage always has an object to read.
		if (value == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("\u2da11\ud5ee8\u117da\udbeb6\u001d96", 6));
		}
		this._streamEncodeParam = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CompressParameters GetParameters()
	{
		return this._streamDecodeParam;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetParameters(CompressParameters value)
	{
		// Null is rejected so that ApplyParameters in ReadImage always has an object to read.
		if (value == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("\u2da11\ud5ee8\u117da\udbeb6\u001d96", 1));
		}
		this._streamDecodeParam = value;
	}

	public void WriteImage(ImageSource jpegEncodeStream, Stream outStream)
	{
		byte[] lastRowData;
		if (jpegEncodeStream == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("f484d216ea09f\u1d0a64a44\uddb73a", 0));
		}
		if (outStream == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("\u9dedeae52dbb3c\ub5d60a800\u307bda\udd89a", 0));
		}
		// Four values from the source are copied into the compressor before eda() and ApplyInfo
		// run; the third is cast to J_COLOR_SPACE on the way.
		this._streamEncoder.ebt(jpegEncodeStream.__n4b227777d4dd1fc61c6f884f());
		this._streamEncoder.ebv(jpegEncodeStream.__nef2d127de37b942baad06145());
		this._streamEncoder.ebt((J_COLOR_SPACE) jpegEncodeStream.__ne7f6c011776e8db7cd330b54());
		this._streamEncoder.__nf74efabef12ea619e30b79bd(jpegEncodeStream.__n7902699be42c8a8e46fbbb45());
		this._streamEncoder.eda();
		this.ApplyInfo(this._streamEncodeParam);
		this._streamEncoder.ebr(outStream);
		this._streamEncoder.ebz(true);
		jpegEncodeStream.__n2c624232cdd221771294dfbb();
		// The loop runs until ecx() reaches ebu(), and each pass hands ebr a one-row array with a
		// row count of 1. A null row throws InvalidDataException, which skips the two closing
		// calls after the loop.
		while (this._streamEncoder.ecx() < this._streamEncoder.ebu())
		{
			lastRowData = jpegEncodeStream.__n19581e27de7ced00ff1ce50b();
			if (lastRowData == null)
			{
				throw new InvalidDataException(Pdf3DActivation.b("\u49fe674e10ceb\udefd469ca\udd65a3\ucef7f", 0));
			}
			this._streamEncoder.ebr(new byte[][] { lastRowData }, 1);
		}
		jpegEncodeStream.__n4a44dc15364204a80fe80e90();
		this._streamEncoder.ecf();
	}

	public void ReadImage(Stream inStream, ImageTarget jpegDecodeStream)
	{
		if (inStream == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("\u8971dc34c17f1\udb1f2dc25\ue234dd7d2c8d8\udf0d1", 0x13));
		}
		if (jpegDecodeStream == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("\u09481pc85\u40e22rcb3\ucad9csca26\u33d9e7592989060fe\udd4c3\ue4258", 0x13));
		}
		// Only a JpegImageData target supplies kxs, and it is copied into the decoder before the
		// input stream is attached.
		if (jpegDecodeStream is JpegImageData)
		{
			this._streamDecoder.xmx = (jpegDecodeStream as JpegImageData).kxs;
		}
		this.StartDecompress(inStream);
		// xou() runs after StartDecompress and before CreateFrameInfo, so the header reflects the
		// decoder's values at that point.
		this._streamDecoder.xou();
		FrameInfo header = this.CreateFrameInfo();
		jpegDecodeStream.__n6b86b273ff34fce19d6b804e(header);
		jpegDecodeStream.__nd4735e3a265e16eee03f5971();
		// Each pass allocates a one-row buffer sized xob() * xoe() (for example 640 * 3 = 1920),
		// fills it with xmz(rows, 1) and passes its only row to the target; the loop ends when
		// xoi() reaches xoc().
		while (this._streamDecoder.xoi() < this._streamDecoder.xoc())
		{
			byte[][] rows = SampleArrays.dza(this._streamDecoder.xob() * this._streamDecoder.xoe(), 1);
			this._streamDecoder.xmz(rows, 1);
			jpegDecodeStream.__n6b86b273ff34fce19d6b804e(rows[0]);
		}
		jpegDecodeStream.__n4e07408562bedb8b60ce05c1();
		this._streamDecoder.xnl();
	}

	private void StartDecompress(Stream compressContainer)
	{
		this._streamDecoder.xmz(compressContainer);
		this._streamDecoder.xom(true);
		// ApplyParameters runs after the stream is attached and before xoz(), so changes made
		// through SetParameters take effect on the next ReadImage.
		this.ApplyParameters(this._streamDecodeParam);
		this._streamDecoder.xoz();
	}

	private FrameInfo CreateFrameInfo()
	{
		// Eleven decoder values go into a new FrameInfo; five of them go through acig, and the
		// casts to Colorspace and int decide which acig overload each one reaches.
		FrameInfo outputWrapper = new FrameInfo();
		outputWrapper.acig((Colorspace) this._streamDecoder.xng());
		outputWrapper.acig(this._streamDecoder.xnr());
		outputWrapper.acij(this._streamDecoder.xob());
		outputWrapper.acik(this._streamDecoder.xoc());
		outputWrapper.acim(this._streamDecoder.xod());
		outputWrapper.acih(this._streamDecoder.xoe());
		outputWrapper.acin(this._streamDecoder.xog());
		outputWrapper.acig(this._streamDecoder.xoh());
		outputWrapper.acig(this._streamDecoder.xon());
		outputWrapper.acig((int) this._streamDecoder.xoo());
		outputWrapper.acif((int) this._streamDecoder.xop());
		return outputWrapper;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CompressState GetCompressState()
	{
		return this._streamEncoder;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DecompressState GetDecompressState()
	{
		return this._streamDecoder;
	}

	public void RegisterCallback(int inColorComponents, JpegEncoder.ContinueCallback ncCallback)
	{
		// The lambda ignores the DecompressState it is given and calls ncCallback with this
		// JpegEncoder, so the callback sees the wrapper rather than the decoder state.
		DecompressState.ProgressHandler callBack2 = new DecompressState.ProgressHandler((DecompressState inStream) => ncCallback(this));
		this._streamDecoder.xmz(inColorComponents, callBack2);
	}

	private void ApplyParameters(CompressParameters decodeParams)
	{
		// A zero from aavk() leaves the decoder's colour space unchanged; every other value below
		// is copied unconditionally.
		if ((int) decodeParams.aavk() != 0)
		{
			this._streamDecoder.xmz((J_COLOR_SPACE) decodeParams.aavk());
		}
		this._streamDecoder.__nf74efabef12ea619e30b79bd(decodeParams.aavm());
		this._streamDecoder.xmz(decodeParams.aavo());
		this._streamDecoder.__nf74efabef12ea619e30b79bd(decodeParams.aavp());
		this._streamDecoder.xnl(decodeParams.aavr());
		this._streamDecoder.xmz((J_DCT_METHOD) decodeParams.aavs());
		this._streamDecoder.xmz((J_DITHER_MODE) decodeParams.aavq());
		this._streamDecoder.xno(decodeParams.aavt());
		this._streamDecoder.xnq(decodeParams.aavv());
		this._streamDecoder.xns(decodeParams.aavl());
		this._streamDecoder.xnv(decodeParams.aavw());
		this._streamDecoder.xne(decodeParams.aavu());
		this._streamDecoder.xne(decodeParams.aavj());
		this._streamDecoder.xmz(decodeParams.aavn());
		this._streamDecoder.xoa(decodeParams.aavx());
		// The last value goes to the object returned by dyz(), not to the decoder itself.
		this._streamDecoder.dyz().fxs(decodeParams.aavi());
	}

	private void ApplyInfo(ImageInfo encodeParams)
	{
		this._streamEncoder.ecf(encodeParams.vpl());
		this._streamEncoder.ebt(encodeParams.vpk(), true);
		// edc() is called only when vpm() returns true.
		if (encodeParams.vpm())
		{
			this._streamEncoder.edc();
		}
	}

	public delegate bool ContinueCallback(JpegEncoder encoder);
}
