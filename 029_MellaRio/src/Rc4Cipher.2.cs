/// <summary>
/// Runs the RC4 stream cipher over a CipherContext: CreateContext builds one for Rc4 without
/// padding, Encrypt or Decrypt set a scope and schedule a key into its state, and EncryptRange or
/// DecryptRange XOR generated keystream into output. The permutation box and both indices live in
/// Rc4State and persist between range calls, so successive calls continue one keystream and must be
/// made in stream order. Both range methods share Transform, while Encrypt and Decrypt use
/// different key schedules. Argument and state errors come back as FillMode4 codes.
/// </summary>
internal class Rc4Cipher
{
  private Rc4Cipher()
  {
  }

  public static CipherContext CreateContext(CipherAlgorithm algorithm, PaddingMode padding)
  {
    CipherContext context = null;
    // Any other algorithm yields null, which every entry point then rejects as InvalidArgument.
    if (algorithm == CipherAlgorithm.Rc4)
      context = Rc4Cipher.CreateRc4Context(padding);
    return context;
  }

  /// <summary>
  /// On success the box is rebuilt from the key and both indices reset, so calling it again
  /// restarts the keystream.
  /// </summary>
  public static FillMode4 Encrypt(CipherContext context, NameScope scope, byte[] key, uint keyLength, byte[] data, uint dataLength)
  {
    if (context == null)
      return FillMode4.InvalidArgument;
    return Rc4Cipher.InitializeForEncryption(context, scope, key, keyLength, data, dataLength);
  }

  /// <summary>
  /// Schedules with ScheduleFixedKey, which reads key bytes 0 to 15 whatever keyLength says.
  /// </summary>
  public static FillMode4 Decrypt(CipherContext context, NameScope scope, byte[] key, uint keyLength, byte[] data, uint dataLength)
  {
    if (context == null)
      return FillMode4.InvalidArgument;
    return Rc4Cipher.InitializeForDecryption(context, scope, key, keyLength, data, dataLength);
  }

  public static FillMode4 EncryptRange(
    CipherContext context,
    byte[] input,
    uint inputOffset,
    uint length,
    byte[] output,
    uint outputOffset,
    uint outputSize)
  {
    // Fails with InvalidScope until Encrypt or Decrypt has set a scope on this context.
    if (context == null)
      return FillMode4.InvalidArgument;
    return Rc4Cipher.EncryptBlock(context, input, inputOffset, length, output, outputOffset, outputSize);
  }

  public static FillMode4 DecryptRange(
    CipherContext context,
    byte[] input,
    uint inputOffset,
    uint length,
    byte[] output,
    uint outputOffset,
    uint outputSize)
  {
    if (context == null)
      return FillMode4.InvalidArgument;
    return Rc4Cipher.DecryptBlock(context, input, inputOffset, length, output, outputOffset, outputSize);
  }

  private static CipherContext CreateRc4Context(PaddingMode padding)
  {
    // RC4 is a stream cipher and needs no padding, so any other mode yields no context.
    if (padding != PaddingMode.None)
      return null;
    CipherContext context = new CipherContext();
    context.Parameters.Algorithm = CipherAlgorithm.Rc4;
    context.Parameters.Scope = NameScope.Undefined;
    context.Parameters.Padding = PaddingMode.None;
    return context;
  }

  private static FillMode4 InitializeForEncryption(
    CipherContext context,
    NameScope scope,
    byte[] key,
    uint keyLength,
    byte[] data,
    uint dataLength)
  {
    if (context == null)
      return FillMode4.InvalidArgument;
    if (key == null)
      return FillMode4.InvalidArgument;
    if (context.Parameters.Algorithm != CipherAlgorithm.Rc4)
      return FillMode4.UnsupportedAlgorithm;
    if (scope == NameScope.Undefined)
      return FillMode4.InvalidScope;
    context.Parameters.Scope = scope;
    return Rc4Cipher.ScheduleKey(context.State, key, keyLength, data, dataLength);
  }

  private static FillMode4 InitializeForDecryption(
    CipherContext context,
    NameScope scope,
    byte[] key,
    uint keyLength,
    byte[] data,
    uint dataLength)
  {
    if (context == null)
      return FillMode4.InvalidArgument;
    if (key == null)
      return FillMode4.InvalidArgument;
    if (context.Parameters.Algorithm != CipherAlgorithm.Rc4)
      return FillMode4.UnsupportedAlgorithm;
    if (scope == NameScope.Undefined)
      return FillMode4.InvalidScope;
    context.Parameters.Scope = scope;
    return Rc4Cipher.ScheduleFixedKey(context.State, key, keyLength, data, dataLength);
  }

  private static FillMode4 ScheduleFixedKey(
    Rc4State state,
    byte[] key,
    uint keyLength,
    byte[] data,
    uint dataLength)
  {
    // Identity fill, then 16 blocks of 16 entries, each block reusing key bytes 0 to 15, so key
    // must hold at least 16 bytes.
    uint[] box = state.adqq;
    for (uint index = 0; index < 256U; ++index)
      box[index] = index;
    byte j = 0;
    for (uint block = 0; block < 256U; block += 16U)
    {
      for (uint index = 0; index < 16U; ++index)
      {
        // j is a byte, so the sum wraps on its own: j 200 plus 100 gives 44.
        j += (byte) ((box[block + index] + key[index]) % 256U);
        byte swap = (byte) box[block + index];
        box[block + index] = box[j];
        box[j] = swap;
      }
    }
    // Resetting both indices makes the first Transform start the keystream from its beginning.
    state.adqr = 0U;
    state.adqs = 0U;
    return FillMode4.Success;
  }

  private static FillMode4 ScheduleKey(
    Rc4State state,
    byte[] key,
    uint keyLength,
    byte[] data,
    uint dataLength)
  {
    uint[] keyBuffer = new uint[256];
    uint[] box = state.adqq;
    for (uint index = 0; index < 256U; ++index)
      box[index] = index;
    uint offset = 0;
    uint remaining = 256;
    // Tiles the key across 256 entries; keyLength must be nonzero or this never ends. With
    // keyLength 5, 51 copies fill 255 entries, remaining drops to 1 and the tail loop writes
    // key[0] into entry 255; with keyLength 256 or more only the tail runs.
    while (remaining > keyLength)
    {
      for (uint index = 0; index < keyLength; ++index)
        keyBuffer[offset + index] = key[index];
      offset += keyLength;
      remaining -= keyLength;
    }
    for (uint index = 0; index < remaining; ++index)
      keyBuffer[offset + index] = key[index];
    uint j = 0;
    for (uint index = 0; index < 256U; ++index)
    {
      // Modulo 256 keeps j a valid index into the 256-entry box.
      j = (j + box[index] + keyBuffer[index]) % 256U;
      uint swap = box[index];
      box[index] = box[j];
      box[j] = swap;
    }
    state.adqr = 0U;
    state.adqs = 0U;
    return FillMode4.Success;
  }

  private static FillMode4 EncryptBlock(
    CipherContext context,
    byte[] input,
    uint inputOffset,
    uint length,
    byte[] output,
    uint outputOffset,
    uint outputSize)
  {
    if (context == null)
      return FillMode4.InvalidArgument;
    if (context.Parameters.Algorithm != CipherAlgorithm.Rc4)
      return FillMode4.UnsupportedAlgorithm;
    // An Undefined scope means neither Encrypt nor Decrypt has set up this context yet.
    if (context.Parameters.Scope == NameScope.Undefined)
      return FillMode4.InvalidScope;
    return Rc4Cipher.Transform(context.State, input, inputOffset, length, output, outputOffset, outputSize);
  }

  private static FillMode4 Transform(
    Rc4State state,
    byte[] input,
    uint inputOffset,
    uint length,
    byte[] output,
    uint outputOffset,
    uint outputSize)
  {
    if (input == null)
      return FillMode4.InvalidArgument;
    if (output == null)
      return FillMode4.InvalidArgument;
    if (length == 0U)
      return FillMode4.InvalidLength;
    // Only length is compared with outputSize; outputOffset is not added in.
    if (length > outputSize)
      return FillMode4.InvalidLength;
    uint[] box = state.adqq;
    for (uint index = 0; index < length; ++index)
    {
      // Indices are read and stored back for every byte, so the next call resumes exactly where
      // this one stopped.
      uint i = state.adqr;
      uint j = state.adqs;
      i = (i + 1U) % 256U;
      j = (j + box[i]) % 256U;
      state.adqr = i;
      state.adqs = j;
      uint swap = box[i];
      box[i] = box[j];
      box[j] = swap;
      // The keystream byte is box[(box[i] + box[j]) % 256]: with box[i] 7 and box[j] 250 after the
      // swap, k is 1 and box[1] is XORed into the input byte.
      uint k = (box[i] + box[j]) % 256U;
      output[outputOffset + index] = (byte) (input[inputOffset + index] ^ (byte) (box[k] & (uint) byte.MaxValue));
    }
    return FillMode4.Success;
  }

  private static FillMode4 DecryptBlock(
    CipherContext context,
    byte[] input,
    uint inputOffset,
    uint length,
    byte[] output,
    uint outputOffset,
    uint outputSize)
  {
    if (context == null)
      return FillMode4.InvalidArgument;
    if (context.Parameters.Algorithm != CipherAlgorithm.Rc4)
      return FillMode4.UnsupportedAlgorithm;
    if (context.Parameters.Scope == NameScope.Undefined)
      return FillMode4.InvalidScope;
    // Same as EncryptBlock, since XOR with the same keystream undoes itself.
    return Rc4Cipher.Transform(context.State, input, inputOffset, length, output, outputOffset, outputSize);
  }
}
