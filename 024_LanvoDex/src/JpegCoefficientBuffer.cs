/*
 * Holds decoded sample rows per component between a row source (context.hes.actt) and a consumer
 * (context.het.jxq) during JPEG decoding. SetBufferMode must run before DispatchRows, because it
 * picks the path; processor otherwise defaults to context_main. The simple path fills the buffer
 * once and drains heb row groups. The context path views the same buffer through two alternating
 * sets of row-index arrays, with margin groups and copied edge rows at the top and bottom. The
 * crank path calls the consumer with no input rows.
 */
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal class JpegCoefficientBuffer {
	/// <summary>
	/// These are the values of contextState: 0 sets up a pass, 1 emits the main groups, 2 emits the
	/// postponed groups.
	/// </summary>
	private const int ContextPrepareForImcu = 0;

	private const int ContextProcessImcu = 1;

	private const int ContextPostponedRow = 2;

	private JpegCoefficientBuffer.DataProcessor processor;

	private ActionContext context;

	/// <summary>
	/// Holds one row array per component (up to 10), allocated in the constructor.
	/// </summary>
	private byte[][][] buffer = new byte[10][][];

	/// <summary>
	/// Set after actt delivers rows, and cleared once they are consumed, so the next call refills.
	/// </summary>
	private bool bufferFull;

	private int rowGroupCounter;

	/// <summary>
	/// Two index sets, each with one index array per component, mapping the consumer's row
	/// positions to rows of buffer.
	/// </summary>
	private int[][][] rowIndices = new int[][][]
	{
		new int[10][],
		new int[10][]
	};

	/// <summary>
	/// Each component's rowGroupHeight, the start offset that skips the leading margin group in the
	/// index arrays.
	/// </summary>
	private int[] rowOffsets = new int[10];

	private int activeIndexSet;

	private int contextState;

	private int rowGroupsAvailable;

	/// <summary>
	/// Counts successful fills in context mode; 1 marks the first iMCU row and hec the last.
	/// </summary>
	private int imcuRowCounter;

	public JpegCoefficientBuffer(ActionContext context)
    {
		this.context = context;

		int rowGroups = context.heb;
		// hey.voy() selects context mode here and again in SetBufferMode.
		if (context.hey.voy())
        {
			if (context.heb < 2)
            {
				context.hbv(J_MESSAGE_CODE.JERR_NOTIMPL);
			}
			this.AllocateRowIndices();
			// Context mode allocates two extra row groups. Example: xao()=8, wzx=2, heb=2 gives
			// rowGroupHeight 8, so 32 rows instead of 16.
			rowGroups = context.heb + 2;
		}

		for (int i = 0; i < context.hce; i++)
		{
			int rowGroupHeight = context.hgx()[i].xao() * context.hgx()[i].wzx / context.heb;
			this.buffer[i] = spr8696.hbx(context.hgx()[i].xai() * context.hgx()[i].wzx, rowGroupHeight * rowGroups);
		}
	}

	public void SetBufferMode(LanvoDex.General.Render.Decode.Jpeg.Classic.Internal.J_BUF_MODE mode)
    {
        switch (mode)
        {
            case LanvoDex.General.Render.Decode.Jpeg.Classic.Internal.J_BUF_MODE.JBUF_PASS_THRU:
                if (this.context.hey.voy())
                {
                    this.processor = DataProcessor.context_main;
                    // Resets both index sets and the state machine for a new pass.
                    this.InitRowIndices();
                    this.activeIndexSet = 0;
                    this.contextState = 0;
                    this.imcuRowCounter = 0;
                }
                else
                {
                    this.processor = DataProcessor.simple_main;
                }
                this.bufferFull = false;
                this.rowGroupCounter = 0;
                break;
            case LanvoDex.General.Render.Decode.Jpeg.Classic.Internal.J_BUF_MODE.JBUF_CRANK_DEST:
                this.processor = DataProcessor.crank_post;
                break;
            default:
                this.context.hbv(J_MESSAGE_CODE.JERR_BAD_BUFFER_MODE);
                break;
        }
    }

    public void DispatchRows(byte[][] output, ref int outputRow, int outputRowsAvailable)
	{
		switch (this.processor)
		{
			case DataProcessor.context_main:
				this.ProcessContextRows(output, ref outputRow, outputRowsAvailable);
				break;
			case DataProcessor.simple_main:
				this.ProcessSimpleRows(output, ref outputRow, outputRowsAvailable);
				break;
			case DataProcessor.crank_post:
				this.ProcessCrankRows(output, ref outputRow, outputRowsAvailable);
				break;
			default:
				this.context.hbv(J_MESSAGE_CODE.JERR_NOTIMPL);
				break;
		}
	}
	/// <summary>
	/// actt returning 0 means no rows are ready yet; the method returns and retries on the next
	/// call.
	/// </summary>
	private void ProcessSimpleRows(byte[][] output, ref int outputRow, int outputRowsAvailable)
	{
		spr2037[] rows = new spr2037[10];
		for (int i = 0; i < 10; i++)
		{
			rows[i] = new spr2037();

			rows[i].tln(this.buffer[i], null, 0);
		}

		if (!this.bufferFull)
		{
			if (this.context.hes.actt(rows) == 0)
			{
				return;
			}
			this.bufferFull = true;
		}

		int rowGroups = this.context.heb;
		this.context.het.jxq(rows, ref this.rowGroupCounter, rowGroups, output, ref outputRow, outputRowsAvailable);

		// Once all heb groups have been passed on, the buffer is marked empty for the next fill.
		if (this.rowGroupCounter >= rowGroups)
		{
			this.bufferFull = false;
			this.rowGroupCounter = 0;
		}
	}
	private void ProcessContextRows(byte[][] output, ref int outputRow, int outputRowsAvailable)
	{
		spr2037[] rows = new spr2037[this.context.hce];
		for (int i = 0; i < this.context.hce; i++)
		{
			rows[i] = new spr2037();

			// Each component's rows are seen through the active index set, starting at
			// rowOffsets[i].
			rows[i].tln(this.buffer[i], this.rowIndices[this.activeIndexSet][i], this.rowOffsets[i]);
		}

		if (!this.bufferFull)
		{
			if (this.context.hes.actt(rows) == 0)
			{
				return;
			}
			this.bufferFull = true;
			this.imcuRowCounter++;
		}

		// Finishes the postponed groups from the previous pass, and stops if output has no room
		// left before starting a new one.
		if (this.contextState == 2)
		{
			this.context.het.jxq(rows, ref this.rowGroupCounter, this.rowGroupsAvailable, output, ref outputRow, outputRowsAvailable);
			if (this.rowGroupCounter < this.rowGroupsAvailable)
			{
				return;
			}
			this.contextState = 0;
			if (outputRow >= outputRowsAvailable)
			{
				return;
			}
		}

		if (this.contextState == 0)
		{
			this.rowGroupCounter = 0;
			// One group is held back. With heb=2, only one group is emitted now; SetBottomIndices
			// may lower this on the last iMCU row.
			this.rowGroupsAvailable = this.context.heb - 1;
			if (this.imcuRowCounter == this.context.hec)
			{
				this.SetBottomIndices();
			}
			this.contextState = 1;
		}

		if (this.contextState == 1)
		{
			this.context.het.jxq(rows, ref this.rowGroupCounter, this.rowGroupsAvailable, output, ref outputRow, outputRowsAvailable);
			if (this.rowGroupCounter < this.rowGroupsAvailable)
			{
				return;
			}
			if (this.imcuRowCounter == 1)
			{
				this.SetWraparoundIndices();
			}
			this.activeIndexSet ^= 1;
			this.bufferFull = false;
			// With heb=2, counter 3 and limit 4 leave exactly one postponed group for state 2.
			this.rowGroupCounter = this.context.heb + 1;
			this.rowGroupsAvailable = this.context.heb + 2;
			this.contextState = 2;
		}
	}
	/// <summary>
	/// Passes null rows and zero available groups, so jxq works only from its own pending data.
	/// </summary>
	private void ProcessCrankRows(byte[][] output, ref int outputRow, int outputRowsAvailable)
	{
		int rowGroup = 0;
		this.context.het.jxq(null, ref rowGroup, 0, output, ref outputRow, outputRowsAvailable);
	}
	private void AllocateRowIndices()
	{
		int rowGroups = this.context.heb;
		for (int i = 0; i < this.context.hce; i++)
		{
			int rowGroupHeight = this.context.hgx()[i].xao() * this.context.hgx()[i].wzx / this.context.heb;
			// Each array holds heb+4 groups: heb+2 real groups plus one margin group on each end.
			// With rgh=8 and heb=2, that is 48 entries.
			this.rowIndices[0][i] = new int[rowGroupHeight * (rowGroups + 4)];
			this.rowIndices[1][i] = new int[rowGroupHeight * (rowGroups + 4)];
			this.rowOffsets[i] = rowGroupHeight;
		}
	}

	/// <summary>
	/// With heb=2 and rgh=1, set 0 becomes [0,0,1,2,3,_] and set 1 becomes [_,2,3,0,1,_]. Set 1
	/// swaps the last two group pairs, and set 0's top margin copies row 0.
	/// </summary>
	private void InitRowIndices()
	{
		int rowGroups = this.context.heb;
		for (int i = 0; i < this.context.hce; i++)
		{
			int rowGroupHeight = this.context.hgx()[i].xao() * this.context.hgx()[i].wzx / this.context.heb;
			int[] indices0 = this.rowIndices[0][i];
			int[] indices1 = this.rowIndices[1][i];
			for (int j = 0; j < rowGroupHeight * (rowGroups + 2); j++)
			{
				indices0[j + rowGroupHeight] = j;
				indices1[j + rowGroupHeight] = j;
			}
			for (int j = 0; j < rowGroupHeight * 2; j++)
			{
				indices1[rowGroupHeight * (rowGroups - 1) + j] = rowGroupHeight * rowGroups + j;
				indices1[rowGroupHeight * (rowGroups + 1) + j] = rowGroupHeight * (rowGroups - 2) + j;
			}
			for (int j = 0; j < rowGroupHeight; j++)
            {
				indices0[j] = indices0[rowGroupHeight];
			}
		}
	}
	/// <summary>
	/// Fills each set's leading margin with the group at position heb+2 and its trailing margin
	/// with the group at position 1. With heb=2 and rgh=1: indices0[0]=indices0[4],
	/// indices0[5]=indices0[1].
	/// </summary>
	private void SetWraparoundIndices()
    {
		int rowGroups = this.context.heb;
		for (int i = 0; i < this.context.hce; i++)
		{
			int rowGroupHeight = this.context.hgx()[i].xao() * this.context.hgx()[i].wzx / this.context.heb;
			int[] indices0 = this.rowIndices[0][i];
			int[] indices1 = this.rowIndices[1][i];
			for (int j = 0; j < rowGroupHeight; j++)
			{
				indices0[j] = indices0[rowGroupHeight * (rowGroups + 2) + j];
				indices1[j] = indices1[rowGroupHeight * (rowGroups + 2) + j];
				indices0[rowGroupHeight * (rowGroups + 3) + j] = indices0[j + rowGroupHeight];
				indices1[rowGroupHeight * (rowGroups + 3) + j] = indices1[j + rowGroupHeight];
			}
		}
	}
	private void SetBottomIndices()
	{
		for (int i = 0; i < this.context.hce; i++)
		{
			int imcuHeight = this.context.hgx()[i].xao() * this.context.hgx()[i].wzx;
			int rowGroupHeight = imcuHeight / this.context.heb;
			// With imcuHeight 16, rgh 8 and wzz 100: rowsLeft 4, and component 0 sets
			// rowGroupsAvailable to (4-1)/8+1=1. A remainder of 0 counts as a full iMCU.
			int rowsLeft = this.context.hgx()[i].wzz % imcuHeight;
			if (rowsLeft == 0)
			{
				rowsLeft = imcuHeight;
			}
			if (i == 0)
			{
				this.rowGroupsAvailable = (rowsLeft - 1) / rowGroupHeight + 1;
			}
			// The two groups after the last real row all point to that row, so nothing past the
			// image bottom is read.
			for (int j = 0; j < rowGroupHeight * 2; j++)
			{
                this.rowIndices[this.activeIndexSet][i][rowsLeft + j + rowGroupHeight] = this.rowIndices[this.activeIndexSet][i][rowsLeft - 1 + rowGroupHeight];
			}
		}
	}

    /// <summary>
    /// These are the three paths SetBufferMode chooses for DispatchRows.
    /// </summary>
    private enum DataProcessor
    {
		context_main,
		simple_main,
		crank_post
	}
}
