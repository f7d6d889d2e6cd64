/*
 * Turns an action name into one of eighteen playback handlers through a name-to-index table that
 * is built once and shared by every instance. Most handlers only call ukq on the object returned
 * by __n4a44dc15364204a80fe80e90. The OperandReader that the constructor creates wraps that same
 * object. SampleTimeOffset, SampleRate and SampleDuration instead check ybf.aecb(). When it is
 * true, they read a number with uku and store it in a field of the TimeState passed to the
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.Annotations;

internal partial class PlaybackController : ActionHandlerBase
{
	public PlaybackController(DocumentContext2 context, TimeState timeState)
		: base(context)
	{
		ybg = timeState;
		ybf = new OperandReader(__n4a44dc15364204a80fe80e90());
	}

	/// <summary>
	/// A null or unrecognized action returns without calling any handler.
	/// </summary>
	public override void ResolveAction(string action)
	{
		string text = action;
		if (text == null)
		{
			return;
		}
		int keyIndex = 19;
		// The table is filled on the first call and kept in a static field, so later calls and
		// other instances reuse it.
		if (OperatorTable.agfd == null)
		{
			OperatorTable.agfd = new Dictionary<string, int>(18)
			{
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					0
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					1
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					2
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					3
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					4
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					5
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					6
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					7
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					8
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					9
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					10
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					11
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					12
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					13
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					14
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					15
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					16
				},
				{
					Pdf3DActivation.b(string.Empty, keyIndex),
					17
				}
			};
		}
		if (!OperatorTable.agfd.TryGetValue(text, out int value))
		{
			return;
		}
		// Each stored index selects the handler at the same position in this switch, from 0 for
		// Stop to 17 for Prepare.
		switch (value)
		{
		case 0:
			Stop();
			break;
		case 1:
			Pause();
			break;
		case 2:
			Resume();
			break;
		case 3:
			Rewind();
			break;
		case 4:
			SeekStart();
			break;
		case 5:
			SeekEnd();
			break;
		case 6:
			SampleTimeOffset();
			break;
		case 7:
			SampleRate();
			break;
		case 8:
			SampleDuration();
			break;
		case 9:
			Restart();
			break;
		case 10:
			Skip();
			break;
		case 11:
			Finish();
			break;
		case 12:
			Loop();
			break;
		case 13:
			Mute();
			break;
		case 14:
			Play();
			break;
		case 15:
			Reverse();
			break;
		case 16:
			StepForward();
			break;
		case 17:
			Prepare();
			break;
		}
	}

	public void Stop()
	{
		__n4a44dc15364204a80fe80e90().ukq();
	}

	public void Pause()
	{
		__n4a44dc15364204a80fe80e90().ukq();
	}

	public void Resume()
	{
		__n4a44dc15364204a80fe80e90().ukq();
	}

	public void Rewind()
	{
		__n4a44dc15364204a80fe80e90().ukq();
	}

	public void SeekStart()
	{
		__n4a44dc15364204a80fe80e90().ukq();
	}

	public void SeekEnd()
	{
		__n4a44dc15364204a80fe80e90().ukq();
	}

	/// <summary>
	/// The cast to long drops the fraction, so a read value of 12.9 is stored as 12. Unlike the two
	/// methods below, this one calls ukq whether or not a value was read.
	/// </summary>
	public void SampleTimeOffset()
	{
		if (ybf.aecb())
		{
			double num2 = __n4a44dc15364204a80fe80e90().uku();
			ybg.uni = (long)num2;
		}
		__n4a44dc15364204a80fe80e90().ukq();
	}

	/// <summary>
	/// Stores the read value unchanged and, unlike SampleTimeOffset, makes no ukq call.
	/// </summary>
	public void SampleRate()
	{
		if (ybf.aecb())
		{
			double num2 = __n4a44dc15364204a80fe80e90().uku();
			ybg.ung = num2;
		}
	}

	/// <summary>
	/// Like SampleRate, this leaves ybg.unh as it was when aecb() is false.
	/// </summary>
	public void SampleDuration()
	{
		if (ybf.aecb())
		{
			double num3 = __n4a44dc15364204a80fe80e90().uku();
			ybg.unh = num3;
		}
	}

	public void Restart()
	{
		__n4a44dc15364204a80fe80e90().ukq();
	}

	public void Skip()
	{
		__n4a44dc15364204a80fe80e90().ukq();
	}

	public void Finish()
	{
		__n4a44dc15364204a80fe80e90().ukq();
	}

	public void Loop()
	{
		__n4a44dc15364204a80fe80e90().ukq();
	}

	public void Mute()
	{
		__n4a44dc15364204a80fe80e90().ukq();
	}

	public void Play()
	{
		__n4a44dc15364204a80fe80e90().ukq();
	}

	public void Reverse()
	{
		__n4a44dc15364204a80fe80e90().ukq();
	}

	public void StepForward()
	{
		__n4a44dc15364204a80fe80e90().ukq();
	}

	public void Prepare()
	{
		__n4a44dc15364204a80fe80e90().ukq();
	}
}
