// Written from its callers: CameraObj, the state and video properties of one camera.
namespace comet.Object
{
    /// <summary>
    /// State of one camera: open flag, resolution asked for and delivered, rotation (0-3 quarter
    /// turns) and the video properties (auto flags are 1 for automatic).
    /// </summary>
    public class CameraObj
    {
        public bool OpenStatus { get; set; }
        public int OpenResWidth { get; set; }
        public int OpenResHeight { get; set; }
        public int ActualWidth { get; set; }
        public int ActualHeight { get; set; }
        public int Angle { get; set; }
        public int Bright { get; set; }
        public int Contrast { get; set; }
        public int Exposure { get; set; }
        public int IsAutoExp { get; set; }
        public int Balance { get; set; }
        public int IsAutoBalance { get; set; }
        public int BacklightCs { get; set; }
        public int Gain { get; set; }
        public int Gamma { get; set; }
        public int Hun { get; set; }
        public int Saturation { get; set; }
        public int Sharpness { get; set; }
    }

    /// <summary>
    /// Where and how large a camera image is drawn in its view; scales are percentages.
    /// </summary>
    public class VideoShowObj
    {
        public double StartX { get; set; }
        public double StartY { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double ShowScale { get; set; }
        public double BestScale { get; set; }
    }

    /// <summary>
    /// Watermark settings as saved in the INI file (flags are 1 for on).
    /// </summary>
    public class MarkObj
    {
        public int IsAdd { get; set; }
        public int IsAddTime { get; set; }
        public string MarkContent { get; set; } = "";
        public string MarkFont { get; set; } = "";
        public int MarkFontType { get; set; }
        public int MarkSize { get; set; }
        public int MarkColor { get; set; }
        public int MarkTrans { get; set; }
        public int MarkXoffset { get; set; }
        public int MarkYoffset { get; set; }
    }
}
