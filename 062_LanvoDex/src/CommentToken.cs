using System.Text;


/// <summary>
/// Token that collects the bytes of a comment.
/// </summary>
internal class CommentToken : SyntaxToken
    {
        private string text;
        private StringBuilder buffer;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentToken"/> class.
        /// </summary>
        /// <param name="nativeText">Native text.</param>
        /// <param name="source1252Adapt">Source.</param>
        public CommentToken(
            BinaryPayload nativeText,
            SyntaxToken source1252Adapt)
            : base(nativeText, source1252Adapt)
        {
            int len_q=17;
            endTokens = new byte[][] { Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString(PdfTestData.RunAsync, len_q)), Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString(PdfTestData.RunAsync, len_q))};
            startTokens = new byte[][] { Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString(PdfTestData.RunAsync, len_q)), Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString(PdfTestData.RunAsync, len_q)), Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString(PdfTestData.RunAsync, len_q)) };
            Children = new TokenNode[0];
        }

        /// <summary>
        /// Gets or sets the text of the comment.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        /// <inheritdoc/>
        /// <summary>
        /// Initializes the token.
        /// </summary>
        public override void GetSecond()
        {

            text = null;

            buffer = new StringBuilder();
            base.GetSecond();
        }


        /// <inheritdoc/>
        /// <summary>
        /// Processes the specified byte.
        /// </summary>
        /// <param name="position">The position of the byte.</param>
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

            text = buffer.ToString();
            base.NotifyOwner();
        
    }
}
