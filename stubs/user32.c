/*
 * Stand-in for Windows' user32 and for the desktop RoChocoa works on (the game window and the
 * chat clients' windows), built as libuser32.so for runs under Mono.
 *
 * The windows are entries in a table made from the command file that STUB_DESKTOP names: all of
 * its lines are read at the first call, lines appended later by this file's own thread. Handles
 * are 1, 2, 3 ... in creation order. Commands, one a line:
 *   window CLASS TITLE...      a top-level window (z-order is creation order)
 *   child CLASS                a child of the last top-level window
 *   title N TEXT...            close N            foreground N
 *   key [shift] [ctrl] VK      a key press (VK in hex) given to the installed keyboard hook
 * Messages to a table window are logged, one line each, to the file STUB_LOG names (else
 * standard output); messages to any other handle go to the program's own form through Mono.
 */
#include <dlfcn.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef int BOOL;
typedef unsigned int UINT;
typedef uintptr_t WPARAM;
typedef intptr_t LPARAM;
typedef intptr_t LRESULT;
typedef void *HWND;
typedef BOOL (*WNDENUMPROC)(HWND, LPARAM);
typedef LRESULT (*HOOKPROC)(int, WPARAM, LPARAM);
typedef struct { uint32_t vkCode, scanCode, flags, time; uintptr_t dwExtraInfo; } KBDLLHOOKSTRUCT;

#define MAX_WINDOWS 1024
#define TEXT_MAX 260
#define WM_SETTEXT 0x000C
#define WM_KEYDOWN 0x0100
#define WM_KEYUP 0x0101
#define WH_KEYBOARD_LL 13
#define VK_SHIFT 0x10
#define VK_CONTROL 0x11

typedef struct {
	int parent;				/* 0 for a top-level window */
	int closed;
	char className[TEXT_MAX];
	char text[TEXT_MAX];
} Window;

static Window windows[MAX_WINDOWS + 1];	/* windows[handle] */
static int windowCount;
static int lastTopLevel;
static int foreground;
static HOOKPROC hook;
static int shiftHeld, ctrlHeld;
static pthread_mutex_t lock;
static pthread_once_t once = PTHREAD_ONCE_INIT;

static void Run(char *line);

static int Valid(HWND hWnd)
{
	intptr_t n = (intptr_t)hWnd;
	return 0 < n && n <= windowCount && !windows[n].closed;
}

/* Runs the complete lines of the desktop file from desktopOffset on. */
static const char *desktopPath;
static long desktopOffset;

static void ReadLines(void)
{
	char line[1024];
	FILE *f = fopen(desktopPath, "r");
	if (f == NULL)
		return;
	fseek(f, desktopOffset, SEEK_SET);
	while (fgets(line, sizeof line, f) != NULL && strchr(line, '\n') != NULL) {
		desktopOffset = ftell(f);
		line[strcspn(line, "\r\n")] = '\0';
		Run(line);
	}
	fclose(f);
}

static __thread int watcher;	/* set on the stand-in's own thread */

static void *Watch(void *unused)
{
	watcher = 1;
	for (;;) {
		usleep(100000);
		ReadLines();
	}
	return unused;
}

static void Init(void)
{
	pthread_mutexattr_t attr;

	pthread_mutexattr_init(&attr);
	pthread_mutexattr_settype(&attr, PTHREAD_MUTEX_RECURSIVE);
	pthread_mutex_init(&lock, &attr);
}

/* Every export starts here: the first call reads the desktop file and starts the watcher. */
static void Enter(void)
{
	static int loaded;
	pthread_t thread;

	pthread_once(&once, Init);
	pthread_mutex_lock(&lock);
	if (!loaded) {
		loaded = 1;
		desktopPath = getenv("STUB_DESKTOP");
		if (desktopPath != NULL) {
			ReadLines();
			pthread_create(&thread, NULL, Watch, NULL);
			pthread_detach(thread);
		}
	}
}

static void Leave(void)
{
	pthread_mutex_unlock(&lock);
}

static void PressKey(int shift, int ctrl, uint32_t vk)
{
	KBDLLHOOKSTRUCT key = { vk, 0, 0, 0, 0 };
	HOOKPROC proc;

	Enter();
	proc = hook;
	shiftHeld = shift;
	ctrlHeld = ctrl;
	Leave();
	if (proc != NULL) {
		proc(0, WM_KEYDOWN, (LPARAM)&key);
		proc(0, WM_KEYUP, (LPARAM)&key);
	}
	Enter();
	shiftHeld = ctrlHeld = 0;
	Leave();
}

static void Run(char *line)
{
	char *command = strtok(line, " "), *arg, *rest;
	int shift = 0, ctrl = 0, n;

	if (command != NULL && strcmp(command, "key") == 0) {
		while ((arg = strtok(NULL, " ")) != NULL) {
			if (strcmp(arg, "shift") == 0)
				shift = 1;
			else if (strcmp(arg, "ctrl") == 0)
				ctrl = 1;
			else
				PressKey(shift, ctrl, (uint32_t)strtoul(arg, NULL, 16));
		}
		return;
	}
	arg = strtok(NULL, " ");
	rest = strtok(NULL, "");
	if (command == NULL || arg == NULL)
		return;
	n = atoi(arg);
	Enter();
	if ((strcmp(command, "window") == 0 || strcmp(command, "child") == 0) && windowCount < MAX_WINDOWS) {
		Window *w = &windows[++windowCount];
		w->parent = command[0] == 'c' ? lastTopLevel : 0;
		if (w->parent == 0)
			lastTopLevel = windowCount;
		snprintf(w->className, TEXT_MAX, "%s", arg);
		snprintf(w->text, TEXT_MAX, "%s", rest != NULL ? rest : "");
	}
	else if (strcmp(command, "title") == 0 && Valid((HWND)(intptr_t)n))
		snprintf(windows[n].text, TEXT_MAX, "%s", rest != NULL ? rest : "");
	else if (strcmp(command, "close") == 0 && Valid((HWND)(intptr_t)n)) {
		for (int i = 1; i <= windowCount; i++)
			if (i == n || windows[i].parent == n)
				windows[i].closed = 1;
	}
	else if (strcmp(command, "foreground") == 0)
		foreground = n;
	Leave();
}

/* The open windows under parent (0: the top-level ones), in z-order. */
static int List(int parent, HWND *out)
{
	int count = 0;
	for (int i = 1; i <= windowCount; i++)
		if (!windows[i].closed && windows[i].parent == parent)
			out[count++] = (HWND)(intptr_t)i;
	return count;
}

static BOOL Enumerate(int parent, WNDENUMPROC proc, LPARAM lParam)
{
	HWND list[MAX_WINDOWS];
	int count;

	Enter();
	count = List(parent, list);
	Leave();
	for (int i = 0; i < count; i++)
		if (!proc(list[i], lParam))
			break;
	return 1;
}

BOOL EnumWindows(WNDENUMPROC proc, LPARAM lParam)
{
	return Enumerate(0, proc, lParam);
}

BOOL EnumChildWindows(HWND parent, WNDENUMPROC proc, LPARAM lParam)
{
	return Valid(parent) ? Enumerate((int)(intptr_t)parent, proc, lParam) : 0;
}

/* By class only: RoChocoa passes no title. */
HWND FindWindow(const char *className, const char *windowName)
{
	HWND found = NULL;
	Enter();
	for (int i = 1; i <= windowCount && found == NULL && className != NULL; i++)
		if (!windows[i].closed && windows[i].parent == 0 && strcmp(windows[i].className, className) == 0)
			found = (HWND)(intptr_t)i;
	Leave();
	return found;
}

HWND GetWindow(HWND hWnd, UINT cmd)
{
	HWND list[MAX_WINDOWS], found = NULL;
	int count;

	Enter();
	if (Valid(hWnd)) {
		int n = (int)(intptr_t)hWnd;
		count = List(cmd == 5 ? n : windows[n].parent, list);
		if (cmd == 0 || cmd == 5)	/* GW_HWNDFIRST, GW_CHILD */
			found = count > 0 ? list[0] : NULL;
		else if (cmd == 2) {		/* GW_HWNDNEXT */
			for (int i = 0; i + 1 < count; i++)
				if (list[i] == hWnd)
					found = list[i + 1];
		}
	}
	Leave();
	return found;
}

static int CopyOut(HWND hWnd, int text, char *buffer, int max)
{
	int length = 0;
	Enter();
	if (Valid(hWnd) && max > 0) {
		Window *w = &windows[(intptr_t)hWnd];
		snprintf(buffer, max, "%s", text ? w->text : w->className);
		length = (int)strlen(buffer);
	}
	Leave();
	return length;
}

int GetClassName(HWND hWnd, char *buffer, int max)
{
	return CopyOut(hWnd, 0, buffer, max);
}

int GetWindowText(HWND hWnd, char *buffer, int max)
{
	return CopyOut(hWnd, 1, buffer, max);
}

HWND GetForegroundWindow(void)
{
	HWND found;
	Enter();
	found = (HWND)(intptr_t)foreground;
	Leave();
	return found;
}

/* A table window takes the message and it is logged; wParam is read as 32 bits. */
static void Deliver(HWND hWnd, UINT msg, uint32_t wParam, LPARAM lParam)
{
	const char *path = getenv("STUB_LOG");
	Window *w = &windows[(intptr_t)hWnd];
	FILE *log = path != NULL ? fopen(path, "a") : stdout;
	char name[16];

	if (msg == WM_SETTEXT)
		snprintf(w->text, TEXT_MAX, "%s", (const char *)lParam);
	snprintf(name, sizeof name, msg == WM_SETTEXT ? "WM_SETTEXT" : msg == WM_KEYDOWN ? "WM_KEYDOWN"
		: msg == WM_KEYUP ? "WM_KEYUP" : "0x%04X", msg);
	if (log == NULL)
		return;
	fprintf(log, "%d %s %s 0x%02X%s%s\n", (int)(intptr_t)hWnd, w->className, name, wParam,
		msg == WM_SETTEXT ? " " : "", msg == WM_SETTEXT ? (const char *)lParam : "");
	if (log != stdout)
		fclose(log);
	else
		fflush(log);
}

/*
 * Any other handle is the program's own form: XplatUI.SendMessage / PostMessage through Mono's
 * embedding API. A thread of the program's comes here from a P/Invoke and is switched into the
 * runtime's running state for the call and back. This file's own thread is attached for the call
 * and fully detached after it: left attached, Mono's shutdown would wait for it forever.
 */
static int ToForm(const char *method, HWND hWnd, UINT msg, WPARAM wParam, LPARAM lParam)
{
	void *(*image_loaded)(const char *) = dlsym(RTLD_DEFAULT, "mono_image_loaded");
	void *(*class_from_name)(void *, const char *, const char *) = dlsym(RTLD_DEFAULT, "mono_class_from_name");
	void *(*method_from_name)(void *, const char *, int) = dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
	void *(*runtime_invoke)(void *, void *, void **, void **) = dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
	void *(*root_domain)(void) = dlsym(RTLD_DEFAULT, "mono_get_root_domain");
	void *(*thread_attach)(void *) = dlsym(RTLD_DEFAULT, "mono_thread_attach");
	void (*thread_detach)(void *) = dlsym(RTLD_DEFAULT, "mono_thread_detach");
	void (*info_detach)(void) = dlsym(RTLD_DEFAULT, "mono_thread_info_detach");
	void *(*enter)(void *, void **) = dlsym(RTLD_DEFAULT, "mono_threads_attach_coop");
	void (*leave)(void *, void **) = dlsym(RTLD_DEFAULT, "mono_threads_detach_coop");
	void *image, *klass, *thread = NULL, *cookie = NULL, *stack, *exception = NULL;
	void *args[4] = { &hWnd, &msg, &wParam, &lParam };

	if (root_domain == NULL)
		return 0;
	if (watcher)
		thread = thread_attach(root_domain());
	else
		cookie = enter(root_domain(), &stack);
	if ((image = image_loaded("System.Windows.Forms")) != NULL) {
		klass = class_from_name(image, "System.Windows.Forms", "XplatUI");
		runtime_invoke(method_from_name(klass, method, 4), NULL, args, &exception);
	}
	if (watcher) {
		thread_detach(thread);
		info_detach();
	}
	else
		leave(cookie, &stack);
	return image != NULL && exception == NULL;
}

/* Table windows (open or closed) take the message here; any other handle is the form's. */
static int Dispatch(const char *method, HWND hWnd, UINT msg, WPARAM wParam, LPARAM lParam)
{
	int simulated, delivered;
	Enter();
	simulated = (intptr_t)hWnd > 0 && (intptr_t)hWnd <= windowCount;
	delivered = Valid(hWnd);
	if (delivered)
		Deliver(hWnd, msg, (uint32_t)wParam, msg == WM_SETTEXT ? lParam : (uint32_t)lParam);
	Leave();
	return simulated ? delivered : ToForm(method, hWnd, msg, wParam, lParam);
}

LRESULT SendMessage(HWND hWnd, UINT msg, WPARAM wParam, LPARAM lParam)
{
	return Dispatch("SendMessage", hWnd, msg, wParam, lParam);
}

BOOL PostMessage(HWND hWnd, UINT msg, WPARAM wParam, LPARAM lParam)
{
	return Dispatch("PostMessage", hWnd, msg, wParam, lParam);
}

void *SetWindowsHookEx(int idHook, HOOKPROC proc, void *module, uint32_t threadId)
{
	Enter();
	if (idHook == WH_KEYBOARD_LL)
		hook = proc;
	Leave();
	return idHook == WH_KEYBOARD_LL ? (void *)1 : NULL;
}

BOOL UnhookWindowsHookEx(void *hhk)
{
	Enter();
	hook = NULL;
	Leave();
	return 1;
}

LRESULT CallNextHookEx(void *hhk, int code, WPARAM wParam, LPARAM lParam)
{
	return 0;
}

short GetAsyncKeyState(int vKey)
{
	int held;
	Enter();
	held = (vKey == VK_SHIFT && shiftHeld) || (vKey == VK_CONTROL && ctrlHeld);
	Leave();
	return held ? (short)0x8000 : 0;
}
