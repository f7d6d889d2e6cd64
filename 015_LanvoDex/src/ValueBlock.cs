/// <summary>
/// Holds thirty-two float values and twelve byte values as mutable fields visible across the
/// assembly, with no methods, so any meaning or validation lies with the code that reads and writes
/// them.
/// </summary>
internal class ValueBlock
	{
        /// <summary>
        /// Every field starts at zero on construction, because the class declares no constructor or
        /// field initializers.
        /// </summary>
        internal float Value01;
		internal float Value02;
		internal float Value03;
		internal float Value04;
		internal float Value05;
		internal float Value06;
		internal float Value07;
		internal float Value08;
		internal float Value09;
		internal float Value10;
		internal float Value11;
		internal float Value12;
		internal float Value13;
		internal float Value14;
		internal float Value15;
		internal float Value16;
		internal float Value17;
		internal float Value18;
		internal float Value19;
		internal float Value20;
		internal float Value21;
		internal float Value22;
		internal float Value23;
		internal float Value24;
		internal float Value25;
		internal float Value26;
		internal float Value27;
		internal float Value28;
		internal float Value29;
		internal float Value30;
		internal float Value31;
		internal float Value32;
		/// <summary>
		/// Each byte field ranges from 0 to 255, and an unchecked cast from a wider integer type
		/// wraps instead of failing.
		/// </summary>
		internal byte ByteValue01;
		internal byte ByteValue02;
		internal byte ByteValue03;
		internal byte ByteValue04;
		internal byte ByteValue05;
		internal byte ByteValue06;
		internal byte ByteValue07;
		internal byte ByteValue08;
		internal byte ByteValue09;
		internal byte ByteValue10;
		internal byte ByteValue11;
		internal byte ByteValue12;
    }
