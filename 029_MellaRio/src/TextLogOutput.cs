/*
 * Holds a progress event handler, a text writer and a text encoding as plain get/set properties,
 * with no checks, no defaults beyond null and no behaviour of its own.
 */
using System;
using System.IO;
using System.Text;


internal class TextLogOutput
{
    private EventHandler<ValueEventArgs> progressHandler;

    private TextWriter writer;

    private Encoding textEncoding;

    public EventHandler<ValueEventArgs> ProgressHandler
    {
        get
        {
            return progressHandler;
        }
        set
        {
            progressHandler = value;
        }
    }

    public TextWriter Writer
    {
        get
        {
            return writer;
        }
        set
        {
            writer = value;
        }
    }

    public Encoding TextEncoding
    {
        get
        {
            return textEncoding;
        }
        set
        {
            textEncoding = value;
        }
    }

}
