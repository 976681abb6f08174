/* Stand-in for the Windows user32.dll calls that HomeTypeCore/src/Core.cs makes (FindWindow,
 * MoveWindow, GetWindowRect, GetClientRect, GetWindowLong, SetWindowLong, SetWindowText,
 * AdjustWindowRect), done with Xlib on the default X display. A window handle (HWND) is the X window id.
 * Mono maps "user32.dll"/"User32.dll" to this library through HomeTypeCore.dll.config; strings arrive as
 * UTF-8 char* (Mono marshals default and CharSet.Auto strings as UTF-8 on Unix). */
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct { int Left, Top, Right, Bottom; } RECT;

static Display *dpy;
static int (*old_handler)(Display *, XErrorEvent *);
static int x_error;

static int on_error(Display *d, XErrorEvent *e) { (void)d; (void)e; x_error = 1; return 0; }

/* Opens the display once; a vanished window makes a call fail instead of killing the process. */
static int begin(void)
{
    if (!dpy && !(dpy = XOpenDisplay(NULL))) return 0;
    x_error = 0;
    old_handler = XSetErrorHandler(on_error);
    return 1;
}

static int end(int result)
{
    XSync(dpy, False);
    XSetErrorHandler(old_handler);
    return x_error ? 0 : result;
}

/* 1 when the window's _NET_WM_NAME (UTF-8) or WM_NAME equals name. */
static int title_is(Window w, const char *name)
{
    Atom utf8 = XInternAtom(dpy, "UTF8_STRING", False), type;
    int format, found = 0;
    unsigned long n, after;
    unsigned char *data = NULL;
    if (XGetWindowProperty(dpy, w, XInternAtom(dpy, "_NET_WM_NAME", False), 0, 4096, False, utf8,
                           &type, &format, &n, &after, &data) == Success && data) {
        found = type == utf8 && strlen((char *)data) == n && strcmp((char *)data, name) == 0;
        XFree(data);
        if (found) return 1;
    }
    XTextProperty tp;
    if (XGetWMName(dpy, w, &tp) && tp.value) {
        char **list = NULL;
        int count = 0;
        if (Xutf8TextPropertyToTextList(dpy, &tp, &list, &count) >= Success && list) {
            found = count > 0 && strcmp(list[0], name) == 0;
            XFreeStringList(list);
        } else {
            found = tp.nitems == strlen(name) && memcmp(tp.value, name, tp.nitems) == 0;
        }
        XFree(tp.value);
    }
    return found;
}

/* 1 when className is empty or equals the window's WM_CLASS name or class. */
static int class_is(Window w, const char *className)
{
    XClassHint ch;
    int found;
    if (!className || !*className) return 1;
    if (!XGetClassHint(dpy, w, &ch)) return 0;
    found = (ch.res_name && !strcmp(ch.res_name, className)) || (ch.res_class && !strcmp(ch.res_class, className));
    if (ch.res_name) XFree(ch.res_name);
    if (ch.res_class) XFree(ch.res_class);
    return found;
}

/* Depth-first search of the window tree: a frame, a top-level window or a child window may carry the title. */
static Window search(Window w, const char *className, const char *name)
{
    Window root, parent, *kids = NULL, hit = 0;
    unsigned int n, i;
    if (title_is(w, name) && class_is(w, className)) return w;
    if (!XQueryTree(dpy, w, &root, &parent, &kids, &n)) return 0;
    for (i = n; i-- > 0 && !hit;) hit = search(kids[i], className, name); /* topmost first */
    if (kids) XFree(kids);
    return hit;
}

intptr_t FindWindow(const char *lpClassName, const char *lpWindowName)
{
    if (!lpWindowName || !begin()) return 0;
    Window w = search(DefaultRootWindow(dpy), lpClassName, lpWindowName);
    XSync(dpy, False);
    XSetErrorHandler(old_handler);
    return (intptr_t)w;
}

int MoveWindow(intptr_t hwnd, int x, int y, int nWidth, int nHeight, int bRepaint)
{
    (void)bRepaint;
    if (!hwnd || !begin()) return 0;
    XMoveResizeWindow(dpy, (Window)hwnd, x, y, nWidth > 0 ? nWidth : 1, nHeight > 0 ? nHeight : 1);
    XFlush(dpy);
    return end(1);
}

/* Outer rectangle in screen coordinates. */
int GetWindowRect(intptr_t hwnd, RECT *r)
{
    XWindowAttributes a;
    Window child;
    int x, y;
    if (!hwnd || !r || !begin()) return 0;
    if (!XGetWindowAttributes(dpy, (Window)hwnd, &a) ||
        !XTranslateCoordinates(dpy, (Window)hwnd, a.root, 0, 0, &x, &y, &child)) return end(0);
    r->Left = x - a.border_width;
    r->Top = y - a.border_width;
    r->Right = x + a.width + a.border_width;
    r->Bottom = y + a.height + a.border_width;
    return end(1);
}

/* Client rectangle: origin 0,0 and the window's size. */
int GetClientRect(intptr_t hwnd, RECT *r)
{
    XWindowAttributes a;
    if (!hwnd || !r || !begin()) return 0;
    if (!XGetWindowAttributes(dpy, (Window)hwnd, &a)) return end(0);
    r->Left = r->Top = 0;
    r->Right = a.width;
    r->Bottom = a.height;
    return end(1);
}

/* Window longs are kept here per window and index (Windows keeps them in the window). */
#define GWL_STYLE (-16)
#define WS_CAPTION 0x00C00000
static struct { intptr_t hwnd; int index, value; } longs[64];
static int nlongs;

int GetWindowLong(intptr_t hwnd, int nIndex)
{
    for (int i = 0; i < nlongs; i++)
        if (longs[i].hwnd == hwnd && longs[i].index == nIndex) return longs[i].value;
    return 0;
}

/* Stores the value and returns the previous one; a GWL_STYLE without WS_CAPTION asks the window manager
 * (Motif hints) for an undecorated window, as the title bar is hidden on Windows. */
int SetWindowLong(intptr_t hWnd, int nIndex, int dwNewLong)
{
    int i, old = 0;
    for (i = 0; i < nlongs && !(longs[i].hwnd == hWnd && longs[i].index == nIndex); i++) {}
    if (i < nlongs) old = longs[i].value;
    else if (nlongs < 64) { longs[nlongs].hwnd = hWnd; longs[nlongs].index = nIndex; nlongs++; }
    else return 0;
    longs[i].value = dwNewLong;
    if (nIndex == GWL_STYLE && hWnd && begin()) {
        long hints[5] = { 2 /* flags: decorations */, 0, (dwNewLong & WS_CAPTION) ? 1 : 0, 0, 0 };
        Atom motif = XInternAtom(dpy, "_MOTIF_WM_HINTS", False);
        XChangeProperty(dpy, (Window)hWnd, motif, motif, 32, PropModeReplace, (unsigned char *)hints, 5);
        end(1);
    }
    return old;
}

int SetWindowText(intptr_t hWnd, const char *text)
{
    if (!hWnd || !begin()) return 0;
    char *t = (char *)(text ? text : "");
    XTextProperty tp;
    if (Xutf8TextListToTextProperty(dpy, &t, 1, XUTF8StringStyle, &tp) >= Success) {
        XSetWMName(dpy, (Window)hWnd, &tp);
        XFree(tp.value);
    }
    XChangeProperty(dpy, (Window)hWnd, XInternAtom(dpy, "_NET_WM_NAME", False), XInternAtom(dpy, "UTF8_STRING", False),
                    8, PropModeReplace, (const unsigned char *)t, (int)strlen(t));
    return end(1);
}

/* Leaves the rectangle as it is (no frame is added here). */
int AdjustWindowRect(RECT *lpRect, int dwStyle, int bMenu)
{
    (void)lpRect; (void)dwStyle; (void)bMenu;
    return 1;
}
