/*
 * Handles the ZIPQUALITY tag on the stream's TiffState and passes every other tag to the base
 * handler. Setting the tag stores the quality and, when flag bit value 2 is set, passes it to the
 * deflater. If that call returns nonzero, it reports an error with the file name and the
 * deflater's message and returns false.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Enums;

internal class ZipQualityTagHandler : TagHandlerBase
{
	#region Methods

	public override bool SetField(StreamHelper stream, TiffTag tag, ValueWrapper[] values)
	{
		int stringIndex = 16;
		TiffState state = stream.CodecState as TiffState;
		switch (tag)
		{
			case TiffTag.ZIPQUALITY:
			{
				state.Quality = values[0].AsInt32();
				// The quality is stored before the deflater call, so it stays changed even when
				// false is returned.
				if ((state.Flags & 2) != 0 && state.Deflater.SetParams(state.Quality, 0) != 0)
				{
					StreamHelper.ReportError(stream, stream.ClientData, PdfNamedAction.DecodeString("", stringIndex), PdfNamedAction.DecodeString("", stringIndex), new object[]
						   {
							   stream.FileName,
							   state.Deflater.Message
						   });
					return false;
				}
				return true;
			}
		}

		return base.SetField(stream, tag, values);
	}

	public override ValueWrapper[] GetField(StreamHelper stream, TiffTag tag)
	{
		TiffState state = stream.CodecState as TiffState;
		ValueWrapper[] result;
		switch (tag)
		{
			case TiffTag.ZIPQUALITY:
			{
				result = new ValueWrapper[1];
				// Returns a one-element array holding the stored quality, whether or not the
				// deflater accepted it.
				result[0].SetValue(state.Quality);
				return result;
			}
			default:
			{
				return base.GetField(stream, tag);
			}
		}
	}

	#endregion
}
