/* Stand-in for the Windows user32.dll calls of winMod: a fake taskbar and game window whose state is kept here; each call is printed to stderr. */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

enum { TASKBAR = 0x10, GAME = 0x20 };
static int taskbarShown = 1;
static int style = 0x00CF0000; /* WS_OVERLAPPEDWINDOW */
static int winX = 0, winY = 0, winW = 1280, winH = 720;

static const char *hname(intptr_t h) { return h == TASKBAR ? "taskbar" : h == GAME ? "game" : "null"; }

int FindWindow(const char *cls, const char *name) {
	int h = cls && strcmp(cls, "Shell_TrayWnd") == 0 ? TASKBAR : 0;
	fprintf(stderr, "user32: FindWindow(%s, %s) = %s\n", cls ? cls : "NULL", name ? name : "NULL", hname(h));
	return h;
}

/* Returns whether the window was visible before, as Windows does. */
int ShowWindow(int hwnd, int cmd) {
	int was = hwnd == TASKBAR ? taskbarShown : hwnd == GAME;
	if (hwnd == TASKBAR) taskbarShown = cmd != 0; /* SW_HIDE is 0; SW_RESTORE (9) and the rest show */
	if (cmd == 0 || cmd == 9) fprintf(stderr, "user32: ShowWindow(%s, %s)\n", hname(hwnd), cmd ? "SW_RESTORE" : "SW_HIDE");
	else fprintf(stderr, "user32: ShowWindow(%s, %d)\n", hname(hwnd), cmd);
	return was;
}

int GetSystemMetrics(int index) {
	int v = index == 0 ? 1920 : index == 1 ? 1080 : 0;
	fprintf(stderr, "user32: GetSystemMetrics(%d) = %d\n", index, v);
	return v;
}

intptr_t GetForegroundWindow(void) {
	fprintf(stderr, "user32: GetForegroundWindow() = game\n");
	return GAME;
}

/* Only the game window's GWL_STYLE (-16) is kept; returns the previous value. */
intptr_t SetWindowLong(intptr_t hwnd, int index, int value) {
	int prev = 0;
	if (hwnd == GAME && index == -16) { prev = style; style = value; }
	fprintf(stderr, "user32: SetWindowLong(%s, %d, 0x%x) = 0x%x\n", hname(hwnd), index, value, prev);
	return prev;
}

int SetWindowPos(intptr_t hwnd, int after, int x, int y, int cx, int cy, unsigned flags) {
	if (hwnd == GAME) { winX = x; winY = y; winW = cx; winH = cy; }
	fprintf(stderr, "user32: SetWindowPos(%s, %d, %d, %d, %d, %d, 0x%x): game window %d,%d %dx%d style 0x%x, taskbar %s\n",
		hname(hwnd), after, x, y, cx, cy, flags, winX, winY, winW, winH, style, taskbarShown ? "shown" : "hidden");
	return 1;
}
