using System;
using System.Text;
using LanvoDex.General;
using LanvoDex;


namespace LanvoDex.Actions
{
    /// <summary>
    /// The base class of actions.
    /// </summary>
    public abstract class PdfAction : IPdfWrapper
    {
        #region IPdfWrapper Members

        PdfObject IPdfWrapper.Element
        {
            get
            {
                return this.Dictionary;
            }
        }

        #endregion
        #region  fields

        PdfAction nextAction;
        PdfDictionary dictionary = new PdfDictionary();

        #endregion
        #region constructor
        /// <summary>
        /// Initialization.
        /// </summary>
        protected PdfAction()
        {
            this.Initialize();
        }

        #endregion

        #region properties

        /// <summary>
        /// the next action as a cascading action
        /// </summary>
        public PdfAction NextAction
        {
            get
            {
                return nextAction;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(PdfKeys.Next);
                if (nextAction == value)
                    return;
                nextAction = value;
                this.Dictionary.SetArray(PdfKeys.Next, new PdfObject[] { new PdfReferenceHolder(this.nextAction) });
            }
        }
        /// <summary>
        /// the action's dictionary
        /// </summary>
        internal PdfDictionary Dictionary
        {
            get { return dictionary; }
        }


        #endregion
        #region routine methods
        /// <summary>
        ///  Initialize the action.
        /// </summary>
        protected virtual void Initialize()
        {
            this.Dictionary[PdfKeys.Type] = new PdfName(PdfKeys.Action);
        }

        #endregion
    }

    /// <summary>
    /// A Go-To action that changes the view to a specified destination.
    /// </summary>
    public class PdfGoToAction : PdfAction
    {

        #region constructor
        /// <summary>
        /// Initializes a new instance of the PdfGoToAction class.
        /// </summary>
        /// <param name="destination">A destination to jump to.</param>
        public PdfGoToAction(PdfDestination destination)
        {
            if (destination == null)
                throw new ArgumentNullException(PdfKeys.D);
            this.destination = destination;
        }

        /// <summary>
        /// Initializes a new instance of the PdfGoToAction class.
        /// </summary>
        /// <param name="page">Page for showing.</param>
        public PdfGoToAction(PdfNewPage page)
        {
            if (page == null)
                throw new ArgumentNullException(PdfKeys.D);
            this.destination = new PdfDestination(page);
        }
        #endregion
        #region fields
        /// <summary>
        /// The Desination of the bookmark.
        /// </summary>
        private PdfDestination destination;
        #endregion
        #region properties

        /// <summary>
        /// Gets or sets the destination viewed by the action.
        /// </summary>
        public PdfDestination Destination
        {

            get
            {
                return destination;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(MDestination);
                if (value != destination)
                {
                    destination = value;
                }
            }
        }



        #endregion
        #region overrides
        /// <summary>
        /// Initializes a new instance of the PdfGoToAction class.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.Dictionary.AddBeginSaveHandler(new ChangeHandler(this.Dictionary_BeginSave));
            this.Dictionary[PdfKeys.S] = new PdfName(MGoTo);
        }

        #endregion
        #region events handlers
        private void Dictionary_BeginSave(Object sender, ResourceEventArgs e)
        {
            this.Dictionary.SetProperty(PdfKeys.D, destination);
        }
        #endregion
        #region constants
        private const string MDestination = "Destination";
        private const string MGoTo = "GoTo";

        #endregion
    }
    /// <summary>
    /// A GoToName action jumps to a name destination defined in the name tree referenced in the document catalog.
    /// </summary>
    public class PdfGotoNameAction : PdfAction
    {
        #region  fields

        private string destination = "";
        #endregion
        #region constructor
        /// <summary>
        /// Initialization of the class.
        /// </summary>
        public PdfGotoNameAction(string destination)
        {
            this.destination = destination;
        }
        #endregion
        #region constants
        private const string MDestination = "Destination";
        private const string MGoToName = "GoToName";
        #endregion
        #region properties
        /// <summary>
        /// Gets or sets the destination viewed by the action.
        /// </summary>
        public string Destination
        {
            get
            {
                return destination;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(MDestination);
                if (value != destination)
                {
                    destination = value;
                }
            }
        }
        #endregion
        #region overrides
        protected override void Initialize()
        {
            base.Initialize();
            this.Dictionary.AddBeginSaveHandler(new ChangeHandler(this.Dictionary_BeginSave));
            this.Dictionary[PdfKeys.S] = new PdfName(MGoToName);
        }

        #endregion

        #region events handlers
        private void Dictionary_BeginSave(Object sender, ResourceEventArgs e)
        {
            this.Dictionary[MDestination] = new PdfName(destination);
        }
        #endregion
    }
    /// <summary>
    /// A Launch action launches an application or opens or prints a document.
    /// </summary>
    public class PdfLaunchAction : PdfAction
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the PdfLaunchAction class.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        public PdfLaunchAction(string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException(MFileName);
            this.fileSpecification = new PdfFileSpecification(fileName, path);
        }

        /// <summary>
        /// Initializes a new instance of the PdfLaunchAction class.
        /// </summary>
        /// <param name="fileName">The file name</param>
        /// <param name="path">The path type</param>

        public PdfLaunchAction(string fileName, PdfFilePathType path)
        {
            if (fileName == null)
                throw new ArgumentNullException(MFileName);
            this.path = path;
            this.fileSpecification = new PdfFileSpecification(fileName, path);
        }
        #endregion
        #region fields
        PdfFilePathType path = PdfFilePathType.Absolute;
        private PdfFileSpecification fileSpecification;
        #endregion
        #region constants
        private const string MWinDictionary = "Win";
        private const string MFileName = "FileName";
        private const string MLaunch = "Launch";
        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        public string FileName
        {
            get
            {
                return this.fileSpecification.FileName;
            }
            set
            {
                if (value == null || value.Length == 0)
                    throw new ArgumentException(MFileName);
                if (this.fileSpecification.FileName != value)
                {
                    this.fileSpecification.FileName = value;
                }
            }
        }


        #endregion
        #region overrides
        /// <summary>
        /// Initializes a new instance of the PdfLaunchAction class.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.Dictionary.AddBeginSaveHandler(new ChangeHandler(this.Dictionary_BeginSave));
            this.Dictionary[PdfKeys.S] = new PdfName(MLaunch);
        }

        #endregion
        #region events handlers
        private void Dictionary_BeginSave(Object sender, ResourceEventArgs e)
        {
            this.Dictionary[MWinDictionary] = new PdfReferenceHolder(this.fileSpecification);
        }
        #endregion
    }

    /// <summary>
    /// An action that execute a JavaScript.
    /// </summary>
    public class PdfJavaScriptAction : PdfAction
    {
        #region constructor
        /// <summary>
        /// Initializes PdfJavaScriptAction
        /// </summary>
        /// <param name="javaScript">The JavaScript to execute.</param>
        public PdfJavaScriptAction(string javaScript)
        {
            if (javaScript == null)
                throw new ArgumentNullException(MScript);
            Script = javaScript;
        }

        #endregion
        #region fields
        private string script = String.Empty;
        #endregion
        #region constants
        private const string MJavaScript = "JavaScript";
        private const string MScript = "Script";
        #endregion
        #region properties
        /// <summary>
        /// Gets or sets the Javascript string.
        /// </summary>
        public string Script
        {
            get
            {
                return script;
            }
            set
            {
                if (script != value)
                {
                    script = value;
                    Dictionary.SetString("JS", script);
                }
            }
        }


        #endregion
        #region overrides
        protected override void Initialize()
        {
            base.Initialize();
            this.Dictionary[PdfKeys.S] = new PdfName(MJavaScript);
            this.Dictionary[PdfKeys.JS] = new PdfString(script);
        }

        #endregion
    }
    public class PdfJavaScript
    {
        /// <summary>
        /// Gets number format JavaScript string.
        /// </summary>
        /// <param name="nDec">Number of decimal places to be displayed.</param>
        /// <param name="sepStyle">Separator Style. 0 = Mixed Local , 1 = Comma Sep Dot Dec , 2= Dot Sep Comma Dec , 3 = No Sep Comma Dec, 4 = Like 2 but 'nice'</param>
        /// <param name="negStyle">Negative Number Format.  0 = MinusBlack , 1 = Red , 2 = ParensBlack , 3 = ParensRed</param>
        /// <param name="currStyle">Currency string  0 = Prepend , 1 = Append , 2 = Leave alone</param>
        /// <param name="strCurrency">Currency string </param>
        /// <param name="bCurrencyPrepend">Whether the num is. </param>
        /// <returns>Number format JavaScript string</returns>
        public static string GetNumberFormatString(int nDec, int sepStyle, int negStyle, int currStyle, string strCurrency, bool bCurrencyPrepend)
        {

            return string.Format("AFNumber_Format({0},{1},{2},{3},\"{4}\",{5});", 
                nDec.ToString(),sepStyle.ToString(),negStyle.ToString(),currStyle.ToString(),strCurrency,bCurrencyPrepend.ToString().ToLower());
        }

        /// <summary>
        /// Gets number keystroke JavaScript string.
        /// </summary>
        /// <param name="nDec">Number of decimal places to be displayed.</param>
        /// <param name="sepStyle">Separator Style. 0 = Mixed Local , 1 = Comma Sep Dot Dec , 2= Dot Sep Comma Dec , 3 = No Sep Comma Dec, 4 = Like 2 but 'nice'</param>
        /// <param name="negStyle">Negative Number Format.  0 = MinusBlack , 1 = Red , 2 = ParensBlack , 3 = ParensRed</param>
        /// <param name="currStyle">Currency string  0 = Prepend , 1 = Append , 2 = Leave alone</param>
        /// <param name="strCurrency">Currency string </param>
        /// <param name="bCurrencyPrepend">Whether the num is. </param>
        /// <returns>Number keystroke JavaScript string</returns>
        public static string GetNumberKeystrokeString(int nDec, int sepStyle, int negStyle, int currStyle, string strCurrency, bool bCurrencyPrepend)
        {

            return string.Format("AFNumber_Keystroke({0},{1},{2},{3},\"{4}\",{5});",
                nDec.ToString(), sepStyle.ToString(), negStyle.ToString(), currStyle.ToString(), strCurrency, bCurrencyPrepend.ToString().ToLower());      
        }

        /// <summary>
        /// Gets range constain JavaScript string.
        /// </summary>
        /// <param name="bGreaterThan">Greater than bLessOrEq flag</param>
        /// <param name="nGreaterThan">Greater than value</param>
        /// <param name="bLessThan">Less than bLessOrEq flag</param>
        /// <param name="nLessThan">Less than value</param>
        /// <returns>Range constain JavaScript string</returns>
        public static string GetRangeValidateString(bool bGreaterThan, float nGreaterThan,
            bool bLessThan, float nLessThan)
        {
            return string.Format("AFRange_Validate({0},{1},{2},{3});",
                bGreaterThan.ToString().ToLower(), nGreaterThan.ToString(), bLessThan.ToString().ToLower(), nLessThan.ToString());
        }

        /// <summary>
        /// Get percent format JavaScript string.
        /// </summary>
        /// <param name="nDec">Number of decimal places to be displayed.</param>
        /// <param name="sepStyle">Separator Style. 0 = Mixed Local , 1 = Comma Sep Dot Dec , 2 = Dot Sep Comma Dec , 3 = No Sep Comma Dec, 4 = Like 2 but 'nice'</param>
        /// <returns>Percent format JavaScript string.</returns>
        public static string GetPercentFormatString(int nDec, int sepStyle)
        {
            return string.Format("AFPercent_Format({0},{1});", nDec.ToString(), sepStyle.ToString());
        }

        /// <summary>
        /// Get percent keystroke JavaScript string
        /// </summary>
        /// <param name="nDec">Number of decimal places to be displayed.</param>
        /// <param name="sepStyle">Separator Style. 0 = Mixed Local , 1 = Comma Sep Dot Dec , 2 = Dot Sep Comma Dec , 3 = No Sep Comma Dec, 4 = Like 2 but 'nice'</param>
        /// <returns>Percent keystroke JavaScript string.</returns>
        public static string GetPercentKeystrokeString(int nDec, int sepStyle)
        {
            return string.Format("AFPercent_Keystroke({0},{1});", nDec.ToString(), sepStyle.ToString());
        }

        /// <summary>
        /// Get Date format JavaScript string.
        /// </summary>
        /// <param name="cFormat">String containing a date format that will be displayed in the field.These formats include
        /// "m /d", "m /d /yy", "mm /dd /yy", "mm /yy", "d-mmm", 'd-mmm-yy', 'dd-mmm-yy', 'yy-mm-dd', 'mmm-yy', 'mmmm-yy',
        /// 'mmm d, yyyy', 'mmmm d, yyyy', 'm /d /yy h:MM tt', 'm /d /yy HH:MM'
        /// </param>
        /// <returns>Date format JavaScript string.</returns>
        public static string GetDateFormatString(string cFormat)
        {
            return string.Format("AFDate_FormatEx(\"{0}\");", cFormat);
        }

        /// <summary>
        /// Get Date keystroke JavaScript string.
        /// </summary>
        /// <param name="cFormat">String containing a date format that will be displayed in the field.These formats include
        /// "m /d", "m /d /yy", "mm /dd /yy", "mm /yy", "d-mmm", 'd-mmm-yy', 'dd-mmm-yy', 'yy-mm-dd', 'mmm-yy', 'mmmm-yy',
        /// 'mmm d, yyyy', 'mmmm d, yyyy', 'm /d /yy h:MM tt', 'm /d /yy HH:MM'
        /// </param>
        /// <returns>Date keystroke JavaScript string.</returns>
        public static string GetDateKeystrokeString(string cFormat)
        {
            return string.Format("AFDate_KeystrokeEx(\"{0}\");", cFormat);
        }

        /// <summary>
        /// Get Time format JavaScript string.
        /// </summary>
        /// <param name="ptf">Index of the desired format within PdfTime format. Where PdfTime format is listed below.
        /// 0 = "h:MM tt"
        /// 1 = "h:MM:ss tt"
        /// 2 = "HH:MM"
        /// 3 = "HH:MM:ss"
        /// </param>
        /// <returns>Time format JavaScript string.</returns>
        public static string GetTimeFormatString(int ptf)
        {
            return string.Format("AFTime_FormatEx({0});",ptf.ToString());
        }

        /// <summary>
        /// Get Time keystroke JavaScript string.
        /// </summary>
        /// <param name="ptf">Index of the desired format within PdfTime format. Where PdfTime format is listed below.
        /// 0 = "hh:MM tt"
        /// 1 = "hh:MM:ss tt"
        /// 2 = "HH:MM"
        /// 3 = "HH:MM:ss"
        /// </param>
        /// <returns>Time keystroke JavaScript string</returns>
        public static string GetTimeKeystrokeString(int ptf)
        {
            return string.Format("AFTime_KeystrokeEx({0});", ptf.ToString());
        }

        /// <summary>
        /// Get special format JavaScript string.
        /// </summary>
        /// <param name="psf">Special format. PdfSpecialFormat format is listed below.
        /// 0 = Zip Code ("99999")
        /// 1 = Zip + 4 ("99999-9999")
        /// 2 = Phone (("999) 999-9999")
        /// 3 = SSN ("999-99-9999")
        /// </param>
        /// <returns>Special format JavaScript string</returns>
        public static string GetSpecialFormatString(int psf)
        {
            return string.Format("AFSpecial_Format({0});", psf.ToString());
        }

        /// <summary>
        /// Get special keystroke JavaScript string.
        /// </summary>
        /// <param name="psf">Special format. PdfSpecialFormat format is listed below.
        /// 0 = Zip Code ("99999")
        /// 1 = Zip + 4 ("99999-9999")
        /// 2 = Phone (("999) 999-9999")
        /// 3 = SSN ("999-99-9999")
        /// </param>
        /// <returns>Special keystroke JavaScript string.</returns>
        public static string GetSpecialKeystrokeString(int psf)
        { 
            return string.Format("AFSpecial_KeystrokeEx(\"{0}\");",psf.ToString());
        }

        /// <summary>
        /// Simple calculate function.
        /// </summary>
        /// <param name="cFunction">Any of these unquoted constants indicate what calculation will be performed upon calculate: AVG
        /// for average, PRD for product, SUM for sum, MIN for lowest value, and MAX for maximum
        /// value.
        /// </param>
        /// <param name="cFields">List of field names that will be used in the calculation.</param>
        /// <returns>If > 0 parameters, return the function description of the array -- ex. "MIN(fld1 fld2 fld3)",
        /// otherwise, return empty string.
        /// </returns>
        public static string GetSimpleCalculateString(string cFunction, params string[] cFields)
        {
            StringBuilder sbFields;
            int i;
            
            string format;

            if (cFields != null)
            {
                if (cFields.Length == 0)//If 0 parameters, return empty JavaScript.
                {

                    return string.Empty;
                }
                
                sbFields = new StringBuilder();
             
                sbFields.Append("\"");
                
                for (i = 0; i < cFields.Length; i++)//Loop each parameter
                {
                    format = "\"{0}\"";
                    string strFileld = string.Format(format, cFields[i]);
                    sbFields.Append(strFileld);

                    if (i >= cFields.Length - 1)
                    {
                        break;
                    }

                    sbFields.Append(" ");
                }
                sbFields.Append("\"");
               
            }
            else
            {
                return string.Empty;
            }
            return string.Format("AFSimple_Calculate(\"{0}\", {1});", cFunction.ToUpper(), sbFields.ToString());
        }
    }
    
    /// <summary>
    /// An action that resolves a uniform resource identifier
    /// </summary>
    public class PdfUriAction : PdfAction
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the PdfUriAction class.
        /// </summary>
        public PdfUriAction()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfUriAction class.
        /// </summary>
        /// <param name="uri">The uri specified by this action.</param>
        public PdfUriAction(string uri)
        {
            Uri = uri;
        }
        #endregion
        #region fields
        private string uri = string.Empty;
        #endregion
        #region constants
        private const string MURI = "URI";
        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the uri to resolve.
        /// </summary>
        public string Uri
        {
            get
            {
                return uri;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(MURI);
                if (value.Length == 0)
                    throw new ArgumentException(MURI);
                if (uri != value)
                {
                    uri = value;
                    Dictionary.SetString(MURI, uri);
                }
            }
        }

        #endregion
        #region overrides
        protected override void Initialize()
        {
            base.Initialize();
            this.Dictionary[PdfKeys.S] = new PdfName(MURI);
        }
        #endregion
    }
}
