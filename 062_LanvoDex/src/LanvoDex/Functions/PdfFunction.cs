/*
 * Wraps a PDF dictionary as a function object: the domain and range arrays are read from and
 * written to that dictionary, and the same dictionary is exposed as the wrapped element. Dispose
 * releases it only when it is a content stream.
 */
using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Functions;
using LanvoDex.IO;

namespace LanvoDex.Functions
{
    /// <summary>
    /// Represents the basic functionality of the function object.
    /// </summary>
    public abstract partial class PdfFunction : IPdfWrapper, IDisposable
    {
        private string name;
		private PdfDictionary dictionary;

		internal PdfFunction(PdfDictionary dict) {
			this.dictionary = dict;
		}

		internal PdfArray Domain
		{
			get {
				// Returns null when the entry is absent or holds something other than an array,
				// because the result is cast with as.
				return this.dictionary.GetItem(PdfNamedAction.DecryptString("éî", 16)) as PdfArray;
			}
			set {
				// A null domain is rejected before the dictionary is touched.
				if (value == null) {
					throw new ArgumentNullException(PdfNamedAction.DecryptString("éî", 8));
				}
				this.dictionary.SetItem(PdfNamedAction.DecryptString("éî", 8), value);
			}
		}
		
		internal PdfArray Range
		{
			get {
				return this.dictionary.GetItem(PdfNamedAction.DecryptString("Þí", 16)) as PdfArray;
			}
			set {
				this.dictionary.SetItem(PdfNamedAction.DecryptString("Þí", 3), value);
			}
		}
		
		internal PdfDictionary Dictionary
		{
			get {
				return this.dictionary;
			}
		}
		
		PdfObject IPdfWrapper.Element
		{
			get { return this.dictionary; }
		}

		#region IDisposable Members

		/// <summary>
		/// <see cref="IDisposable"/>
		/// </summary>
		public void Dispose()
		{
			if (this.dictionary != null)
			{
				// Only a content stream is disposed here. A plain dictionary is left alone, and
				// the field keeps its reference after disposal.
				if (this.dictionary is ContentStream)
				{
					((ContentStream)this.dictionary).Dispose();
				}
			}
		}

		#endregion
    }
}
