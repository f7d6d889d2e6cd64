/*
 * Appends mail messages to an mbox-style stream: each gets a "From - " line with its date, then
 * the message's own bytes, then CRLF.
 */
using System;
using System.Text;
using System.Globalization;
using System.IO;
sealed class CompoundFileStream : MboxWriter
{
public CompoundFileStream(Stream stream, bool i1)
            : base(stream, i1)
		{
		}
        public CompoundFileStream(String name, bool i2) : 
                base(name, i2)
        {
        }
        public override void __n5feceb66ffc86f38d952786c(MailMessage2 message)
		{
			WriteFromLine(bcr(), message);
			message.WriteTo(bcr());
			// Bytes 13 and 10 (CR, LF) end each message after its content.
			bcr().WriteByte(13);
			bcr().WriteByte(10);
		}
        
        private static void WriteFromLine(Stream stream, MailMessage2 message)
        {
            StringBuilder _vv = new StringBuilder();
            // Invariant culture keeps day and month names fixed across locales; this line ends
            // with a bare LF, unlike the CRLF after the message.
            _vv.AppendFormat("From - {0}\n", message.Date().ToString("ddd MMM dd HH:mm:ss yyyy", CultureInfo.InvariantCulture));
            byte[] b = Encoding.ASCII.GetBytes(_vv.ToString());
            stream.Write(b, 0, b.Length);
        }
		static CompoundFileStream()
		{
            fromPrefix = new byte[]{70, 114, 111, 109, 32}; // "From "
		}
    }
