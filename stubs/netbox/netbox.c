/*
 * netbox.c - a stand-in for the network CAN box, NOT the real device: it only lets the program's
 * YZ_CAN commands and SocketListener run and be tested without the box. Built by the build as
 * "netbox" beside the exe.
 *   netbox <box-ip> <box-port> <pc-ip> <pc-port> <trace.asc> [loop]
 * - Serves one command link at a time on box-ip:box-port. A command is FC, a two-byte count of
 *   the bytes that follow (high first), the command byte, its data and a checksum (low byte of
 *   the sum of all bytes before it). Other bytes (e.g. the bootloader's 55 AA ...) and packets
 *   with a wrong checksum are dropped. Each command is answered in the same framing with
 *   command + 0x40:
 *     01 open port (chn, baud 4 bytes, pin H, pin L)   -> chn, status (0 ok, 1 bad channel)
 *     0A close port (chn)                               -> chn, 0
 *     21 J1939 transmission (chn, 01, 00 01, on 4 bytes) -> chn, status (1 port not open)
 *     35 software version, 36 CPU id, 37 "DATE:" date ",PSN:" psn -> the text
 *     30 config, 34 jump to the bootloader (none here), 38 reset (38 11 closes every port) -> 0
 *   When the command link closes, every port closes.
 * - While an open channel transmits, it connects to pc-ip:pc-port (retrying every 100 ms) and
 *   replays the Vector ASC trace at its own pace, sending the frames of the transmitting
 *   channels (ASC channels 1, 2) as 20-byte frames: FE FD, chn, flags (bit 7 29-bit ID, bit 6
 *   remote, bits 0-3 length), ID (4 bytes, high first), 8 data bytes, timestamp in 0.1 ms from
 *   the trace's first frame (4 bytes, high first). "loop" repeats the trace. When no channel
 *   transmits any more, that connection is closed.
 */
#define _POSIX_C_SOURCE 200809L
#include <arpa/inet.h>
#include <errno.h>
#include <netinet/in.h>
#include <pthread.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <time.h>
#include <unistd.h>

typedef unsigned char U8;

static const char *SOFT_VERSION = "NETBOX V1.0.3";          /* 13 bytes at most */
static const char *CPU_ID = "3F0041000E51353B";              /* 16 bytes */
static const char *HW_DATE = "20261201", *HW_PSN = "NBX202612001"; /* 8 and 12 bytes */

static int port_open[3], tx_on[3];
static pthread_mutex_t mu = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t cv;                 /* broadcast on every change of port_open / tx_on */
static struct sockaddr_in pc;
static const char *trace;
static int loop;

static int any_tx(void) { return tx_on[1] || tx_on[2]; }

static void set_state(int chn, int open, int tx) {
    pthread_mutex_lock(&mu);
    port_open[chn] = open, tx_on[chn] = tx;
    pthread_cond_broadcast(&cv);
    pthread_mutex_unlock(&mu);
}

static void add_ns(struct timespec *t, long long ns) {
    ns += t->tv_nsec;
    t->tv_sec += ns / 1000000000, t->tv_nsec = ns % 1000000000;
}

/* "<time> <chn> <id hex>[x] Rx|Tx d <len> <bytes...>" -> ID, flags, data; 0 if not such a line. */
static int parse_asc(const char *line, double *t, int *chn, unsigned *id, U8 *flags, U8 *data) {
    char ids[16], dir[4], dt[2], *e; int pos, len, i, k; unsigned b;
    if (strstr(line, "ErrorFrame") || sscanf(line, "%lf %d %15s %3s %1s %d%n", t, chn, ids, dir, dt,
                                              &len, &pos) != 6) return 0;
    *id = (unsigned)strtoul(ids, &e, 16);
    if (e == ids) return 0;
    *flags = 0;
    if (*e == 'x' || *e == 'X') *flags = 0x80, e++;
    if (*e || (strcmp(dir, "Rx") && strcmp(dir, "Tx")) || strcmp(dt, "d") || len < 0 || len > 8)
        return 0;
    *id &= *flags ? 0x1FFFFFFF : 0x7FF;
    memset(data, 0, 8);
    for (i = 0; i < len; i++, pos += k) {
        if (sscanf(line + pos, "%2x%n", &b, &k) != 1) return 0;
        data[i] = (U8)b;
    }
    *flags |= (U8)len;
    return 1;
}

static void put32(U8 *p, unsigned v) { p[0] = v >> 24, p[1] = v >> 16, p[2] = v >> 8, p[3] = v; }

/* Connects to the PC while some channel transmits; -1 once none does. */
static int connect_pc(void) {
    for (;;) {
        int fd, on;
        pthread_mutex_lock(&mu);
        on = any_tx();
        pthread_mutex_unlock(&mu);
        if (!on) return -1;
        fd = socket(AF_INET, SOCK_STREAM, 0);
        if (connect(fd, (struct sockaddr *)&pc, sizeof pc) == 0) return fd;
        close(fd);
        nanosleep(&(struct timespec){0, 100000000}, NULL);
    }
}

static void *stream_main(void *arg) {
    char line[1024]; U8 f[20], data[8], flags; unsigned id; int chn, fd, frames, ok;
    double t, first, off, last; struct timespec start, due; FILE *fp;
    for (;;) {
        pthread_mutex_lock(&mu);
        while (!any_tx()) pthread_cond_wait(&cv, &mu);
        pthread_mutex_unlock(&mu);
        if ((fd = connect_pc()) < 0) continue;
        if (!(fp = fopen(trace, "r"))) { perror(trace); exit(1); }
        fprintf(stderr, "netbox: streaming to the PC\n");
        clock_gettime(CLOCK_MONOTONIC, &start);
        frames = 0, first = off = last = 0, ok = 1;
        while (ok) {
            if (!fgets(line, sizeof line, fp)) {
                if (loop && frames) { rewind(fp); off = last + 0.001; continue; }
                pthread_mutex_lock(&mu);              /* trace done: hold the link until stopped */
                while (any_tx()) pthread_cond_wait(&cv, &mu);
                pthread_mutex_unlock(&mu);
                break;
            }
            if (!parse_asc(line, &t, &chn, &id, &flags, data)) continue;
            if (frames++ == 0) first = t;
            last = off + (t - first);
            due = start;
            add_ns(&due, (long long)(last * 1e9));
            pthread_mutex_lock(&mu);
            while (any_tx() && pthread_cond_timedwait(&cv, &mu, &due) != ETIMEDOUT)
                ;
            ok = any_tx();
            if (ok && (chn == 1 || chn == 2) && tx_on[chn]) {
                f[0] = 0xFE, f[1] = 0xFD, f[2] = (U8)chn, f[3] = flags;
                put32(f + 4, id);
                memcpy(f + 8, data, 8);
                put32(f + 16, (unsigned)(last * 10000 + 0.5));
                ok = send(fd, f, sizeof f, MSG_NOSIGNAL) == (ssize_t)sizeof f;
            }
            pthread_mutex_unlock(&mu);
        }
        fclose(fp);
        close(fd);
        fprintf(stderr, "netbox: stream closed\n");
    }
    return arg;
}

static void reply(int fd, U8 cmd, const U8 *data, int n) {
    U8 p[64]; int i, sum = 0;
    p[0] = 0xFC, p[1] = (U8)((n + 2) >> 8), p[2] = (U8)(n + 2), p[3] = cmd + 0x40;
    memcpy(p + 4, data, n);
    for (i = 0; i < n + 4; i++) sum += p[i];
    p[n + 4] = (U8)sum;
    send(fd, p, n + 5, MSG_NOSIGNAL);
}

/* p: a whole packet with a good checksum, n its size. */
static void command(int fd, const U8 *p, int n) {
    U8 cmd = p[3], r[40], chn = n > 5 ? p[4] : 0; int ok = chn == 1 || chn == 2, i;
    switch (cmd) {
    case 0x01:
        if (ok && n >= 12) set_state(chn, 1, 0);
        r[0] = chn, r[1] = !(ok && n >= 12);
        fprintf(stderr, "netbox: open port %d at %u bit/s\n", chn,
                n >= 12 ? (unsigned)p[5] << 24 | p[6] << 16 | p[7] << 8 | p[8] : 0);
        reply(fd, cmd, r, 2);
        break;
    case 0x0A:
        if (ok) set_state(chn, 0, 0);
        r[0] = chn, r[1] = 0;
        reply(fd, cmd, r, 2);
        break;
    case 0x21: {
        int on = n >= 13 && (p[8] | p[9] | p[10] | p[11]) != 0, open = ok && port_open[chn];
        if (open) set_state(chn, 1, on);
        r[0] = chn, r[1] = !open;
        fprintf(stderr, "netbox: transmission on channel %d %s\n", chn, on ? "on" : "off");
        reply(fd, cmd, r, 2);
        break;
    }
    case 0x35: reply(fd, cmd, (const U8 *)SOFT_VERSION, (int)strlen(SOFT_VERSION)); break;
    case 0x36: reply(fd, cmd, (const U8 *)CPU_ID, (int)strlen(CPU_ID)); break;
    case 0x37:
        i = snprintf((char *)r, sizeof r, "DATE:%s,PSN:%s", HW_DATE, HW_PSN);
        reply(fd, cmd, r, i);
        break;
    case 0x38:
        if (chn == 0x11) for (i = 1; i <= 2; i++) set_state(i, 0, 0);
        /* fall through */
    case 0x30: case 0x34:
        r[0] = 0;
        reply(fd, cmd, r, 1);
        break;
    default:
        fprintf(stderr, "netbox: unknown command %02X\n", cmd);
    }
}

static void serve(int fd) {
    U8 buf[4096]; int have = 0, n, len, i, sum;
    while ((n = (int)recv(fd, buf + have, sizeof buf - have, 0)) > 0) {
        have += n;
        for (;;) {
            for (i = 0; i < have && buf[i] != 0xFC; i++)
                ;
            memmove(buf, buf + i, have -= i);        /* drop bytes outside packets */
            if (have < 3) break;
            len = buf[1] << 8 | buf[2];
            if (len < 2 || len + 3 > (int)sizeof buf) { memmove(buf, buf + 1, --have); continue; }
            if (have < len + 3) break;
            for (i = 0, sum = 0; i < len + 2; i++) sum += buf[i];
            if ((U8)sum == buf[len + 2]) command(fd, buf, len + 3);
            else fprintf(stderr, "netbox: bad checksum on command %02X\n", buf[3]);
            memmove(buf, buf + len + 3, have -= len + 3);
        }
        if (have == (int)sizeof buf) have = 0;
    }
}

int main(int argc, char **argv) {
    struct sockaddr_in a; int s, fd, one = 1, i; pthread_t th; pthread_condattr_t ca;
    if (argc < 6) {
        fprintf(stderr, "usage: %s box-ip box-port pc-ip pc-port trace.asc [loop]\n", argv[0]);
        return 2;
    }
    signal(SIGPIPE, SIG_IGN);
    trace = argv[5], loop = argc > 6 && strcmp(argv[6], "loop") == 0;
    memset(&a, 0, sizeof a), memset(&pc, 0, sizeof pc);
    a.sin_family = pc.sin_family = AF_INET;
    a.sin_port = htons((unsigned short)atoi(argv[2]));
    pc.sin_port = htons((unsigned short)atoi(argv[4]));
    if (inet_pton(AF_INET, argv[1], &a.sin_addr) != 1 || inet_pton(AF_INET, argv[3], &pc.sin_addr) != 1) {
        fprintf(stderr, "netbox: bad address\n");
        return 2;
    }
    pthread_condattr_init(&ca);
    pthread_condattr_setclock(&ca, CLOCK_MONOTONIC);
    pthread_cond_init(&cv, &ca);
    s = socket(AF_INET, SOCK_STREAM, 0);
    setsockopt(s, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
    if (bind(s, (struct sockaddr *)&a, sizeof a) || listen(s, 1)) { perror("netbox"); return 1; }
    pthread_create(&th, NULL, stream_main, NULL);
    fprintf(stderr, "netbox: listening on %s:%s\n", argv[1], argv[2]);
    for (;;) {
        if ((fd = accept(s, NULL, NULL)) < 0) continue;
        serve(fd);
        close(fd);
        for (i = 1; i <= 2; i++) set_state(i, 0, 0);
    }
}
