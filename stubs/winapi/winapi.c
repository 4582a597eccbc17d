/*
 * Stand-in for the Windows DLLs that the Dashboard calls: user32, kernel32, advapi32 and
 * powrprof. One library, built under the names Mono probes for them (libuser32.so,
 * libkernel32.so, libadvapi32.so, libpowrprof.so); Mono sends kernel32.dll to its own table,
 * which LD_PRELOAD of this library fills. Only the functions that the code calls are here.
 *
 * The window functions work on the X server's top-level windows (the children of the root
 * window): list them, read their state and name, map and unmap them. The exit and power
 * functions never touch this machine: they print the call and its arguments to standard error
 * and report success.
 */
#include <stdio.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

typedef int BOOL;
typedef BOOL (*WNDENUMPROC)(void *hwnd, void *lParam);

static Display *dpy;

static Display *Dpy(void)
{
	if (!dpy)
		dpy = XOpenDisplay(NULL);
	return dpy;
}

/* The window's name, or NULL; free it with XFree. */
static char *Name(void *hwnd)
{
	char *name = NULL;
	if (!Dpy() || !XFetchName(dpy, (Window)hwnd, &name))
		return NULL;
	return name;
}

BOOL EnumWindows(WNDENUMPROC cb, void *lParam)
{
	Window root, parent, *children = NULL;
	unsigned int n, i;
	if (!Dpy() || !XQueryTree(dpy, DefaultRootWindow(dpy), &root, &parent, &children, &n))
		return 0;
	for (i = 0; i < n; i++)
		if (!cb((void *)children[i], lParam))
			break;
	if (children)
		XFree(children);
	return 1;
}

BOOL IsWindowVisible(void *hwnd)
{
	XWindowAttributes wa;
	return Dpy() && XGetWindowAttributes(dpy, (Window)hwnd, &wa) && wa.map_state == IsViewable;
}

int GetWindowTextLength(void *hwnd)
{
	char *name = Name(hwnd);
	int n = name ? (int)strlen(name) : 0;
	if (name)
		XFree(name);
	return n;
}

int GetWindowText(void *hwnd, char *text, int max)
{
	char *name = Name(hwnd);
	if (max <= 0)
		return 0;
	snprintf(text, max, "%s", name ? name : "");
	if (name)
		XFree(name);
	return (int)strlen(text);
}

/* SW_HIDE (0) unmaps the window; any other command maps it. */
BOOL ShowWindow(void *hwnd, int cmd)
{
	if (!Dpy())
		return 0;
	if (cmd == 0)
		XUnmapWindow(dpy, (Window)hwnd);
	else
		XMapWindow(dpy, (Window)hwnd);
	XFlush(dpy);
	return 1;
}

void *GetCurrentProcess(void)
{
	fprintf(stderr, "GetCurrentProcess()\n");
	return (void *)-1;
}

BOOL OpenProcessToken(void *process, int access, void **token)
{
	fprintf(stderr, "OpenProcessToken(%p, 0x%x)\n", process, access);
	*token = (void *)1;
	return 1;
}

BOOL LookupPrivilegeValue(const char *system, const char *name, long long *luid)
{
	fprintf(stderr, "LookupPrivilegeValue(%s, %s)\n", system ? system : "NULL", name);
	*luid = 19;
	return 1;
}

BOOL AdjustTokenPrivileges(void *token, BOOL disableAll, void *newState, int length, void *previous, void *returnLength)
{
	fprintf(stderr, "AdjustTokenPrivileges(%p, %d, %p, %d)\n", token, disableAll, newState, length);
	return 1;
}

BOOL ExitWindowsEx(int flags, unsigned int reason)
{
	fprintf(stderr, "ExitWindowsEx(%d, 0x%x)\n", flags, reason);
	return 1;
}

BOOL SetSuspendState(BOOL hibernate, BOOL forceCritical, BOOL disableWakeEvent)
{
	fprintf(stderr, "SetSuspendState(%d, %d, %d)\n", hibernate, forceCritical, disableWakeEvent);
	return 1;
}

BOOL IsPwrHibernateAllowed(void)
{
	fprintf(stderr, "IsPwrHibernateAllowed()\n");
	return 1;
}

BOOL IsPwrSuspendAllowed(void)
{
	fprintf(stderr, "IsPwrSuspendAllowed()\n");
	return 1;
}
