/*
 * StreamAdapter forwards reading, writing, seeking, closing and length queries to an object passed
 * as Object, casting it to System.IO.Stream on every call. A null argument, or one that is not a
 * Stream, raises ArgumentException, except in Seek with an offset of -1. Each method is virtual,
 * so a subclass can replace how a given kind of object is handled.
 */
using System;
using LanvoDex.Graphics;
using System.IO;

    /// <summary>
    /// Provides generic I/O operations
    /// </summary>
    class StreamAdapter
    {
        public virtual int Read(Object o, byte[] buffer, int offset, int count)
        {
            // The "as" cast gives null both for a null argument and for a non-Stream object, so
            // one check covers both cases.
            Stream stream = o as Stream;
            if (null == stream)
            {
                throw new ArgumentException("gs");
            }

            // Returns the number of bytes actually read, which can be less than count and is 0 at
            // end of stream.
            return stream.Read(buffer, offset, count);
        }

        public virtual void WriteStream(Object o, byte[] buffer, int offset, int count)
        {
            Stream stream = o as Stream;
            if (null == stream)
            {
                throw new ArgumentException("gs");
            }

            stream.Write(buffer, offset, count);
        }

        public virtual long Seek(Object o, long offset, SeekOrigin origin)
        {
            // An offset of -1 returns -1 at once, before the cast, so even a non-Stream object
            // gets -1 instead of an exception.
            if (offset == -1)
            {
                return -1;
            }

            Stream stream = o as Stream;
            if (null == stream)
            {
                throw new ArgumentException("gs");
            }

            return stream.Seek(offset, origin);
        }

        public virtual void Close(Object o)
        {
            Stream stream = o as Stream;
            if (null == stream)
            {
                throw new ArgumentException("gs");
            }

            stream.Close();
        }

        public virtual long GetStreamLength(Object o)
        {
            Stream stream = o as Stream;
            if (null == stream)
            {
                throw new ArgumentException("gs");
            }

            // Length is read straight from the stream, so a stream that cannot seek throws here
            // rather than returning a value.
            return stream.Length;
        }
    }
