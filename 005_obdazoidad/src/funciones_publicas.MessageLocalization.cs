/*
 * Supplies Spanish button captions for Telerik message boxes by overriding the localized-string
 * lookup, and defers any other id to the base provider.
 */
using Telerik.WinControls;

namespace obdazoidad
{
public partial class funciones_publicas
{
	public class RadMessageLocalizationProvider_español : RadMessageLocalizationProvider
	{
		public override string GetLocalizedString(string id)
		{
			// Matching is exact and case-sensitive, so an id like "ok" falls through to the base
			// text.
			switch (id)
			{
				case "Abort":
					return "Abortar";
				case "Cancel":
					return "Cancelar";
				case "Ignore":
					return "Ignorar";
				case "No":
					return "No";
				case "OK":
					return "Ok";
				case "Retry":
					return "Repetir";
				case "Yes":
					return "Si";
			}
			return base.GetLocalizedString(id);
		}
	}
}
}
