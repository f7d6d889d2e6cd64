/* Stand-in for the Windows user32.dll functions the programs call under Mono on X11. FindWindow (005_obdazoidad):
   it looks through the top-level windows of the display for one whose title is the given name and
   returns its id, or 0 when there is none. The class name is not used (the program passes NULL).
   GetScrollInfo, SetScrollInfo, ShowScrollBar (061_Forms' viewer): each window's scroll-bar state (range, page,
   position) is kept in memory, as Windows keeps a window's standard scroll bars; no bar is drawn.
   SetWindowLong (044_ZalviTraer): each window's values (style and others, by index) are kept in memory and the
   previous one is returned, as Windows does; the X window is not changed. */
#include <X11/Xlib.h>
#include <stdlib.h>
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

typedef struct { unsigned int cbSize, fMask; int nMin, nMax; unsigned int nPage; int nPos, nTrackPos; } SCROLLINFO;
typedef struct Bar { void *hwnd; int bar; SCROLLINFO info; struct Bar *next; } Bar;
static Bar *bars;

static SCROLLINFO *lookup(void *hwnd, int bar)
{
    for (Bar *b = bars; b; b = b->next)
        if (b->hwnd == hwnd && b->bar == bar) return &b->info;
    Bar *b = calloc(1, sizeof(Bar));
    b->hwnd = hwnd; b->bar = bar; b->info.nMax = 100; b->next = bars; bars = b;
    return &b->info;
}

int SetScrollInfo(void *hwnd, int bar, const SCROLLINFO *in, int redraw)
{
    SCROLLINFO *s = lookup(hwnd, bar);
    (void)redraw;
    if (in->fMask & 0x1) { s->nMin = in->nMin; s->nMax = in->nMax; }   /* SIF_RANGE */
    if (in->fMask & 0x2) s->nPage = in->nPage;                        /* SIF_PAGE */
    if (in->fMask & 0x4) s->nPos = in->nPos;                          /* SIF_POS */
    int last = s->nMax - (s->nPage > 0 ? (int)s->nPage - 1 : 0);
    if (s->nPos > last) s->nPos = last;
    if (s->nPos < s->nMin) s->nPos = s->nMin;
    s->nTrackPos = s->nPos;
    return s->nPos;
}

int GetScrollInfo(void *hwnd, int bar, SCROLLINFO *out)
{
    SCROLLINFO *s = lookup(hwnd, bar);
    if (out->fMask & 0x1) { out->nMin = s->nMin; out->nMax = s->nMax; }
    if (out->fMask & 0x2) out->nPage = s->nPage;
    if (out->fMask & 0x4) out->nPos = s->nPos;
    if (out->fMask & 0x10) out->nTrackPos = s->nTrackPos;              /* SIF_TRACKPOS */
    return 1;
}

int ShowScrollBar(void *hwnd, int bar, int show)
{
    (void)hwnd; (void)bar; (void)show;
    return 1;
}

typedef struct Long { void *hwnd; int index; long value; struct Long *next; } Long;
static Long *longs;

long SetWindowLong(void *hwnd, int index, int value)
{
    Long *l = longs;
    while (l && (l->hwnd != hwnd || l->index != index)) l = l->next;
    if (!l) { l = calloc(1, sizeof(Long)); l->hwnd = hwnd; l->index = index; l->next = longs; longs = l; }
    long previous = l->value;
    l->value = value;
    return previous;
}
