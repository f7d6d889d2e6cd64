using System.Text;


/// <summary>
/// Token that collects the bytes it reads into a string.
/// </summary>
internal class ValueToken : SyntaxToken
    {
        private string collected;
        private StringBuilder buffer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueToken"/> class.
        /// </summary>
        /// <param name="nativeText">Native text.</param>
        /// <param name="source1252Adapt">Source.</param>
        public ValueToken(
            BinaryPayload nativeText,
            SyntaxToken source1252Adapt)
            : base(nativeText, source1252Adapt)
        {
            int len_q=18;
            endTokens = new byte[][] { Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString(PdfTestData.IsisoUIDocumentionFiles, len_q))};
            startTokens = new byte[][] { Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString(PdfTestData.IsisoUIDocumentionFiles, len_q)), Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString(PdfTestData.IsisoUIDocumentionFiles, len_q)), Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString(PdfTestData.IsisoUIDocumentionFiles, len_q)) };
            Children = new TokenNode[0];
        }

        /// <summary>
        /// Gets or sets the collected value.
        /// </summary>
        /// <value>The value.</value>
        public string Value
        {
            get { return collected; }
            set { collected = value; }
        }

        /// <inheritdoc/>
        public override void GetSecond()
        {

            collected = null;

            buffer = new StringBuilder();
            base.GetSecond();
        }


        /// <inheritdoc/>
        protected override void SetFirst(int position)
        {
            buffer.Append(Encoding.ASCII.GetString(new byte[] { content[position]}));
            base.SetFirst(position);
        }

        /// <inheritdoc/>
        public override void Process(object item)
        {
            base.Process(item);
        }

        /// <inheritdoc/>
        protected override void NotifyOwner()
        {
            collected = buffer.ToString();
            base.NotifyOwner();
        
    }
}
