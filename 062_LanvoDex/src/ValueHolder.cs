/*
 * Holds a layout and a warning listener, starting from Layouts.Default and
 * NullWarningListener.Instance. Both are served through public getters and through the explicitly
 * implemented GetLayout methods of IPrimarySource and IWarningSource. The setters accept null, and
 * the getters restore the default on the next read, so null is never returned.
 */
using System.Web;
using System.Web.SessionState;

internal class ValueHolder : IWarningSource, IPrimarySource {
    private ILayout layout = Layouts.Default;
    private IWarningListener warningListener = NullWarningListener.Instance;

    ILayout IPrimarySource.GetLayout() {
        return this.GetPrimary();
    }

    public ILayout GetPrimary() {
        if (layout == null) {
            layout = Layouts.Default;
        }
        return layout;
    }

    IWarningListener IWarningSource.GetLayout() {
        return this.GetSecondary();
    }

    public IWarningListener GetSecondary() {
        if (warningListener == null) {
            warningListener = NullWarningListener.Instance;
        }
        return warningListener;
    }

    public void SetSecondary(IWarningListener value) {
        warningListener = value;
    }

    public void SetPrimary(ILayout value) {
        layout = value;
    }

}
