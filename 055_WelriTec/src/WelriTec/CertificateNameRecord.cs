/*
 * Holds a certificate name as two byte arrays, built from a string as its ASCII and UTF-16
 * encodings, and converts them to and from a byte layout split by a begin tag. The stream
 * constructor buffers the whole stream and hands it to Write, which scans for the tag and splits
 * the bytes before and after it. WriteTo sizes its buffer with GetDataON, then emits length bytes,
 * the ASCII name, the tag and the UTF-16 name in that order.
 */
using System;
using System.Text;

namespace WelriTec
{
    internal class CertificateNameRecord : be
    {
        private const int _CERTIFICATE_STUB_TAG = 0;
        private const int _CERTIFICATE_BEGIN_TAG = unchecked((int)0xCCCCBBBB);

        private const int _TAG_INDEX = 4;
        private byte[] _certSubjectName;
        private byte[] _certIssuerName;
        private String _certSubjectNameStr;

        /// <summary>
        /// Returns 0 unless both arrays are set; otherwise both name lengths plus the 4 of
        /// _TAG_INDEX plus 8.
        /// </summary>
        internal override int GetDataON()
        {
            if (_certSubjectName != null && _certIssuerName != null)
                 return ( _certSubjectName.Length + _certIssuerName.Length + _TAG_INDEX + 8);

            return 0;
        }


        internal CertificateNameRecord(cr stream)
        {
            byte[] b = new byte[stream.Length];
            stream.Read(b, 0, b.Length);
            Write(b, 0);
        }

        internal CertificateNameRecord(string certSubjectNameStr)
        {
            _certSubjectNameStr = certSubjectNameStr;

            // ASCII gives one byte per character and UTF-16 two, so "AB" yields 2 subject bytes
            // and 4 issuer bytes.
            var encoding = new System.Text.ASCIIEncoding();
            var unicode = new System.Text.UnicodeEncoding();

            _certSubjectName = encoding.GetBytes(_certSubjectNameStr);
            _certIssuerName = unicode.GetBytes(_certSubjectNameStr);
        }

        internal override void Write(byte[] data, int offset)
        {
            // Slide byte by byte until the separating tag is found
            int pos = 0;
            bool tagFound = false;

            // The bound gives data.Length - 3 windows; data shorter than four bytes runs none and
            // ends in the exception.
            for (int i = 0; i + 4 <= data.Length; i++)
            {
                if (pos > 0)
                {
                    // Pulling pos back by three before each read after the first makes every
                    // four-byte window start one byte after the previous one.
                    pos -= 3;
                }
                int tag = GetInt( data, ref pos );
                if (tag == _CERTIFICATE_BEGIN_TAG)
                {
                    tagFound = true;
                    break;
                }
            }

            if (!tagFound)
            {
                throw new ArgumentException("The certificate name record does not contain the separating tag.");
            }

            // Everything before the tag is the ASCII name, everything after it the Unicode name
            int subjectLength = pos - 4;
            byte[] subject = new byte[subjectLength];

            int readPos = 0;
            _certSubjectName = GetBytes(data, subjectLength, ref readPos);

            // Skip this tag
            readPos += 4;

            // subject serves only for its length; the bytes after the tag number 10 - 3 - 4 = 3 in
            // that example.
            _certIssuerName = GetBytes(data, data.Length - subject.Length - 4, ref readPos);
        }

        /// <summary>
        /// Writes to.
        /// </summary>
        /// <param name="stream">The stream.</param>
        internal void WriteTo(jt stream)
        {
            byte[] b = new byte[GetDataON()];

            int idx = 0;

            {
                // Only the low eight bits of the length are stored, and the next byte is skipped.
                b[idx] = (byte)_certSubjectName.Length;
                idx += 2;

                // Put the ASCII name
                PutPaddedList(b, ref idx, _certSubjectName);
            }

            {
                idx += 2;
                // BitConverter emits the tag in the machine's byte order.
                PutPaddedList(b, ref idx, BitConverter.GetBytes(_CERTIFICATE_BEGIN_TAG));
                b[idx] = (byte)_certSubjectName.Length;
                idx += 2;

                // Put the Unicode name
                PutPaddedList(b, ref idx, _certIssuerName);

            }
            stream.Write(b, 0, b.Length);
        }
    }
}
