/*
 * Keeps an int array that raw bytes are loaded into and copied back out of, four bytes per word.
 */
using System;

internal class IntBuffer
{
  protected int[] words = new int[0];
  private const int BytesPerWord = 4;

  internal void Resize(int count)
  {
    if (count < 0)
      throw new ArgumentOutOfRangeException("count");
    if (count == this.words.Length)
      return;
    // A new array starts zeroed, so a reallocation drops the old words.
    this.words = new int[count];
  }

  internal virtual void LoadBytes(byte[] data)
  {
    if (data == null)
      throw new ArgumentNullException(nameof (data));
    // The length must be a multiple of 4: for 10 bytes the buffer holds 2 words, 8 bytes, and
    // copying all 10 throws.
    this.Resize(data.Length / 4);
    Buffer.BlockCopy((Array) data, 0, (Array) this.words, 0, data.Length);
  }

  internal virtual int CopyBytes(byte[] buffer, int offset)
  {
    if (buffer == null)
      throw new ArgumentNullException("bufferCount");
    // Returns the bytes written; for example, 3 words need 12 bytes of room from offset.
    int num3 = this.words.Length * 4;
    if (offset < 0 || offset > buffer.Length || offset + num3 > buffer.Length)
      throw new ArgumentOutOfRangeException("bufferCount");
    if (num3 == 0)
      return 0;
    Buffer.BlockCopy((Array) this.words, 0, (Array) buffer, offset, num3);
    return num3;
  }
}
