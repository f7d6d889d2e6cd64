/*
 * Writes a page's navigation part into a ContentStream, then lets an ActionTargetWriter built from
 * the same context and navigation write its own part. WriteNavigation brackets its output with
 * agqw(this) and agqx(). It writes name/value pairs inside two nested aafk/aafl pairs, and one
 * value comes from targetWriter.nax(), so the target writer must exist before the first write.
 */
using LanvoDex.Actions;

internal class PageNavigationWriter : PageWriterBase
{
	private readonly NavigationInfo navigation;

	private readonly ActionTargetWriter targetWriter;

	internal PageNavigationWriter(PdfWriterContext context, NavigationInfo navigation)
		: base(context)
	{
		this.navigation = navigation;
		targetWriter = new ActionTargetWriter(context, navigation);
	}

	public override void __n5feceb66ffc86f38d952786c(ContentStream stream)
	{
		// Navigation content is written before the target writer's output.
		WriteNavigation(stream);
		targetWriter.__n5feceb66ffc86f38d952786c(stream);
	}

	private void WriteNavigation(ContentStream stream)
	{
		// Every PdfNamedAction.b call below uses this same second argument for its strings.
		int num = 12;
		stream.agqw(this);
		stream.aafk();
		stream.aafg(PdfNamedAction.b("\u001b3\u0002", num), PdfNamedAction.b("!/6\u0019.<3", num));
		stream.aafg(PdfNamedAction.b("9,'QT\rQ\"*", num), PdfNamedAction.b("9,'QT\rQ\"*", num));
		// The format string is filled with navigation.ndk().
		stream.aafg(PdfNamedAction.b("\u001d9.+\r\020-+\f", num), string.Format(PdfNamedAction.b("\u001d9.+\r\r+:", num), navigation.ndk()));
		stream.aafg(PdfNamedAction.b("8<'Q! %", num), PdfNamedAction.b("\u000f3*=';", num));
		stream.aafg(PdfNamedAction.b("?&2:\022!6*= ", num), targetWriter.nax());
		stream.aaff(PdfNamedAction.b("?,+\u001c+7.", num), 1000);
		stream.aafg(PdfNamedAction.b("?,+\u001c+6++", num), navigation.__n5feceb66ffc86f38d952786c());
		// The same name is written with aafi both before and after the inner aafk.
		stream.aafi(PdfNamedAction.b("?'+\u001c+6++", num));
		stream.aafk();
		stream.aafi(PdfNamedAction.b("?'+\u001c+6++", num));
		// These close the two aafk calls in reverse order.
		stream.aafl();
		stream.aafl();
		stream.agqx();
	}
}
