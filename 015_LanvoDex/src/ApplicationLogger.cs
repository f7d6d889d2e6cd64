using LanvoDex.Actions;
using System;

internal class ApplicationLogger : ILogger
{
	private LogWriter Writer
	{
		get
		{
			return ApplicationContext.Instance.Resources.Logger();
		}
	}

	public ApplicationLogger()
	{
	}

	/// <summary>
	/// Logs the specified msg.
	/// </summary>
	/// <param name="msg">The MSG.</param>
	public void LogDebug(string msg)
	{
		if (this.Writer.IsEnabled())
		{
			this.Writer.WriteDebug(string.Format(PdfNamedAction.b("ឰᜤᚨẪବằḮᇰạᓲᑴṶᛸᥚṾݠᗢᥤỨࢬᝮ䩰娲沴ⱶᙸ௺₼ᵾởᅀ‱剔⽖㠘⁚㸜⼞䈠乢", 11)
				, msg));
		}
	}

	void ILogger.Log(string message)
	{
		this.LogDebug(message);
	}

	/// <summary>
	/// Logs the specified MSG.
	/// </summary>
	/// <param name="msg">The MSG.</param>
	/// <param name="ex">The ex.</param>
	public void LogError(string msg, Exception ex)
	{
		if (this.Writer.IsEnabled())
		{
			this.Writer.Write(string.Format(PdfNamedAction.b("ឰᜤᚨẪବằḮᇰạᓲᑴṶᛸᥚṾݠᗢᥤỨࢬᝮ䩰娲沴ⱶᙸ௺₼ᵾở℀⁂⁄‹‽Ⅿ∿╁⊃⊅≥≻※Ⅴ∥┇⊗⋣╫≇↏↏⊔↴ⅹ┃⇝⇛⇟╿⇍⇟↧⇩⇥⇥≺⋽≿≵Ⅰ╡☁≱ⓩ❹←⓱⒳⓰⒲"
				, 11), msg, ex.ToString()));
		}
	}

	public void LogException(Exception ex)
	{
		if (this.Writer.IsEnabled())
		{
			this.Writer.Write(string.Format(PdfNamedAction.b("ឰᜤᚨẪବằḮᇰạᓲᑴṶᛸᥚṾݠᗢᥤỨࢬᝮ䩰娲沴ⱶᙸ", 4), ex.ToString()));
		}
	}

	/// <summary>
	/// Warns the specified msg.
	/// </summary>
	/// <param name="msg">The msg.</param>
	public void LogWarning(string msg)
	{
		if (this.Writer.IsWarningEnabled())
		{
			this.Writer.Write(msg);
		}
	}
}
