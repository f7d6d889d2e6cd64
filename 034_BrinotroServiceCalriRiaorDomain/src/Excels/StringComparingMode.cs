/*
 * Chooses whether text is compared by containment or by equality.
 */
namespace Brinotro.Service.CalriRiaor.Domain.Excels
{
    public enum StringComparingMode
    {
        Contains,

        Equals
    }
}
