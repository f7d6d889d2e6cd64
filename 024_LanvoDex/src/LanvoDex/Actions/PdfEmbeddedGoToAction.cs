using LanvoDex.General;
using LanvoDex;

namespace LanvoDex.Actions
{
    /// <summary>
    /// Represents the embedded go to action.
    /// </summary>
    public class PdfEmbeddedGoToAction : PdfAction
    {
        #region Fields

        private bool isNewWindow;
        private string fileName;
        private LanvoDex.General.PdfDestination destination;

        #endregion

        #region Propertys
        /// <summary>
        /// Specifies whether the destination document should be opened in a new window.
        /// </summary>
        public bool IsNewWindow
        {
            get { return isNewWindow; }
            set { isNewWindow = value; }
        }

        /// <summary>
        /// Gets or sets the specified file name of the embedded go stored.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// Gets the destination of the action.
        /// </summary>
        public LanvoDex.General.PdfDestination Destination
        {
            get { return destination; }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the PdfEmbeddedGoToAction.
        /// </summary>
        /// <param name="fileName">A valid file path.</param>
        /// <param name="dest">Destination of the action.</param>
        /// <param name="newWindow">
        /// Specifies whether to open the destination document in a new window.
        /// If this flag is false, the destination document replaces the current document in the same window.
        /// </param>
        public PdfEmbeddedGoToAction(string fileName, PdfDestination dest, bool newWindow)
        {
            this.fileName = fileName;
            destination = dest;
            isNewWindow = newWindow;
            InitializeDictionary();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Initializes the Dictionary.
        /// </summary>
        private void InitializeDictionary()
        {
            const int num = 6;
            Dictionary[PdfNamedAction.DecodeString("罈缎簐穒䨔谶趘讚賜㪞椠⢢箤托鞨蚪凬㶮᮰绲羴慶缸䦺桼瞾", num)] = new PdfName(PdfNamedAction.DecodeString("罈缎簐穒䨔谶趘讚賜㪞椠⢢箤托鞨蚪凬㶮᮰绲羴慶缸䦺桼瞾", num));
            Dictionary[PdfNamedAction.DecodeString("罈缎簐穒䨔谶趘讚賜㪞椠⢢箤托鞨蚪凬㶮᮰绲羴慶缸䦺桼瞾", num)] = new PdfBoolean(isNewWindow);

            PdfArray array = new PdfArray();
            array.Add(new NumericPrimitive(destination.PageNumber));
            PdfDestinationMode mode = destination.Mode;
            switch (mode)
            {
                case PdfDestinationMode.Location:
                    {
                        array.Add(new PdfName(PdfNamedAction.DecodeString("罈缎簐穒䨔谶趘讚賜㪞椠⢢箤托鞨蚪凬㶮᮰绲羴慶缸䦺桼瞾", num)));
                        array.Add(new NumericPrimitive(destination.Location.X));
                        array.Add(new NumericPrimitive(destination.Location.Y));
                        array.Add(new NumericPrimitive(destination.Zoom));
                        break;

                    }
                case PdfDestinationMode.FitToPage:
                    {
                        array.Add(new PdfName(PdfNamedAction.DecodeString("罈缎簐穒䨔谶趘讚賜㪞椠⢢箤托鞨蚪凬㶮᮰绲羴慶缸䦺桼瞾", num)));
                        break;
                    }
            }
            Dictionary[PdfNamedAction.DecodeString("罈缎簐穒䨔谶趘讚賜㪞椠⢢箤托鞨蚪凬㶮᮰绲羴慶缸䦺桼瞾", num)] = array;

            PdfDictionary restrictedUri = new PdfDictionary();
            restrictedUri[PdfNamedAction.DecodeString("罈缎簐穒䨔谶趘讚賜㪞椠⢢箤托鞨蚪凬㶮᮰绲羴慶缸䦺桼瞾", num)] = new PdfName(PdfNamedAction.DecodeString("罈缎簐穒䨔谶趘讚賜㪞椠⢢箤托鞨蚪凬㶮᮰绲羴慶缸䦺桼瞾", num));
            restrictedUri[PdfNamedAction.DecodeString("罈缎簐穒䨔谶趘讚賜㪞椠⢢箤托鞨蚪凬㶮᮰绲羴慶缸䦺桼瞾", num)] = new PdfString(fileName);
            Dictionary[PdfNamedAction.DecodeString("罈缎簐穒䨔谶趘讚賜㪞椠⢢箤托鞨蚪凬㶮᮰绲羴慶缸䦺桼瞾", num)] = restrictedUri;
        }

        #endregion
    }
}
