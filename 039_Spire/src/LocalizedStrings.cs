using System.Reflection;
using System.Resources;
using System.Windows;
using System;
using System.Globalization;

/// <summary>
///   Looks up localized strings and values, preferring the resources of the running application.
/// </summary>
internal sealed class LocalizedStrings {
    
    private ResourceManager resourceMan;

    static LocalizedStrings instance;
    private LocalizedStrings() {
        var manager = FindAssemblyResource(Assembly.GetExecutingAssembly());
        if (manager == null)
        {
            resourceMan = StringResources.ResourceManager();
            return;
        }
        this.resourceMan = manager;
    }

    private static ResourceManager FindAssemblyResource(Assembly searchAsmbly)
    {
        if (Application.Current == null) return null;
        try
        {
            var applicationAssembly = Application.Current.GetType().Assembly;
            System.Resources.ResourceManager resourceManager = null;
            var found = false;
            var resources = applicationAssembly.GetManifestResourceNames();
            for (var i = 0; i < resources.Length; i++)
            {
                var resourceName = resources[i];
                if (resourceName.Equals(string.Format("{0}.g.resources", applicationAssembly.FullName.Split(',')[0], searchAsmbly.FullName.Split(',')[0])))
                {
                    found = true;
                    break;
                }
            }
            if (!found && System.Globalization.CultureInfo.CurrentUICulture.Name.Equals(""))
            {
                resourceManager = new System.Resources.ResourceManager(string.Format("{0}.g", searchAsmbly.FullName.Split(',')[0]), searchAsmbly);
            }
            else
            {
                resourceManager = new System.Resources.ResourceManager(string.Format("{0}.g", applicationAssembly.FullName.Split(',')[0], searchAsmbly.FullName.Split(',')[0]), applicationAssembly);
            }
            CultureInfo culture = CultureInfo.CurrentUICulture;
            if (resourceManager.GetResourceSet(culture, true, true) == null)
            {
                return null;
            }
            else
            {
                return resourceManager;
            }
        }
        catch (Exception e)
        {
            return null;
        }
    }

    public static void ReleaseResources()
    {
        instance.resourceMan.ReleaseAllResources();
    }

    
    /// <summary>
    ///   Returns the shared instance, creating it on first use.
    /// </summary>
    private static LocalizedStrings Instance
    {
        get {
            lock (typeof(LocalizedStrings))
            {
                if (object.ReferenceEquals(instance, null)) {
                    instance = new LocalizedStrings();
                }
                return instance;
            }
        }
    }
    
    /// <summary>
    ///   Looks up a localized string and formats it with the given arguments.
    /// </summary>
    static public string GetFormattedString(CultureInfo culture, string name, params object[] args)
    {
    var manager = Instance;
    if (manager == null)
    {
        return null;
    }
    try
    {
        string result;
        var resource = manager.resourceMan.GetString(name, culture);
        if (resource != null)
        {
            if (args != null && args.Length > 0)
            {
                return result = string.Format(resource, args);
            }
            else
            {
                return result = resource;
            }
        }
        return result = resource;
    }
    catch (Exception e)
    {
        return name;
    }
    }
    
    /// <summary>
    ///   Looks up a localized string and formats it with the given arguments.
    /// </summary>
    static public string GetFormattedString(string name, params object[] args)
    {
        return GetFormattedString(null, name, args);
    }

    /// <summary>
    ///   Looks up a localized string.
    /// </summary>
    static public string GetString(CultureInfo culture, string name)
    {
    var manager = Instance;
    if (manager != null)
    {
        string result = "";
        try
        {
            result = manager.resourceMan.GetString(name, culture);
        }
        catch
        {
            result = StringResources.ResourceManager().GetString(name);
        }
        return result;
    }

    return null;
    }
    
    /// <summary>
    ///   Looks up a localized string.
    /// </summary>
    static public string GetString(string name)
    {
    return GetString(null, name);
    }
    
    /// <summary>
    ///   Looks up a localized object.
    /// </summary>
    static public object GetObject(CultureInfo culture, string name)
    {
    var manager = Instance;

    if (manager != null)
    {
        return Instance.resourceMan.GetObject(name, culture);
    }
    return null;
    }
    
    /// <summary>
    ///   Looks up a localized object.
    /// </summary>
    static public object GetObject(string name)
    {
    return GetObject(null, name);
    }
    
    /// <summary>
    ///   Looks up a localized boolean value.
    /// </summary>
    static public bool GetBoolean(CultureInfo culture, string name)
    {
    bool result;
    var resource = GetObject(culture , name);
        if (!((resource is bool)))
    {
    result = false;
    }
    else
    {
    result = (bool)resource;
    }
    return result;
    }
    
    /// <summary>
    ///   Looks up a localized boolean value.
    /// </summary>
    static public bool GetBoolean(string name)
    {
    return GetBoolean(null, name);
    }
    
    /// <summary>
    ///   Looks up a localized byte value.
    /// </summary>
    static public byte GetByte(CultureInfo culture, string name)
    {
    byte result;
    var resource = GetObject(culture , name);
        if (!((resource is byte)))
    {
    result = default(byte);
    }
    else
    {
    result = (byte)resource;
    }
    return result;
    }
    
    /// <summary>
    ///   Looks up a localized byte value.
    /// </summary>
    static public byte GetByte(string name)
    {
    return GetByte(null, name);
    }
    
    /// <summary>
    ///   Looks up a localized character value.
    /// </summary>
    static public char GetChar(CultureInfo culture, string name)
    {
    char result;
    var resource = GetObject(culture , name);
        if (!((resource is char)))
    {
    result = default(char);
    }
    else
    {
    result = (char)resource;
    }
    return result;
    }
    
    /// <summary>
    ///   Looks up a localized character value.
    /// </summary>
    static public char GetChar(string name)
    {
    return GetChar(null, name);
    }
    
    /// <summary>
    ///   Looks up a localized double value.
    /// </summary>
    static public double GetDouble(CultureInfo culture, string name)
    {
    double result;
    var resource = GetObject(culture , name);
        if (!((resource is double)))
    {
    result = default(double);
    }
    else
    {
    result = (double)resource;
    }
    return result;
    }
    
    /// <summary>
    ///   Looks up a localized double value.
    /// </summary>
    static public double GetDouble(string name)
    {
    return GetDouble(null, name);
    }
    
    /// <summary>
    ///   Looks up a localized float value.
    /// </summary>
    static public float GetSingle(CultureInfo culture, string name)
    {
    float result;
    var resource = GetObject(culture , name);
        if (!((resource is float)))
    {
    result = default(float);
    }
    else
    {
    result = (float)resource;
    }
    return result;
    }
    
    /// <summary>
    ///   Looks up a localized float value.
    /// </summary>
    static public float GetSingle(string name)
    {
    return GetSingle(null, name);
    }
    
    /// <summary>
    ///   Looks up a localized int value.
    /// </summary>
    static public int GetInt32(string name) {
        return GetInt32(null, name);   
    }
    
    /// <summary>
    ///   Looks up a localized int value.
    /// </summary>
    static public int GetInt32(CultureInfo culture, string name)
    {
    int result;
    var resource = GetObject(culture , name);
        if (!((resource is int)))
    {
    result = 0;
    }
    else
    {
    result = (int)resource;
    }
    return result;
    }
    
    /// <summary>
    ///   Looks up a localized long value.
    /// </summary>
    static public long GetInt64(string name)
    {
    return GetInt64(null, name);
    }
    
    /// <summary>
    ///   Looks up a localized long value.
    /// </summary>
    static public long GetInt64(CultureInfo culture, string name)
    {
    long result;
    var resource = GetObject(culture , name);
        if (!((resource is long)))
    {
    result = default(long);
    }
    else
    {
    result = (long)resource;
    }
    return result;
    }
    
    /// <summary>
    ///   Looks up a localized short value.
    /// </summary>
    static public short GetInt16(CultureInfo culture, string name)
    {
    short result;
    var resource = GetObject(culture , name);
        if (!((resource is short)))
    {
    result = default(short);
    }
    else
    {
    result = (short)resource;
    }
    return result;
    }
    
    /// <summary>
    ///   Looks up a localized short value.
    /// </summary>
    static public short GetInt16(string name)
    {
    return GetInt16(null, name);
    }
}
