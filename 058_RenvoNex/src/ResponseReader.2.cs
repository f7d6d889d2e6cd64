/*
 * Parses POP3-style status replies and multi-line listings from a buffered stream, byte by byte,
 * into CommandResponse objects. CreateRequest makes one QueryCommand2 current and resets the
 * decoder to Idle, and every read method ignores any other request. DecodeBytes is a state machine
 * shared by the blocking readers (ReadResponseLines, ReadInto, Release) and by the nested
 * AsyncReadOperation, which loops over BeginRead and EndRead. Bytes read past the end of a line or
 * reply are handed back to the transport through wkx so the next read sees them. m_eState and
 * m_eProtocol persist between calls, so one reply may span many reads.
 */
using System;
using System.IO;
using System.Threading;
using System.Net.Sockets;
using System.Text;
using System.Collections;

// Pop data from BufferedStreamReader, parse into response messages delimited by CRLF.
internal class ResponseReader
{
	// -=< Private >=------------------------------------------------
    private const int cbBuffer = 256;

    private BufferedStreamReader m_ioPOP;
    /// <summary>
    /// Scratch buffers of cbBuffer entries, allocated on first read and then reused;
    /// m_acParsedBuffer mirrors m_acBuffer index for index.
    /// </summary>
    private byte[] m_acBuffer;
    private char[] m_acParsedBuffer;
    /// <summary>
    /// The only request whose reads are served; replaced by CreateRequest and cleared by Release.
    /// </summary>
    private QueryCommand2 m_response;

    /// <summary>
    /// Decoder state carried across DecodeBytes calls; Complete means the current reply has been
    /// fully consumed.
    /// </summary>
    private ReadState m_eState;
    /// <summary>
    /// Set from the status indicator: Positive after '+O', Continuation after '+ ', Negative after
    /// '-'.
    /// </summary>
    private TripleState m_eProtocol;
    private string m_userName;
    // -=< Internal >=-----------------------------------------------
	internal ResponseReader (System.IO.Stream stream)
	{
		m_ioPOP = new BufferedStreamReader(stream);
	}
        
    internal QueryCommand2 CurrentRequest
    {
        get
        {
            return(m_response);
        }
    }
        
    internal TripleState ResponseKind
    {
        get
        {
            return(m_eProtocol);
        }
        set
        {
            m_eProtocol = value;
        }
    }

    internal BufferedStreamReader Transport
	{
		get
		{
			return(m_ioPOP);
		}
	}

	internal ReadState State
	{
	    get
	    {
	        return(m_eState);
	    }
	    set
	    {
	        m_eState = value;
	    }
	}

    /// <summary>
    /// Starts an asynchronous read in multi-line mode that collects one CommandResponse per line
    /// until the reply ends; EndRequest returns them.
    /// </summary>
    internal IAsyncResult BeginRequest (QueryCommand2 response, AsyncCallback callback, Object asyncState)
    {
        AsyncReadOperation ar = new AsyncReadOperation ( this, callback, asyncState);
        ar.StartOperation (response);
        return(ar);
    }

    /// <summary>
    /// Passes the blocking flag, so the operation stops at the end of the status line, or as soon
    /// as a chunk holds no '+' or '-'.
    /// </summary>
    internal IAsyncResult BeginReadLines (QueryCommand2 response, AsyncCallback callback, Object asyncState)
    {
        AsyncReadOperation ar = new AsyncReadOperation ( this, callback, asyncState, true);
        ar.StartOperation (response);
        return(ar);
    }
    
    /// <summary>
    /// Drains the rest of the current reply so the stream sits at the start of the next one, then
    /// drops the request. ReadInto returns 0 once the state reaches Complete, which ends the loop.
    /// </summary>
    internal void Release (QueryCommand2 response)
    {
		if (m_response != response)
		{
		    return;
		}
		if (m_eState != ReadState.Complete)
		{
		    if (m_acBuffer == null) 		m_acBuffer = new byte[cbBuffer];
		    while (ReadInto(response, m_acBuffer, 0, m_acBuffer.Length) != 0)
		    {
		    }
		}
		m_response = null;
    }

    internal CommandResponse [] EndRequest (IAsyncResult result)
    {
        return(AsyncReadOperation.EndOperation(result));
    }
    
    internal CommandResponse EndResponse (IAsyncResult result)
    {
        CommandResponse[] r = AsyncReadOperation.EndOperation(result);
        // Yields the first response, or null when the operation collected none.
        if ((r != null) && (r.Length > 0))	return(r [0]);
        return(null);
    }
    
    internal QueryCommand2 CreateRequest (string path)
    {
        if (m_response != null)
        {
            m_response.Fetch();
        }
        // Resetting to Idle makes DecodeBytes look for a new status indicator.
        m_eState = ReadState.Idle;
        m_response = new QueryCommand2(this);
        m_response.CommandText = path;
        return(m_response);
    }
     
    /// <summary>
    /// Advances the state machine over count bytes from offset and returns how many belong to the
    /// current line or reply; any rest belongs to what follows. A count of zero or less throws
    /// Pop3Exception, which is how a Read that returns 0 surfaces. Example, singleLine true, bytes
    /// "+OK 1\r\n+X": '+' gives Reading, 'O' gives BufferFull, '\r' gives Terminator, '\n' gives
    /// Complete, then the second '+' meets Complete and 7 is returned.
    /// </summary>
    internal int DecodeBytes (byte[] read, int offset, int count, bool singleLine)
    {
        if (count <= 0)
        {
            throw new Pop3Exception();
        }
        int c = 0;
        int i = offset;
        char ch = '\0';

		for ( ; i < offset + count; c++, i++) 
		{
		    // Each byte becomes a char with the same code; no text encoding is applied.
		    ch = (char) read[i];
			switch(m_eState) 
			{
		        case ReadState.Idle:
				    // Bytes before '+' or '-' are skipped but still counted as consumed.
				    if (ch=='-')
				    {
				        m_eState = ReadState.ReadingBody;
				    }
				    else if (ch=='+')
				    {
				        m_eState = ReadState.Reading;
				    }
				    break;
				
		        case ReadState.Reading:
				    // 'O' in either case gives a positive reply and a space a continuation; any
				    // other byte leaves the state alone, so the next byte is tested the same way.
				    if (char.ToUpper(ch) == 'O')
				    {
				        m_eProtocol = TripleState.Positive;
				        m_eState = ReadState.BufferFull;
				    }
				    else if (ch == ' ')
				    {
				        m_eProtocol = TripleState.Continuation;
				        m_eState = ReadState.Dot;
				    }
				    break;
			
		        case ReadState.ReadingBody:
				    // Whatever byte follows '-' marks the reply negative; the rest of the line is
				    // then read as text.
				    m_eProtocol = TripleState.Negative;
				    m_eState = ReadState.BufferFull;
				    break;
			
		        case ReadState.LineComplete:
				    // Start of a listing line: a leading '.' may be the terminator and a bare CR
				    // is an empty line.
				    if (ch == '.')
				    {
				        m_eState = ReadState.Ended;
				    }
				    else if (ch == '\r')
				    {
				        m_eState = ReadState.Terminator;
				    }
				    else
				    {
				        m_eState = ReadState.BufferFull;
				    }
				    break;
			
		        case ReadState.BufferFull:
				    if (ch == '\r')
				    {
				        m_eState = ReadState.Terminator;
				    }
				    else
				    {
				        m_eState = ReadState.BufferFull;
				    }
				    break;
			
		        case ReadState.Terminator:
				    // The byte after CR, normally LF, is consumed here. In multi-line mode a
				    // non-negative reply returns right after it so the caller can emit the line;
				    // single-line mode or a negative reply ends the reply.
				    if (singleLine)
				    {
				        m_eState = ReadState.Complete;
				    }
				    else if (m_eProtocol != TripleState.Negative)
				    {
				        m_eState = ReadState.LineComplete;
				        // Counts the LF, which the loop increment would otherwise have added.
				        c++;
				        return(c);
				    }
				    else
				    {
				        m_eState = ReadState.Complete;
				    }
				    break;
			
		        case ReadState.Dot:
				    // Continuation text runs until CR LF ends the reply; CR followed by any other
				    // byte returns to Dot.
				    if (ch == '\r')
				    {
				        m_eState = ReadState.Stopped;
				    }
				    else
				    {
				        m_eState = ReadState.Dot;
				    }
				    break;
			
		        case ReadState.Stopped:
				    if (ch == '\n')
				    {
				        m_eState = ReadState.Complete;
				    }
				    else
				    {
				        m_eState = ReadState.Dot;
				    }
				    break;
			
		        case ReadState.Ended:
				    // '.' then CR LF ends the listing; '.' followed by anything else is treated as
				    // an ordinary data line.
				    if (ch == '\r')
				    {
				        m_eState = ReadState.Pending;
				    }
				    else
				    {
				        m_eState = ReadState.BufferFull;
				    }
				    break;
			
		        case ReadState.Pending:
				    if (ch == '\n')
				    {
				        m_eState = ReadState.Complete;
				    }
				    else
				    {
				        m_eState = ReadState.BufferFull;
				    }
				    break;
			
		        case ReadState.Complete:
				    // Returns without counting this byte, leaving it for the next reply.
				    return(c);
				
				default:
				    break;
                
			}
    	}
	    return(c);
    }

    /// <summary>
    /// Reads up to count raw bytes for the current request and keeps only those up to the end of
    /// the current line or reply. Returns 0 for a zero count, another request or a finished reply.
    /// </summary>
    internal int ReadInto (QueryCommand2 response, byte[] read, int offset, int count)
    {
        if ((count == 0) || (m_response != response) || (m_eState == ReadState.Complete))
        {
            return(0);
        }
        int c = m_ioPOP.Read(read, offset, count);
        int available = DecodeBytes(read, offset, c, false);
        if (available < c)
        {
            // Returns the undecoded tail to the transport so it is read again later.
            m_ioPOP.wkx(read, offset + available, c - available);
        }
        return(available);
    }
    
    internal CommandResponse Receive (QueryCommand2 response)
    {
        // Single-line mode reads only the status line; the request's CommandText travels into the
        // response.
        CommandResponse [] arr = ReadResponseLines(response, true, response.CommandText);
        if ((arr != null) && (arr.Length > 0))	return(arr [0]);
	    return(null);
    }
    
    internal CommandResponse [] ReadResponses (QueryCommand2 response, string text)
    {
        return(ReadResponseLines(response, false, text));
    }
    
    /// <summary>
    /// Blocking reader: each finished line becomes a CommandResponse without its CR LF. In
    /// multi-line mode the terminating "." line also becomes the last entry, since the buffer holds
    /// ".\r\n" when Complete is reached.
    /// </summary>
    internal CommandResponse [] ReadResponseLines (QueryCommand2 response, bool singleLine, string text)
    {
        if ((response != m_response) || (m_eState == ReadState.Complete))
        {
            return(new CommandResponse[0]);
        }
	    if (m_acBuffer == null) 		m_acBuffer = new byte[cbBuffer];
	    if (m_acParsedBuffer == null) 	m_acParsedBuffer = new char[cbBuffer];
        StringBuilder buffer = new StringBuilder(); ArrayList list = new ArrayList();
        // With no text and a NetworkStream underneath, polls DataAvailable every 10 ms up to 1000
        // times, about ten seconds, and throws Pop3Exception if nothing arrived.
        if ((text == null) && (m_ioPOP.zj().GetType().FullName == "System.Net.Sockets.NetworkStream"))
        {
            NetworkStream network = m_ioPOP.zj() as NetworkStream;
            for (int wait = 0; wait < 1000; wait++)
            {
                Thread.Sleep(10);
                if (network.DataAvailable)
                {
                    break;
                }
            }
            if (!network.DataAvailable)
            {
                throw new Pop3Exception();
            }
        }
        int number = 0;
        int offset = 0;
	    while (true)
	    {
	        // A new chunk is read only once the previous one is used up; a DecodeBytes return at a
	        // line end leaves the rest for the next pass.
	        if (offset == number)
	        {
			    // read some data into buffer.
			    number = m_ioPOP.Read(m_acBuffer, 0, m_acBuffer.Length);
			    offset = 0;
	        }
			int cbParsed = DecodeBytes(m_acBuffer, offset, number - offset, singleLine); 
			// Copies into the same indices so Append can use the same offset and count.
			for (int i = offset; i < offset + cbParsed; i++)
			{
			    m_acParsedBuffer[i] = (char)m_acBuffer[i];
			}
			buffer.Append(m_acParsedBuffer, offset, cbParsed);
			offset+=cbParsed;
			if (m_eState == ReadState.LineComplete)
			{
			    // Length - 2 drops the CR LF that DecodeBytes counted as part of the line.
			    list.Add(new CommandResponse(text, m_eProtocol, buffer.ToString(0, buffer.Length -2)));
			    if (singleLine)
			    {
					// write unused bytes back to buffer
					// for next read
			        m_ioPOP.wkx(m_acBuffer, offset, number - offset);
			        return((CommandResponse[])list.ToArray(typeof(CommandResponse)));
			    }
			    buffer = new StringBuilder();
			}
			else if (m_eState == ReadState.Complete)
			{
			    list.Add(new CommandResponse(text, m_eProtocol, buffer.ToString(0, buffer.Length -2)));
				// write unused bytes back to buffer
				// for next read
			    m_ioPOP.wkx(m_acBuffer, offset, number - offset);
			    return((CommandResponse[])list.ToArray(typeof(CommandResponse)));
			}
        }
    }

    /// <summary>
    /// Asynchronous counterpart of ReadResponseLines: Read issues BeginRead calls, Parse decodes
    /// each chunk, and ReadCompleted resumes the loop for reads that finish later. Responses
    /// accumulate in m_list, which EndOperation returns after completion.
    /// </summary>
    private class AsyncReadOperation : AsyncOperationResult
    {
        private StringBuilder m_buffer;
        private ArrayList m_list;
        
        private ResponseReader m_pop;
     
        /// <summary>
        /// One delegate for all operations; each operation passes itself as the async state.
        /// </summary>
        private static System.AsyncCallback m_AsyncCallback;
        private int read;
        private int available;
        private bool m_blocking;
        
        static AsyncReadOperation ()
        {
            m_AsyncCallback = new AsyncCallback(ReadCompleted);
        }

        internal AsyncReadOperation (ResponseReader pop, AsyncCallback callback, Object asyncState) : base (null, asyncState, callback)
        {
            m_pop = pop;
        }

        internal AsyncReadOperation (ResponseReader pop, AsyncCallback callback, Object asyncState, bool blocking) : base (null, asyncState, callback)
        {
    	    m_blocking = blocking;
            m_pop = pop;
        }
       
        internal void StartOperation (QueryCommand2 response)
        {
            // A non-current request or an already finished reply completes at once with an empty
            // list.
            if ((m_pop.m_response != response) || (m_pop.m_eState == ReadState.Complete))
            {
                m_list = new ArrayList();
                Complete();
                return;
            }
    	    if (m_pop.m_acBuffer == null) 		m_pop.m_acBuffer = new byte[cbBuffer];
    	    if (m_pop.m_acParsedBuffer == null) 	m_pop.m_acParsedBuffer = new char[cbBuffer];
    	    m_buffer = new StringBuilder();
    	    m_list = new ArrayList();
            Read();
        }
        
        internal static CommandResponse [] EndOperation (IAsyncResult result)
        {
            AsyncReadOperation ar = (AsyncReadOperation) result;
            // Blocks until Complete or CompleteWithResult has been called.
            ar.WaitForCompletion();
            return((CommandResponse[])ar.m_list.ToArray(typeof(CommandResponse)));
        }

        //Main event driver (the loop)
        private void Read ()
        {
            // Reads that finish synchronously are parsed here and the next read is issued while
            // Parse returns true; otherwise the method returns and ReadCompleted carries on when
            // the read finishes.
            while (true)
            {
                IAsyncResult result = m_pop.m_ioPOP.BeginRead(m_pop.m_acBuffer, 0, m_pop.m_acBuffer.Length, m_AsyncCallback, this);
                if (result.CompletedSynchronously)
                {
                    read = m_pop.m_ioPOP.EndRead(result);
                    if (Parse())	continue; // parse and process the read, complete op if necessary
                }
                return;
            }
        }
        
        private bool Parse ()
        {
            // Zero bytes means the stream closed before the reply ended.
            if (read == 0)
            {
                throw new IOException(string.Format("Unable to read data from the transport connection: {0}.", "The connection was closed."));
            }
            int offset = 0;
            //process
    		while (offset != read)
    		{
    		    // A blocking operation decodes in single-line mode, so it finishes at the first CRLF
    		    // of the reply.
    		    int cbParsed = m_pop.DecodeBytes(m_pop.m_acBuffer, offset, read - offset, m_blocking);
    		    for (int i = offset; i < offset + cbParsed; i++)
    			{
    			    m_pop.m_acParsedBuffer[i] = (char)m_pop.m_acBuffer[i];
    		    }
    		    m_buffer.Append(m_pop.m_acParsedBuffer, offset, cbParsed);
    		    offset+=cbParsed;
    			// Still Idle after decoding means the chunk held no '+' or '-'; partial text is
    			// dropped, and a blocking operation completes with what it has.
    			if (m_pop.State == ReadState.Idle)
    			{
    			    m_buffer = new StringBuilder();
    			    available = 0;
    			    if (m_blocking)
    			    {
    				    // write unused bytes back to buffer
    				    // for next read
    				    m_pop.m_ioPOP.wkx(m_pop.m_acBuffer, offset, read - offset);
       				    Complete();
    			        return(false);
    			    }
    			}
    			else if (m_pop.State == ReadState.LineComplete)
    			{
    			    // Length - 2 strips the CR LF, as in ReadResponseLines.
    			    m_list.Add(new CommandResponse(m_pop.m_response.CommandText, m_pop.m_eProtocol, m_buffer.ToString(0, m_buffer.Length -2)));
    			    m_buffer = new StringBuilder();
    			}
    			else if (m_pop.State == ReadState.Complete)
    			{
    			    m_list.Add(new CommandResponse(m_pop.m_response.CommandText, m_pop.m_eProtocol, m_buffer.ToString(0, m_buffer.Length -2)));
    				// write unused bytes back to buffer
    				// for next read
    				m_pop.m_ioPOP.wkx(m_pop.m_acBuffer, offset, read - offset);
       				Complete();
    			    return(false);
    			}
    		}
            return(true);
        }

        // called upon completion of BeginRead
        private static void ReadCompleted (IAsyncResult result)  
        {
            // Synchronous completions were already handled by Read; processing them here too would
            // parse the same bytes twice.
            if (result.CompletedSynchronously)
            {
                return;
            }
            System.Exception exception = null;
            AsyncReadOperation ar = (AsyncReadOperation) result.AsyncState;
            try
            {
                ar.read = ar.m_pop.m_ioPOP.EndRead(result);
                if (ar.Parse())	ar.Read(); // parse and process the read, complete op if necessary
            }
            catch (System.Exception e)
            {
                exception = e;
            }
            catch
            {
                exception = new System.Exception("A non-CLS Compliant Exception.");
            }
            // Failures on the callback thread are stored through CompleteWithResult instead of
            // escaping the callback.
            if (exception != null)
            {
                ar.CompleteWithResult(exception);
            }
        }
    }

    internal enum ReadState
    {
        Idle = 0,
        /// <summary>
        /// After '+', waiting for 'O' or a space.
        /// </summary>
        Reading = 1,
        ReadingLine = 2,
        ReadingBody = 3,
        /// <summary>
        /// Just past a line's LF in multi-line mode.
        /// </summary>
        LineComplete = 4,
        /// <summary>
        /// Inside line text, waiting for CR.
        /// </summary>
        BufferFull = 5,
        Terminator = 6,
        Dot = 7,
        /// <summary>
        /// After CR inside a continuation line.
        /// </summary>
        Stopped = 8,
        /// <summary>
        /// After a line-leading '.'.
        /// </summary>
        Ended = 9,
        /// <summary>
        /// After '.' CR, waiting for LF.
        /// </summary>
        Pending = 10,
        Complete = 11,
    }
}
