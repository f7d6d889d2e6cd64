/*
 * Runs a state machine over a BitStreamReader: stageIndex picks a handler, and each handler
 * consumes bits, appends to the shared output and returns the next stage. Output, flag, items and
 * the remaining length are passed by ref so every stage shares them; limit stays 0 unless SetLimit
 * runs first.
 */
#region Using

using System.Text;
using System.Collections;

#endregion

internal class StreamCodec
{
	internal const int FlagOne = 0x00000001;

	internal const int FlagTwo = 0x00000002;

	internal const int FlagFour = 0x00000004;

	internal const int FlagEight = 0x00000008;

	private const int InitialMode = 0;

	private const int SeventhMode = 7;

	private const int FifthMode = 5;

	private const int NinthMode = 9;

	private int limit;

	private bool flag;

	private int stageIndex;

	private StringBuilder output;

	private BaseHandler[] handlers;

	private ArrayList items = new ArrayList(1);
	internal StreamCodec()
	{
		this.output = new StringBuilder();
		this.stageIndex = 0;
		this.handlers =
			new BaseHandler[] {
					new LengthReader(), new DigitStringDecoder(), new CharacterExpander(), new TextSegmentDecoder(),
					new ParseHandler(), new NoOpProcessor(), new DoubleByteEncoder(), new ParseHandler()
				};
	}
	/// <summary>
	/// Bands A_1 as up to 9, 10 to 26, or 27 and above, then picks a width by code A_0; for example
	/// SelectCode(1, 15) returns 12, and an unlisted A_0 gets 9, 11 or 13.
	/// </summary>
	internal static int SelectCode(int A_0, int A_1)
	{
		int range;
		if (A_1 <= 9)
		{
			range = 0;
		}
		else if (A_1 <= 26)
		{
			range = 1;
		}
		else
		{
			range = 2;
		}
		switch (A_0)
		{
			case 0:
				{
					return 0;
				}
			case 1:
				{
					switch (range)
					{
						case 0:
							return 10;
						case 1:
							return 12;
						default:
							return 14;
					}
				}
			case 4:
				{
					switch (range)
					{
						case 0:
							return 8;
						case 1:
							return 16;
						default:
							return 16;
					}
				}
			case 8:
				{
					switch (range)
					{
						case 0:
							return 8;
						case 1:
							return 10;
						default:
							return 12;
					}
				}
			default:
				{
					switch (range)
					{
						case 0:
							return 9;
						case 1:
							return 11;
						default:
							return 13;
					}
				}
		}
	}

	/// <summary>
	/// Appends to the same builder and resumes from the current stageIndex, so a second call
	/// continues rather than restarts.
	/// </summary>
	internal System.Text.StringBuilder Encode(BitStreamReader A_0)
	{
		this.ProcessStream(A_0, (int)A_0.Length);
		return this.output;
	}

	private void ProcessStream(BitStreamReader A_0, int A_1)
	{
		// Stops once bits run out or a handler returns a negative stage.
		while (A_0.RemainingBits() > 0L && this.stageIndex > -1)
		{
			BaseHandler handler = this.handlers[this.stageIndex];
			if (handler != null)
			{
				this.stageIndex = handler.Process(A_0, ref A_1, ref this.output, this.stageIndex, this.limit, ref this.flag, ref this.items);
			}
		}
	}

	internal int GetStageIndex()
	{
		return this.stageIndex;
	}

	internal void SetStageIndex(int A_0)
	{
		this.stageIndex = A_0;
	}

	internal void SetLimit(int A_0)
	{
		this.limit = A_0;
	}
}
