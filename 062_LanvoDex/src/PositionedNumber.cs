  /// <summary>
  /// Holds a number value and where it came from.
  /// </summary>
  internal class PositionedNumber
  {
		public double Value;
		public CharStringCommand Source;
  }
