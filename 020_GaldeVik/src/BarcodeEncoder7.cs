/*
 * Turns a list of codewords into a string in two stages. Decode first runs Reed-Solomon correction
 * over the whole list when the correction count is in range, and falls back to the raw list if
 * correction throws. It then hands the data part to the nested ValueEncoder, whose Build walks the
 * codewords once. Values of 900 and above switch between a text path, a numeric path and a byte
 * path. Each path keeps its own running state in fields that Build resets as it goes, so one
 * ValueEncoder instance is meant for a single Build call.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Holds the two keys and the codeword list until Decode runs; nothing here changes them after
/// construction.
/// </summary>
internal class BarcodeEncoder7
{
 private sprᤸ _codewords;

 /// <summary>
 /// The two keys are used only as inputs to ModularOffsets.FindValueIndex, which yields the number
 /// of correction codewords.
 /// </summary>
 private int _secondKey;

 private int _firstKey;

 public BarcodeEncoder7 (int firstKey, int secondKey, sprᤸ codewords)
 {
  _secondKey = secondKey;
  _firstKey = firstKey;
  _codewords = codewords;
 }

 /// <summary>
 /// Returns null when the derived correction count is negative or larger than the list. Otherwise
 /// it returns whatever Build produces, which is itself null for fewer than four data codewords.
 /// </summary>
 public string Decode ()
 {
  int correctionCount = ModularOffsets.FindValueIndex (_firstKey, _secondKey);
  if (correctionCount < 0 || correctionCount > _codewords.Count) {
   return null;
  }
  sprᤸ corrected;
  // Any exception from correction is swallowed here, and decoding continues on the uncorrected
  // codewords rather than failing.
  try {
   corrected = CorrectErrors (_codewords, correctionCount);
  }
  catch {
   corrected = _codewords;
  }
  // The correction codewords plus one more are cut from the length: with 20 codewords and 8
  // correction codewords the call receives 0 and 11.
  sprᤸ data = corrected.ᜁ (0, corrected.Count - correctionCount - 1);
  return new BarcodeEncoder7.ValueEncoder (data).Build ();
 }

 /// <summary>
 /// Repeats the range check from Decode, so it returns null for a count outside 0 to Count. The
 /// repaired values are copied into a new list of the same length, and the input list is left
 /// unchanged.
 /// </summary>
 private static sprᤸ CorrectErrors (sprᤸ codewords, int correctionCount)
 {
  if (correctionCount < 0 || correctionCount > codewords.Count) {
   return null;
  }
  // The field is built from the modulus 929 and the value 3, and the decoder below works over that
  // field.
  GaloisField field = new ModularField (929, 3);
  ReedSolomonBase decoder = new ReverseTransform (field);
  // The decoder takes a plain int array, so every position is copied out first. Position i of the
  // array matches position i of the list.
  int[] received = new int [codewords.Count];
  for (int i = 0; i < codewords.Count; i++) {
   received [i] = codewords.ᜀ (i);
  }
  // Exceptions raised here pass straight to the caller; Decode catches them.
  int[] repaired = decoder.Decode (received, correctionCount);
  sprᤸ result = new sprᤸ ();
  for (int i = 0; i < codewords.Count; i++) {
   result.Add (repaired [i]);
  }
  return result;
 }

 /// <summary>
 /// Interprets codewords below 900 according to the current code set: pairs of base-30 text values,
 /// groups of 15 numeric codewords, or groups of 5 byte codewords. The code set changes only when a
 /// codeword of 900 or more is met.
 /// </summary>
 private class ValueEncoder
 {
  /// <summary>
  /// Codeword values that switch the code set. TryChangeCodeSet maps 900 to text, 901 and 924 to
  /// bytes, 902 to numeric, and 913 to bytes with a cleared flag.
  /// </summary>
  private const int TextLatch = 900;

  private const int NumericLatch = 902;

  private const int ByteLatch = 901;

  private const int ByteLatchSix = 924;

  private const int ByteShift = 913;

  /// <summary>
  /// Text values run from 0 to 29. These constants name which of them act as shifts in each shift
  /// state, so 27 to 29 mean different moves depending on the current state.
  /// </summary>
  private const int BaseToShift1 = 27;

  private const int BaseToShift2 = 28;

  private const int BaseToShift3 = 29;

  private const int Shift1ToBase = 27;

  private const int Shift1ToShift2 = 28;

  private const int Shift1ToShift3 = 29;

  /// <summary>
  /// This is the only persistent way into Shift3; reaching Shift3 through 29 lasts for a single
  /// value.
  /// </summary>
  private const int Shift2ToShift3Latch = 25;

  private const int Shift2ToShift1 = 27;

  private const int Shift2ToBase = 28;

  private const int Shift2ToShift3 = 29;

  private const int Shift3ToBase = 29;

  /// <summary>
  /// A numeric group is flushed to text after this many codewords, or sooner at a latch or at the
  /// end of the list.
  /// </summary>
  private const int NumericGroupSize = 15;

  /// <summary>
  /// A byte group of this many codewords is either expanded through base 256 or, at a boundary,
  /// emitted one codeword per character.
  /// </summary>
  private const int ByteGroupSize = 5;

  private readonly sprᤸ _codewords;

  /// <summary>
  /// The previous and current code set, shift and flag are tracked in pairs so that a one-value
  /// shift can restore the state it came from.
  /// </summary>
  private BarcodeEncoder7.ValueEncoder.CodeSet _previousCodeSet;

  private BarcodeEncoder7.ValueEncoder.CodeSet _codeSet;

  private BarcodeEncoder7.ValueEncoder.FlagState _codeSetFlag;

  private BarcodeEncoder7.ValueEncoder.FlagState _previousCodeSetFlag;

  private BarcodeEncoder7.ValueEncoder.FlagState _previousShiftFlag;

  private BarcodeEncoder7.ValueEncoder.FlagState _shiftFlag;

  private BarcodeEncoder7.ValueEncoder.ShiftState _previousShift;

  private BarcodeEncoder7.ValueEncoder.ShiftState _shift;

  private BarcodeEncoder7.ValueEncoder.CodeTableA _tableA;

  private BarcodeEncoder7.ValueEncoder.CodeTableB _tableB;

  private BarcodeEncoder7.ValueEncoder.CodeTableC _tableC;

  private BarcodeEncoder7.ValueEncoder.CodeTableD _tableD;

  /// <summary>
  /// Running accumulators for the numeric and byte paths. Build clears each one whenever the
  /// current code set is not its own.
  /// </summary>
  private BigNumber _numericValue;

  private int _numericCount;

  private BigNumber _byteValue;

  private int _byteCount;

  /// <summary>
  /// The numeric and byte accumulators are not set here. Build resets them on the first codeword
  /// because the code set starts as None.
  /// </summary>
  internal ValueEncoder (sprᤸ codewords)
  {
   _codewords = codewords;
   ResetTextState ();
   _tableA = new BarcodeEncoder7.ValueEncoder.CodeTableA ();
   _tableB = new BarcodeEncoder7.ValueEncoder.CodeTableB ();
   _tableC = new BarcodeEncoder7.ValueEncoder.CodeTableC ();
   _tableD = new BarcodeEncoder7.ValueEncoder.CodeTableD ();
   _codeSet = BarcodeEncoder7.ValueEncoder.CodeSet.None;
   _previousCodeSet = BarcodeEncoder7.ValueEncoder.CodeSet.None;
   _previousCodeSetFlag = BarcodeEncoder7.ValueEncoder.FlagState.Set;
   _codeSetFlag = BarcodeEncoder7.ValueEncoder.FlagState.Set;
  }

  /// <summary>
  /// Needs at least four codewords and returns null otherwise. DecodeNumeric and DecodeBytes
  /// advance the shared index themselves and step it back by one at a latch, so the for loop's
  /// increment lands on that latch codeword next.
  /// </summary>
  public string Build ()
  {
   if (_codewords.Count < 4) {
    return null;
   }
   StringBuilder result = new StringBuilder ();
   for (int index = 0; index < _codewords.Count; index++) {
    int codeword = _codewords.ᜀ (index);
    // Clearing on every codeword outside the matching set keeps leftovers from an earlier numeric
    // or byte run from mixing into a later one.
    if (_codeSet != BarcodeEncoder7.ValueEncoder.CodeSet.SetA) {
     ResetNumeric ();
    }
    if (_codeSet != BarcodeEncoder7.ValueEncoder.CodeSet.SetB) {
     ResetBytes ();
    }
    // Latch codewords are fully consumed here. A 900 also resets the text shift state, so text
    // always resumes in Base after a text latch.
    if (TryChangeCodeSet (ref _previousCodeSet, ref _codeSet, ref _previousShiftFlag, ref _codeSetFlag, codeword)) {
     if (codeword == TextLatch) {
      ResetTextState ();
     }
     continue;
    }
    // In text mode each codeword carries two values from 0 to 29. Values 900 and above that
    // TryChangeCodeSet does not recognise also land here after it resets the set to None.
    if (_codeSet == BarcodeEncoder7.ValueEncoder.CodeSet.None) {
     int[] values = new int [2];
     // High value first, then low: codeword 95 gives 3 and then 5.
     values [0] = codeword / 30;
     values [1] = codeword % 30;
     for (int i = 0; i < values.Length; i++) {
      // A value used as a shift produces no text and skips the one-shot restore below.
      if (TryChangeShift (ref _previousShift, ref _shift, ref _previousShiftFlag, ref _shiftFlag, values [i])) {
       continue;
      }
      string text = LookupCharacter (_shift, values [i]);
      if (text != null) {
       result.Append (text);
      }
      // A cleared flag marks a one-value shift. After one looked-up value, the shift and flag go
      // back to what they were before that shift.
      if (_shiftFlag == BarcodeEncoder7.ValueEncoder.FlagState.Clear) {
       _shift = _previousShift;
       _shiftFlag = _previousShiftFlag;
      }
     }
    }
    // These paths consume codewords until a latch or the end, so one Build iteration can cover
    // many codewords.
    if (_codeSet == BarcodeEncoder7.ValueEncoder.CodeSet.SetA) {
     result.Append (DecodeNumeric (ref index));
    }
    else if (_codeSet == BarcodeEncoder7.ValueEncoder.CodeSet.SetB) {
     result.Append (DecodeBytes (ref index));
    }
   }
   return result.ToString ();
  }

  private void ResetTextState ()
  {
   _previousShift = BarcodeEncoder7.ValueEncoder.ShiftState.Base;
   _shift = BarcodeEncoder7.ValueEncoder.ShiftState.Base;
   _previousShiftFlag = BarcodeEncoder7.ValueEncoder.FlagState.Set;
   _shiftFlag = BarcodeEncoder7.ValueEncoder.FlagState.Set;
  }

  private void ResetNumeric ()
  {
   _numericValue = BigNumber.wp;
   _numericCount = 0;
  }

  private void ResetBytes ()
  {
   _byteValue = BigNumber.wp;
   _byteCount = 0;
  }

  /// <summary>
  /// Values below 900 return false and leave all four references untouched. For recognised latches
  /// it records the old state and returns true. Any other value of 900 or more switches to None but
  /// returns false, so Build then treats that codeword as text.
  /// </summary>
  private static bool TryChangeCodeSet (ref BarcodeEncoder7.ValueEncoder.CodeSet previous, ref BarcodeEncoder7.ValueEncoder.CodeSet current, ref BarcodeEncoder7.ValueEncoder.FlagState previousFlag, ref BarcodeEncoder7.ValueEncoder.FlagState currentFlag, int value)
  {
   BarcodeEncoder7.ValueEncoder.CodeSet next;
   BarcodeEncoder7.ValueEncoder.FlagState nextFlag;
   bool changed = true;
   switch (value) {
   case TextLatch:
    next = BarcodeEncoder7.ValueEncoder.CodeSet.None;
    nextFlag = BarcodeEncoder7.ValueEncoder.FlagState.Set;
    break;
   case ByteLatch:
   case ByteLatchSix:
    next = BarcodeEncoder7.ValueEncoder.CodeSet.SetB;
    nextFlag = BarcodeEncoder7.ValueEncoder.FlagState.Set;
    break;
   case NumericLatch:
    next = BarcodeEncoder7.ValueEncoder.CodeSet.SetA;
    nextFlag = BarcodeEncoder7.ValueEncoder.FlagState.Set;
    break;
   case ByteShift:
    next = BarcodeEncoder7.ValueEncoder.CodeSet.SetB;
    nextFlag = BarcodeEncoder7.ValueEncoder.FlagState.Clear;
    break;
   default:
    if (value < TextLatch) {
     return false;
    }
    next = BarcodeEncoder7.ValueEncoder.CodeSet.None;
    nextFlag = BarcodeEncoder7.ValueEncoder.FlagState.Set;
    changed = false;
    break;
   }
   previous = current;
   current = next;
   previousFlag = currentFlag;
   currentFlag = nextFlag;
   return changed;
  }

  /// <summary>
  /// Whether a value is a shift depends on the current state. For example, 27 moves Base to Shift1
  /// for good, but moves Shift1 to Base for one value only. Values that are not transitions in the
  /// current state return false and change nothing.
  /// </summary>
  private static bool TryChangeShift (ref BarcodeEncoder7.ValueEncoder.ShiftState previous, ref BarcodeEncoder7.ValueEncoder.ShiftState current, ref BarcodeEncoder7.ValueEncoder.FlagState previousFlag, ref BarcodeEncoder7.ValueEncoder.FlagState currentFlag, int value)
  {
   BarcodeEncoder7.ValueEncoder.ShiftState next;
   BarcodeEncoder7.ValueEncoder.FlagState nextFlag;
   switch (current) {
   case BarcodeEncoder7.ValueEncoder.ShiftState.Base:
    switch (value) {
    case BaseToShift1:
     next = BarcodeEncoder7.ValueEncoder.ShiftState.Shift1;
     nextFlag = BarcodeEncoder7.ValueEncoder.FlagState.Set;
     break;
    case BaseToShift2:
     next = BarcodeEncoder7.ValueEncoder.ShiftState.Shift2;
     nextFlag = BarcodeEncoder7.ValueEncoder.FlagState.Set;
     break;
    case BaseToShift3:
     next = BarcodeEncoder7.ValueEncoder.ShiftState.Shift3;
     nextFlag = BarcodeEncoder7.ValueEncoder.FlagState.Clear;
     break;
    default:
     return false;
    }
    break;
   case BarcodeEncoder7.ValueEncoder.ShiftState.Shift1:
    switch (value) {
    case Shift1ToBase:
     next = BarcodeEncoder7.ValueEncoder.ShiftState.Base;
     nextFlag = BarcodeEncoder7.ValueEncoder.FlagState.Clear;
     break;
    case Shift1ToShift2:
     next = BarcodeEncoder7.ValueEncoder.ShiftState.Shift2;
     nextFlag = BarcodeEncoder7.ValueEncoder.FlagState.Set;
     break;
    case Shift1ToShift3:
     next = BarcodeEncoder7.ValueEncoder.ShiftState.Shift3;
     nextFlag = BarcodeEncoder7.ValueEncoder.FlagState.Clear;
     break;
    default:
     return false;
    }
    break;
   case BarcodeEncoder7.ValueEncoder.ShiftState.Shift2:
    switch (value) {
    // 25 and 29 both lead to Shift3 from Shift2; only 25 keeps it, because its flag is Set.
    case Shift2ToShift3Latch:
     next = BarcodeEncoder7.ValueEncoder.ShiftState.Shift3;
     nextFlag = BarcodeEncoder7.ValueEncoder.FlagState.Set;
     break;
    case Shift2ToShift1:
     next = BarcodeEncoder7.ValueEncoder.ShiftState.Shift1;
     nextFlag = BarcodeEncoder7.ValueEncoder.FlagState.Set;
     break;
    case Shift2ToBase:
     next = BarcodeEncoder7.ValueEncoder.ShiftState.Base;
     nextFlag = BarcodeEncoder7.ValueEncoder.FlagState.Set;
     break;
    case Shift2ToShift3:
     next = BarcodeEncoder7.ValueEncoder.ShiftState.Shift3;
     nextFlag = BarcodeEncoder7.ValueEncoder.FlagState.Clear;
     break;
    default:
     return false;
    }
    break;
   case BarcodeEncoder7.ValueEncoder.ShiftState.Shift3:
    // In Shift3 only 29 is a transition, and it returns to Base.
    if (value != Shift3ToBase) {
     return false;
    }
    next = BarcodeEncoder7.ValueEncoder.ShiftState.Base;
    nextFlag = BarcodeEncoder7.ValueEncoder.FlagState.Set;
    break;
   default:
    throw new sprᤩ ("");
   }
   previous = current;
   current = next;
   previousFlag = currentFlag;
   currentFlag = nextFlag;
   return true;
  }

  /// <summary>
  /// Every value a state does not treat as a shift has an entry in that state's table. Table C
  /// lacks 25, but Shift2 always consumes 25 as a shift before any lookup.
  /// </summary>
  private string LookupCharacter (BarcodeEncoder7.ValueEncoder.ShiftState state, int value)
  {
   switch (state) {
   case BarcodeEncoder7.ValueEncoder.ShiftState.Base:
    return _tableA [value];
   case BarcodeEncoder7.ValueEncoder.ShiftState.Shift1:
    return _tableB [value];
   case BarcodeEncoder7.ValueEncoder.ShiftState.Shift2:
    return _tableC [value];
   case BarcodeEncoder7.ValueEncoder.ShiftState.Shift3:
    return _tableD [value];
   default:
    throw new sprᤩ ("");
   }
  }

  /// <summary>
  /// Starts at the current index and leaves index on the last codeword it handled, so the caller's
  /// increment moves past it. At a latch it leaves index one before the latch instead.
  /// </summary>
  private string DecodeNumeric (ref int index)
  {
   string text = "";
   while (index < _codewords.Count) {
    int codeword = _codewords.ᜀ (index);
    // Any codeword of 900 or more ends the numeric run; it is not added to the accumulator.
    bool isLatch = codeword >= 900;
    bool isLast = index == _codewords.Count - 1;
    if (!isLatch) {
     // Folds the codeword into the running value through BigNumber helpers, using 900 as the base.
     _numericValue = BigNumber.ᜎ (BigNumber.ᜊ (_numericValue, BigNumber.ᜀ (900)), BigNumber.ᜀ (codeword));
     _numericCount++;
    }
    // A flush happens after a full group, at a latch, or at the last codeword, even when the group
    // is partial.
    if (_numericCount == NumericGroupSize || isLatch || isLast) {
     StringBuilder digits = new StringBuilder ();
     // Expands the accumulated value with base 10, appending one entry per pass, until the
     // comparison with 0 ends the loop.
     while (BigNumber.ᜑ (_numericValue, BigNumber.ᜀ (0))) {
      digits.Append (BigNumber.ᜆ (_numericValue, BigNumber.ᜀ (10)).ᜎ ());
      _numericValue = BigNumber.ᜈ (_numericValue, BigNumber.ᜀ (10L));
     }
     string reversed = digits.ToString ();
     IntList2 characters = new IntList2 ();
     // Walks the collected string backwards starting from its second-to-last character, so the
     // last character is dropped. For example, "4321" becomes "234".
     for (int i = reversed.Length - 2; i > -1; i--) {
      characters.Add ((int)reversed [i]);
     }
     foreach (int character in characters) {
      text += (char)character;
     }
     // Clears the accumulator so the next group starts fresh. The count also returns to zero,
     // which keeps the flush test on groups of 15.
     ResetNumeric ();
    }
    if (isLatch) {
     index--;
     return text;
    }
    index++;
   }
   return text;
  }

  /// <summary>
  /// Uses the same index contract as DecodeNumeric. Groups are emitted either as raw codewords, one
  /// per character, or by expanding a full group of five through base 256.
  /// </summary>
  private string DecodeBytes (ref int index)
  {
   string text = "";
   while (index < _codewords.Count) {
    int codeword = _codewords.ᜀ (index);
    bool isLatch = codeword >= 900;
    bool isLast = index == _codewords.Count - 1;
    if (!isLatch) {
     _byteValue = BigNumber.ᜎ (BigNumber.ᜊ (_byteValue, BigNumber.ᜀ (900)), BigNumber.ᜀ (codeword));
     _byteCount++;
    }
    // A full group is emitted raw only if all five of its codewords are at most 255 and it ends at
    // a latch or at the end of the list.
    bool singleBytes = _byteCount == ByteGroupSize;
    if (singleBytes) {
     for (int back = 0; back < ByteGroupSize; back++) {
      if (_codewords.ᜀ (index - back) > 255) {
       singleBytes = false;
       break;
      }
     }
    }
    // If a codeword below 900 follows, the group is not at a boundary, so the raw form is not
    // used.
    if (!isLast && _codewords.ᜀ (index + 1) < 900) {
     singleBytes = false;
    }
    if (isLatch || isLast || singleBytes) {
     // At a latch the current codeword is not part of the group, so the group ends one position
     // earlier. With a count of 3 at index 10 this reads 8 to 10 normally and 7 to 9 at a latch.
     int offset = isLatch ? 0 : 1;
     IntList2 values = new IntList2 ();
     for (int remaining = _byteCount; remaining > 0; remaining--) {
      values.Add (_codewords.ᜀ (index - remaining + offset));
     }
     for (int i = 0; i < values.Count; i++) {
      text += (char)values.ᜀ (i);
     }
     ResetBytes ();
    }
    else if (_byteCount == ByteGroupSize) {
     IntList2 bytes = new IntList2 ();
     // Collects values of the accumulator with base 256 until the comparison with 0 ends the loop.
     while (BigNumber.ᜑ (_byteValue, BigNumber.ᜀ (0))) {
      bytes.Add (BigNumber.ᜆ (_byteValue, BigNumber.ᜀ (256)).ᜎ ());
      _byteValue = BigNumber.ᜈ (_byteValue, BigNumber.ᜀ (256L));
     }
     // Emitted in the reverse of the order in which they were collected.
     for (int i = bytes.Count - 1; i >= 0; i--) {
      text += (char)bytes.ᜀ (i);
     }
     ResetBytes ();
    }
    // Steps back so that Build's loop increment lands on the latch and TryChangeCodeSet can handle
    // it.
    if (isLatch) {
     index--;
     return text;
    }
    index++;
   }
   return text;
  }

  /// <summary>
  /// The four tables share one shape: a list of key and string pairs searched linearly by the
  /// indexer. The first matching key wins, and a missing key gives null, which Build skips.
  /// </summary>
  private class CodeTableA
  {
   private BarcodeEncoder7.ValueEncoder.EntryList _entries = new BarcodeEncoder7.ValueEncoder.EntryList ();

   public CodeTableA ()
   {
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (0, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (1, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (2, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (3, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (4, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (5, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (6, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (7, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (8, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (9, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (10, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (11, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (12, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (13, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (14, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (15, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (16, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (17, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (18, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (19, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (20, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (21, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (22, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (23, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (24, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (25, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (26, ""));
   }

   public string this [int key]
   {
    get
    {
     foreach (BarcodeEncoder7.ValueEncoder.TableEntry entry in _entries) {
      if (entry.Key == key) {
       return entry.Value;
      }
     }
     return null;
    }
   }
  }

  private class CodeTableB
  {
   private BarcodeEncoder7.ValueEncoder.EntryList _entries = new BarcodeEncoder7.ValueEncoder.EntryList ();

   public CodeTableB ()
   {
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (0, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (1, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (2, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (3, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (4, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (5, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (6, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (7, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (8, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (9, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (10, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (11, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (12, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (13, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (14, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (15, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (16, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (17, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (18, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (19, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (20, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (21, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (22, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (23, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (24, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (25, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (26, ""));
   }

   public string this [int key]
   {
    get
    {
     foreach (BarcodeEncoder7.ValueEncoder.TableEntry entry in _entries) {
      if (entry.Key == key) {
       return entry.Value;
      }
     }
     return null;
    }
   }
  }

  /// <summary>
  /// Used in Shift2; it has no entry for 25, so a lookup of 25 would return null.
  /// </summary>
  private class CodeTableC
  {
   private BarcodeEncoder7.ValueEncoder.EntryList _entries = new BarcodeEncoder7.ValueEncoder.EntryList ();

   public CodeTableC ()
   {
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (0, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (1, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (2, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (3, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (4, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (5, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (6, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (7, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (8, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (9, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (10, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (11, "\r"));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (12, "\t"));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (13, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (14, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (15, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (16, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (17, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (18, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (19, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (20, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (21, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (22, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (23, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (24, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (26, ""));
   }

   public string this [int key]
   {
    get
    {
     foreach (BarcodeEncoder7.ValueEncoder.TableEntry entry in _entries) {
      if (entry.Key == key) {
       return entry.Value;
      }
     }
     return null;
    }
   }
  }

  /// <summary>
  /// Used in Shift3 and covers keys 0 to 28; 29 never reaches it because that value returns Shift3
  /// to Base.
  /// </summary>
  private class CodeTableD
  {
   private BarcodeEncoder7.ValueEncoder.EntryList _entries = new BarcodeEncoder7.ValueEncoder.EntryList ();

   public CodeTableD ()
   {
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (0, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (1, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (2, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (3, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (4, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (5, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (6, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (7, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (8, "`"));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (9, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (10, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (11, "\r"));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (12, "\t"));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (13, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (14, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (15, "\n"));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (16, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (17, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (18, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (19, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (20, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (21, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (22, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (23, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (24, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (25, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (26, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (27, ""));
    _entries.Add (new BarcodeEncoder7.ValueEncoder.TableEntry (28, "'"));
   }

   public string this [int key]
   {
    get
    {
     foreach (BarcodeEncoder7.ValueEncoder.TableEntry entry in _entries) {
      if (entry.Key == key) {
       return entry.Value;
      }
     }
     return null;
    }
   }
  }

  /// <summary>
  /// A mutable key and string pair; Key is matched by the table indexers.
  /// </summary>
  private class TableEntry
  {
   public int Key;

   public string Value;

   public TableEntry (int key, string value)
   {
    Key = key;
    Value = value;
   }
  }

  /// <summary>
  /// A named list of table entries; the capacity constructor only presizes the list.
  /// </summary>
  private class EntryList : List<BarcodeEncoder7.ValueEncoder.TableEntry>
  {
   internal EntryList () : base ()
   {
   }

   internal EntryList (int capacity) : base (capacity)
   {
   }

   /// <summary>
   /// Returns a new array copy, so changes to the array do not affect the list.
   /// </summary>
   internal BarcodeEncoder7.ValueEncoder.TableEntry [] ToEntryArray ()
   {
    return ToArray ();
   }
  }

  /// <summary>
  /// Build reads None as the text path, SetA as the numeric path and SetB as the byte path.
  /// </summary>
  private enum CodeSet
  {
   None = 0,
   SetA = 1,
   SetB = 2,
  }

  /// <summary>
  /// Selects which of the four tables LookupCharacter consults; any value outside these four
  /// throws.
  /// </summary>
  private enum ShiftState
  {
   Base = 0,
   Shift1 = 1,
   Shift2 = 2,
   Shift3 = 3,
  }

  /// <summary>
  /// In the text loop, Clear marks a shift that is undone after one looked-up value, while Set
  /// keeps the shift until another transition.
  /// </summary>
  private enum FlagState
  {
   Clear = 0,
   Set = 1,
  }
 }
}
