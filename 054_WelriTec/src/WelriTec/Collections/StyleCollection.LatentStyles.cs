// Written from its callers (WordMlWriter.WriteLatentStyles; its renderings WordMlWriter.2/.3 and the
// out latent-style readers StyleReader/StylesReader.2/StylesPartReader.2 name the same): the latent-style settings of the
// styles (default locked state, count, the exceptions), as LatentStyleSettings holds them.
namespace WelriTec.Collections
{
	public partial class StyleCollection
	{
		private LatentStyleSettings m_latentStyles = new LatentStyleSettings();

		/// <summary>
		/// The latent-style settings of the document's styles.
		/// </summary>
		internal LatentStyleSettings LatentStyles
		{
			get { return m_latentStyles; }
		}
	}
}
