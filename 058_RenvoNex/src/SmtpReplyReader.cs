/*
 * Reads one SMTP reply asynchronously from a shared connection object and returns its lines as
 * Page objects. BeginReply checks that the connection still belongs to the request, then ReadNext
 * reads from lhu into the connection's byte buffer, handling synchronous completions in its loop
 * and the rest in OnReadCompleted. ProcessBuffer lets lic step through the bytes and adds a Page
 * per line until lhy reports Done; EndReply then returns the pages.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;
using RenvoNex.Implementation.Smtp;

internal class SmtpReplyReader : AsyncResultBase
{
    private StringBuilder lineBuilder;

    private ArrayList pages;

    private spr1716 connection;

    private static AsyncCallback readCallback;

    private int bytesRead;

    private int prefixLength;

    internal SmtpReplyReader(spr1716 connection, AsyncCallback callback, object state) : base(null, state, callback)
    {
        this.connection = connection;
    }

    internal void BeginReply( PageRequest request )
    {
        // If another request owns the connection or its reply is already complete, the operation
        // finishes at once with an empty page list.
        if (!object.ReferenceEquals( this.connection.lhx, request ) || this.connection.lhy == SmtpReplyState.Done)
        {
            this.pages = new ArrayList();
            this.ado();
            return;
        }
        // The 1024-element byte and char buffers live on the connection and are created only once,
        // so later replies reuse them.
        if (this.connection.lhv == null)
        {
            this.connection.lhv = new byte[1024];
        }
        if (this.connection.lhw == null)
        {
            this.connection.lhw = new char[1024];
        }
        this.lineBuilder = new StringBuilder();
        this.pages = new ArrayList();
        this.ReadNext();
    }

    internal static Page[] EndReply( IAsyncResult result )
    {
        SmtpReplyReader reader = (SmtpReplyReader)result;
        reader.adp();
        return (Page[])reader.pages.ToArray( typeof (Page) );
    }

    private static void OnReadCompleted( IAsyncResult result )
    {
        // Synchronous completions are handled by the loop in ReadNext, so returning here keeps the
        // same buffer from being processed twice.
        if (result.CompletedSynchronously)
        {
            return;
        }
        Exception error = null;
        SmtpReplyReader reader = (SmtpReplyReader)result.AsyncState;
        try
        {
            reader.bytesRead = reader.connection.lhu.EndRead( result );
            if (reader.ProcessBuffer())
            {
                reader.ReadNext();
            }
        }
        catch (Exception ex)
        {
            error = ex;
        }
        catch
        {
            error = new Exception( "A non-CLS Compliant Exception." );
        }
        // Any failure, including the IOException for a closed connection, is handed to adn rather
        // than rethrown.
        if (error != null)
        {
            reader.adn( error );
        }
    }

    private void ReadNext()
    {
        while (true)
        {
            IAsyncResult asyncResult = this.connection.lhu.BeginRead( this.connection.lhv, 0, this.connection.lhv.Length, readCallback, this );
            if (!asyncResult.CompletedSynchronously)
            {
                break;
            }
            this.bytesRead = this.connection.lhu.EndRead( asyncResult );
            if (!this.ProcessBuffer())
            {
                break;
            }
        }
    }

    private bool ProcessBuffer()
    {
        if (this.bytesRead == 0)
        {
            throw new IOException( string.Format( "Unable to read data from the transport connection: {0}.", "The connection was closed." ) );
        }
        int offset = 0;
        while (offset != this.bytesRead)
        {
            int count = this.connection.lic( this.connection.lhv, offset, this.bytesRead - offset, true );
            // The first four bytes of every line are consumed without being appended; prefixLength
            // carries the count across reads, so a prefix split over two reads, say 3 bytes then
            // 1, still totals four.
            if (this.prefixLength < 4)
            {
                int skipped = Math.Min( 4 - this.prefixLength, count );
                this.prefixLength += skipped;
                offset += skipped;
                count -= skipped;
                if (count == 0)
                {
                    continue;
                }
            }
            // Each byte is widened to the char with the same code, at the same index of the char
            // buffer.
            for (int i = offset; i < offset + count; i++)
            {
                this.connection.lhw[i] = (char)this.connection.lhv[i];
            }
            this.lineBuilder.Append( this.connection.lhw, offset, count );
            offset += count;
            if (this.connection.lhy == SmtpReplyState.EndOfLine)
            {
                // The last two characters are dropped from the page text, so "250 OK\r\n" after
                // the four-byte skip gives "OK".
                this.pages.Add( new Page( this.connection.lhz, this.lineBuilder.ToString( 0, this.lineBuilder.Length - 2 ), this.connection.lia ) );
                this.lineBuilder = new StringBuilder();
                this.prefixLength = 0;
            }
            else if (this.connection.lhy == SmtpReplyState.Done)
            {
                this.pages.Add( new Page( this.connection.lhz, this.lineBuilder.ToString( 0, this.lineBuilder.Length - 2 ), this.connection.lia ) );
                // Bytes after the end of the reply are handed back through rgg, then the operation
                // completes and false stops ReadNext from reading again.
                this.connection.lhu.rgg( this.connection.lhv, offset, this.bytesRead - offset );
                this.ado();
                return false;
            }
        }
        // The whole read was consumed without finishing the reply, so the caller issues another
        // read.
        return true;
    }

    static SmtpReplyReader()
    {
        readCallback = new AsyncCallback( OnReadCompleted );
    }
}
