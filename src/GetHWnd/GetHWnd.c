/*
 * GetHWnd: enumerates windows for RoChocoa and reports each one to the calling form.
 * Every handle is sent (not posted), so the form has handled it before the enumeration goes on.
 */
#include <windows.h>

#define WM_USER_HWND		(WM_USER + 30)
#define WM_USER_HWND_CHILD	(WM_USER + 40)

static BOOL CALLBACK EnumWindowsProc(HWND hWnd, LPARAM lParam)
{
	SendMessage((HWND)lParam, WM_USER_HWND, (WPARAM)hWnd, 0);
	return TRUE;
}

static BOOL CALLBACK EnumChildProc(HWND hWnd, LPARAM lParam)
{
	SendMessage((HWND)lParam, WM_USER_HWND_CHILD, (WPARAM)hWnd, 0);
	return TRUE;
}

/* Each top-level window goes to hNotify as WM_USER+30, wParam the window. */
__declspec(dllexport) BOOL GetHWnd(HWND hNotify)
{
	return EnumWindows(EnumWindowsProc, (LPARAM)hNotify);
}

/* Each child window of hClient goes to hNotify as WM_USER+40, wParam the child. */
__declspec(dllexport) BOOL GetChildHWnd(HWND hNotify, HWND hClient)
{
	return EnumChildWindows(hClient, EnumChildProc, (LPARAM)hNotify);
}
