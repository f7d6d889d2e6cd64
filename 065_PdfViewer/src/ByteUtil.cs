/*
 * Gathers static conversions between signed bytes, bytes, boxed bytes, characters and UTF-8 text,
 * zero-filling right shifts, and array fills from streams and readers, together with nested helper
 * types. Tokenizer drives whichever of PushbackStringReader, PushbackStreamReader or
 * PushbackBinaryReader its constructor created. It reads one character at a time and pushes a
 * character back when a token ends one step late. StringScanner splits a string on delimiter
 * characters, and ThreadRunner wraps a Thread. FileHelper opens and writes file streams, and
 * StackZalnenor removes the last element of a list.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

/// <summary>
/// General purpose helpers for byte, character, stream and thread handling.
/// </summary>
internal class ByteUtil
{
    /// <summary>
    /// Converts an array of signed bytes to an array of bytes.
    /// </summary>
    public static byte[] SBytesToBytes(sbyte[] sbyteArray)
    {
        // A null input yields null rather than an empty array. Otherwise each element is cast, so
        // a negative value maps to its two's-complement byte: -1 becomes 255 and -128 becomes 128.
        byte[] byteArray = null;
        if (sbyteArray != null)
        {
            byteArray = new byte[sbyteArray.Length];
            for (int index = 0; index < sbyteArray.Length; index++)
                byteArray[index] = (byte)sbyteArray[index];
        }
        return byteArray;
    }

    /// <summary>
    /// Converts a string to its UTF-8 bytes.
    /// </summary>
    public static byte[] StringToBytes(string sourceString)
    {
        // Encoding.UTF8.GetBytes throws ArgumentNullException for a null string, unlike the array
        // converters here, which pass null through. Characters outside ASCII take more than one
        // byte, so the result can be longer than the string.
        return System.Text.Encoding.UTF8.GetBytes(sourceString);
    }

    /// <summary>
    /// Converts an array of boxed bytes to an array of bytes.
    /// </summary>
    public static byte[] ObjectsToBytes(object[] tempObjectArray)
    {
        // Each element must be a boxed byte. Unboxing with (byte) throws InvalidCastException for
        // a boxed int or any other type, even when the value would fit. A null element throws
        // NullReferenceException, and a null array yields null.
        byte[] byteArray = null;
        if (tempObjectArray != null)
        {
            byteArray = new byte[tempObjectArray.Length];
            for (int index = 0; index < tempObjectArray.Length; index++)
                byteArray[index] = (byte)tempObjectArray[index];
        }
        return byteArray;
    }

    /// <summary>
    /// Writes the stack trace of an exception to the given writer.
    /// </summary>
    public static void WriteStackTrace(System.Exception throwable, System.IO.TextWriter stream)
    {
        // Only the StackTrace text is written, not the message or any inner exceptions. The writer
        // is flushed straight away, so the trace is pushed through any buffering in the writer.
        stream.Write(throwable.StackTrace);
        stream.Flush();
    }

    /// <summary>
    /// Converts an array of bytes to an array of signed bytes.
    /// </summary>
    public static sbyte[] BytesToSBytes(byte[] byteArray)
    {
        // Mirror of SBytesToBytes: null gives null, and bytes above 127 wrap to negative values,
        // so 200 becomes -56 and 255 becomes -1.
        sbyte[] sbyteArray = null;
        if (byteArray != null)
        {
            sbyteArray = new sbyte[byteArray.Length];
            for (int index = 0; index < byteArray.Length; index++)
                sbyteArray[index] = (sbyte)byteArray[index];
        }
        return sbyteArray;
    }

    /// <summary>
    /// Decodes UTF-8 signed bytes to characters.
    /// </summary>
    public static char[] SBytesToChars(sbyte[] sByteArray)
    {
        // The signed bytes are first copied to bytes, so their bit patterns are decoded as UTF-8.
        // A null array reaches GetChars as null, which throws ArgumentNullException.
        return System.Text.Encoding.UTF8.GetChars(SBytesToBytes(sByteArray));
    }

    /// <summary>
    /// Decodes UTF-8 bytes to characters.
    /// </summary>
    public static char[] BytesToChars(byte[] byteArray)
    {
        // Same decoding without the signed copy. The character count can be smaller than the byte
        // count, since a multi-byte sequence decodes to one character.
        return System.Text.Encoding.UTF8.GetChars(byteArray);
    }

    /// <summary>
    /// These four methods return their argument unchanged; they perform no conversion, rounding or
    /// range check.
    /// </summary>
    public static long LongValue(long value)
    {
        return value;
    }

    public static ulong ULongValue(ulong value)
    {
        return value;
    }

    public static float FloatValue(float value)
    {
        return value;
    }

    public static double DoubleValue(double value)
    {
        return value;
    }

    /// <summary>
    /// Shifts an int to the right, filling with zeros for negative numbers.
    /// </summary>
    public static int ShiftRightInt(int number, int bits)
    {
        // A non-negative number needs no correction, because an arithmetic shift already fills
        // with zeros. For a negative number, adding 2 << ~bits carries out the copied sign bits;
        // the shift count ~bits is masked to its low five bits, giving 31 - bits. Example: number
        // -8 (0xFFFFFFF8), bits 1: -8 >> 1 is -4, and 2 << 30 is int.MinValue. Their wrapping sum
        // is 0x7FFFFFFC, the zero-filled result. For bits 0 the count is 31, 2 << 31 is 0, and the
        // number comes back unchanged.
        if (number >= 0)
            return number >> bits;
        else
            return (number >> bits) + (2 << ~bits);
    }

    /// <summary>
    /// The long count is truncated to int and then masked to its low five bits by the shift, so a
    /// count of 33 acts like 1.
    /// </summary>
    public static int ShiftRightIntByLong(int number, long bits)
    {
        return ShiftRightInt(number, (int)bits);
    }

    /// <summary>
    /// Shifts a long to the right, filling with zeros for negative numbers.
    /// </summary>
    public static long ShiftRightLong(long number, int bits)
    {
        // Same correction as ShiftRightInt for 64-bit values, with ~bits masked to 63 - bits.
        // Example: -1L with bits 60: -1 >> 60 is -1, and 2L << 3 is 16. Their sum is 15, the four
        // low ones that remain after a zero-filling shift.
        if (number >= 0)
            return number >> bits;
        else
            return (number >> bits) + (2L << ~bits);
    }

    public static long ShiftRightLongByLong(long number, long bits)
    {
        // As with the int overload, only the low six bits of the long count take effect after
        // truncation and masking.
        return ShiftRightLong(number, (int)bits);
    }

    /// <summary>
    /// Reads bytes from a stream into an array of signed bytes.
    /// Returns -1 when nothing could be read.
    /// </summary>
    public static int ReadSBytes(System.IO.Stream sourceStream, sbyte[] target, int start, int count)
    {
        // An empty target returns 0 before the stream is touched. Otherwise a 0 from Stream.Read
        // means end of stream and is reported as -1.
        if (target.Length == 0)
            return 0;

        // The scratch array has the target's length, so start and count index both arrays alike,
        // and Stream.Read throws if start + count exceeds it. Only the filled range is copied, so
        // target elements outside start to start + bytesRead - 1 keep their values.
        byte[] receiver = new byte[target.Length];
        int bytesRead = sourceStream.Read(receiver, start, count);

        if (bytesRead == 0)
            return -1;

        for (int i = start; i < start + bytesRead; i++)
            target[i] = (sbyte)receiver[i];

        return bytesRead;
    }

    /// <summary>
    /// Reads characters from a text reader into an array of signed bytes.
    /// Returns -1 when nothing could be read.
    /// </summary>
    public static int ReadSBytesFromText(System.IO.TextReader sourceTextReader, sbyte[] target, int start, int count)
    {
        // Same contract as ReadSBytes, but for text: an empty target returns 0 and TextReader.Read
        // returning 0 becomes -1. Each character read is cast to sbyte, so only characters below
        // 128 keep their value.
        if (target.Length == 0)
            return 0;

        char[] charArray = new char[target.Length];
        int bytesRead = sourceTextReader.Read(charArray, start, count);

        if (bytesRead == 0)
            return -1;

        for (int index = start; index < start + bytesRead; index++)
            target[index] = (sbyte)charArray[index];

        return bytesRead;
    }

    /// <summary>
    /// This class encapsulates all methods related to the creation of new streams
    /// </summary>
    public class FileHelper
    {
        /// <summary>
        /// Creates a new FileStream instance given its path and the operation to be performed
        /// </summary>
        /// <param name="filename">Filename parameter</param>
        /// <param name="operation">Operation parameter</param>
        public static FileStream OpenFile(System.String filename, System.String operation)
        {
            // The operation string is compared exactly. "write" opens an existing file or creates
            // one, with read and write access, positioned at the start, so writes overwrite from
            // the beginning and any longer old content stays. "read" requires the file to exist.
            // Any other string, including "Write", throws ArgumentException, and a null operation
            // throws NullReferenceException.
            FileStream stream;
            if (operation.CompareTo("write") == 0)
                stream = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            else if (operation.CompareTo("read") == 0)
                stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
            else
                throw new ArgumentException();
            return stream;
        }

        /// <summary>
        /// Creates a new FileStream instance given its FileInfo and the operation to be performed
        /// </summary>
        /// <param name="file">The file parameter</param>
        /// <param name="operation">The operation parameter</param>
        public static FileStream OpenFile(FileInfo file, System.String operation)
        {
            // Resolves the FileInfo to its full path and applies the same operation rules.
            return OpenFile(file.FullName, operation);
        }

        public static void WriteStringBytes(string s, FileStream a)
        {
            // Each character is cast to one byte, so characters above 255 lose their upper bits.
            // No encoding or length prefix is written, and every byte goes through its own
            // WriteByte call.
            for (int index = 0; index < s.Length; index++)
                a.WriteByte((byte)s[index]);
        }
        public static void WriteString(string s, FileStream a)
        {
            // Delegates to WriteStringBytes, so the same one-byte-per-character rule applies.
            WriteStringBytes(s, a);
        }

        public static void WriteSBytes(sbyte[] contentValues, FileStream a)
        {
            // The signed values are copied to a byte array for FileStream.Write. For a null array
            // SBytesToBytes returns null, and reading temp.Length then throws
            // NullReferenceException.
            byte[] temp = SBytesToBytes(contentValues);
            a.Write(temp, 0, temp.Length);
        }

    }

    /// <summary>
    /// This class wraps a thread and the work it runs
    /// </summary>
    public class ThreadRunner : IThreadRunnable
    {
        private byte state = 0;
        /// <summary>
        /// The wrapped thread. Every constructor creates one, and the Thread property can replace
        /// it later.
        /// </summary>
        private Thread th;

        /// <summary>
        /// Without a delegate the thread runs this object's virtual Run, so a derived class
        /// overrides Run to supply the work. The base Run returns immediately.
        /// </summary>
        public ThreadRunner()
        {
            th = new Thread(new ThreadStart(Run));
        }

        public ThreadRunner(String name)
        {
            th = new Thread(new ThreadStart(Run));
            this.Name = name;
        }

        /// <summary>
        /// With a delegate the thread runs that delegate, and the thread does not call Run.
        /// </summary>
        public ThreadRunner(ThreadStart start)
        {
            th = new Thread(start);
        }

        public ThreadRunner(ThreadStart start, String name)
        {
            th = new Thread(start);
            this.Name = name;
        }

        /// <summary>
        /// This method has to be overriden in the derived class
        /// </summary>
        public virtual void Run() { }

        /// <summary>
        /// Causes this thread to begin execution.
        /// </summary>
        public virtual void Start()
        {
            // Thread.Start may be called only once. A second call throws ThreadStateException, as
            // does a call on a wrapper whose thread is already running.
            th.Start();
        }

        public virtual void Stop() { }

        /// <summary>
        /// Setting this replaces the thread that Start, Join and the other members act on. The
        /// thread created before is dropped without being started.
        /// </summary>
        public Thread Thread
        {
            get { return th; }
            set { th = value; }
        }

        public String Name
        {
            get { return th.Name; }
            set
            {
                // A name is assigned only while the thread has none, so once a name is set, later
                // assignments are silently ignored.
                if (th.Name == null)
                    th.Name = value;
            }
        }

        /// <summary>
        /// Reads the wrapped thread's state directly: it is false before Start and after the work
        /// has returned.
        /// </summary>
        public bool IsAlive
        {
            get { return th.IsAlive; }
        }

        public bool IsBackground
        {
            get { return th.IsBackground; }
            set { th.IsBackground = value; }
        }

        /// <summary>
        /// Waits for this thread to die.
        /// </summary>
        public void Join()
        {
            // Blocks with no time limit until the wrapped thread ends.
            th.Join();
        }

        public void JoinSeconds(long millis)
        {
            lock (this)
            {
                th.Join((int)millis * 10000);
            }
        }
        public void JoinSecondsAndMillis(long millis, int nanos)
        {
            lock (this)
            {
                th.Join((int)(millis * 10000 + nanos * 100));
            }
        }

        public override string ToString()
        {
            // Only the thread name appears, between "Thread[" and a trailing comma, as in
            // "Thread[worker,]"; an unnamed thread gives "Thread[,]".
            return "Thread[" + this.Name + "," + "]";
        }

        /// <summary>
        /// A representation of the current thread
        /// </summary>
        /// <returns>The current thread</returns>
        public static ThreadRunner ForCurrentThread()
        {
            // The new wrapper first creates a thread bound to Run, then swaps in the calling
            // thread. The result can be queried or joined, but Start on it throws because the
            // calling thread is already running.
            ThreadRunner temp = new ThreadRunner();
            temp.Thread = System.Threading.Thread.CurrentThread;
            return temp;
        }
    }

    public class StringScanner : IEnumerator
    {
        /// <summary>
        /// Index into str_array of the next unread character. NextToken and ReadUntil advance it,
        /// and HasMoreTokens and CountTokens restore it after their trial reads.
        /// </summary>
        private long pos;
        private float[] buf;
        /// <summary>
        /// When true, a delimiter at the current position is returned as a one-character token
        /// instead of being skipped.
        /// </summary>
        private bool loop;
        private char[] str_array;

        /// <summary>
        /// Delimiter set used by NextToken. ReadUntil replaces it, so a set passed to ReadUntil
        /// stays in force for later NextToken calls.
        /// </summary>
        private string delim;

        public StringScanner(string str)
        {
            // The default delimiters are space, tab, newline, carriage return and form feed. A
            // null string throws NullReferenceException here.
            delim = " \t\n\r\f";
            str_array = str.ToCharArray();
        }

        public StringScanner(string str, string delim)
            : this(str)
        {
            this.delim = delim;

        }
        public StringScanner(string str, string delim, bool loop)
            : this(str, delim)
        {
            this.loop = loop;
        }

        public string NextToken()
        {
            // Get token from string
            return this.ReadUntil(delim);
        }

        /// <summary>
        /// Reaching the end throws ArgumentOutOfRangeException, which is the end-of-tokens signal
        /// that HasMoreTokens and CountTokens catch. An empty input string therefore throws on the
        /// first call.
        /// </summary>
        public string ReadUntil(string newDelim)
        {
            delim = newDelim;
            if (pos == str_array.Length)
                throw new ArgumentOutOfRangeException();

            // when looping, a delimiter at the current position is returned on its own
            if (Array.IndexOf(newDelim.ToCharArray(), str_array[pos]) != -1 && loop)
                return "" + str_array[pos++];

            // Example with the default delimiters and "a  b": the first call returns "a" and stops
            // at the first space. The second skips both spaces and returns "b" at the end, and the
            // third throws.
            return this.ReadToken(newDelim.ToCharArray());
        }

        // Skip leading delimiters, then collect characters up to the next delimiter
        private string ReadToken(char[] chars)
        {
            string token = "";
            // Saved so that a failed read leaves pos where it was before the call.
            long start = pos;

            // If only delimiters remain, this loop reaches the end. For "a " after "a", pos moves
            // onto the end, is reset to 1, and the call throws, so trailing delimiters never yield
            // an empty token.
            while (Array.IndexOf(chars, str_array[pos]) != -1)
            {
                pos++;
                if (pos == str_array.Length)
                {
                    pos = start;
                    throw new ArgumentOutOfRangeException();
                }
            }

            // The end check sits inside the loop because str_array[pos] would be out of range once
            // pos equals the length. A token is never empty, since the first loop stopped on a
            // non-delimiter.
            while (Array.IndexOf(chars, str_array[pos]) == -1)
            {
                token += str_array[pos];
                pos++;
                if (pos == str_array.Length)
                    break;
            }

            return token;
        }

        public bool HasMoreTokens()
        {
            // Performs a real NextToken and restores pos in the finally block. The answer
            // therefore matches what the next NextToken call will do, and no token is consumed
            // either way.
            long test = pos;

            try
            {
                this.NextToken();
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
            finally
            {
                pos = test;
            }

            return true;
        }

        public int CountTokens()
        {
            // Counts by reading tokens until the end-of-tokens exception, then rewinds. Example:
            // "a b c" gives 3 with the default delimiters. With loop enabled each space also
            // counts, giving 5.
            long test = pos;
            int counter = 0;
            try
            {
                while (true)
                {
                    this.NextToken();
                    counter++;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                pos = test;
                return counter;
            }
        }

        object IEnumerator.Current
        {
            get
            {
                // Reading Current consumes a token, while MoveNext only tests for one. Each
                // MoveNext must therefore be followed by exactly one read of Current; reading it
                // twice skips a token.
                return this.NextToken();
            }
        }

        public bool MoveNext()
        {
            return this.HasMoreTokens();
        }


        /// <summary>
        /// Does nothing, so the position is not rewound to the first token.
        /// </summary>
        public void Reset()
        {
        }
    }

    /// <summary>
    /// A string reader that can push characters back
    /// </summary>
    private class PushbackStringReader : StringReader
    {
        /// <summary>
        /// Pushed-back characters sit at indexes unreadBufferCount through the end of the array,
        /// and an index equal to the length means none is pending. Here the buffer holds one
        /// character.
        /// </summary>
        private char[] unreadBuffer;
        private int unreadBufferCount = 1;

        public PushbackStringReader(string text)
            : base(text)
        {
            unreadBuffer = new char[unreadBufferCount];
        }

        /// <summary>
        /// A pending pushed-back character is returned before anything from the underlying string,
        /// and the index moves back toward the empty position.
        /// </summary>
        public override int Read()
        {
            if (unreadBufferCount < 0 || unreadBufferCount >= unreadBuffer.Length)
                return base.Read();
            return unreadBuffer[unreadBufferCount++];
        }

        public override int Read(char[] cbuf, int off, int len)
        {
            // Number of pending pushed-back characters, which are delivered before the string.
            int toRead = unreadBuffer.Length - unreadBufferCount;

            if (len <= 0)
                return 0;

            // first deliver what has been pushed back
            if (toRead > 0)
            {
                if (len < toRead)
                    toRead = len;
                // Example: with one pending character and len 5, that character goes to cbuf[off].
                // Then off advances by one and the remaining four are requested from the
                // underlying reader.
                System.Array.Copy(unreadBuffer, unreadBufferCount, cbuf, off, toRead);
                len -= toRead;
                off += toRead;
                unreadBufferCount += toRead;
            }

            if (len <= 0)
                return toRead;

            // The result counts the pushed-back characters plus those read from the string.
            len = base.Read(cbuf, off, len);
            if (len != -1)
                return toRead + len;
            return toRead != 0 ? toRead : -1;
        }

        public void Unread(int ch)
        {
            // Characters fill the buffer from its end toward index 0, so the most recently pushed
            // character is read first. Pushing more than the buffer length without reading moves
            // the index below zero, and the store throws IndexOutOfRangeException.
            unreadBufferCount--;
            unreadBuffer[unreadBufferCount] = (char)ch;
        }

        public void UnreadBlock(char[] c, int start, int len)
        {
            // The third argument is taken as the offset from start to the last character.
            // Characters c[start] through c[start + len] are pushed, len + 1 in all.
            this.UnreadRange(c, start, len);
        }

        public void Unread(char[] c)
        {
            // Passing c.Length - 1 pushes the whole array, and c[0] is read back first.
            this.UnreadRange(c, 0, c.Length - 1);
        }

        private void UnreadRange(char[] c, int start, int read)
        {
            // read from right to left
            int startDex = start + read;
            // Pushing right to left keeps the original order on later reads, because Unread places
            // each character in front of those already pending.
            while (startDex >= start)
            {
                this.Unread((int)c[startDex]);
                startDex--;
            }
        }
    }

    /// <summary>
    /// This class splits text into words, numbers, quoted strings and single characters
    /// </summary>
    public class Tokenizer
    {
        private const string TokenPrefix = "Token[";
        private const string NothingText = "NOTHING";
        private const string NumberText = "number=";
        private const string EofText = "EOF";
        private const string EolText = "EOL";
        private const string QuotedText = "quoted string=";
        private const string LineText = "], Line ";

        /// <summary>
        /// Buffer texts compared in the StateDot case. A buffer equal to "-." is split back into a
        /// minus token and a dot.
        /// </summary>
        private const string numbers = "-.";
        private const string dot = ".";

        /// <summary>
        /// Token type before any token is read and while NextToken runs. PushBack ignores it, and
        /// ToString prints it as NOTHING.
        /// </summary>
        private const int NoToken = -4;
        /// <summary>
        /// Character classes stored in ct, one per character code. A code that is never assigned
        /// stays OrdinaryChar, because a new sbyte array is all zero.
        /// </summary>
        private const sbyte OrdinaryChar = 0;
        private const sbyte WordChar = 1;
        private const sbyte WhitespaceChar = 2;
        private const sbyte CommentChar = 4;
        private const sbyte QuoteChar = 8;
        private const sbyte NumericChar = 16;
        /// <summary>
        /// States of the NextToken machine; StateDone ends its loop.
        /// </summary>
        private const int StateStart = 0;
        private const int StateWord = 1;
        private const int StateMinus = 2;
        private const int StateInteger = 3;
        private const int StateDot = 4;
        private const int StateFraction = 5;
        private const int StateQuote = 6;
        private const int StateLineComment = 7;
        private const int StateCrEol = 8;
        private const int StateCrSkip = 9;
        private const int StateSlash = 10;
        private const int StateBlockCommentStar = 11;
        private const int StateBlockComment = 12;
        private const int StateEscape = 13;
        private const int StateOctal = 14;
        private const int StateDone = 100;
        /// <summary>
        /// Negative values and EolType mark special tokens, and any other positive type is the code
        /// of a single character or a quote character. A single character with code 10 therefore
        /// has the same type as EolType.
        /// </summary>
        public const int EofType = -1;
        public const int EolType = 10;
        public const int NumberType = -2;
        public const int WordType = -3;
        /// <summary>
        /// Makes line breaks come back as EolType tokens instead of being skipped. It is set
        /// through SetParseNumbers.
        /// </summary>
        private bool eolSignificant;
        private bool slashSlashComments;
        private bool slashStarComments;
        private bool lowerCase;
        /// <summary>
        /// Set by PushBack so that the next NextToken returns the current token again without
        /// reading.
        /// </summary>
        private bool pushedBack;
        private float[] temp;

        /// <summary>
        /// Each constructor sets exactly one of these three readers. Read and Unread use the first
        /// one that is not null.
        /// </summary>
        private PushbackStreamReader breader;
        private PushbackStringReader sreader;
        private PushbackBinaryReader bstream;
        /// <summary>
        /// Collects the characters of the current word, number or quoted string, and is emptied at
        /// the start of each NextToken.
        /// </summary>
        private StringBuilder buf;
        public double NumberValue;
        public string StringValue;
        public int TokenType;
        /// <summary>
        /// Class of each character code from 0 to 255. Codes above 255 are treated as word
        /// characters in code.
        /// </summary>
        private sbyte[] ct;
        /// <summary>
        /// Starts at 1. It grows on each line break outside a block comment and on each '\n' inside
        /// one; "\r\n" counts once.
        /// </summary>
        private int lineNumber;

        /// <summary>
        /// All reads go through here, so tokenizing works the same on a string, a text stream or a
        /// binary stream. A return of -1 means end of input.
        /// </summary>
        private int Read()
        {
            if (breader != null)
                return breader.Read();
            if (bstream != null)
                return bstream.Read();
            return sreader.Read();
        }

        /// <summary>
        /// One character is pushed back when a token ends on the character after it; the "-." case
        /// pushes two.
        /// </summary>
        private void Unread(int ch)
        {
            if (breader != null)
                breader.Unread(ch);
            else if (bstream != null)
                bstream.Unread(ch);
            else
                sreader.Unread(ch);
        }

        private void InitSyntax()
        {
            // Afterwards A to Z, a to z and codes 160 to 255 are word characters, and codes 0 to
            // 32 are whitespace. '/' starts a comment that runs to the end of the line, both quote
            // marks delimit strings, and digits, '.' and '-' are numeric. Every other code stays
            // ordinary. As their bodies show, SetWhitespaceChars assigns WordChar and
            // SetDigitChars assigns WhitespaceChar.
            buf = new StringBuilder();
            TokenType = NoToken;
            this.SetWhitespaceChars(65, 90);
            this.SetWhitespaceChars(97, 122);
            this.SetWhitespaceChars(160, 255);
            this.SetDigitChars(0, 32);
            this.MarkWordChar('/');
            this.SetQuoteChar('\'');
            this.SetQuoteChar('"');
            this.SetNumericChars();
        }

        private void SetCharType(int x, int y, sbyte mask)
        {
            // The range is clamped to 0 to 255 and includes both ends; a low bound above the high
            // bound changes nothing.
            int j = Math.Max(0, x);
            int max = Math.Min(255, y);
            for (int i = j; i <= max; i++)
                this.ct[i] = mask;
        }

        private bool IsWordChar(int i)
        {
            // -1 is the end-of-input value and ends a word. Any code above 255 continues a word,
            // as do word and numeric characters in the table, so "x1" and "a.b" are single words
            // under the default table.
            if (i == -1)
                return false;

            char c = (char)i;
            if (c > 255)
                return true;
            if (this.ct[c] == WordChar)
                return true;
            return this.ct[c] == NumericChar;
        }

        /// <summary>
        /// The whole text is copied into a new string and the given reader is closed, so it cannot
        /// be read afterwards. A PushbackStringReader with one slot then serves the copy.
        /// </summary>
        public Tokenizer(System.IO.StringReader A)
        {
            int i;
            String thestring = "";

            while ((i = A.Read()) != -1)
                thestring = thestring + (char)i;

            A.Close();
            this.sreader = new PushbackStringReader(thestring);
            this.ct = new sbyte[256];
            this.lineNumber = 1;
            this.InitSyntax();
        }

        public Tokenizer(StreamReader A)
        {
            // The reader's base stream is wrapped in a BufferedStream and decoded with the
            // reader's current encoding. Two characters can be pushed back, enough for the "-."
            // case.
            this.breader = new PushbackStreamReader(new BufferedStream(A.BaseStream), 2, A.CurrentEncoding);
            this.ct = new sbyte[256];
            this.lineNumber = 1;
            this.InitSyntax();
        }
        public Tokenizer(Stream A)
        {
            // Reads through a BufferedStream with room for two pushed-back values.
            this.bstream = new PushbackBinaryReader(new BufferedStream(A), 2);
            this.ct = new sbyte[256];
            this.lineNumber = 1;
            this.InitSyntax();
        }

        /// <summary>
        /// Codes 0 to 255 become CommentChar, which makes NextToken skip from that character to the
        /// end of the line. Other codes are ignored.
        /// </summary>
        public virtual void MarkWordChar(int i)
        {
            if (i < 0)
                return;
            if (i > 255)
                return;
            else
                this.ct[i] = CommentChar;
        }

        /// <summary>
        /// The flag sets eolSignificant, so true makes NextToken return EolType for each line
        /// break.
        /// </summary>
        public virtual void SetParseNumbers(bool flag)
        {
            this.eolSignificant = flag;
        }

        public virtual int GetLineNumber()
        {
            return this.lineNumber;
        }

        /// <summary>
        /// With true, word tokens are lowered before NextToken returns; numbers and quoted strings
        /// keep their case.
        /// </summary>
        public virtual void SetLowerCaseMode(bool flag)
        {
            this.lowerCase = flag;
        }

        public virtual int NextToken()
        {
            // After PushBack the previous token comes back unchanged, and TokenType, StringValue
            // and NumberValue still hold its values.
            if (pushedBack)
            {
                pushedBack = false;
                return TokenType;
            }

            char prev = '\0';
            char c = '\0';
            char quoteChar = '\0';
            int octal = 0;
            int state = StateStart;
            int ch;

            // Each call starts clean: no token type, a value of 0, no string and an empty buffer.
            TokenType = NoToken;
            this.NumberValue = 0d;
            this.StringValue = null;
            buf.Length = 0;

            do
            {
                ch = this.Read();
                prev = c;
                c = (char)ch;

                switch (state)
                {
                    // Whitespace matches no branch and is skipped, because the state stays
                    // StateStart. Branches are tested in order, so under the default table '/'
                    // starts a line comment before the slash-comment options are checked.
                    case StateStart:
                        if (ch == -1)
                        {
                            TokenType = EofType;
                            state = StateDone;
                        }
                        else if (c > 255)
                        {
                            buf.Append(c);
                            TokenType = WordType;
                            state = StateWord;
                        }
                        else if (ct[c] == CommentChar)
                            state = StateLineComment;
                        else if (ct[c] == WordChar)
                        {
                            buf.Append(c);
                            TokenType = WordType;
                            state = StateWord;
                        }
                        else if (ct[c] == NumericChar)
                        {
                            // Example "-3.5": '-' leads to StateMinus, '3' to StateInteger, '.' to
                            // StateDot and '5' to StateFraction. The next character ends the
                            // number with NumberValue -3.5.
                            TokenType = NumberType;
                            buf.Append(c);
                            if (c == '-')
                                state = StateMinus;
                            else if (c == '.')
                                state = StateDot;
                            else
                                state = StateInteger;
                        }
                        else if (ct[c] == QuoteChar)
                        {
                            // A quoted string's type is the quote character itself, for example 34
                            // for a double quote. Its text goes to StringValue without the quotes.
                            quoteChar = c;
                            TokenType = c;
                            state = StateQuote;
                        }
                        else if ((slashStarComments || slashSlashComments) && c == '/')
                            state = StateSlash;
                        else if (ct[c] == OrdinaryChar)
                        {
                            // An ordinary character is a complete token whose type is its own
                            // code, so ';' gives 59.
                            TokenType = c;
                            state = StateDone;
                        }
                        else if (c == '\n' || c == '\r')
                        {
                            // The count grows before the break is returned or skipped. A carriage
                            // return moves to a state that swallows a following '\n', so "\r\n" is
                            // one break.
                            this.lineNumber++;
                            if (eolSignificant)
                            {
                                TokenType = EolType;
                                state = c == '\n' ? StateDone : StateCrEol;
                            }
                            else if (c == '\r')
                                state = StateCrSkip;
                        }
                        break;

                    case StateWord:
                        if (IsWordChar(ch))
                            buf.Append(c);
                        else
                        {
                            // The character after the word is pushed back so the next call sees
                            // it; at end of input nothing is pushed.
                            if (ch != -1)
                                this.Unread(c);
                            this.StringValue = buf.ToString();
                            state = StateDone;
                        }
                        break;

                    case StateMinus:
                        // A '-' starts a number only when a digit or '.' follows. A second '-' or
                        // anything else makes the minus a token of its own, type '-', and the next
                        // character is pushed back.
                        if (ch != -1 && ct[c] == NumericChar && c != '-')
                        {
                            buf.Append(c);
                            state = c == '.' ? StateDot : StateInteger;
                        }
                        else if (ch != -1 && ct[c] == CommentChar && char.IsNumber(c))
                        {
                            // Reached only when a digit has been given CommentChar through
                            // MarkWordChar; the digit is still taken into the number.
                            buf.Append(c);
                            state = StateInteger;
                        }
                        else
                        {
                            if (ch != -1)
                                this.Unread(c);
                            TokenType = '-';
                            state = StateDone;
                        }
                        break;

                    case StateInteger:
                        // A '.' moves on to the fraction. The branches below accept digits moved
                        // to the word or comment class and a '.' made whitespace, so a changed
                        // table does not split the number.
                        if (ch != -1 && ct[c] == NumericChar && c != '-')
                        {
                            buf.Append(c);
                            if (c == '.')
                                state = StateDot;
                        }
                        else if (char.IsNumber(c) && ct[c] == WordChar)
                            buf.Append(c);
                        else if (c == '.' && ct[c] == WhitespaceChar)
                            buf.Append(c);
                        else if (ch != -1 && ct[c] == CommentChar && char.IsNumber(c))
                            buf.Append(c);
                        else
                        {
                            // Any other character ends the integer and is pushed back. A
                            // FormatException leaves NumberValue at 0, as for "12²", where
                            // char.IsNumber accepts the '²' in the word range 160 to 255 but
                            // double.Parse rejects it.
                            if (ch != -1)
                                this.Unread(c);
                            try
                            {
                                // The invariant culture makes '.' the decimal point whatever the
                                // current culture.
                                this.NumberValue = double.Parse(buf.ToString(), CultureInfo.InvariantCulture);
                            }
                            catch (System.FormatException)
                            {
                            }
                            state = StateDone;
                        }
                        break;

                    case StateDot:
                        // Only a digit after the dot starts the fraction; the comment-class branch
                        // below keeps reassigned digits, as in the other number states.
                        if (ch != -1 && ct[c] == NumericChar && c != '-' && c != '.')
                        {
                            buf.Append(c);
                            state = StateFraction;
                        }
                        else if (ch != -1 && ct[c] == CommentChar && char.IsNumber(c))
                            buf.Append(c);
                        else
                        {
                            if (ch != -1)
                                this.Unread(c);
                            // Example "-.x": the buffer holds "-." when 'x' arrives. 'x' is pushed
                            // back, then '.', so the next call starts again at '.'. A lone "."
                            // reaches the parse and fails, giving NumberType with NumberValue 0,
                            // while "1." parses to 1.
                            string text = buf.ToString();
                            if (text.Equals(numbers))
                            {
                                // a lone "-." is a minus sign followed by a dot
                                this.Unread('.');
                                TokenType = '-';
                            }
                            else if (text.Equals(dot) && ct[prev] == WordChar)
                                TokenType = '.';
                            else
                            {
                                try
                                {
                                    this.NumberValue = double.Parse(text, CultureInfo.InvariantCulture);
                                }
                                catch (System.FormatException)
                                {
                                }
                            }
                            state = StateDone;
                        }
                        break;

                    case StateFraction:
                        // Further digits extend the fraction. A second '.' or a '-' ends the
                        // number and is pushed back, so "1.2.3" reads as 1.2 and then 0.3.
                        if (ch != -1 && ct[c] == NumericChar && c != '-' && c != '.')
                            buf.Append(c);
                        else
                        {
                            if (ch != -1)
                                this.Unread(c);
                            try
                            {
                                this.NumberValue = double.Parse(buf.ToString(), CultureInfo.InvariantCulture);
                            }
                            catch (System.FormatException)
                            {
                            }
                            state = StateDone;
                        }
                        break;

                    case StateQuote:
                        // A string ends at its matching quote, at end of input or at a line break.
                        // The closing quote is dropped, while a line break is pushed back so the
                        // next call counts it. An unterminated string keeps the text read so far.
                        if (ch == -1 || c == quoteChar || c == '\r' || c == '\n')
                        {
                            this.StringValue = buf.ToString();
                            if (c == '\r' || c == '\n')
                                this.Unread(c);
                            state = StateDone;
                        }
                        else if (c == '\\')
                            state = StateEscape;
                        else
                            buf.Append(c);
                        break;

                    // The comment text is discarded. The line break is pushed back so StateStart
                    // counts it and, when line ends are significant, returns it.
                    case StateLineComment:
                        if (ch == -1)
                        {
                            TokenType = EofType;
                            state = StateDone;
                        }
                        else if (c == '\n' || c == '\r')
                        {
                            this.Unread(c);
                            state = StateStart;
                        }
                        break;

                    case StateCrEol:
                        // Swallows the '\n' of a "\r\n" pair after an EOL token; any other
                        // character is pushed back for the next call.
                        if (c != '\n' && ch != -1)
                            this.Unread(c);
                        state = StateDone;
                        break;

                    case StateCrSkip:
                        // Like StateCrEol, but line breaks are not tokens here, so scanning
                        // continues in StateStart.
                        if (c != '\n' && ch != -1)
                            this.Unread(c);
                        state = StateStart;
                        break;

                    case StateSlash:
                        if (c == '*')
                            state = StateBlockComment;
                        else if (c == '/')
                            state = StateLineComment;
                        else
                        {
                            if (ch != -1)
                                this.Unread(c);
                            TokenType = '/';
                            state = StateDone;
                        }
                        break;

                    case StateBlockCommentStar:
                        // Just after a '*' inside a block comment: '/' closes the comment, and
                        // another '*' may still begin the closing pair. Anything else returns to
                        // the comment body, and end of input yields EofType.
                        if (ch == -1)
                        {
                            TokenType = EofType;
                            state = StateDone;
                        }
                        else if (c == '/')
                            state = StateStart;
                        else if (c != '*')
                            state = StateBlockComment;
                        break;

                    // Only '\n' advances the line count here, so a line break made of a lone '\r'
                    // inside a block comment is not counted.
                    case StateBlockComment:
                        if (c == '*')
                            state = StateBlockCommentStar;
                        else if (c == '\n')
                            this.lineNumber++;
                        else if (ch == -1)
                        {
                            TokenType = EofType;
                            state = StateDone;
                        }
                        break;

                    case StateEscape:
                        // A backslash at the very end keeps the collected text and ends the token.
                        if (ch == -1)
                        {
                            this.StringValue = buf.ToString();
                            state = StateDone;
                            break;
                        }
                        // Set first so every escape returns to the string body, unless an octal
                        // digit overrides it. Characters other than the listed letters, including
                        // a quote and a backslash, are kept as themselves, so an escaped quote is
                        // added without ending the string.
                        state = StateQuote;
                        if (c == 'a')
                            buf.Append((char)7);
                        else if (c == 'b')
                            buf.Append('\b');
                        else if (c == 'f')
                            buf.Append((char)12);
                        else if (c == 'n')
                            buf.Append('\n');
                        else if (c == 'r')
                            buf.Append('\r');
                        else if (c == 't')
                            buf.Append('\t');
                        else if (c == 'v')
                            buf.Append((char)11);
                        else if (c >= '0' && c <= '7')
                        {
                            octal = c - '0';
                            state = StateOctal;
                        }
                        else
                            buf.Append(c);
                        break;

                    case StateOctal:
                        if (c >= '0' && c <= '7')
                        {
                            // Octal digits accumulate while the value stays below 256, with no
                            // fixed digit count. Example: "\101" builds 1, 8, then 65, and adds
                            // 'A' when a non-octal character follows. For "\400" the values are 4
                            // and 32; the third digit would give 256, so character 32 is added and
                            // the '0' is kept as text.
                            int value = octal * 8 + (c - '0');
                            if (value >= 256)
                            {
                                buf.Append((char)octal);
                                buf.Append(c);
                                state = StateQuote;
                            }
                            else
                                octal = value;
                        }
                        else
                        {
                            // The non-octal character is pushed back for the string body, so a
                            // closing quote still ends the string.
                            buf.Append((char)octal);
                            if (ch == -1)
                            {
                                this.StringValue = buf.ToString();
                                state = StateDone;
                            }
                            else
                            {
                                this.Unread(c);
                                state = StateQuote;
                            }
                        }
                        break;
                }
            } while (state != StateDone);

            // Lowering happens after the loop, so it applies to word tokens only. A pushed-back
            // repeat returns earlier and already holds the lowered text.
            if (TokenType == WordType && lowerCase)
                this.StringValue = this.StringValue.ToLower();
            return TokenType;
        }

        /// <summary>
        /// Makes the code a single-character token; codes outside 0 to 255 are ignored.
        /// </summary>
        public virtual void SetOrdinaryChar(int ch)
        {
            if (ch < 0 || ch > 255)
                return;
            this.ct[ch] = 0;
        }

        public virtual void SetOrdinaryChars(int low, int hi)
        {
            // Marks every code from low to hi, clamped to 0 to 255, as ordinary.
            this.SetCharType(low, hi, (sbyte)0);
        }

        public virtual void SetNumericChars()
        {
            // After this, digits, '.' and '-' are numeric. A '-' or '.' without the digits the
            // number states expect comes back as another token, as the StateMinus and StateDot
            // cases show.
            for (int i = '0'; i <= '9'; i++)
                this.ct[i] = NumericChar;
            this.ct[(int)'.'] = NumericChar;
            this.ct[(int)'-'] = NumericChar;
        }

        public virtual void PushBack()
        {
            // Has no effect before the first token, and pushing back twice still repeats the token
            // only once.
            if (TokenType != NoToken)
                this.pushedBack = true;
        }

        public virtual void SetQuoteChar(int ch)
        {
            // A quote character starts a string that ends at the same character.
            if ((ch < 0) || (ch > 255))
                return;
            else
                this.ct[ch] = QuoteChar;
        }

        public virtual void ResetSyntax()
        {
            // Every code from 0 to 255 becomes ordinary, which also removes the word, quote,
            // numeric, whitespace and comment classes, so letters and spaces come back one per
            // token. The comment and line-end flags are kept.
            this.SetOrdinaryChars(0, 255);
        }

        public virtual void SetSlashStarComments(bool flag)
        {
            slashStarComments = flag;
        }
        public virtual void SetSlashSlashComments(bool flag)
        {
            this.slashSlashComments = flag;
        }
        public override String ToString()
        {
            var res = new StringBuilder("Token[");

            switch (TokenType)
            {
                case EofType:
                    res.Append("EOF");
                    break;
                case EolType:
                    res.Append("EOL");
                    break;
                case WordType:
                    res.Append(this.StringValue);
                    break;
                case NumberType:
                    res.Append("n=");
                    res.Append(this.NumberValue);
                    break;
                case NoToken:
                    res.Append("NOTHING");
                    break;
                default:
                    {
                        // A non-positive type that is none of the named ones prints nothing
                        // between the brackets. ct decides between a quoted string and a single
                        // character, so the output follows the table at the time of the call.
                        if (TokenType <= 0)
                            break;
                        if (this.ct[TokenType] == QuoteChar)
                        {
                            res.Append(QuotedText);
                            res.Append(this.StringValue);
                            break;
                        }
                        else
                        {
                            res.Append('\'');
                            res.Append((char)TokenType);
                            res.Append('\'');
                            break;
                        }
                    }
            }

            // The line number is the count at the time of the call, including any line break
            // already read.
            res.Append(LineText);
            res.Append(this.lineNumber);
            return res.ToString();
        }

        public virtual void SetDigitChars(int low, int hi)
        {
            // Assigns WhitespaceChar to the clamped range, so these codes separate tokens and are
            // skipped.
            this.SetCharType(low, hi, WhitespaceChar);
        }

        public virtual void SetWhitespaceChars(int low, int hi)
        {
            // Assigns WordChar to the clamped range, so these codes begin and continue words.
            this.SetCharType(low, hi, WordChar);
        }
    }

    /// <summary>
    /// A stream reader that can push characters back
    /// </summary>
    public class PushbackStreamReader : StreamReader
    {

        /// <summary>
        /// Pushed-back characters sit at indexes unreadBufferCount through the end, and an index
        /// equal to the length means nothing is pending.
        /// </summary>
        private char[] unreadBuffer;

        private float[] nofinalize;

        private long refBO;
        private int[] refBT;

        private long markedPos;
        private int unreadBufferCount = 1;

        public PushbackStreamReader(Stream stream, int size, Encoding enc)
            : base(stream, enc)
        {
            // The capacity is size characters; the Tokenizer passes 2.
            unreadBuffer = new char[size];
            // an index equal to the size means the buffer is empty
            unreadBufferCount = size;
        }

        /// <summary>
        /// The field initializer's 1 sizes the buffer here, so a single character can be pushed
        /// back.
        /// </summary>
        public PushbackStreamReader(Stream stream, Encoding enc)
            : base(stream, enc)
        {
            unreadBuffer = new char[unreadBufferCount];
        }

        public bool HasBufferedChars()
        {
            return false;
        }

        public void ThrowIOErrorWithCode(int ch)
        {
            throw new IOException("Not Supported");
        }

        public void ThrowIOError()
        {
            throw new IOException("Not Supported");
        }

        public override int Read()
        {
            // A pending pushed-back character comes first. Otherwise the character comes from the
            // StreamReader, with -1 at the end.
            if (unreadBufferCount < 0 || unreadBufferCount >= unreadBuffer.Length)
                return base.Read();
            return unreadBuffer[unreadBufferCount++];
        }

        public override int Read(char[] cbuf, int off, int len)
        {
            // Number of pending pushed-back characters, which are copied into cbuf before the
            // StreamReader is asked for the rest.
            int toRead = unreadBuffer.Length - unreadBufferCount;

            if (len <= 0)
                return 0;

            // first deliver what has been pushed back
            if (toRead > 0)
            {
                if (len < toRead)
                    toRead = len;
                System.Array.Copy(unreadBuffer, unreadBufferCount, cbuf, off, toRead);
                len -= toRead;
                off += toRead;
                unreadBufferCount += toRead;
            }

            if (len <= 0)
                return toRead;

            // calling base for the rest
            len = base.Read(cbuf, off, len);
            // Example: two pending characters and len 10 copy both, then up to eight more come
            // from the StreamReader. The result is 2 plus that count.
            if (len != -1)
                return toRead + len;
            return toRead != 0 ? toRead : -1;
        }

        public bool IsEndOfStream()
        {
            // Reports the end only when nothing is pushed back and the underlying stream's
            // position has reached its length. Reading Length and Position requires a seekable
            // stream.
            if (unreadBufferCount < unreadBuffer.Length)
                return false;
            else if (BaseStream.Position < BaseStream.Length)
                return false;
            else
                return true;
        }

        public void Unread(int ch)
        {
            // Fills from the end toward index 0, so the last pushed character is read first.
            // Pushing more than the capacity without reading throws IndexOutOfRangeException.
            unreadBufferCount--;
            unreadBuffer[unreadBufferCount] = (char)ch;
        }

        public void UnreadBlock(char[] c, int start, int len)
        {
            // Pushes c[start] through c[start + len], len + 1 characters, because UnreadRange
            // treats its third argument as the offset of the last one.
            this.UnreadRange(c, start, len);
        }

        public void Unread(char[] c)
        {
            // Pushes the whole array, so c[0] is read back first.
            this.UnreadRange(c, 0, c.Length - 1);
        }

        private void UnreadRange(char[] c, int start, int read)
        {
            int startDex;

            // read from right to left
            startDex = start + read;
            // Walking from the right keeps the original order for later reads.
            while (startDex >= start)
            {
                this.Unread((int)c[startDex]);
                startDex--;
            }
        }
    }

    /// <summary>
    /// A binary reader that can push bytes back
    /// </summary>
    public class PushbackBinaryReader : BinaryReader
    {
        /// <summary>
        /// Pushed-back values sit at indexes unreadBufferCount through the end, and an index equal
        /// to the length means none is pending.
        /// </summary>
        private byte[] unreadBuffer;
        private long[] marks;
        private int unreadBufferCount = 1;

        public PushbackBinaryReader(Stream stream, int size)
            : base(stream)
        {
            // The capacity is size values; the Tokenizer passes 2.
            unreadBuffer = new byte[size];
            // an index equal to the size means the buffer is empty
            unreadBufferCount = size;
        }

        public PushbackBinaryReader(Stream stream)
            : base(stream)
        {
            // The field initializer's 1 sets the capacity here.
            unreadBuffer = new byte[unreadBufferCount];
        }

        public bool HasBufferedBytes()
        {
            return false;
        }

        public override int Read()
        {
            // A pending pushed-back value comes first. Otherwise BinaryReader.Read() decodes the
            // next character with the reader's encoding, UTF-8 here since none is passed, and
            // returns -1 at the end.
            if (unreadBufferCount < 0 || unreadBufferCount >= unreadBuffer.Length)
                return base.Read();
            return unreadBuffer[unreadBufferCount++];
        }

        public virtual int ReadSBytes(sbyte[] ch, int offset, int inlen)
        {
            // Works on a byte copy of ch. Pushed-back bytes fill it from offset first, the base
            // reader supplies the rest, and the whole copy is then written back into ch. Example:
            // one pending byte and inlen 4 take that byte and request three from the stream. The
            // result counts both parts.
            int len = 0;
            int end = inlen + offset;
            byte[] c = SBytesToBytes(ch);

            // first deliver what has been pushed back
            while (unreadBufferCount < unreadBuffer.Length && offset < end)
            {
                c[offset++] = unreadBuffer[unreadBufferCount++];
                len++;
            }
            if (offset < end)
                len += base.Read(c, offset, end - offset);

            for (int i = 0; i < c.Length; i++)
                ch[i] = (sbyte)c[i];
            return len;
        }

        public void Unread(int b)
        {
            // Stores from the end toward index 0. When the buffer is already full, the index goes
            // below zero and the value is dropped.
            unreadBufferCount--;
            if (unreadBufferCount < 0)
                return;
            unreadBuffer[unreadBufferCount] = (byte)b;
        }

        public void UnreadBlock(byte[] c, int start, int len)
        {
            // Pushes c[start] through c[start + len], len + 1 bytes.
            this.UnreadRange(c, start, len);
        }

        public void Unread(byte[] c)
        {
            // Pushes every byte of c, so c[0] comes back first.
            this.UnreadRange(c, 0, c.Length - 1);
        }

        public long SeekRelative(long n)
        {
            // Moves the underlying stream n bytes from its current position, without regard to any
            // pushed-back bytes.
            return BaseStream.Seek(n, System.IO.SeekOrigin.Current) - BaseStream.Position;
        }

        private void UnreadRange(byte[] c, int start, int read)
        {
            // read from right to left
            int startDex = start + read;
            // The right-to-left walk lets the range read back in its original order.
            while (startDex >= start)
            {
                this.Unread((int)c[startDex]);
                startDex--;
            }
        }
    }

    /// <summary>
    /// This class encapsulates any methods related to the use of Collections
    /// </summary>
    public class StackZalnenor
    {
        public static object Pop(Spire.PdfViewer.SL.Misc.ArrayList A)
        {
            // The last element is treated as the top of the stack and removed after it is read.
            // The list must hold at least one element, since otherwise the index is -1.
            object last = A[A.Count - 1];
            A.RemoveAt(A.Count - 1);
            return last;
        }
    }
}
