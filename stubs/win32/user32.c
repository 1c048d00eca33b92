/* Stand-in for the user32.dll calls of PrintWindow (SetForegroundWindow, ShowWindow,
 * GetForegroundWindow, GetWindowRect) under Mono on X11. A window handle is an X window id; the
 * foreground window is the top-level X window that holds the input focus (see topmost). */
#include <stdint.h>
#include <X11/Xlib.h>

typedef struct { int32_t left, top, right, bottom; } RECT;

static Display *display;

static Display *get_display(void)
{
    if (!display)
        display = XOpenDisplay(NULL);
    return display;
}

/* The child of the root window that contains w: what Windows calls the top-level window. */
static Window top_level(Display *d, Window w)
{
    Window root, parent, *children;
    unsigned int count;
    while (XQueryTree(d, w, &root, &parent, &children, &count)) {
        if (children)
            XFree(children);
        if (parent == root || parent == 0)
            return w;
        w = parent;
    }
    return 0;
}

/* With no window manager the focus follows the pointer; the front window is then the topmost
 * mapped child of the root (XQueryTree lists children bottom to top). */
static Window topmost(Display *d)
{
    Window root, parent, *children, found = 0;
    unsigned int count, i;
    XWindowAttributes attr;
    if (!XQueryTree(d, DefaultRootWindow(d), &root, &parent, &children, &count))
        return 0;
    for (i = count; i > 0 && !found; i--)
        if (XGetWindowAttributes(d, children[i - 1], &attr) && attr.map_state == IsViewable)
            found = children[i - 1];
    if (children)
        XFree(children);
    return found;
}

int SetForegroundWindow(void *hwnd)
{
    Display *d = get_display();
    if (!d || !hwnd)
        return 0;
    XRaiseWindow(d, (Window)hwnd);
    XSetInputFocus(d, (Window)hwnd, RevertToParent, CurrentTime);
    XSync(d, False);
    return 1;
}

void *ShowWindow(void *hwnd, int32_t cmd)
{
    Display *d = get_display();
    XWindowAttributes attr;
    if (!d || !hwnd || !XGetWindowAttributes(d, (Window)hwnd, &attr))
        return 0;
    if (cmd != 0)
        XMapRaised(d, (Window)hwnd);
    else
        XUnmapWindow(d, (Window)hwnd);
    XSync(d, False);
    return (void *)(intptr_t)(attr.map_state == IsViewable);
}

void *GetForegroundWindow(void)
{
    Display *d = get_display();
    Window focus;
    int revert;
    if (!d)
        return 0;
    XGetInputFocus(d, &focus, &revert);
    if (focus == PointerRoot)
        return (void *)topmost(d);
    if (focus == None)
        return 0;
    return (void *)top_level(d, focus);
}

void *GetWindowRect(void *hwnd, RECT *rect)
{
    Display *d = get_display();
    XWindowAttributes attr;
    Window child;
    int x, y;
    if (!d || !hwnd || !XGetWindowAttributes(d, (Window)hwnd, &attr))
        return 0;
    XTranslateCoordinates(d, (Window)hwnd, attr.root, 0, 0, &x, &y, &child);
    rect->left = x;
    rect->top = y;
    rect->right = x + attr.width;
    rect->bottom = y + attr.height;
    return (void *)1;
}
