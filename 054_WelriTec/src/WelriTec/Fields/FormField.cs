using WelriTec.Documents;

namespace WelriTec.Fields
{
	/// <summary>
	/// Base of the form fields (text input, check box, drop-down): name, help texts, entry and exit macros.
	/// </summary>
	public abstract partial class FormField : Field
	{
		private string m_name = string.Empty;
		private string m_help = string.Empty;
		private string m_statusBarHelp = string.Empty;
		private string m_macroOnStart = string.Empty;
		private string m_macroOnEnd = string.Empty;
		private bool m_enabled = true;
		private bool m_calculateOnExit;
		private bool m_hasFFData = true;

		protected FormField(Document doc)
			: base(doc)
		{
		}

		public abstract FormFieldType FormFieldType { get; }

		public string Name
		{
			get { return m_name; }
			set { m_name = value ?? string.Empty; }
		}

		public string Help
		{
			get { return m_help; }
			set { m_help = value ?? string.Empty; }
		}

		public string StatusBarHelp
		{
			get { return m_statusBarHelp; }
			set { m_statusBarHelp = value ?? string.Empty; }
		}

		public string MacroOnStart
		{
			get { return m_macroOnStart; }
			set { m_macroOnStart = value ?? string.Empty; }
		}

		public string MacroOnEnd
		{
			get { return m_macroOnEnd; }
			set { m_macroOnEnd = value ?? string.Empty; }
		}

		public bool Enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public bool CalculateOnExit
		{
			get { return m_calculateOnExit; }
			set { m_calculateOnExit = value; }
		}

		/// <summary>
		/// True when the field carries form field data (name, help, defaults).
		/// </summary>
		internal bool HasFFData
		{
			get { return m_hasFFData; }
			set { m_hasFFData = value; }
		}
	}
}
