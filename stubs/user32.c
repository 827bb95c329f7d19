/* Stand-in for Windows' ShowWindow (user32.dll) and GetConsoleWindow (kernel32.dll), which
   Interface.NotifyIcon_ShowClose calls. It hides or shows no window: it only says on stderr
   what the console window would now be. Built by stubs/start into stubs/libuser32.dll.so. */
#include <stdio.h>

static int visible = 1;

void *GetConsoleWindow(void)
{
    return (void *)1;
}

int ShowWindow(void *hWnd, int nCmdShow)
{
    int was = visible;
    visible = nCmdShow != 0;
    fprintf(stderr, "console window %s\n", visible ? "shown" : "hidden");
    return was;
}
