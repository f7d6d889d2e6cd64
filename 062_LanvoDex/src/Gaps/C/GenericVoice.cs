// CSS keyword set GenericVoice, with the members its callers name (order as in GenericVoiceConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum GenericVoice
    {
        Male,
        Female,
        Child
    }
}
