using System;
using LanvoDex.General.Render.Decode.Jpeg.Classic;
using LanvoDex.General.Render.Decode.Jpeg.Classic.Internal;

/// <summary>
/// Buffer controller for color postprocessing.
///
/// Everything is nice and simple if we are running with just a single-pass
/// quantizer; but in two-pass mode the quantized rows are kept in a
/// whole-image buffer between the passes.
/// </summary>
internal class JpegMainController
{
    private enum ProcessorType
    {
        OnePass,
        PrePass,
        Upsample,
        SecondPass
    }

    private ProcessorType processorType;
    private DecoderContext context;

    private RowBuffer<byte> wholeImage;
    private byte[][] buffer;

    private int stripHeight;

    private int startingRow;

    private int nextRow;

    /// <summary>
    /// Creates the strip buffer, or the whole-image buffer when two
    /// passes are needed.
    /// </summary>
    public JpegMainController(
        DecoderContext A_0,
        bool A_1)
    {
        this.context = A_0;
        if (A_0.ecc)
        {
            this.stripHeight = A_0.edo;
            if (A_1)
            {
                this.wholeImage = RowBufferFactory.ebm(A_0.ecj*A_0.ecl, ArrayFactory.mkv(A_0.eck, this.stripHeight));
                this.wholeImage.zsq(A_0);
            }
            else
                this.buffer = RowBufferFactory.ebl(A_0.ecj*A_0.ecl, this.stripHeight);
        }
    }

    #region Buffer-mode setup

    /// <summary>
    /// Selects the processing routine for the given buffer mode.
    /// </summary>
    public void SetBufferMode(J_BUF_MODE A_0)
    {
        switch (A_0)
        {
            case J_BUF_MODE.JBUF_PASS_THRU:
                if (this.context.ecc)
                {
                    this.processorType = ProcessorType.OnePass;
                    if (this.buffer == null)
                        this.buffer = this.wholeImage.zsq(0, this.stripHeight);
                }
                else
                {
                    this.processorType = ProcessorType.Upsample;
                }
                break;
            case J_BUF_MODE.JBUF_SAVE_AND_PASS:
                if (this.wholeImage == null)
                    this.context.ebj(J_MESSAGE_CODE.JERR_BAD_BUFFER_MODE);
                this.processorType = ProcessorType.PrePass;
                break;
            case J_BUF_MODE.JBUF_CRANK_DEST:
                if (this.wholeImage == null)
                    this.context.ebj(J_MESSAGE_CODE.JERR_BAD_BUFFER_MODE);
                this.processorType = ProcessorType.SecondPass;
                break;
            default:
                this.context.ebj(J_MESSAGE_CODE.JERR_BAD_BUFFER_MODE);
                break;
        }
        this.nextRow = 0;
        this.startingRow = 0;
    }

    #endregion

    #region Process data

    /// <summary>
    ///  Process some data with the routine chosen for the buffer mode.
    /// </summary>
    public void ProcessRows(ScanlineRow[] input_buf, ref int in_row_group_ctr,
        int in_row_groups_avail, byte[][] output_buf, ref int out_row_ctr, int out_rows_avail)
    {
        switch (this.processorType)
        {
            case ProcessorType.OnePass:
                this.ProcessOnePass(input_buf, ref in_row_group_ctr, in_row_groups_avail, output_buf, 
                    ref out_row_ctr, out_rows_avail);
                break;
            case ProcessorType.PrePass:
                this.ProcessPrePass(input_buf, ref in_row_group_ctr, in_row_groups_avail, ref out_row_ctr);
                break;
            case ProcessorType.Upsample:
                this.context.eem.__n5feceb66ffc86f38d952786c(input_buf, 
                    ref in_row_group_ctr, in_row_groups_avail, output_buf, ref out_row_ctr, out_rows_avail);
                break;
            case ProcessorType.SecondPass:
                this.ProcessSecondPass(output_buf, ref out_row_ctr, out_rows_avail);
                break;
            default:
                this.context.ebj(J_MESSAGE_CODE.JERR_NOTIMPL);
                break;
        }
    }

    /// <summary>
    /// Process some data in the one-pass (strip buffer) case.
    /// </summary>
    private void ProcessOnePass(ScanlineRow[] input_buf, ref int in_row_group_ctr, 
        int in_row_groups_avail, byte[][] output_buf, ref int out_row_ctr, int out_rows_avail)
    {
        /* Fill the buffer, but not more than what we can dump out in one go. */
        int max_rows = out_rows_avail - out_row_ctr;
        if (max_rows > this.stripHeight)
        {
            max_rows = this.stripHeight;
        }
        int num_rows = 0;

        this.context.eem.__n5feceb66ffc86f38d952786c(input_buf, 
            ref in_row_group_ctr, in_row_groups_avail, 
            this.buffer, ref num_rows, 
            max_rows
        );

        /* Quantize and emit data. */
        this.context.eeo
            .__n5feceb66ffc86f38d952786c(this.buffer, 0, output_buf, 
                out_row_ctr, num_rows);

        out_row_ctr = out_row_ctr + num_rows;
    }

    /// <summary>
    /// Process some data in the first pass of 2-pass quantization.
    /// </summary>
    private void ProcessPrePass(ScanlineRow[] input_buf, ref int in_row_group_ctr, 
        int in_row_groups_avail, 
        ref int out_row_ctr)
    {
        /* Reposition virtual buffer if at start of strip. */
        if (this.nextRow == 0)
        {
            this.buffer = this.wholeImage
                .zsq(this.startingRow, this.stripHeight);
        }

        /* Upsample some data (up to a strip height's worth). */
        int old_next_row = this.nextRow;
        this.context.eem
            .__n5feceb66ffc86f38d952786c(input_buf, ref in_row_group_ctr, 
                in_row_groups_avail, this.buffer, ref this.nextRow, this.stripHeight);

        /* Allow quantizer to scan new data. No data is emitted, */
        /* but we advance out_row_ctr so outer loop can tell when we're done. */
        if (this.nextRow > old_next_row)
        {
            int num_rows = this.nextRow - old_next_row;
            this.context.eeo
                .__n5feceb66ffc86f38d952786c(this.buffer, 
                    old_next_row, null, 0, 
                    num_rows);
            out_row_ctr = out_row_ctr + num_rows;
        }

        /* Advance if we filled the strip. */
        if (this.nextRow >= this.stripHeight)
        {
            this.startingRow += this.stripHeight;
            this.nextRow = 0;
        }
    }

    /// <summary>
    /// Process some data in the second pass of 2-pass quantization.
    /// </summary>
    private void ProcessSecondPass(byte[][] output_buf, ref int out_row_ctr, 
        int out_rows_avail)
    {
        /* Reposition virtual buffer if at start of strip. */
        if (this.nextRow == 0)
        {
            this.buffer = this.wholeImage
                .zsq(this.startingRow, this.stripHeight);
        }

        /* Determine number of rows to emit. */
        int num_rows = this.stripHeight - this.nextRow; /* available in strip */
        int max_rows = out_rows_avail - out_row_ctr; /* available in output area */
        if (num_rows > max_rows)
            num_rows = max_rows;

        /* We have to check bottom of image here, can't depend on upsampler. */
        max_rows = this.context.eck - this.startingRow;
        if (num_rows > max_rows)
            num_rows = max_rows;

        /* Quantize and emit data. */
        this.context.eeo
            .__n5feceb66ffc86f38d952786c(this.buffer, 
                this.nextRow, output_buf, 
                out_row_ctr, 
                num_rows
            );
        out_row_ctr = out_row_ctr + num_rows;

        /* Advance if we filled the strip. */
        this.nextRow += num_rows;
        if (this.nextRow >= this.stripHeight)
        {
            this.startingRow += this.stripHeight;
            this.nextRow = 0;
        }
    }
    #endregion
}
