using System.Windows.Forms;

namespace obdazoidad
{
    public static class S
    {
        /// <summary>
        /// Returns left when cond is true, otherwise right; both arguments are evaluated before the
        /// call.
        /// </summary>
        public static object I(bool cond, object left, object right)
        {
            if (cond)
                return left;
            return right;
        }

        /// <summary>
        /// Same behaviour as I.
        /// </summary>
        public static object SI(bool cond, object left, object right)
        {
            if (cond)
                return left;
            return right;
        }

    }
}
