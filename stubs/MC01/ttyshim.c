/* LD_PRELOAD shim for the MC01 stand-in's pseudo-terminal. Mono's SerialPort reads and sets
   the modem lines (TIOCMGET, TIOCMSET) when it opens a port, and Linux refuses both on a pty.
   Where the terminal refuses them, this answers them from lines kept here. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines = TIOCM_DSR | TIOCM_CTS | TIOCM_CAR;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;
    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && (errno == ENOTTY || errno == EINVAL))
    {
        if (request == TIOCMGET)
        {
            *(int *)arg = lines;
            return 0;
        }
        if (request == TIOCMSET)
        {
            lines = *(int *)arg;
            return 0;
        }
    }
    return result;
}
