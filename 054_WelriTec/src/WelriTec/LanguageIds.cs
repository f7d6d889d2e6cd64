/*
 * Holds three language identifiers as mutable short values with fixed defaults, exposed through
 * plain get and set properties.
 */
namespace WelriTec
{
	/// <summary>
	/// Provides light weight structure which stores the language information.
	/// </summary>
	internal class LanguageIds
	{
		#region Fields
		private short bidiLanguageId = 0x401;
		private short farEastLanguageId = 0x0804;
		private short languageId = 0x0409;
		#endregion

		#region Properties

		public short BidiLanguageId
		{
			get
			{
				return bidiLanguageId;
			}
			set
			{
				bidiLanguageId = value;
			}
		}

		public short FarEastLanguageId
		{
			get
			{
				return farEastLanguageId;
			}
			set
			{
				farEastLanguageId = value;
			}
		}

		public short LanguageId
		{
			get
			{
				return languageId;
			}
			set
			{
				languageId = value;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Returns a memberwise copy; every field is a value type, so changes to the copy never
		/// reach this instance.
		/// </summary>
		public LanguageIds Clone()
		{
			return (LanguageIds)MemberwiseClone();
		}

		#endregion
	}
}
