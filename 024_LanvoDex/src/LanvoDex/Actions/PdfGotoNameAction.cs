/*
 * Action that targets a destination by name. The name is written as a PdfName only when the
 * dictionary raises its change event, so setter updates reach the dictionary at the next change.
 */
using System;

namespace LanvoDex.Actions
{
	public class PdfGotoNameAction : PdfAction
	{
		public PdfGotoNameAction(string destination)
		{
			this.destination = destination;
		}

		public string Destination
		{
			get
			{
				return this.destination;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(PdfNamedAction.DecodeString("", 19));
				}
				if (value != this.destination)
				{
					this.destination = value;
				}
			}
		}

		protected override void Initialize()
		{
			base.Initialize();
			base.Dictionary.AddChanged(new DocumentEventHandler(this.OnDictionaryChanged));
			// Runs from the base constructor, while destination still holds its empty initial
			// value.
			base.Dictionary.SetOrRemove(PdfNamedAction.DecodeString("", 3), new PdfName(PdfNamedAction.DecodeString("", 3)));
		}

		private void OnDictionaryChanged(object sender, DocumentEventArgs e)
		{
			// Each change rewrites the entry from the current name.
			base.Dictionary.SetOrRemove(PdfNamedAction.DecodeString("", 15), new PdfName(this.destination));
		}

		private string destination = "";
	}
}
