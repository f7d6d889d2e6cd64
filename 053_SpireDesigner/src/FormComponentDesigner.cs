/*
 * Supplies a component designer whose only designer verb, "About...", opens the license dialog
 * with serial entry allowed. The verb list is built lazily on first request.
 */
using System.ComponentModel.Design;
using Spire.Designer.Forms;

namespace Spire.Designer
{
	public class FormComponentDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		private System.ComponentModel.Design.DesignerVerbCollection verbCollection = null;
		public FormComponentDesigner() : base()
		{
		}

		protected void CreateVerbs()
		{
			verbCollection = new DesignerVerbCollection();
			verbCollection.Add(new System.ComponentModel.Design.DesignerVerb("About...", new System.EventHandler(OnAbout)));
		}

		private void OnAbout(object sender, System.EventArgs e)
		{
			LicenseInfoForm.ShowLicenseDialog(true);
		}
			
		/// <summary>
		/// The collection is created on first access and then reused, so each designer instance
		/// builds its verbs once.
		/// </summary>
		public override System.ComponentModel.Design.DesignerVerbCollection Verbs
		{
			get
			{
				// create verb collection if necessary
				if (this.verbCollection == null)
				{
					CreateVerbs();
				}
				return this.verbCollection;
			}
		}
	}
}
