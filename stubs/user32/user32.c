/*
 * Stand-in for the functions of Windows' user32.dll that the player imports, which is not here.
 * Built into libuser32.so beside the player, where Mono finds it for DllImport("user32.dll").
 * There is no Media Center, no taskbar and no foreground window of another program to find.
 */
#define _GNU_SOURCE
#include <stddef.h>
#include <stdint.h>
#include <sys/syscall.h>
#include <unistd.h>

void *GetForegroundWindow(void)
{
    return NULL;
}

/* A window of this program belongs to the thread that asks. */
uint32_t GetWindowThreadProcessId(void *window, uint32_t *processId)
{
    if (processId != NULL)
    {
        *processId = (uint32_t)getpid();
    }
    return window != NULL ? (uint32_t)syscall(SYS_gettid) : 0;
}

int AttachThreadInput(uint32_t attach, uint32_t attachTo, int doAttach)
{
    return 0;
}

int BringWindowToTop(int window)
{
    return 1;
}

int SetActiveWindow(int window)
{
    return 0;
}

void *FindWindow(const uint16_t *className, const uint16_t *windowName)
{
    return NULL;
}

int ShowWindow(void *window, int command)
{
    return 0;
}
