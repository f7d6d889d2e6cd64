// Stand-in for the TesseractOCR package's Engine, Page, Pix.Image and EngineMode (the package is not served):
// recognition is handed on to Debian's `tesseract` program (apt package tesseract-ocr) with its own language data.
using SysProcess = System.Diagnostics.Process;
using System.Diagnostics;

namespace TesseractOCR.Enums
{
    public enum EngineMode
    {
        TesseractOnly = 0,
        LstmOnly = 1,
        TesseractAndLstm = 2,
        Default = 3
    }
}

namespace TesseractOCR.Pix
{
    /// <summary>An image held as its encoded bytes (PNG, TIFF, JPEG, ...).</summary>
    public sealed class Image : IDisposable
    {
        private Image(byte[] bytes) => Bytes = bytes;

        internal byte[] Bytes { get; }

        public static Image LoadFromMemory(byte[] bytes) => new Image(bytes);

        public static Image LoadFromMemory(MemoryStream stream) => new Image(stream.ToArray());

        public void Dispose()
        {
        }
    }
}

namespace TesseractOCR
{
    using TesseractOCR.Enums;

    /// <summary>Recognised text of one image.</summary>
    public sealed class Page : IDisposable
    {
        internal Page(string text) => Text = text;

        public string Text { get; }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Runs `tesseract` on each image. The data path is used when it holds traineddata files, else the system's.
    /// </summary>
    public sealed class Engine : IDisposable
    {
        private readonly string _dataPath;
        private readonly string _language;
        private readonly EngineMode _engineMode;
        private readonly Dictionary<string, string> _variables = new();

        public Engine(string dataPath, string language, EngineMode engineMode = EngineMode.Default)
        {
            _dataPath = dataPath;
            _language = language;
            _engineMode = engineMode;
        }

        public bool SetVariable(string name, string value)
        {
            _variables[name] = value;
            return true;
        }

        public Page Process(Pix.Image image)
        {
            var input = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(input, image.Bytes);
                var startInfo = new ProcessStartInfo("tesseract")
                {
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false
                };
                startInfo.ArgumentList.Add(input);
                startInfo.ArgumentList.Add("stdout");
                if (Directory.Exists(_dataPath) && Directory.GetFiles(_dataPath, "*.traineddata").Length > 0)
                {
                    startInfo.ArgumentList.Add("--tessdata-dir");
                    startInfo.ArgumentList.Add(Path.GetFullPath(_dataPath));
                }
                startInfo.ArgumentList.Add("-l");
                startInfo.ArgumentList.Add(_language);
                startInfo.ArgumentList.Add("--oem");
                startInfo.ArgumentList.Add(((int)_engineMode).ToString());
                foreach (var variable in _variables)
                {
                    startInfo.ArgumentList.Add("-c");
                    startInfo.ArgumentList.Add(variable.Key + "=" + variable.Value);
                }
                using var process = SysProcess.Start(startInfo)!;
                var text = process.StandardOutput.ReadToEnd();
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("tesseract failed: " + error);
                }
                return new Page(text);
            }
            finally
            {
                File.Delete(input);
            }
        }

        public void Dispose()
        {
        }
    }
}
