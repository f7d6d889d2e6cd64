/// <summary>
/// Holds a RESOURCES property whose value is a ResourceList. The list is either supplied directly
/// or parsed from text by ResourceList, and it is written back out through the list's own ToString.
/// </summary>
internal class ResourcesProperty : CalendarProperty {
    private ResourceList resources;
    public ResourcesProperty()
        : base("RESOURCES") {
        resources = new ResourceList();
    }
    public ResourcesProperty(ParameterList group, string value)
        : base("RESOURCES", group) {
        ValueFromString(value);
    }
    public ResourcesProperty(ResourceList values)
        : base("RESOURCES") {
        // The supplied list is stored as given, without a null check.
        resources = values;
    }
    public ResourcesProperty(ParameterList group, ResourceList values)
        : base("RESOURCES", group) {
        resources = values;
    }
    public ResourceList GetResources() {
        return resources;
    }
    protected internal override void ValueFromString(string s) {
        // Parsing is left to the ResourceList string constructor, and the previous list is
        // replaced.
        resources = new ResourceList(s);
    }
    protected internal override string ValueToString() {
        return GetResources().ToString();
    }
}
