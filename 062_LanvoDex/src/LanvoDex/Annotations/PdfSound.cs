// The sound object of a sound annotation (ISO 32000 13.3, /Type /Sound stream: /R rate, /C channels, /B bits per
// sample, /E encoding; the samples are the file's bytes). Held by no folder; written from its callers: 062
// PdfSoundAnnotationWidget (new PdfSound(), (file), (file, true) after it wrote the loaded samples to that file;
// Bits/Rate/Channels/Encoding read from the loaded /Sound stream; referenced as a wrapper from /Sound).
using System.IO;

namespace LanvoDex.Annotations
{
    public class PdfSound : IPdfWrapper
    {
        private string fileName;
        private int rate = 22050;
        private int bits = 8;
        private PdfSoundChannels channels = PdfSoundChannels.Mono;
        private PdfSoundEncoding encoding = PdfSoundEncoding.Raw;
        private ContentStream stream = new ContentStream();

        public PdfSound()
        {
        }

        public PdfSound(string fileName)
        {
            this.fileName = fileName;
        }

        // The loaded widget passes true once it has written the /Sound samples to the file.
        internal PdfSound(string fileName, bool extracted) : this(fileName)
        {
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public int Rate
        {
            get { return rate; }
            set { rate = value; }
        }

        public int Bits
        {
            get { return bits; }
            set { bits = value; }
        }

        public PdfSoundChannels Channels
        {
            get { return channels; }
            set { channels = value; }
        }

        public PdfSoundEncoding Encoding
        {
            get { return encoding; }
            set { encoding = value; }
        }

        PdfObject IPdfWrapper.Element
        {
            get
            {
                stream.SetName("Type", "Sound");
                stream.SetNumber("R", rate);
                stream.SetNumber("C", (int)channels);
                stream.SetNumber("B", bits);
                stream.SetName("E", encoding == PdfSoundEncoding.MuLaw ? PdfAnnotationDefaults.MuLaw : encoding.ToString());
                if (fileName != null && File.Exists(fileName))
                    stream.SetBytes(File.ReadAllBytes(fileName));
                return stream;
            }
        }
    }

    // /C of a sound: the number of channels.
    public enum PdfSoundChannels
    {
        Mono = 1,
        Stereo = 2
    }

    // /E of a sound: the sample encoding (ISO 32000 names: Raw, Signed, muLaw, ALaw).
    public enum PdfSoundEncoding
    {
        Raw,
        Signed,
        MuLaw,
        ALaw
    }

    // The names the loaded sound annotation compares /Name and /E against, and the loaded annotations' default text.
    internal static class PdfAnnotationDefaults
    {
        internal const string Mic = "Mic";
        internal const string Speaker = "Speaker";
        internal const string Raw = "Raw";
        internal const string Signed = "Signed";
        internal const string MuLaw = "muLaw";
        internal const string ALaw = "ALaw";
        // The text of a loaded annotation without /Contents (PdfStyledAnnotationWidget.ObtainText): empty, as the page's
        // annotation collection starts the text it reads from the dictionary (PdfAnnotationWidgetCollection.CreateWidget).
        internal const string Text = "";
    }
}
