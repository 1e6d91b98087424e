/*
 * winglshim: stands in for the Win32 user32/gdi32/opengl32 (wgl) calls of the
 * designer's OpenGL control (and its mouse wheel message filter) on X11/GLX under Mono.
 * Written for this project; the App.config <dllmap> entries route the Windows DLL names here.
 *
 * A "DC" is a small struct holding the X11 window (Mono's Control.Handle is the X11 window id);
 * a "pixel format" is the window's own visual id, because a GLX context on another visual cannot
 * be made current on the window. Errors are reported through errno, which is what
 * Marshal.GetLastWin32Error returns on Mono.
 *
 * Mono routes every wheel event to the focused window (XplatUIX11: Button4/5 -> WM_MOUSEWHEEL with
 * hwnd = FocusWindow, lParam = coordinates relative to the window under the pointer), so:
 * WindowFromPoint returns the window under the pointer (the point it gets is not a screen point),
 * and SendMessage calls Mono's own XplatUI.SendMessage, which runs the window's WndProc directly
 * like Win32 SendMessage does. A synthetic X wheel event would just come back to the focused
 * window again and loop through the filter.
 *
 * Build: gcc -shared -fPIC -O2 -o libwinglshim.so winglshim.c -lGL -lX11
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdint.h>
#include <stdlib.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <GL/glx.h>

typedef struct { Window win; XVisualInfo *vi; } DC;

static Display *dpy;
static int x_error;

static int set_error(unsigned int e) { errno = (int)e; return e == 0; }

static int trap(Display *d, XErrorEvent *e) { (void)d; x_error = e->error_code; return 0; }

/* Runs one X/GLX call with errors trapped instead of Xlib's default exit. */
#define TRAPPED(stmt) do { int (*old_)(Display *, XErrorEvent *); XSync(dpy, False); x_error = 0; \
    old_ = XSetErrorHandler(trap); stmt; XSync(dpy, False); XSetErrorHandler(old_); } while (0)

static int open_display(void) { return dpy || (dpy = XOpenDisplay(NULL)) != NULL; }

void *GetDC(void *hwnd)
{
    XWindowAttributes wa;
    DC *dc;
    Status ok = 0;
    if (!open_display() || !hwnd) { set_error(1400); return NULL; }  /* ERROR_INVALID_WINDOW_HANDLE */
    TRAPPED(ok = XGetWindowAttributes(dpy, (Window)hwnd, &wa));
    if (!ok || x_error) { set_error(1400); return NULL; }
    dc = calloc(1, sizeof *dc);
    dc->win = (Window)hwnd;
    set_error(0);
    return dc;
}

int ReleaseDC(void *hwnd, DC *dc)
{
    (void)hwnd;
    if (!dc) return !set_error(6);  /* ERROR_INVALID_HANDLE */
    if (dc->vi) XFree(dc->vi);
    free(dc);
    return set_error(0);
}

static XVisualInfo *visual_info(int id)
{
    XVisualInfo tmpl, *vi;
    int n = 0, gl = 0;
    tmpl.visualid = (VisualID)id;
    vi = XGetVisualInfo(dpy, VisualIDMask, &tmpl, &n);
    if (vi && (glXGetConfig(dpy, vi, GLX_USE_GL, &gl) != 0 || !gl)) { XFree(vi); vi = NULL; }
    return vi;
}

int ChoosePixelFormat(DC *dc, const void *pfd)
{
    XWindowAttributes wa;
    XVisualInfo *vi;
    Status ok = 0;
    int id;
    (void)pfd;
    if (!dc || !dpy) { set_error(6); return 0; }
    TRAPPED(ok = XGetWindowAttributes(dpy, dc->win, &wa));
    if (!ok || x_error) { set_error(1400); return 0; }
    id = (int)XVisualIDFromVisual(wa.visual);
    if (!(vi = visual_info(id))) { set_error(2000); return 0; }  /* ERROR_INVALID_PIXEL_FORMAT */
    XFree(vi);
    set_error(0);
    return id;
}

int SetPixelFormat(DC *dc, int format, const void *pfd)
{
    (void)pfd;
    if (!dc || !dpy) return !set_error(6);
    if (dc->vi) XFree(dc->vi);
    if (!(dc->vi = visual_info(format))) return !set_error(2000);
    return set_error(0);
}

int SwapBuffers(DC *dc)
{
    if (!dc || !dpy) return !set_error(6);
    glXSwapBuffers(dpy, dc->win);
    return set_error(0);
}

void *wglCreateContext(DC *dc)
{
    GLXContext ctx = NULL;
    if (!dc || !dpy) { set_error(6); return NULL; }
    if (!dc->vi && !SetPixelFormat(dc, ChoosePixelFormat(dc, NULL), NULL)) return NULL;
    TRAPPED(ctx = glXCreateContext(dpy, dc->vi, NULL, True));
    if (!ctx || x_error) { set_error(2000); return NULL; }
    set_error(0);
    return ctx;
}

int wglMakeCurrent(DC *dc, void *rc)
{
    Bool ok = False;
    if (!dpy) return !set_error(6);
    if (!rc) { glXMakeCurrent(dpy, None, NULL); return set_error(0); }
    if (!dc) return !set_error(6);
    TRAPPED(ok = glXMakeCurrent(dpy, dc->win, (GLXContext)rc));
    return ok && !x_error ? set_error(0) : !set_error(2000);
}

int wglDeleteContext(void *rc)
{
    if (!rc || !dpy) return !set_error(6);
    if (glXGetCurrentContext() == (GLXContext)rc) glXMakeCurrent(dpy, None, NULL);
    glXDestroyContext(dpy, (GLXContext)rc);
    return set_error(0);
}

/* POINT is passed by value (two ints in one register); see the comment at the top. */
void *WindowFromPoint(int64_t point)
{
    Window w, root, child;
    int rx, ry, wx, wy;
    unsigned int mask;
    (void)point;
    if (!open_display()) return NULL;
    w = DefaultRootWindow(dpy);
    while (XQueryPointer(dpy, w, &root, &child, &rx, &ry, &wx, &wy, &mask) && child != None)
        w = child;
    return w == DefaultRootWindow(dpy) ? NULL : (void *)w;
}

/* Mono embedding API, looked up in the running mono process. */
typedef void *(*image_loaded_fn)(const char *);
typedef void *(*class_from_name_fn)(void *, const char *, const char *);
typedef void *(*method_from_name_fn)(void *, const char *, int);
typedef void *(*runtime_invoke_fn)(void *, void *, void **, void **);
typedef void *(*object_unbox_fn)(void *);

intptr_t SendMessage(void *hwnd, unsigned int msg, intptr_t wparam, intptr_t lparam)
{
    static void *method;
    static runtime_invoke_fn invoke;
    static object_unbox_fn unbox;
    void *args[4], *exc = NULL, *res;
    int32_t m = (int32_t)msg;
    if (!method) {
        image_loaded_fn image_loaded = (image_loaded_fn)dlsym(RTLD_DEFAULT, "mono_image_loaded");
        class_from_name_fn class_from_name = (class_from_name_fn)dlsym(RTLD_DEFAULT, "mono_class_from_name");
        method_from_name_fn method_from_name = (method_from_name_fn)dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
        void *image, *klass;
        invoke = (runtime_invoke_fn)dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
        unbox = (object_unbox_fn)dlsym(RTLD_DEFAULT, "mono_object_unbox");
        if (!image_loaded || !class_from_name || !method_from_name || !invoke || !unbox) return 0;
        if (!(image = image_loaded("System.Windows.Forms"))) return 0;
        if (!(klass = class_from_name(image, "System.Windows.Forms", "XplatUI"))) return 0;
        /* internal static IntPtr XplatUI.SendMessage(IntPtr hwnd, Msg message, IntPtr wParam, IntPtr lParam) */
        if (!(method = method_from_name(klass, "SendMessage", 4))) return 0;
    }
    if (!hwnd) return 0;
    args[0] = &hwnd; args[1] = &m; args[2] = &wparam; args[3] = &lparam;
    res = invoke(method, NULL, args, &exc);
    return res && !exc ? *(intptr_t *)unbox(res) : 0;
}
