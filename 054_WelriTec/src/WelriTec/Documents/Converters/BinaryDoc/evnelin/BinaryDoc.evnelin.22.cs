/*
 * Adjusts a list value by scaling it with the context's ScaleFactor through mum and passing the
 * result to the object returned by aaqe().
 */
using WelriTec.Collections;
using WelriTec.Utilities;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec;
using WelriTec.Properties;
using WelriTec.CharacterChecker;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
namespace WelriTec.Documents.Converters.BinaryDoc.evnelin
{
	internal class RuleApplier
		: AdjusterBase
	{
		protected override void __n5feceb66ffc86f38d952786c(IListContext context, int value)
		{
			ScaleFactor scaleFactor = context.emn();
			context.aaqe().__n5feceb66ffc86f38d952786c(scaleFactor.mum(value));
		}
		public RuleApplier()
		{
		}
	}
}
