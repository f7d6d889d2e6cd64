/*
 * Turns decoded symbols and token state into writes through a cursor, keeping font, section-block
 * and element-stack tables as it goes. The constructor seeds those tables with one default font
 * and two default blocks, then writes the initial font name and pitch. The override at 119 does
 * one step per call: it decodes one symbol from Source, or reads from the walker once it reports
 * its end. Reconcile brings the element stack to expectedLength and resets the cached cursor
 * position when token fields no longer match it.
 */
using System;


internal partial class BytecodeCompiler : BaseCodec, IDisposable
{
protected short[] glyphWidths;
protected short lineCount;
protected short blockIndex;
protected short columnCount;
protected Block[] Sections;
protected short blockCount;
private static readonly short BaseLevel = 240;
private static string[] FontFamilies = new string[] { null, "serif", "sans-serif", "monospace", "cursive", "fantasy", null, null };
private bool Finished = true;
private byte encodingFlags;
private int bufferPosition;
private int[] charBuffer;
private int charCount;
private int ColorValue;
private int PendingCount;
private short SavedIndex;
private short StyleId;
private CursorState CurrentPosition;
private int ElementCount;
private bool IsPending;
private short ReferenceIndex;
private short ReferenceStyle;
private bool HasFailed;
private ChannelState2 Head;
private bool NeedsFlush;
private global::Channel[] Fonts;
private short fontFaceCount;
private bool IsOpen;
private bool atEnd;
private ResourceBase Scope;
private ChannelState2 Current;
private ChannelState2 FreeNode;
private ChannelState2 Candidate;
private TreeWalker objectReader;
private BlockDecoder Source;
private int leftMargin;
private int colorIndex;
private int horizontalScale = 100;
private int imageHeight = 100;
private int expectedLength;
private CharBuffer encoder;
private CharBuffer secondaryBuffer;
private TokenReader Tokens;
private DisplayState[] Elements;
private bool inArray;

internal BytecodeCompiler(BlockDecoder source, TreeWalker walker, ResourceBase scope, bool inArray)
{
this.inArray = inArray;
Source = source;
Scope = scope;
objectReader = walker;
objectReader.__n5feceb66ffc86f38d952786c(lhy(), (SearchScope3)2, null);
Tokens = default(TokenReader);
Tokens.Reset();
charBuffer = new int[64];
Fonts = new global::Channel[32];
Sections = new Block[128];
glyphWidths = new short[128];
// Slot 0 holds the default font, and the count is raised so that later fonts start at index 1.
Fonts[0] = new global::Channel("Times New Roman");
fontFaceCount++;
WriteRegister(0);
Sections[0].Pairs = new Pair[9];
// The loop steps by three, so the nine pairs get symbols 2,3,5,2,3,5,2,3,5, each with length 1.
for (int i = 0; i < 9; i += 3)
{
Sections[0].Pairs[i].Symbol = 2;
Sections[0].Pairs[i].Length = 1;
Sections[0].Pairs[i + 1].Symbol = 3;
Sections[0].Pairs[i + 1].Length = 1;
Sections[0].Pairs[i + 2].Symbol = 5;
Sections[0].Pairs[i + 2].Length = 1;
}
Sections[0].Flag = 9;
blockCount++;
Sections[1].Pairs = new Pair[9];
for (int i = 0; i < 9; i++)
{
Sections[1].Pairs[i].Symbol = 1;
Sections[1].Pairs[i].Length = 1;
}
Sections[1].Flag = 9;
blockCount++;
glyphWidths[0] = 0;
lineCount++;
Tokens.ResetRecord();
lhq();
Cursor cursor = lhu();
cursor.WriteText((ScanMode)0, 22, Fonts[Tokens.Volume].yhq);
lhu().WriteStream((ScanMode)0, 21, new Operand((ImportanceScore)1, (int)Tokens.Pitch));
// A Code of -1 marks that no position is cached; ProcessUntil checks for it before resetting.
CurrentPosition.Code = -1;
IsPending = true;
if (Scope != null)
{
Scope.HasHost();
}
}

private bool IsAtEnd()
{
return objectReader.__n4e07408562bedb8b60ce05c1();
}

/// <summary>
/// Runs one step, then reports true only when that step failed and lhw() is false.
/// </summary>
public override bool __nd4735e3a265e16eee03f5971()
{
__n6b86b273ff34fce19d6b804e();
if (HasFailed)
{
return !lhw();
}
return false;
}

public override void __n6b86b273ff34fce19d6b804e()
{
// While lhw() holds, nothing is decoded; objects are read only once the walker reports its end.
if (lhw())
{
if (IsAtEnd())
{
TryReadObject();
}
return;
}
if (HasFailed)
{
return;
}
ushort n = Source.DecodeSymbol();
// A decoded symbol of zero is dropped, so WriteRegister only sees values from 1 to 255 after the
// byte cast.
if (n != 0)
{
WriteRegister((byte)n);
}
}

void System.IDisposable.Dispose()
{
encoder.Release();
secondaryBuffer.Release();
// Source is disposed only when it implements IDisposable, but the reference is cleared in every
// case.
if (Source != null && Source is IDisposable)
{
((IDisposable)Source).Dispose();
}
Source = null;
GC.SuppressFinalize(this);
}


internal void Flush()
{
if (Finished)
{
ReadStyleRun();
}
lhd(1);
}

internal void WriteCharCode(int n)
{
lhf(n);
}

internal void WriteChars(char[] A_0, int A_1, int A_2, BodyFormat A_3)
{
lhg(A_0, A_1, A_2);
}

internal void WriteValue(int A_0)
{
lhh(A_0);
}

internal void WriteCount(int n)
{
if (Finished)
{
ReadStyleRun();
}
lhi(n);
}

/// <summary>
/// For example, 1 maps to 6 and 23 maps to 1; any code not listed also falls back to 1.
/// </summary>
private static byte MapCode(int A_0)
{
switch (A_0)
{
case 0:
return 2;
case 1:
return 6;
case 2:
return 5;
case 3:
return 4;
case 4:
return 3;
case 23:
return 1;
}
return 1;
}

private void Reconcile()
{
if (expectedLength != ElementCount)
{
ProcessUntil(expectedLength);
}
// The seven token fields are compared against the snapshot in CurrentPosition, and any difference
// forces a reset.
if (Tokens.Delay != CurrentPosition.Code
|| Tokens.Index != CurrentPosition.Kind
|| Tokens.Gain != CurrentPosition.Level
|| Tokens.Release != CurrentPosition.Start
|| Tokens.Sustain != CurrentPosition.End
|| Tokens.Attack != CurrentPosition.Step
|| Tokens.Stale != CurrentPosition.Enabled)
{
ResetPosition();
}
if (Tokens.Delay != -1)
{
ParseElements();
}
}

private void ProcessUntil(int A_0)
{
Cursor cursor;
// Each key test reads lhv() afresh, so key 32 is only seen after the call made for key 19, and
// likewise for key 6.
if (-1 != CurrentPosition.Code)
{
ResetPosition();
}
cursor = lhv();
if (cursor.GetKey() == (CalendarType)19)
{
lhk();
}
cursor = lhv();
if (cursor.GetKey() == (CalendarType)32)
{
lhk();
}
cursor = lhv();
if (cursor.GetKey() == (CalendarType)6)
{
lhk();
}
// When growing, elements are appended until the count reaches the target; when shrinking, frames
// are closed until the count falls to it. Reconcile only calls this when the two counts differ.
if (ElementCount < A_0)
{
cursor = lhv();
if (cursor.GetKey() == (CalendarType)7)
{
MatchCandidate();
}
cursor = lhv();
if (cursor.GetKey() == (CalendarType)13)
{
AdvanceElement();
}
do
{
AppendElement();
MatchCandidate();
AdvanceElement();
}
while (ElementCount < A_0);
IsPending = false;
return;
}
do
{
cursor = lhv();
if (cursor.GetKey() == (CalendarType)14)
{
MarkLastSegment();
}
cursor = lhv();
if (cursor.GetKey() == (CalendarType)13)
{
Emit(true);
}
CloseFrame();
}
while (ElementCount > A_0);
}

private void MarkLastSegment()
{
lhk();
// Clears the font of the top element after the call made for key 14.
Elements[ElementCount - 1].Font = Cursor.Empty;
}

private void ResetPosition()
{
// Calls lhk for keys 19, 32, 6, 16 and 15 in that order, each only if it is the current key, and
// then marks no position as cached.
if (lhv().GetKey() == (CalendarType)19)
{
lhk();
}
if (lhv().GetKey() == (CalendarType)32)
{
lhk();
}
if (lhv().GetKey() == (CalendarType)6)
{
lhk();
}
if (lhv().GetKey() == (CalendarType)16)
{
lhk();
}
if (lhv().GetKey() == (CalendarType)15)
{
lhk();
}
CurrentPosition.Code = -1;
}

}
