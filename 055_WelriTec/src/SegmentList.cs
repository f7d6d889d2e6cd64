/*
 * Holds sprᬷ descriptors at offsets, recounts their ᜀ field against start/end ranges, appends
 * another list's entries shifted, and prints them.
 */
using System.Text;

internal class SegmentList : ObjectList
{
  internal SegmentList(int capacity)
    : base(capacity)
  {
  }

  protected void MergeSegments(SegmentList starts, SegmentList ends)
  {
    int a = this.ᜆ();
    for (int num1 = 0; num1 < a; ++num1)
    {
      int fragmentOffset = this.ᜇ(num1);
      sprᬷ fragmentDescriptor = (sprᬷ) this.ᜊ(num1);
      // The field is reset before counting so it reflects only this call; the inner loop stops at
      // the first range whose ᜀ() lies beyond the offset.
      fragmentDescriptor.ᜀ = 0;
      for (int num2 = 0; num2 < a; ++num2)
      {
        PositionRange epRange = new PositionRange(starts.ᜇ(num2), ends.ᜇ(num2));
        if (!epRange.ᜁ() && epRange.ᜀ(fragmentOffset))
          ++fragmentDescriptor.ᜀ;
        if (epRange.ᜀ() > fragmentOffset)
          break;
      }
    }
  }

  internal void CopySegments(SegmentList source, int offset)
  {
    int count = this.ᜆ();
    int num1 = 0;
    while (num1 < source.ᜆ())
    {
      sprᬷ fragmentDescriptor = (sprᬷ) source.ᜊ(num1);
      // The shift is this list's ᜆ() value, read once before the loop; for example, 3 turns a ᜁ of
      // 1 into 4.
      fragmentDescriptor.ᜁ += count;
      int fragmentOffset = source.ᜇ(num1);
      this.ᜀ(offset + fragmentOffset, (object) fragmentDescriptor);
      ++num1;
    }
  }

  internal string FormatSegments()
  {
    StringBuilder stringBuilder = new StringBuilder();
    int count = this.ᜆ();
    for (int num = 0; num < count; ++num)
    {
      sprᬷ fragmentDescriptor = (sprᬷ) this.ᜊ(num);
      // Entries get no separator, as in "5: (4,2)7: (0,1)", and an empty list yields an empty
      // string.
      stringBuilder.AppendFormat("{0}: ({1},{2})", (object) this.ᜇ(num), (object) fragmentDescriptor.ᜁ, (object) fragmentDescriptor.ᜀ);
    }
    return stringBuilder.ToString();
  }
}
