/// <summary>
/// Holds the descriptive data for one property: its name, type, category, description, default
/// value, an editor type, an editor base type and an attribute array. Types are kept as strings:
/// each overload that takes a System.Type reads its AssemblyQualifiedName and chains to the
/// matching string overload, so the overloads differ only in how the three types are passed. Every
/// chain ends in the five-argument string constructor, which sets the core fields and clears the
/// attributes. The seven-argument string constructor then adds the two editor names. The properties
/// read and write the fields with no checks.
/// </summary>
internal class PropertyDefinition
{
    /// <summary>
    /// Null after any constructor; only the Attributes setter gives it a value.
    /// </summary>
    private System.Attribute[] attributes;
    private string category;
    private object defaultValue;
    private string description;
    /// <summary>
    /// Both editor names stay null unless a seven-argument constructor supplies them.
    /// </summary>
    private string editorTypeName;
    private string name;
    private string typeName;
    private string editorBaseType;

    /// <summary>
    /// Leaves category, description and default value null.
    /// </summary>
    public PropertyDefinition(string name, string typeName) : this(name, typeName, null, null, null)
    {
    }

    /// <summary>
    /// Reading AssemblyQualifiedName needs a non-null type; a null one throws
    /// NullReferenceException before any field is set. The string kept names the type plus its
    /// assembly.
    /// </summary>
    public PropertyDefinition(string name, System.Type type)
        : this(name, type.AssemblyQualifiedName, null, null, null)
    {
    }

    public PropertyDefinition(string name, string typeName, string category)
        : this(name, typeName, category, null, null)
    {
    }

    public PropertyDefinition(string name, System.Type type, string category)
        : this(name, type.AssemblyQualifiedName, category, null, null)
    {
    }

    public PropertyDefinition(string name, string typeName, string category, string description)
        : this(name, typeName, category, description, null)
    {
    }

    public PropertyDefinition(string name, System.Type type, string category, string description)
        : this(name, type.AssemblyQualifiedName, category, description, null)
    {
    }

    /// <summary>
    /// Every other constructor ends here; editorTypeName and editorBaseType are not touched, so
    /// they keep their default null.
    /// </summary>
    public PropertyDefinition(string name, string typeName, string category, string description, object defaultValue)
    {
        this.name = name;
        this.typeName = typeName;
        this.category = category;
        this.description = description;
        this.defaultValue = defaultValue;
        // Set explicitly so a fresh definition carries no attributes until Attributes is assigned.
        this.attributes = null;
    }

    public PropertyDefinition(string name, System.Type type, string category, string description, object defaultValue)
        : this(name, type.AssemblyQualifiedName, category, description, defaultValue)
    {
    }

    /// <summary>
    /// The chained five-argument constructor runs first, then the editor names are added on top.
    /// </summary>
    public PropertyDefinition(string name, string typeName, string category, string description, object defaultValue, string editorTypeName, string editorBaseType)
        : this(name, typeName, category, description, defaultValue)
    {
        this.editorTypeName = editorTypeName;
        this.editorBaseType = editorBaseType;
    }

    public PropertyDefinition(string name, System.Type type, string category, string description, object defaultValue, string editorTypeName, string editorBaseType)
        : this(name, type.AssemblyQualifiedName, category, description, defaultValue, editorTypeName, editorBaseType)
    {
    }

    /// <summary>
    /// Converts only the editor type; a null editorType throws before chaining.
    /// </summary>
    public PropertyDefinition(string name, string typeName, string category, string description, object defaultValue, System.Type editorType, string editorBaseType)
        : this(name, typeName, category, description, defaultValue, editorType.AssemblyQualifiedName, editorBaseType)
    {
    }

    public PropertyDefinition(string name, System.Type type, string category, string description, object defaultValue, System.Type editorType, string editorBaseType)
        : this(name, type.AssemblyQualifiedName, category, description, defaultValue, editorType.AssemblyQualifiedName, editorBaseType)
    {
    }

    /// <summary>
    /// Here the editor base is the Type, converted the same way.
    /// </summary>
    public PropertyDefinition(string name, string typeName, string category, string description, object defaultValue, string editorTypeName, System.Type editorBase)
        : this(name, typeName, category, description, defaultValue, editorTypeName, editorBase.AssemblyQualifiedName)
    {
    }

    public PropertyDefinition(string name, System.Type type, string category, string description, object defaultValue, string editorTypeName, System.Type editorBase)
        : this(name, type.AssemblyQualifiedName, category, description, defaultValue, editorTypeName, editorBase.AssemblyQualifiedName)
    {
    }

    public PropertyDefinition(string name, string typeName, string category, string description, object defaultValue, System.Type editorType, System.Type editorBase)
        : this(name, typeName, category, description, defaultValue, editorType.AssemblyQualifiedName, editorBase.AssemblyQualifiedName)
    {
    }

    /// <summary>
    /// Converts all three types, so a null type, editorType or editorBase throws.
    /// </summary>
    public PropertyDefinition(string name, System.Type type, string category, string description, object defaultValue, System.Type editorType, System.Type editorBase)
        : this(name, type.AssemblyQualifiedName, category, description, defaultValue, editorType.AssemblyQualifiedName, editorBase.AssemblyQualifiedName)
    {
    }

    /// <summary>
    /// The setter keeps the given array reference itself, so later changes to that array show
    /// through.
    /// </summary>
    public System.Attribute[] Attributes
    {
        get
        {
            return this.attributes;
        }
        set
        {
            this.attributes = value;
        }
    }

    public string Category
    {
        get
        {
            return this.category;
        }
        set
        {
            this.category = value;
        }
    }

    public string EditorBaseType
    {
        get
        {
            return this.editorBaseType;
        }
        set
        {
            this.editorBaseType = value;
        }
    }

    /// <summary>
    /// Not checked against TypeName; any object or null is accepted.
    /// </summary>
    public object DefaultValue
    {
        get
        {
            return this.defaultValue;
        }
        set
        {
            this.defaultValue = value;
        }
    }

    public string Description
    {
        get
        {
            return this.description;
        }
        set
        {
            this.description = value;
        }
    }

    public string EditorTypeName
    {
        get
        {
            return this.editorTypeName;
        }
        set
        {
            this.editorTypeName = value;
        }
    }

    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    /// <summary>
    /// The setter stores the string without resolving it to a type.
    /// </summary>
    public string TypeName
    {
        get
        {
            return this.typeName;
        }
        set
        {
            this.typeName = value;
        }
    }
}
