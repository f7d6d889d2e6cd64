/// <summary>
/// Writes a dictionary into the text of a ContentStreamBuilder it shares. BeginState, run by the
/// builder's CreateChain, applies the builder's separator check and opens with "&lt;&lt;". The
/// Append methods add names and values around "/" and space delimiters, and End closes with
/// "&gt;&gt;" and returns the builder for further chained calls.
/// </summary>
internal class ContentStreamChain
	{
		private ContentStreamBuilder content;

		public ContentStreamChain(ContentStreamBuilder content)
		{
			this.content = content;
		}

		public ContentStreamChain AppendText(string name)
		{
			this.content.Append(name);
			return this;
		}

		public ContentStreamChain AppendTextFormat(string format, params object[] args)
		{
			this.content.AppendFormat(format, args);
			return this;
		}

		public ContentStreamChain BeginState()
		{
			this.content.WriteGraphicsState(true);
			this.AppendText("<<");
			return this;
		}

		public ContentStreamBuilder End()
		{
			this.AppendText(">>");
			return this.content;
		}

		public ContentStreamChain AppendVector(ArgbColor array)
		{
			// The color goes through the builder's WriteVector3, so its three components and the
			// "d" operator sit between the two slashes.
			this.content.Append("/").WriteVector3(array).Append("/");
			return this;
		}

		public ContentStreamChain AppendVectorWrapped(ArgbColor array)
		{
			this.content.Append(" ").WriteVector3(array).Append(" ");
			return this;
		}

		public ContentStreamChain AppendMarked(string name)
		{
			this.content.Append("/").Append(" ").Append("/");
			return this;
		}

		public ContentStreamChain AppendNumeric(float number)
		{
			this.content.Append("/").AppendNumber(number).Append("/");
			return this;
		}

		public ContentStreamChain AppendQuoted(string name)
		{
			this.content.Append(" /").Append(name).Append(" ");
			return this;
		}

		public ContentStreamChain AppendEnclosed(string name)
		{
			this.content.Append("").Append(name).Append("");
			return this;
		}

		public ContentStreamChain AppendWrapped(string name)
		{
			this.content.Append("/").Append(name).Append(" ");
			return this;
		}
	}
