using LanvoDex.Asn.Builders;
using LanvoDex.Asn.Types;
using LanvoDex.Attachments;
using LanvoDex.General;
using LanvoDex.General.Render.Decode.Jpeg.Jpeg2000.Color;
using LanvoDex.General.Render.Decode.Jpeg.Jpeg2000.Input;
using LanvoDex.Graphics.Images;
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Collections;
using LanvoDex.ColorSpace;
using LanvoDex.General.Encrypt;
using LanvoDex.General.Render.Decode.Jbig2.AdaptiveTemplate;
using LanvoDex.General.Render.Decode.Jbig2.Segments;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using LanvoDex.Security;

/// <summary>
/// Drives a JpegCompressor and a JpegDecompressor that are created once per instance and reused on
/// every call. Compress copies the source's size and colour layout into the compressor, applies
/// defaults and then the EncoderSettings, and feeds the source one scanline at a time. Decompress
/// reads the header, applies the JpegDestination settings, and reports the output geometry to the
/// IJpegOutput. It then streams decoded rows to that output. Both the settings objects and the two
/// engines are shared state, and callers can reach the engines directly through CompressContext and
/// DecompressContext.
/// </summary>
internal class JpegCodec
{
	public delegate bool MarkerHandler(JpegCodec codec);

	private JpegCompressor compressor = new JpegCompressor(new HandlerBase());

	private JpegDecompressor decompressor = new JpegDecompressor(new HandlerBase());

	private EncoderSettings parameters = new EncoderSettings();

	private JpegDestination destination = new JpegDestination();

	[System.Runtime.CompilerServices.SpecialName]
	public EncoderSettings Parameters()
	{
		return parameters;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Parameters(EncoderSettings value)
	{
		int stringId = 12;
		// Null is rejected so that ApplyParameters can always read the settings. The Destination
		// setter below does the same for ApplyDestination.
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringId));
		}
		parameters = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public JpegDestination Destination()
	{
		return destination;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Destination(JpegDestination value)
	{
		int stringId = 2;
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringId));
		}
		destination = value;
	}

	public void Compress(IPixelSource source, Stream output)
	{
		int stringId = 3;
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringId));
		}
		if (output == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringId));
		}
		// The image geometry and colour layout must be set before SetDefaults, and ApplyParameters
		// runs after it, so the caller's subsampling, quality and progression replace the defaults
		// rather than being reset by them.
		compressor.ImageWidth(source.Width());
		compressor.ImageHeight(source.Height());
		compressor.InputColorSpace((LanvoDex.General.Render.Decode.Jpeg.Classic.J_COLOR_SPACE)source.ColorSpace());
		compressor.InputComponents(source.ComponentsPerPixel());
		compressor.SetDefaults();
		ApplyParameters(parameters);
		compressor.SetOutput(output);
		compressor.StartCompress(true);
		source.BeginRead();
		// One row is written per pass until NextScanline reaches ImageHeight. For example, a
		// 480-row source gives 480 calls to GetPixelRow and WriteScanlines.
		while (compressor.NextScanline() < compressor.ImageHeight())
		{
			byte[] row = source.GetPixelRow();
			// The loop cannot finish early, so a source that runs out of rows before the declared
			// height is reported as an InvalidDataException.
			if (row == null)
			{
				throw new InvalidDataException(PdfNamedAction.DecryptString("", stringId));
			}
			byte[][] rows = new byte[1][];
			rows[0] = row;
			compressor.WriteScanlines(rows, 1);
		}
		source.EndRead();
		compressor.FinishCompress();
	}

	public void Decompress(Stream input, IJpegOutput output)
	{
		int stringId = 12;
		if (input == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringId));
		}
		if (output == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", stringId));
		}
		// The header is read and the destination settings are applied before StartDecompress, so
		// the scale, colour space and quantizing choices are in effect when the output size is
		// worked out.
		BeginDecompress(input);
		decompressor.StartDecompress();
		DecodedImageInfo imageInfo = CreateImageInfo();
		output.WriteItem(imageInfo);
		output.BeginWrite();
		while (decompressor.OutputScanline() < decompressor.OutputHeight())
		{
			// Each row buffer holds OutputWidth times OutputComponents bytes. For example, a
			// 200-pixel-wide RGB output gives 600 bytes, and a fresh buffer is allocated for every
			// scanline.
			byte[][] rows = ErrorReportingDecoder.AllocateSamples(decompressor.OutputWidth() * decompressor.OutputComponents(), 1);
			decompressor.ReadScanlines(rows, 1);
			output.WriteBytes(rows[0]);
		}
		// Flush is called after all rows are written and before FinishDecompress ends the
		// decompressor's run.
		output.Flush();
		decompressor.FinishDecompress();
	}

	private void BeginDecompress(Stream input)
	{
		decompressor.SetInput(input);
		decompressor.ReadHeader(true);
		ApplyDestination(destination);
		decompressor.CalculateOutputDimensions();
	}

	private DecodedImageInfo CreateImageInfo()
	{
		DecodedImageInfo imageInfo = new DecodedImageInfo();
		imageInfo.ColorSpace((LanvoDex.General.Render.Decode.Jpeg.Colorspace)decompressor.OutColorSpace());
		imageInfo.QuantizeColors(decompressor.QuantizeColors());
		imageInfo.Width(decompressor.OutputWidth());
		imageInfo.Height(decompressor.OutputHeight());
		imageInfo.ComponentsPerSample(decompressor.OutColorComponents());
		imageInfo.ComponentCount(decompressor.OutputComponents());
		imageInfo.ActualColorCount(decompressor.ActualColorCount());
		imageInfo.Colormap(decompressor.Colormap());
		imageInfo.DensityUnit(decompressor.DensityUnit());
		imageInfo.DensityX((int)decompressor.DensityX());
		imageInfo.DensityY((int)decompressor.DensityY());
		return imageInfo;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public JpegCompressor CompressContext()
	{
		return compressor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public JpegDecompressor DecompressContext()
	{
		return decompressor;
	}

	public void SetMarkerProcessor(int markerCode, JpegCodec.MarkerHandler handler)
	{
		// The decompressor's own context argument is ignored; the caller's handler always receives
		// this codec, so it can reach both engines and the settings.
		JpegDecompressor.MarkerParser parser = context => handler(this);
		decompressor.SetMarkerProcessor(markerCode, parser);
	}

	private void ApplyDestination(JpegDestination settings)
	{
		// The output colour space is changed only when the destination names one. Unknown keeps
		// whatever ReadHeader chose, while every other setting is always copied over.
		if (settings.OutColorSpace() != LanvoDex.General.Render.Decode.Jpeg.Colorspace.Unknown)
		{
			decompressor.OutColorSpace((LanvoDex.General.Render.Decode.Jpeg.Classic.J_COLOR_SPACE)settings.OutColorSpace());
		}
		decompressor.ScaleNumerator(settings.ScaleNumerator());
		decompressor.ScaleDenominator(settings.ScaleDenominator());
		decompressor.BufferedImage(settings.BufferedImage());
		decompressor.RawDataOut(settings.RawDataOut());
		decompressor.DctMethod((LanvoDex.General.Render.Decode.Jpeg.Classic.J_DCT_METHOD)settings.DctMethod());
		decompressor.DitherMode((LanvoDex.General.Render.Decode.Jpeg.Classic.J_DITHER_MODE)settings.DitherMode());
		decompressor.FancyUpsampling(settings.FancyUpsampling());
		decompressor.BlockSmoothing(settings.BlockSmoothing());
		decompressor.QuantizeColors(settings.QuantizeColors());
		decompressor.TwoPassQuantize(settings.TwoPassQuantize());
		decompressor.DesiredColorCount(settings.DesiredColorCount());
		decompressor.EnableOnePassQuantizer(settings.EnableOnePassQuantizer());
		decompressor.EnableExternalQuantizer(settings.EnableExternalQuantizer());
		decompressor.EnableTwoPassQuantizer(settings.EnableTwoPassQuantizer());
		decompressor.ErrorHandler().TraceLevel(settings.TraceLevel());
	}

	private void ApplyParameters(EncoderSettings settings)
	{
		compressor.Subsampling(settings.Subsampling());
		compressor.SetQuality(settings.Quality(), true);
		// Progression is only ever switched on here, never off, so it stays whatever SetDefaults
		// left when Progressive is false.
		if (settings.Progressive())
		{
			compressor.SimpleProgression();
		}
	}
}
