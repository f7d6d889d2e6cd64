using System;
using System.IO;
using System.Text;

/// <summary>
/// Reads characters from a text source, splitting characters above 255 into their encoded bytes
/// </summary>
internal class EncodedTextReader: IDisposable {
	// Private reader;
	private TextReader reader;
	
	// Reader was handed in from outside and must not be disposed here
	private bool leaveOpen;

	// Encoding object
	private Encoding encoding;
	
	/// <summary>
	/// Constructor with specific encoding
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="sourceEncoding"></param>
	public EncodedTextReader(Stream stream, Encoding sourceEncoding) {
        // May be null here; the Encoding property then supplies code page 1252. StreamReader is
        // also told to detect byte order marks, so a marked stream is decoded by its mark, while
        // splitting still uses this encoding.
        encoding = sourceEncoding;
		
		// Start reader
		reader = new StreamReader(stream, Encoding, true);
	}
	
	/// <summary>
	/// Text reader constructor
	/// </summary>
	/// <param name="textReader"></param>
	public EncodedTextReader(TextReader textReader) {
		// Just assign it
		reader = textReader;
		
		// The caller owns this reader
		leaveOpen = true;
	}
	
	/// <summary>
	/// Disposes this object
	/// </summary>
	public void Dispose() {
		// Only dispose in case we're using internal reader
		if (reader != null && !leaveOpen) {
			// Runs only for a reader this class built from a stream. Setting it to null afterwards
			// makes a second Dispose do nothing.
			reader.Close();
			reader.Dispose();
			reader = null;
		}
	}
	
	/// <summary>
	/// Gets the current character
	/// </summary>
	/// <returns></returns>
	public char ReadChar() {
		// A character that encodes to two bytes comes back over two calls: the first byte now, the
		// second on the next call. A single-byte or other-length encoding is returned as the
		// character itself.
		char character;
		
		// A byte left over from a preceding double byte character comes first
        if (pendingChar.HasValue) {
			// This byte was held back before the reader advanced, so it must be returned before
			// anything new is read.
			character = (char)pendingChar.Value;
			
			// Invalidate second read
			pendingChar = null;
			
			return character;
		}
		
		// Get char now
		character = (char)reader.Read();
		
		// Special things for >Ln
		if (character > 255) {
			// Break down into bytes
			byte[] bytes = Encoding.GetBytes(new char [] { character });
			
			// Is it really a dbl byte?
			if (bytes.Length == 2) {
				// Set up first
				character = (char)bytes[0];
				
				// The second to be returned on next execution
				pendingChar = bytes[1];
			}
		}
		
		// Return next from reader next
		return character;
	}
	
	/// <summary>
	/// Gets the next character without advancing the reader
	/// </summary>
	/// <returns></returns>
	public char PeekChar() {
		// Peeking never clears pendingChar, so the next ReadChar still returns the same value.
		int value;
        // A byte left over from a preceding double byte character comes first
		if (pendingChar.HasValue)
			value = pendingChar.Value;
		else
			value = reader.Peek();
		
		// Get char now
		char character = (char)value;
		
		// Special things for >Ln
		if (character > 255) {
			// Break down into bytes
			byte[] bytes = Encoding.GetBytes(new char [] { character });
			
			// Is it really a dbl byte?
			if (bytes.Length == 2) {
				// Set up first
				character = (char)bytes[0];
			}
		}
		
		// Return next from reader next
		return character;
	}
	
	/// <summary>
	/// Reads the text up to the next closing brace, which is kept for the next read
	/// </summary>
	/// <returns></returns>
	public string ReadLine() {
		// Build whole string
		StringBuilder builder = new StringBuilder();
		
		// Next char
		int next;
		
		// Loop till a closing brace or the end; a value left over from an earlier read comes first
		while ((next = pendingChar ?? reader.Read()) > -1) {
			pendingChar = null;
			// Closing brace ends the run and is returned by the next read
			if (next == 125) {
				// 125 is '}'. Storing it in pendingChar makes the next ReadChar or PeekChar return
				// the brace instead of reading past it.
				pendingChar = next;
				break;
			}
			
			// Append
			builder.Append((char)next);
		}
		
		// Done
		return builder.ToString();
	}
	
	// Encoding object
	public Encoding Encoding {
		// Read from set value
		get {
			// The encoding is created only on first use and then kept.
			if (encoding == null)
				encoding = Encoding.GetEncoding(1252);
			
			// Return encoding
			return encoding;
		}
	}

    // Skipped read
    int? pendingChar = null;

    /// <summary>
    /// Gets a value indicating whether the End Of Stream has been reached
    /// </summary>
    public bool IsAtEnd
    {
        get
        {
            // Both pendingChar and the underlying reader are checked here.
            return !pendingChar.HasValue && reader.Peek() == -1;
        }
    }
}
