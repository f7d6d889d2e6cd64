/// <summary>
/// Always reports IsActive and IsEnabled as false, and both setters ignore their argument.
/// </summary>
internal class ActivationState : spr755
{
   public bool IsActive
   {
       get
       {
           return false;
       }
   }

   public bool IsEnabled
   {
       get
       {
           return false;
       }
   }

   public void SetActive(string value)
   {
   }

   public void SetEnabled(string value)
   {
   }
}
