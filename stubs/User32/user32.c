/* Stand-in for the one Windows user32.dll function 005_obdazoidad calls, FindWindow, for Mono on X11:
   it looks through the top-level windows of the display for one whose title is the given name and
   returns its id, or 0 when there is none. The class name is not used (the program passes NULL). */
#include <X11/Xlib.h>
#include <string.h>

static Window find(Display *d, Window w, const char *name, int depth)
{
    char *title = NULL;
    if (XFetchName(d, w, &title) && title) {
        int same = strcmp(title, name) == 0;
        XFree(title);
        if (same) return w;
    }
    if (depth == 0) return 0;
    Window root, parent, *children = NULL;
    unsigned int n = 0;
    Window hit = 0;
    if (XQueryTree(d, w, &root, &parent, &children, &n)) {
        for (unsigned int i = 0; i < n && !hit; i++) hit = find(d, children[i], name, depth - 1);
        if (children) XFree(children);
    }
    return hit;
}

int FindWindow(const char *class_name, const char *window_name)
{
    (void)class_name;
    if (!window_name) return 0;
    Display *d = XOpenDisplay(NULL);
    if (!d) return 0;
    Window hit = find(d, DefaultRootWindow(d), window_name, 2);
    XCloseDisplay(d);
    return (int)hit;
}
