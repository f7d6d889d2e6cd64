using System;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Reflection;

internal class ActionInfo
{
    private string title;
    private string target;
    private string name;
    private string value;

    public virtual string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }

    public string Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }

    public virtual string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public string Value
    {
        get
        {
            return value;
        }
        set
        {
            this.value = value;
        }
    }

    internal ActionInfo(string target, string value)
    {
        int num = 2;
        title = AppConfig.GetInstance().GetDefaultTitle();
        name = LanvoDex.Actions.PdfNamedAction.DecodeString("", num);
        this.target = target;
        this.value = value;
    }

    internal ActionInfo(string name, string target, string value, string title)
    {
        int num = 18;
        this.title = AppConfig.GetInstance().GetDefaultTitle();
        this.name = LanvoDex.Actions.PdfNamedAction.DecodeString("", num);
        this.name = name;
        this.target = target;
        this.value = value;
        this.title = title;
    }

    internal static string GetDescription(Enum enumValue)
    {
        string result;
        Type type = enumValue.GetType();
        FieldInfo field = type.GetField(enumValue.ToString());
        DescriptionAttribute[] array = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), inherit: false);
        if (array.Length <= 0)
        {
            result = enumValue.ToString();
        }
        else
        {
            result = array[0].Description;
        }
        if (result == LanvoDex.Actions.PdfNamedAction.DecodeString("", 16))
        {
            return null;
        }
        return result;
    }

    internal ActionInfo(string target, Enum value)
    {
        int num = 16;
        title = AppConfig.GetInstance().GetDefaultTitle();
        name = LanvoDex.Actions.PdfNamedAction.DecodeString("", num);
        this.target = target;
        this.value = GetDescription(value);
    }

    internal ActionInfo(string target)
    {
        int num = 16;
        title = AppConfig.GetInstance().GetDefaultTitle();
        name = LanvoDex.Actions.PdfNamedAction.DecodeString("", num);
        this.target = target;
    }

#if LANVODEX_024_UNNAMED_DECLS // ActionInfo(string, IPropertyValue): its one caller 024 AnchorFrameProperties is not built; IPropertyValue is held nowhere
    internal ActionInfo(string target, IPropertyValue property)
    {
        int num = 19;
        title = AppConfig.GetInstance().GetDefaultTitle();
        name = LanvoDex.Actions.PdfNamedAction.DecodeString("", num);
        this.target = target;
        if (property != null)
        {
            value = property.GetValue();
        }
    }
#endif
}
