// ExtractionOptions' fields: its constructors, With* setters and properties
// (ExtractionOptions.cs) read and write them; no half declares them. Types as those
// members give them.
internal partial class ExtractionOptions
{
    private bool primaryFlag;
    private bool secondaryFlag;
    private string primaryText;
    private string secondaryText;
    private ToggleMode layoutMode;
    private bool flagThree;
    private bool flagFour;
    private bool flagFive;
    private bool flagSix;
    private bool flagFiveOption;
    private bool flagSixOption;
    private bool flagSeven;
    private bool flagEight;
    private bool flagNine;
    private bool useFallbackEncoding;
    private System.Text.Encoding fallbackEncoding;
    private System.Text.Encoding defaultEncoding;
    private ValidateHandler fontResolver;
    private System.IO.Stream inputStream;
    private System.IO.Stream outputStream;
    private System.IO.Stream sourceStream;
    private int minLength;
    private int maxBytes;
    private int maxCount;
    private int readChunkSize;
    private int bufferCapacity;
    private int pageNumber;
    private int timeout;
    private AccessLevel4 accessLevel;
}
