/*
 * 代替 Windows 的 user32/kernel32 入口（Mono 下不存在）：RegisterHotKey、UnregisterHotKey、
 * GlobalAddAtom、GlobalDeleteAtom、GetLastInputInfo、WindowFromPoint、GetParent。
 * 由 app/App.config 的 dllmap 只映射这几个入口，程序代码不变；用 X11 实现：
 * - 全局热键：XGrabKey 抓取根窗口按键，按下时向注册的窗口投递 WM_HOTKEY
 *   （Mono WinForms 的 _SWF_PostMessageAtom 客户消息，经 Application 的消息过滤器到达 TNHotKeyTools）；
 * - 空闲时间：MIT-SCREEN-SAVER 扩展的 idle，换算成与 Environment.TickCount 同一时钟的时刻；
 * - 指定点下的窗口：自根窗口逐层找包含该点的最深子窗口（即 Mono 控件的 Handle）；父窗口见 GetParent。
 */
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <X11/extensions/scrnsaver.h>
#include <pthread.h>
#include <poll.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define MAX_ATOMS 1024
#define MAX_HOTKEYS 64
#define MOD_MASK (ShiftMask | ControlMask | Mod1Mask | Mod4Mask)

typedef struct { char *name; int refs; } atom_t;
typedef struct { unsigned long hwnd; unsigned int id, mods, vk, xmods; int keycode; } hotkey_t;

static atom_t atoms[MAX_ATOMS];
static hotkey_t hotkeys[MAX_HOTKEYS];
static int hotkey_count;
static Display *query_dpy, *key_dpy;
static pthread_t key_thread;
static pthread_mutex_t key_lock = PTHREAD_MUTEX_INITIALIZER;

static Display *query_display(void)
{
    if (!query_dpy) query_dpy = XOpenDisplay(NULL);
    return query_dpy;
}

/* Mono 的 Environment.TickCount 所用的时钟 */
static unsigned int tick_count(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (unsigned int)(ts.tv_sec * 1000ULL + ts.tv_nsec / 1000000);
}

unsigned int GlobalAddAtom(const char *name)
{
    int i, free_slot = -1;
    if (!name || !*name) return 0;
    for (i = 0; i < MAX_ATOMS; i++)
    {
        if (atoms[i].name && strcasecmp(atoms[i].name, name) == 0) { atoms[i].refs++; return 0xC000 + i; }
        if (!atoms[i].name && free_slot < 0) free_slot = i;
    }
    if (free_slot < 0) return 0;
    atoms[free_slot].name = strdup(name);
    atoms[free_slot].refs = 1;
    return 0xC000 + free_slot;
}

/* 成功返回0，否则返回原atom */
unsigned int GlobalDeleteAtom(unsigned int atom)
{
    int i = (int)atom - 0xC000;
    if (i < 0 || i >= MAX_ATOMS || !atoms[i].name) return atom;
    if (--atoms[i].refs == 0) { free(atoms[i].name); atoms[i].name = NULL; }
    return 0;
}

static KeySym vk_to_keysym(unsigned int vk)
{
    if (vk >= 0x70 && vk <= 0x87) return XK_F1 + (vk - 0x70);
    if (vk >= 'A' && vk <= 'Z') return XK_a + (vk - 'A');
    if (vk >= '0' && vk <= '9') return XK_0 + (vk - '0');
    if (vk == 0x20) return XK_space;
    return NoSymbol;
}

static void grab(hotkey_t *h, int on)
{
    /* 同时抓取 CapsLock/NumLock 打开时的组合 */
    unsigned int extra[] = { 0, LockMask, Mod2Mask, LockMask | Mod2Mask };
    Window root = DefaultRootWindow(key_dpy);
    int i;
    for (i = 0; i < 4; i++)
    {
        if (on) XGrabKey(key_dpy, h->keycode, h->xmods | extra[i], root, False, GrabModeAsync, GrabModeAsync);
        else XUngrabKey(key_dpy, h->keycode, h->xmods | extra[i], root);
    }
    XFlush(key_dpy);
}

static void *key_loop(void *arg)
{
    Atom post = XInternAtom(key_dpy, "_SWF_PostMessageAtom", False);
    struct pollfd pfd = { ConnectionNumber(key_dpy), POLLIN, 0 };
    (void)arg;
    for (;;)
    {
        poll(&pfd, 1, 200);
        pthread_mutex_lock(&key_lock);
        while (XPending(key_dpy))
        {
            XEvent ev;
            int i;
            XNextEvent(key_dpy, &ev);
            if (ev.type != KeyPress) continue;
            for (i = 0; i < hotkey_count; i++)
            {
                hotkey_t *h = &hotkeys[i];
                if (h->keycode == (int)ev.xkey.keycode && h->xmods == (ev.xkey.state & MOD_MASK))
                {
                    XEvent msg;
                    memset(&msg, 0, sizeof(msg));
                    msg.xclient.type = ClientMessage;
                    msg.xclient.window = h->hwnd;
                    msg.xclient.message_type = post;
                    msg.xclient.format = 32;
                    msg.xclient.data.l[0] = (long)h->hwnd;
                    msg.xclient.data.l[1] = 0x0312; /* WM_HOTKEY */
                    msg.xclient.data.l[2] = h->id;
                    msg.xclient.data.l[3] = (long)((h->vk << 16) | h->mods);
                    XSendEvent(key_dpy, h->hwnd, False, NoEventMask, &msg);
                    XFlush(key_dpy);
                }
            }
        }
        pthread_mutex_unlock(&key_lock);
    }
    return NULL;
}

/* fsModifiers: MOD_ALT 1, MOD_CONTROL 2, MOD_SHIFT 4, MOD_WIN 8 */
unsigned int RegisterHotKey(void *hWnd, unsigned int id, unsigned int mods, unsigned int vk)
{
    hotkey_t h;
    int i, ok = 0;
    KeySym sym = vk_to_keysym(vk);
    if (sym == NoSymbol) return 0;
    pthread_mutex_lock(&key_lock);
    if (!key_dpy && (key_dpy = XOpenDisplay(NULL)) != NULL)
    {
        pthread_create(&key_thread, NULL, key_loop, NULL);
    }
    if (key_dpy && hotkey_count < MAX_HOTKEYS)
    {
        h.hwnd = (unsigned long)hWnd;
        h.id = id;
        h.mods = mods;
        h.vk = vk;
        h.xmods = ((mods & 1) ? Mod1Mask : 0) | ((mods & 2) ? ControlMask : 0) | ((mods & 4) ? ShiftMask : 0) | ((mods & 8) ? Mod4Mask : 0);
        h.keycode = XKeysymToKeycode(key_dpy, sym);
        ok = h.keycode != 0;
        for (i = 0; ok && i < hotkey_count; i++)
        {
            if ((hotkeys[i].hwnd == h.hwnd && hotkeys[i].id == id) || (hotkeys[i].keycode == h.keycode && hotkeys[i].xmods == h.xmods)) ok = 0;
        }
        if (ok)
        {
            hotkeys[hotkey_count++] = h;
            grab(&h, 1);
        }
    }
    pthread_mutex_unlock(&key_lock);
    return ok;
}

unsigned int UnregisterHotKey(void *hWnd, unsigned int id)
{
    int i, ok = 0;
    pthread_mutex_lock(&key_lock);
    for (i = 0; i < hotkey_count; i++)
    {
        if (hotkeys[i].hwnd == (unsigned long)hWnd && hotkeys[i].id == id)
        {
            grab(&hotkeys[i], 0);
            hotkeys[i] = hotkeys[--hotkey_count];
            ok = 1;
            break;
        }
    }
    pthread_mutex_unlock(&key_lock);
    return ok;
}

typedef struct { unsigned int cbSize; unsigned int dwTime; } LASTINPUTINFO;

int GetLastInputInfo(LASTINPUTINFO *plii)
{
    Display *dpy = query_display();
    XScreenSaverInfo *info;
    int ok = 0;
    if (!plii || plii->cbSize != sizeof(LASTINPUTINFO) || !dpy) return 0;
    info = XScreenSaverAllocInfo();
    if (info && XScreenSaverQueryInfo(dpy, DefaultRootWindow(dpy), info))
    {
        plii->dwTime = tick_count() - (unsigned int)info->idle;
        ok = 1;
    }
    XFree(info);
    return ok;
}

typedef struct { int x; int y; } POINT;

void *WindowFromPoint(POINT pt)
{
    Display *dpy = query_display();
    Window root, win, child;
    int x, y;
    if (!dpy) return NULL;
    root = win = DefaultRootWindow(dpy);
    while (XTranslateCoordinates(dpy, root, win, pt.x, pt.y, &x, &y, &child) && child != None)
    {
        win = child;
    }
    return win == root ? NULL : (void *)win;
}

/* GetParent：Mono 控件的 Handle 是其 client 窗口，X 父窗口是它的 whole 窗口，再上一层才是父控件的 Handle */
void *GetParent(void *hwnd)
{
    Display *dpy = query_display();
    Window root, parent = (Window)hwnd, *children;
    unsigned int n, i;
    if (!dpy || !hwnd) return NULL;
    for (i = 0; i < 2 && parent != None; i++)
    {
        if (!XQueryTree(dpy, parent, &root, &parent, &children, &n)) return NULL;
        if (children) XFree(children);
    }
    return parent == root ? NULL : (void *)parent;
}
