/// <summary>
/// Produces views by wrapping a native view created from its current Document, which starts as a
/// new one and can be replaced through Source.
/// </summary>
internal class ViewAdapter : ViewAdapterBase
{

    #region Constructors (1) 

	public ViewAdapter()
	{ 
		document = new Document();
	}



    #endregion 


    #region Methods (1) 

	public override IView CreateView()
	{
		// Uses whichever document Source holds at call time, so replacing it affects only views
		// created afterwards.
		return new ViewWrapper(document.CreateNativeView());
	}


    #endregion 

    #region Properties (1) 

	public Document Source
	{
		get
		{
			return document;
		}
		set
		{
			// Accepts null without a check, so a later CreateView call would then throw a
			// NullReferenceException.
			document = value;
		}
	}


    #endregion 


}
