/*
 * ptyioctl.c - a preload shim (not part of the product) for running the program under Mono 6.8:
 * its SerialPort.Open always sets DTR/RTS with the modem-line ioctls, which a pseudo-terminal
 * refuses (ENOTTY), so the open fails. Here such a refused modem-line call succeeds instead
 * (reading: no lines set; setting: ignored, a pty has none), so that the program can open the
 * serial OBD adapter stand-in's pty (obd.c). Built as libptyioctl.so beside the exe; used as
 * LD_PRELOAD=libptyioctl.so mono CAN_Center.exe.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long req, ...) {
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int r;
    va_start(ap, req);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real) real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    r = real(fd, req, arg);
    if (r == -1 && errno == ENOTTY && (req == TIOCMGET || req == TIOCMSET || req == TIOCMBIS || req == TIOCMBIC)) {
        if (req == TIOCMGET) *(int *)arg = 0;
        r = 0;
    }
    return r;
}
