/*
 * kernel32.c - a stand-in for the two kernel32.dll timer calls Flash.Sleep makes, NOT Windows'
 * kernel32: built by the build as libkernel32.so beside the exe, to which the exe's config
 * (src/App.config) maps "kernel32.dll" under Mono. The counter is CLOCK_MONOTONIC in
 * nanoseconds, so the frequency is 1 000 000 000 per second. Both return 1 (TRUE) as the real
 * calls do on success.
 */
#define _POSIX_C_SOURCE 200809L
#include <time.h>

int QueryPerformanceCounter(long long *x) {
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    *x = (long long)t.tv_sec * 1000000000LL + t.tv_nsec;
    return 1;
}

int QueryPerformanceFrequency(long long *x) {
    *x = 1000000000LL;
    return 1;
}
