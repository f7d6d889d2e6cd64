using System.Collections.Generic;

namespace WelriTec.Documents
{
	/// <summary>
	/// The compatibility options a document has switched on or off (the w:compat elements and the binary
	/// document properties' compatibility bits): the readers set them, the layout and the writers ask for them.
	/// An option never set is off.
	/// </summary>
	internal partial class CompatibilityOptionSet
	{
		private readonly Dictionary<CompatibilityOptions, bool> m_options = new Dictionary<CompatibilityOptions, bool>();

		internal void SetOption(CompatibilityOptions option, bool value)
		{
			m_options[option] = value;
		}

		internal bool IsEnabled(CompatibilityOptions option)
		{
			bool value;
			return m_options.TryGetValue(option, out value) && value;
		}

		// The other names the readers and the layout call the two by.
		internal void ᜁ(CompatibilityOptions option, bool value) { SetOption(option, value); }
		internal void lvg(CompatibilityOptions option, bool value) { SetOption(option, value); }
		internal bool GetOption(CompatibilityOptions option) { return IsEnabled(option); }
		// The tab layout asks by the setter's name with the option alone (055 LayoutContainer.ApplyParagraphTabs; twin TabsLayoutInfo GetOption).
		internal bool ᜁ(CompatibilityOptions option) { return IsEnabled(option); }
		// The settings reader sets and the writers and layout ask by this name (Settings.zka().zkj(SettingKind.X)).
		internal void zkj(CompatibilityOptions option, bool value) { SetOption(option, value); }
		internal bool zkj(CompatibilityOptions option) { return IsEnabled(option); }
		internal bool lvv(CompatibilityOptions option) { return IsEnabled(option); }

		/// <summary>
		/// Turns every option off: the docx readers start the settings part from none.
		/// </summary>
		internal void Reset()
		{
			m_options.Clear();
		}

		internal void jbx() { Reset(); }
	}
}
