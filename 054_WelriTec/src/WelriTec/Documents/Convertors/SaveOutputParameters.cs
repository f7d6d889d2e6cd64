using WelriTec;
using WelriTec.Collections;

namespace WelriTec.Documents.Convertors
{
#if WELRITEC_SAVEOUTPUTPARAMETERS_UNUSED // named by no built file (its makers ISaveParametersProvider/OdtDocumentWriter are 055 files outside the build; the constructor is internal); bh.ᜁ is an argument check no twin settles (055's copy calls RunTextHelper.ᜁ, also held nowhere)
    /// <summary>
    /// Represents save output parameters object.
    /// </summary>
    public class SaveOutputParameters
    {
        #region Fileds
        private long _size;
        private string _contentType;
        #endregion

        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="SaveOutputParameters"/> class.
        /// </summary>
        /// <param name="contentType">Type of the content.</param>
        internal SaveOutputParameters(string contentType)
        {
            this.SetContentType(contentType);
        }
        #endregion

        #region Methods
        
        internal void SetContentType(string value)
        {
            int flag = 9;
            bh.ᜁ(value, ColumnCollection.b("", flag));
            this._contentType = value;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the type of the content.
        /// </summary>
        /// <value>The type of the content.</value>
        public string ContentType
        {
            get
            {
                return this._contentType;
            }
        }
        #endregion

    }
#endif
}
