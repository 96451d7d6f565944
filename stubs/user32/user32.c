/*
 * Stand-in for the one user32.dll call the chart library makes: SetParent, on X11. Built as
 * libuser32.so, which Mono loads for "user32.dll" from the folder of the calling assembly.
 *
 * Under Mono a control's Handle is its client X window, which sits alone inside a frame window that
 * Mono moves and sizes (its whole window, as a Win32 HWND is whole). So the window moved is that
 * frame where the handle's X parent holds the handle alone, else the handle's window itself; it is
 * reparented into the new parent keeping its current x and y, as SetParent keeps them.
 */
#include <X11/Xlib.h>

static int failed;

static int on_error(Display *display, XErrorEvent *error)
{
    (void)display;
    (void)error;
    failed = 1;
    return 0;
}

static int query(Display *display, Window window, Window *root, Window *parent, unsigned int *count)
{
    Window *children = NULL;
    if (!XQueryTree(display, window, root, parent, &children, count))
        return 0;
    if (children != NULL)
        XFree(children);
    return 1;
}

/* Returns the previous parent window, 0 on failure. */
int SetParent(int hWndChild, int hWndNewParent)
{
    Display *display = XOpenDisplay(NULL);
    if (display == NULL)
        return 0;

    int (*previous_handler)(Display *, XErrorEvent *) = XSetErrorHandler(on_error);
    failed = 0;

    Window window = (Window)hWndChild, root, parent = 0, above;
    unsigned int count;
    XWindowAttributes attributes;
    if (query(display, window, &root, &parent, &count) && parent != root &&
        query(display, parent, &root, &above, &count) && count == 1) {
        window = parent;
        parent = above;
    }
    if (!failed && XGetWindowAttributes(display, window, &attributes)) {
        XReparentWindow(display, window, (Window)hWndNewParent, attributes.x, attributes.y);
        XSync(display, False);
    } else {
        failed = 1;
    }

    XSetErrorHandler(previous_handler);
    XCloseDisplay(display);
    return failed ? 0 : (int)parent;
}
