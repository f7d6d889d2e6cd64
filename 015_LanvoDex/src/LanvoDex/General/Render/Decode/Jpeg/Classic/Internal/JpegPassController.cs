/*
 * Chooses the output modules for a JPEG decode and then sequences its output passes. The
 * constructor computes the output dimensions, builds the sample range-limit table, and picks the
 * quantizer, colour, upsampling and entropy stages, storing them on the shared decoder context. It
 * must therefore run before any pass starts. AdvanceScanState starts a pass and can switch to
 * two-pass quantization, which inserts a dummy pass. CompleteRowPass finishes the quantizer and
 * counts the pass.
 */
using System;
namespace LanvoDex.General.Render.Decode.Jpeg.Classic.Internal
{
	internal class JpegPassController
	{
		private DecoderContext context;
		private int passNumber;
		/// <summary>
		/// Set while the first half of a two-pass quantization is running, so the next
		/// AdvanceScanState call starts the crank pass.
		/// </summary>
		private bool isDummyPass;
		private bool useMergedUpsample;
		private ScanStage onePassQuantizer;
		private ScanStage twoPassQuantizer;
		public JpegPassController(DecoderContext decoderContext)
		{
			context = decoderContext;
			SelectModules();
		}
		public void AdvanceScanState()
		{
			// Second half of two-pass quantization: the quantizer restarts in final mode and both
			// buffers switch to crank mode.
			if (isDummyPass)
			{
				isDummyPass = false;
				context.Quantizer.StartPass(false);
				context.MainController.SetBufferMode(J_BUF_MODE.JBUF_CRANK_DEST);
				context.MarkerReader.StartPass(J_BUF_MODE.JBUF_CRANK_DEST);
			}
			else
			{
				// With no colormap, the quantizer is chosen here: two-pass needs both the request
				// and its enable flag, one-pass is the fallback, and with neither enabled the mode
				// change is an error.
				if (context.QuantizeColors && context.Colormap == null)
				{
					if (context.TwoPassQuantize && context.EnableTwoPassQuant)
					{
						context.Quantizer = twoPassQuantizer;
						isDummyPass = true;
					}
					else if (context.EnableOnePassQuant)
					{
						context.Quantizer = onePassQuantizer;
					}
					else
					{
						context.ThrowError(J_MESSAGE_CODE.JERR_MODE_CHANGE);
					}
				}
				context.Upsampler.StartPass();
				context.PostProcessor.StartOutputPass();
				if (!context.RawDataOut)
				{
					context.SampleStage.StartPass();
					if (context.QuantizeColors)
					{
						context.Quantizer.StartPass(isDummyPass);
					}
					// During the dummy pass the main controller saves data as it passes it on;
					// other passes go straight through.
					context.MainController.SetBufferMode(isDummyPass ? J_BUF_MODE.JBUF_SAVE_AND_PASS : J_BUF_MODE.JBUF_PASS_THRU);
					context.MarkerReader.StartPass(J_BUF_MODE.JBUF_PASS_THRU);
				}
			}
			if (context.Progress != null)
			{
				context.Progress.SetCompletedPasses(passNumber);
				// Example: at pass 1 with a dummy pass pending, the total becomes 3, because the
				// crank pass still follows.
				context.Progress.SetTotalPasses(passNumber + ((!isDummyPass) ? 1 : 2));
				// In buffered-image mode with more input still to come, the total becomes the
				// completed count plus one or two.
				if (context.BufferedImage && !context.InputController.EoiReached())
				{
					SampleBuffer progress = context.Progress;
					progress.SetTotalPasses(progress.CompletedPasses() + ((!context.EnableTwoPassQuant) ? 1 : 2));
				}
			}
		}
		public void CompleteRowPass()
		{
			if (context.QuantizeColors)
			{
				context.Quantizer.FinishPass();
			}
			// The new count is reported as completed passes on the next AdvanceScanState call.
			passNumber++;
		}
		public bool IsAlternateActive()
		{
			return isDummyPass;
		}
		private void SelectModules()
		{
			context.CalculateOutputDimensions();
			PrepareRangeLimitTable();
			// The product is checked against its int cast; a value such as 3,000,000,000 does not
			// survive the cast and raises the width error.
			long num = context.OutputWidth * context.OutColorComponents;
			int num2 = (int)num;
			if (num2 != num)
			{
				context.ThrowError(J_MESSAGE_CODE.JERR_WIDTH_OVERFLOW);
			}
			passNumber = 0;
			useMergedUpsample = context.UseMergedUpsample();
			onePassQuantizer = null;
			twoPassQuantizer = null;
			// The enable flags are cleared unless output is both quantized and buffered.
			if (!context.QuantizeColors || !context.BufferedImage)
			{
				context.EnableOnePassQuant = false;
				context.EnableExternalQuant = false;
				context.EnableTwoPassQuant = false;
			}
			if (context.QuantizeColors)
			{
				if (context.RawDataOut)
				{
					context.ThrowError(J_MESSAGE_CODE.JERR_NOTIMPL);
				}
				// Three-component output can use an external colormap, two-pass or one-pass
				// quantization; any other component count forces one-pass and drops the colormap.
				if (context.OutColorComponents == 3)
				{
					if (context.Colormap != null)
					{
						context.EnableExternalQuant = true;
					}
					else if (context.TwoPassQuantize)
					{
						context.EnableTwoPassQuant = true;
					}
					else
					{
						context.EnableOnePassQuant = true;
					}
				}
				else
				{
					context.EnableOnePassQuant = true;
					context.EnableExternalQuant = false;
					context.EnableTwoPassQuant = false;
					context.Colormap = null;
				}
				if (context.EnableOnePassQuant)
				{
					context.Quantizer = new OutputStage(context);
					onePassQuantizer = context.Quantizer;
				}
				// When both kinds are enabled, this stage is assigned last and becomes the current
				// quantizer.
				if (context.EnableTwoPassQuant || context.EnableExternalQuant)
				{
					context.Quantizer = new InputStage(context);
					twoPassQuantizer = context.Quantizer;
				}
			}
			if (!context.RawDataOut)
			{
				if (useMergedUpsample)
				{
					context.SampleStage = new ColorConverter2(context);
				}
				else
				{
					context.ColorTables = new QuantTables(context);
					context.SampleStage = new IdctStage(context);
				}
				context.MainController = new JpegMainController(context, context.EnableTwoPassQuant);
			}
			context.Upsampler = new UpsampleStage(context);
			if (context.ProgressiveMode)
			{
				context.EntropyDecoder = new HuffmanReader(context);
			}
			else
			{
				context.EntropyDecoder = new ProgressiveCoefReader(context);
			}
			// A full buffer is needed when the input has several scans or the output is buffered.
			bool needFullBuffer = context.InputController.HasMultipleScans() || context.BufferedImage;
			context.PostProcessor = new PostProcessor(context, needFullBuffer);
			if (!context.RawDataOut)
			{
				context.MarkerReader = new MarkerReader(context);
			}
			context.InputController.StartInputPass();
			// Example: progressive input with 3 components counts 2 + 9 = 11 per MCU row. The
			// increment then makes the first output pass count as pass 1.
			if (context.Progress != null && !context.BufferedImage && context.InputController.HasMultipleScans())
			{
				int num3;
				if (context.ProgressiveMode)
				{
					num3 = 2 + 3 * context.ComponentCount;
				}
				else
				{
					num3 = context.ComponentCount;
				}
				context.Progress.SetPassCounter(0);
				context.Progress.SetPassLimit(context.TotalMcuRows * num3);
				context.Progress.SetCompletedPasses(0);
				context.Progress.SetTotalPasses(context.EnableTwoPassQuant ? 3 : 2);
				passNumber++;
			}
		}
		private void PrepareRangeLimitTable()
		{
			// The table is 1408 bytes with a base offset of 256: indices 0 to 255 are zero and 256
			// to 511 map each value to itself.
			byte[] array = new byte[1408];
			int num = 256;
			context.SampleRangeLimit = array;
			context.SampleRangeLimitOffset = num;
			Array.Clear(array, 0, 256);
			for (int i = 0; i <= 255; i++)
			{
				array[num + i] = (byte)i;
			}
			// The offset becomes 384, so indices 512 through 895 are set to 255 to clamp values
			// above the range.
			num += 128;
			for (int i = 128; i < 512; i++)
			{
				array[num + i] = 255;
			}
			// Indices 896 through 1279 are zeroed.
			Array.Clear(array, num + 512, 384);
			// Copies the first 128 bytes of this same array, which are zeros, into indices 1280
			// through 1407.
			Buffer.BlockCopy(context.SampleRangeLimit, 0, array, num + 1024 - 128, 128);
		}
	}
}
