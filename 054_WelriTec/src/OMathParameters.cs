using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Caculation;


/// <summary>
/// Represents a OMath Parameter object.
/// </summary>
internal class OMathParameters : ObjectFilter
{
	/// <summary>
	/// Judge whether the object is an OMath object.
	/// </summary>
	/// <param name="obj"></param>
	/// <returns></returns>
	internal override bool Accepts(DocumentObject obj)
	{
	    if (obj.DocumentObjectType == DocumentObjectType.OfficeMath)
	    {
	        object target = obj;
	        MathObject mathObject = (MathObject)target;
	        return mathObject.Filter.ObjectKind == MathObjectType.OMath;
	    }
		return false;
	}

	/// <summary>
	/// Gets the type of math object,readonly.
	/// </summary>
	/// <value>The type of the math object.</value>
	internal override MathObjectType ObjectKind
	{
		get { return MathObjectType.OMathPara; }
	}

    /// <summary>
    /// Gets or sets OMath paragraph Justification. (<see cref="MathJustification"/>)
    /// </summary>
    /// <value>The paragraph justification.</value>
    internal MathJustification Justification
    {
        get { return (MathJustification)GetAttr(15010); }
        set { SetAttr(15010, value, value != MathJustification.CenterGroup); }
    }
}
