/*
 * Stand-in for Windows' User32.dll, so that the Windows Forms program runs under Mono on Linux.
 * Mono finds libUser32.so for "User32.dll" on LD_LIBRARY_PATH. Build:
 *     gcc -shared -fPIC -o stubs/libUser32.so stubs/user32.c
 * Only the calls the program makes, plus keybd_event, which types a key into the kept
 * low-level keyboard hook as Windows does. Windows' move loop (WM_NCLBUTTONDOWN with
 * HTCAPTION) is not rebuilt: SendMessage does nothing.
 */
#include <stdint.h>
#include <time.h>

#define WH_KEYBOARD_LL 13
#define HC_ACTION 0
#define WM_KEYDOWN 0x100
#define WM_KEYUP 0x101
#define KEYEVENTF_KEYUP 0x2
#define LLKHF_INJECTED 0x10
#define LLKHF_UP 0x80

typedef intptr_t (*HOOKPROC)(int code, uintptr_t wParam, intptr_t lParam);

typedef struct {
    uint32_t vkCode;
    uint32_t scanCode;
    uint32_t flags;
    uint32_t time;
    uintptr_t dwExtraInfo;
} KBDLLHOOKSTRUCT;

static HOOKPROC keyboardHook;

int ReleaseCapture(void)
{
    return 1;
}

int SendMessage(void *hWnd, int msg, int wParam, int lParam)
{
    return 0;
}

void *SetWindowsHookEx(int idHook, HOOKPROC proc, void *hMod, uint32_t threadId)
{
    if (idHook != WH_KEYBOARD_LL) {
        return 0;
    }
    keyboardHook = proc;
    return &keyboardHook;
}

int UnhookWindowsHookEx(void *hook)
{
    if (hook != &keyboardHook) {
        return 0;
    }
    keyboardHook = 0;
    return 1;
}

intptr_t CallNextHookEx(void *hook, int code, uintptr_t wParam, intptr_t lParam)
{
    return 0;
}

void keybd_event(uint8_t vk, uint8_t scan, uint32_t flags, uintptr_t extra)
{
    struct timespec now;
    KBDLLHOOKSTRUCT key;
    int up = (flags & KEYEVENTF_KEYUP) != 0;

    if (!keyboardHook) {
        return;
    }
    clock_gettime(CLOCK_MONOTONIC, &now);
    key.vkCode = vk;
    key.scanCode = scan;
    key.flags = LLKHF_INJECTED | (up ? LLKHF_UP : 0);
    key.time = (uint32_t)(now.tv_sec * 1000 + now.tv_nsec / 1000000);
    key.dwExtraInfo = extra;
    keyboardHook(HC_ACTION, up ? WM_KEYUP : WM_KEYDOWN, (intptr_t)&key);
}
