/*
 * HookKey: a low-level keyboard hook for RoChocoa. Hotkeys pressed anywhere are posted to the
 * window given to SetHook; every key is passed on to the next hook.
 */
#include <windows.h>

#define WM_USER_SHIFTENTER	(WM_USER + 100)
#define WM_USER_CTRLCURSOL	(WM_USER + 110)
#define WM_USER_CTRLNUM		(WM_USER + 120)
#define WM_USER_CTRLPAGE	(WM_USER + 130)

static HINSTANCE	hInstance = NULL;
static HHOOK		hHook = NULL;
static HWND			hParentWindow = NULL;

static BOOL IsDown(int vKey)
{
	return (GetAsyncKeyState(vKey) & 0x8000) != 0;
}

static LRESULT CALLBACK LowLevelKeyboardProc(int nCode, WPARAM wParam, LPARAM lParam)
{
	if ( nCode == HC_ACTION && (wParam == WM_KEYDOWN || wParam == WM_SYSKEYDOWN) ) {
		DWORD	vk = ((KBDLLHOOKSTRUCT *)lParam)->vkCode;

		if ( vk == VK_RETURN && IsDown(VK_SHIFT) ) {
			PostMessage(hParentWindow, WM_USER_SHIFTENTER, 0, 0);
		}
		else if ( IsDown(VK_CONTROL) ) {
			if ( VK_LEFT <= vk && vk <= VK_DOWN ) {
				PostMessage(hParentWindow, WM_USER_CTRLCURSOL, vk, 0);
			}
			else if ( '0' <= vk && vk <= '9' ) {
				PostMessage(hParentWindow, WM_USER_CTRLNUM, vk, 0);
			}
			else if ( vk == VK_PRIOR || vk == VK_NEXT ) {
				PostMessage(hParentWindow, WM_USER_CTRLPAGE, vk, 0);
			}
		}
	}
	return CallNextHookEx(hHook, nCode, wParam, lParam);
}

BOOL WINAPI DllMain(HINSTANCE hinstDLL, DWORD fdwReason, LPVOID lpvReserved)
{
	if ( fdwReason == DLL_PROCESS_ATTACH ) {
		hInstance = hinstDLL;
	}
	return TRUE;
}

__declspec(dllexport) int SetHook(HWND hParent)
{
	hParentWindow = hParent;
	hHook = SetWindowsHookEx(WH_KEYBOARD_LL, LowLevelKeyboardProc, hInstance, 0);
	return hHook != NULL;
}

/* Harmless when no hook is set. */
__declspec(dllexport) int ResetHook(void)
{
	if ( hHook != NULL ) {
		UnhookWindowsHookEx(hHook);
		hHook = NULL;
	}
	return TRUE;
}
