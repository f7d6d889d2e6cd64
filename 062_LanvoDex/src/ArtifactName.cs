/*
 * Wraps a string as an equatable key whose equality and hash follow that string, with one shared
 * Default instance built in the static constructor from a decoded string.
 */
#region ArtifactName

internal class ArtifactName : EquatableKey
{
    private string m_artifactType;

    public static ArtifactName Default;


    public ArtifactName(string artifactType)
    {
        this.m_artifactType = artifactType;
    }
    public string Value
    {
        get { return m_artifactType; }
        set { m_artifactType = value; }
    }
    public override string ToString()
    {
        return m_artifactType;
    }

    /// <summary>
    /// Only another ArtifactName holding an equal string counts as equal; null or any other type
    /// gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
        ArtifactName name = obj as ArtifactName;
        if (name != null)
            return (this.m_artifactType == name.m_artifactType);
        return false;
    }

    public override int GetHashCode()
    {
        return m_artifactType.GetHashCode();
    }

    static ArtifactName()
    {
        Default = new ArtifactName(LanvoDex.Actions.PdfNamedAction.DecryptString(@"лॹॻजऽकमे", 6));
    }
}

#endregion
