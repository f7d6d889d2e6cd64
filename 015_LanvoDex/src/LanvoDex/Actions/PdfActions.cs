using System;

using System.Text;

using System.Collections.Generic;
using LanvoDex.General;

using LanvoDex.Fields;

namespace LanvoDex.Actions
{
    //<summary>
    //PDF的动作基类
    //输出基类为PdfAction类，其他的类为派生类。每一个动作类代表一种动作。
    //</summary>
    public abstract class PdfAction : IProvider2
    {
        #region Fields

        private PdfAction m_nextAction = null;

        private  PdfObjectDictionary m_dictionary = new PdfObjectDictionary();

        #endregion

        #region Constructors

        protected PdfAction()
        {
            Initialize();
        }

        #endregion

        #region Properties

        public PdfAction NextAction
        {
            get { return m_nextAction; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                if (m_nextAction != value)
                {
                    m_nextAction = value;

                    Dictionary.SetArray(PdfObjectDictionary.Next, new IEnabledState[] { new IndirectObjectEntry(m_nextAction) });
                }
            }
        }

        #endregion

        internal PdfObjectDictionary Dictionary
        {
            get { return m_dictionary; }
        }

        #region Overrides

        protected virtual void Initialize()
        {
            this.Dictionary.PutEntry(PdfObjectDictionary.Type, new PdfName(PdfObjectDictionary.Action));
        }
        #endregion

        IEnabledState IProvider2.Content
        {
            get { return m_dictionary; }
        }
    }

    //<summary>
    //到指定页面(Destination)动作
    //</summary> 
    public class PdfGoToAction : PdfAction
    {
        #region Fields

        private PdfDestination m_destination;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="PdfGoToAction"/> class with
        /// the specified Destination.
        /// </summary>
        /// <param name="destination">The Destination of GoTo Action</param>
        public PdfGoToAction(PdfDestination destination)
        {
            if (destination == null)
                throw new ArgumentNullException(PdfObjectDictionary.D);

            //调用Destination的属性m_destination
            m_destination = destination;
        }

        public PdfGoToAction(PdfNewPage page)
        {
            if (page == null)
                throw new ArgumentNullException(PdfObjectDictionary.Page);
            //调用Destination的属性m_destination
            m_destination = new PdfDestination(page);
        }

        #endregion

        #region Properties
        public PdfDestination Destination
        {
            get { return m_destination; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(PdfObjectDictionary.D);
                //如果属性不相同，就更改
                if (value != m_destination)
                    m_destination = value;
            }
        }
        #endregion

        #region Overrides
        protected override void Initialize()
        {
            base.Initialize();
            this.Dictionary.AddChanging(new ChangeHandler(OnDictionaryChanging));
            this.Dictionary.PutEntry(PdfObjectDictionary.Type, new PdfName(PdfObjectDictionary.GoTo));
        }

        private void OnDictionaryChanging(object sender, PayloadEventArgs e)
        {
            //将Destination的属性值加入m_dictionary字典中
            this.Dictionary.PutEntryOrRemove(PdfObjectDictionary.D, m_destination);
        }

        #endregion
    
    }

    //<summary>
    //到指定名字页面的动作
    //</summary>  
    public class PdfGotoNameAction : PdfAction
    {
        #region Fields

        private string m_destination = string.Empty;
        
        #endregion

        #region Constructors
        /// <summary>
        /// 新建指定Name的Page动作
        /// </summary>
        /// <param name="destination"></param>
        public PdfGotoNameAction(string destination)
        {
            m_destination = destination;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the destination of GotoName Action.
        /// </summary>
        /// <value>The destination of GotoName Action.</value>
        public string Destination
        {
            get { return m_destination; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(PdfObjectDictionary.D);

                if (value != m_destination)
                    m_destination = value;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Called when [new action].
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.Dictionary.AddChanging(new ChangeHandler(OnDictionaryChanging));
            this.Dictionary.PutEntry(PdfObjectDictionary.Type, new PdfName(PdfObjectDictionary.GoToR));
        }

        private void OnDictionaryChanging(object sender, PayloadEventArgs e)
        {
            this.Dictionary.PutEntry(PdfObjectDictionary.D, new PdfName(this.m_destination));
        }
    
        #endregion
    }

    //<summary>
    //加载一个程序
    //</summary>
    public partial class PdfLaunchAction : PdfAction
    { 
        #region Fields

        private PdfFilePathType m_pathType = PdfFilePathType.Absolute;

        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance of the <see cref="PdfLaunchAction"/> class with
        /// the specified file name.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public PdfLaunchAction(string fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException(PdfObjectDictionary.File);
            }
            spec = new FilePathSpecification(fileName, m_pathType);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PdfLaunchAction"/> class with
        /// the specified file name and path type.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="path">The path type.</param>
        public PdfLaunchAction(string fileName, PdfFilePathType path)
        {
            if (fileName == null)
                throw new ArgumentNullException(PdfObjectDictionary.File);

            m_pathType = path;
            spec = new FilePathSpecification(fileName, m_pathType);
        }
        #endregion

        #region Properties

        /// <summary>
        /// 获得或设定Launch动作的路径FileName
        /// </summary>
        public string FileName
        {
            get { return this.spec.FileName; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(PdfObjectDictionary.File);
                if (value.Length == 0)
                    throw new ArgumentException(PdfObjectDictionary.File);

                if (this.spec.FileName != value)
                    this.spec.FileName = value;
            }
        }
        #endregion
        /// <summary>
        ///重写Initialize方法 
        /// </summary>
        #region Overrides
        protected override void Initialize()
        {
            base.Initialize();
            this.Dictionary.AddChanging(new ChangeHandler(OnDictionaryChanging));
            this.Dictionary.PutEntry(PdfObjectDictionary.Type, new PdfName(PdfObjectDictionary.Launch));
        }

        private void OnDictionaryChanging(object sender, PayloadEventArgs e)
        {
            this.Dictionary.PutEntry(PdfObjectDictionary.F, new IndirectObjectEntry(this.spec));
        }

        #endregion
    }

    //<summary>
    //声音动作
    //</summary>
    public class PdfSoundAction : PdfAction
    {
        #region Fields

        private PdfSound m_sound = null;
        private float m_volume = 1.0f;//音量
        private bool m_syn;
        private bool m_repeatLoop;
        private bool m_mixMix;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="PdfSoundAction"/> class.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public PdfSoundAction(string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException(PdfObjectDictionary.File);

            //调用声音类（PdfSound）,构造函数定义sound实体。
            m_sound = new PdfSound(fileName);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the volume for Sound Action.
        /// </summary>
        /// <value>The volume for Sound Action.</value>
        public float Volume
        {
            get { return m_volume; }
            set
            {
                if (value > 1.0f || value < -1.0f)
                    throw new ArgumentOutOfRangeException(PdfObjectDictionary.Volume);
                //定义音量 
                if (m_volume != value)
                {
                    m_volume = value;
                    //添加到字典中
                    this.Dictionary.SetFloat(PdfObjectDictionary.Volume, m_volume);
                }
            }
        }
        /// <summary>
        /// 获得或者输出声音文件的路径
        /// </summary>
        public string FileName
        {
            get { return this.m_sound.FileName; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(PdfObjectDictionary.File);
                if (value.Length == 0)
                    throw new ArgumentException(PdfObjectDictionary.File);

                if (value != this.m_sound.FileName)
                    this.m_sound.FileName = value;
            }
        }
        /// <summary>
        /// 获得或输出声音的值
        /// </summary>
        public PdfSound Sound
        {
            get { return m_sound; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Sound");
                if (value != m_sound)
                    m_sound = value;
            }
        }
        /// <summary>
        /// 获得或输出synchronous
        /// </summary>
        public bool Synchronous
        {
            get { return m_syn; }
            set
            {
                if (m_syn != value)
                {
                    m_syn = value;
                    this.Dictionary.SetBoolean(PdfObjectDictionary.Synchroneous, m_syn);
                }
            }
        }
        /// <summary>
        /// 获取或输出Repeat
        /// </summary>
        public bool Repeat
        {
            get { return this.m_repeatLoop; }
            set
            {
                if (m_repeatLoop != value)
                {
                    m_repeatLoop = value;
                    this.Dictionary.SetBoolean(PdfObjectDictionary.Repeat, m_repeatLoop);
                }
            }
        }

        /// <summary>
        /// 获得或输出Mix
        /// </summary>
        public bool Mix
        {
            get { return this.m_mixMix; }
            set
            {
                if (value != m_mixMix)
                {
                    m_mixMix = value;
                    this.Dictionary.SetBoolean(PdfObjectDictionary.Mix, this.m_mixMix);
                }
            }
        }
        #endregion

        #region Overrides

        protected override void Initialize()
        {
            base.Initialize();
            this.Dictionary.AddChanging(new ChangeHandler(OnDictionaryChanging));
            this.Dictionary.PutEntry(PdfObjectDictionary.Type, new PdfName(PdfObjectDictionary.Sound));
        }

        private void OnDictionaryChanging(object sender, PayloadEventArgs e)
        {
            this.Dictionary.PutEntry(PdfObjectDictionary.Sound, new IndirectObjectEntry(this.m_sound));
        }

        #endregion
    }

    //<summary>
    //指定一个JavaScript代码的动作
    //</summary>
    public class PdfJavaScriptAction : PdfAction
    {
        #region Fields

        private string m_script = string.Empty;

        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance of the <see cref="PdfJavaScriptAction"/> class.
        /// </summary>
        /// <param name="javaScript"></param>
        public PdfJavaScriptAction(string javaScript)
        {
            if (javaScript == null)
                throw new ArgumentNullException(PdfObjectDictionary.JS);
            //调用Script属性,值等于javaScript
            this.Script = javaScript;
        }
        #endregion

        #region Properties

        /// <summary>
        /// 输出或
        /// </summary>
        public string Script
        {
            get { return m_script; }
            set
            {
                if (m_script != value)
                {
                    m_script = value;
                    this.Dictionary.SetText(PdfObjectDictionary.JS, m_script);
                }
            }
        }
        #endregion

        #region Overrides

        protected override void Initialize()
        {
            base.Initialize();
            this.Dictionary.PutEntry(PdfObjectDictionary.S, new PdfName(PdfObjectDictionary.JavaScript));
            this.Dictionary.PutEntry(PdfObjectDictionary.JS, new PdfString(m_script));
        }

        #endregion
    }

    //<summary>
    //指定脚本中得到js代码的方法
    //Method to get different js Script
    //</summary>
    public class PdfJavaScript
    {
        /// <summary>
        /// Call the AFNumber script
        /// </summary>
        /// <param name="nDec"></param>
        /// <param name="sepStyle"></param>
        /// <param name="negStyle"></param>
        /// <param name="currStyle"></param>
        /// <param name="strCurrency"></param>
        /// <param name="bCurrencyPrepend"></param>
        /// <returns></returns>
        public static string GetNumberFormatString(int nDec, int sepStyle, int negStyle, int currStyle, string strCurrency, bool bCurrencyPrepend)
        {
            return string.Format("", nDec.ToString(), sepStyle.ToString(), negStyle.ToString(), currStyle.ToString(), strCurrency, bCurrencyPrepend.ToString().ToLower());
        }
        
        /// <summary>
        /// Call the AFNumber script for "Keystroke"
        /// </summary>
        /// <param name="nDec"></param>
        /// <param name="sepStyle"></param>
        /// <param name="negStyle"></param>
        /// <param name="currStyle"></param>
        /// <param name="strCurrency"></param>
        /// <param name="bCurrencyPrepend"></param>
        /// <returns></returns>
        public static string GetNumberKeystrokeString(int nDec, int sepStyle, int negStyle, int currStyle, string strCurrency, bool bCurrencyPrepend)
        {
            return string.Format("", nDec.ToString(), sepStyle.ToString(), negStyle.ToString(), currStyle.ToString(), strCurrency, bCurrencyPrepend.ToString().ToLower());
        }

        /// <summary>
        /// Range validation script
        /// </summary>
        /// <param name="bGreaterThan"></param>
        /// <param name="nGreaterThan"></param>
        /// <param name="bLessThan"></param>
        /// <param name="nLessThan"></param>
        /// <returns></returns>
        public static string GetRangeValidateString(bool bGreaterThan, float nGreaterThan, bool bLessThan, float nLessThan)
        {
            return string.Format("", bGreaterThan.ToString().ToLower(), nGreaterThan.ToString(), bLessThan.ToString().ToLower(), nLessThan.ToString());
        }

        /// <summary>
        /// Call the AFPercent script
        /// </summary>
        /// <param name="nDec"></param>
        /// <param name="sepStyle"></param>
        /// <returns></returns>
        public static string GetPercentFormatString(int nDec, int sepStyle)
        {
            return string.Format("", nDec.ToString(), sepStyle.ToString());
        }

        /// <summary>
        /// Call the AFPercent script for "Keystroke"
        /// </summary>
        /// <param name="nDec"></param>
        /// <param name="sepStyle"></param>
        /// <returns></returns>
        public static string GetPercentKeystrokeString(int nDec, int sepStyle)
        {
            return string.Format("", nDec.ToString(), sepStyle.ToString());
        }

        /// <summary>
        /// Call the AFDate_FormatEx script
        /// </summary>
        /// <param name="cFormat"></param>
        /// <returns></returns>
        public static string GetDateFormatString(string cFormat)
        {
            return string.Format("", cFormat);
        }

        /// <summary>
        /// Call the AFDate_KeystrokeEx script
        /// </summary>
        /// <param name="cFormat"></param>
        /// <returns></returns>
        public static string GetDateKeystrokeString(string cFormat)
        {
            return string.Format("", cFormat);
        }

        /// <summary>
        /// Call the AFTime_FormatEx script
        /// </summary>
        /// <param name="ptf"></param>
        /// <returns></returns>
        public static string GetTimeFormatString(int ptf)
        {
            return string.Format("", ptf.ToString());
        }

        /// <summary>
        /// Call the AFTime_KeystrokeEx script
        /// </summary>
        /// <param name="ptf"></param>
        /// <returns></returns>
        public static string GetTimeKeystrokeString(int ptf)
        {
            return string.Format("", ptf.ToString());
        }

        /// <summary>
        /// Call the AFSpecial_Format script
        /// </summary>
        /// <param name="psf"></param>
        /// <returns></returns>
        public static string GetSpecialFormatString(int psf)
        {
            return string.Format("", psf.ToString());
        }

        /// <summary>
        /// Call the AFSpecial_KeystrokeEx script
        /// </summary>
        /// <param name="psf"></param>
        /// <returns></returns>
        public static string GetSpecialKeystrokeString(int psf)
        {
            return string.Format("", psf.ToString());
        }

        /// <summary>
        /// Simple calculate script
        /// </summary>
        /// <param name="cFunction"></param>
        /// <param name="cFields"></param>
        /// <returns></returns>
        public static string GetSimpleCalculateString(string cFunction, params string[] cFields)
        {
            if (cFields == null)
                return string.Empty;

            if (cFields.Length == 0)
                return string.Empty;

            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("event.value=");
            for (int i = 0; i < cFields.Length; i++)
            {
                string strTmp = string.Format("\'\"+getField(\"{0}\").value+\"\'", cFields[i]);
                strBuilder.Append(strTmp);
                if (i < cFields.Length - 1)
                {
                    strBuilder.Append(";");
                }
            }
            strBuilder.Append(";");
            return string.Format("AFSimple_Calculate(\"{0}\",\"{1}\")", cFunction.ToUpper(), strBuilder.ToString());
        }
    }
}
namespace LanvoDex.Actions
{
    
    //使用URI链Web资源的操作
    // 存储前缀URI的字符串
    public class PdfUriAction : PdfAction
    {
        #region Fields

        private string m_uriString = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfUriAction"/> class.
        /// </summary>
        public PdfUriAction()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfUriAction"/> class.
        /// with the specified URI.
        /// </summary>
        public PdfUriAction(string uri)
        {
            this.Uri = uri;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the string that will be added as the URI. 
        /// </summary>
        public string Uri
        {
            get { return m_uriString; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(PdfObjectDictionary.URI);

                if (value.Length == 0)
                    throw new ArgumentException(PdfObjectDictionary.URI);

                if (m_uriString != value)
                {
                    m_uriString = value;

                    this.Dictionary.SetText(PdfObjectDictionary.URI, m_uriString);
                }
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Called when [new action].
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            
            this.Dictionary.PutEntry(PdfObjectDictionary.S, new PdfName(PdfObjectDictionary.URI));
        }

        #endregion
    }
}
namespace LanvoDex.Actions
{
    //A container class that represents a PDF Form Action.
    //Provides a set of parameters describing a fully-featured form-submit operation.
    public class PdfFormAction : PdfAction
    {
        #region Fields
        private PdfFieldCollection m_fields;
        private bool m_include;         
        #endregion
        #region Constructors

        //Represents a PDF form action.
        public PdfFormAction()
        { }
        #endregion

        #region Properties
        //A boolean value which indicates whether the specified (collection of) fields should be included in submission.
        public virtual bool Include
        {
            get {
                return m_include;
            }
            set {
                this.m_include = value;
            }
        }


        //A collection of fields which will be included in submitting. in hash tree notation as specified by the Forms Data Format.
        public PdfFieldCollection Fields
        {
            get
            {
                if (m_fields == null)
                {
                    //Adds a key/value pair to the PdfObjectDictionary
                    m_fields = new PdfFieldCollection();
                    this.Dictionary.PutEntryOrRemove(PdfObjectDictionary.Fields, m_fields);
                }
                return m_fields;
            }
        }
       
        #endregion
    }
}
