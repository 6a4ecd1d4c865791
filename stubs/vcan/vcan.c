/*
 * vcan.c - a stand-in virtual USB-CAN adapter, NOT the vendor driver: it only lets the program
 * run and be tested without hardware. Built twice from this one file, as libControlCAN.so and
 * libECanVci.so; each exports every call under its "VCI_" name and its unprefixed name.
 * - Devices 0..3 of any type, two channels each, wired to each other: a frame transmitted on
 *   CANInd 0 is received on CANInd 1 and vice versa (never echoed to the sender). Frames reach
 *   started channels only. The InitCAN config is stored but not applied (no filtering).
 * - Each channel has a receive ring of RING_SIZE frames; when it is full the OLDEST frame is
 *   dropped. TimeStamp counts 0.1 ms from OpenDevice (CLOCK_MONOTONIC), TimeFlag = 1.
 * - VCAN_TRACE=<file.asc>: on the first StartCAN of a device a thread replays that Vector ASC
 *   trace at its own pace (from its first frame): ASC channel 1 -> CANInd 0, 2 -> CANInd 1; other
 *   channels, error frames and unparseable lines are skipped. VCAN_TRACE_LOOP=1 repeats it.
 * - A simulated ECU sits on each channel's bus: a UDS request transmitted on a channel (29-bit
 *   0x18DAxxyy, 11-bit 0x7E0-0x7E7) is answered into that same channel's receive ring with ID
 *   0x18DAyyxx (or request ID + 8), over ISO-TP; see ecu.c, #included below.
 * Return values follow the vendor DLLs: 1 success, 0 failure; Transmit/Receive: frame count.
 */
#define _POSIX_C_SOURCE 200809L
#include <errno.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#include "ecu.c"          /* the simulated ECU */

#pragma GCC diagnostic ignored "-Wunused-parameter"  /* the vendor signatures */

typedef unsigned int U32;
typedef unsigned char U8;

/* Layouts match VCI_Struct.cs (sequential, natural alignment). */
typedef struct {                                                 /* 24 bytes */
    U32 ID, TimeStamp;
    U8 TimeFlag, SendType, RemoteFlag, ExternFlag, DataLen, Data[8], Reserved[3];
} VCI_CAN_OBJ;
typedef struct {                                                 /* 80 bytes */
    unsigned short hw_Version, fw_Version, dr_Version, in_Version, irq_Num;
    U8 can_Num; char str_Serial_Num[20], str_hw_Type[40];
    unsigned short Reserved[4];
} VCI_BOARD_INFO;
typedef struct {                                                 /* 52 bytes */
    unsigned short hw_Version, fw_Version, dr_Version, in_Version, irq_Num;
    U8 can_Num, Reserved; char str_Serial_Num[8], str_hw_Type[16], str_Usb_Serial[16];
} VCI_BOARD_INFO2;
typedef struct { U8 regs[8]; U32 Reserved; } CAN_STATUS;  /* ErrInterrupt..regTECounter */
typedef struct { U32 ErrCode; U8 Passive_ErrData[3], ArLost_ErrData; } CAN_ERR_INFO;
typedef struct { U32 AccCode, AccMask, Reserved; U8 Filter, Timing0, Timing1, Mode; } INIT_CFG;
typedef char check_sizes[sizeof(VCI_CAN_OBJ) == 24 && sizeof(VCI_BOARD_INFO) == 80 &&
    sizeof(VCI_BOARD_INFO2) == 52 && sizeof(CAN_STATUS) == 12 && sizeof(INIT_CFG) == 16 ? 1 : -1];

#define NDEV 4
#define NCHN 2
#define RING_SIZE 10000

typedef struct {
    VCI_CAN_OBJ ring[RING_SIZE];
    int head, count, started;
    struct timespec t0;       /* the device's OpenDevice time */
    INIT_CFG cfg;
    Ecu ecu;                  /* the simulated ECU on this channel's bus */
} Chan;
typedef struct {
    int open, replaying;
    U32 gen;                  /* bumped by Open/Close: an older replay thread then stops */
    pthread_t replay;
    Chan ch[NCHN];
} Dev;
typedef struct { U32 di, gen; } ReplayArg;

static Dev dev[NDEV];
static pthread_mutex_t mu = PTHREAD_MUTEX_INITIALIZER;   /* guards all state */
static pthread_cond_t cv;     /* broadcast on every delivered frame and on close */
static pthread_once_t once = PTHREAD_ONCE_INIT;

static void init_cv(void) {
    pthread_condattr_t a;
    pthread_condattr_init(&a);
    pthread_condattr_setclock(&a, CLOCK_MONOTONIC);
    pthread_cond_init(&cv, &a);
    pthread_condattr_destroy(&a);
}
static void lock(void) { pthread_once(&once, init_cv); pthread_mutex_lock(&mu); }
static void unlock(void) { pthread_mutex_unlock(&mu); }
static Dev *get_dev(U32 di) { return di < NDEV && dev[di].open ? &dev[di] : NULL; }
static Chan *get_chan(U32 di, U32 ci) { return get_dev(di) && ci < NCHN ? &dev[di].ch[ci] : NULL; }
static int is_open(U32 di) { int r; lock(); r = get_dev(di) != NULL; unlock(); return r; }

static void add_ns(struct timespec *t, long long ns) {
    ns += t->tv_nsec;
    t->tv_sec += ns / 1000000000LL;
    t->tv_nsec = ns % 1000000000LL;
}

/* Queue a frame on a channel if it is started (lock held). */
static void deliver(Chan *c, const VCI_CAN_OBJ *f) {
    struct timespec now; VCI_CAN_OBJ *s;
    if (!c->started) return;
    clock_gettime(CLOCK_MONOTONIC, &now);
    if (c->count == RING_SIZE) c->head = (c->head + 1) % RING_SIZE, c->count--;  /* drop oldest */
    s = &c->ring[(c->head + c->count++) % RING_SIZE];
    *s = *f;
    s->TimeStamp = (U32)(((long long)(now.tv_sec - c->t0.tv_sec) * 1000000000LL +
                          (now.tv_nsec - c->t0.tv_nsec)) / 100000);
    s->TimeFlag = 1;
    pthread_cond_broadcast(&cv);
}

/* The ECU's reply frames go into its channel's receive ring (lock held). */
static void ecu_out(void *ctx, U32 id, int ext, const U8 data[8]) {
    VCI_CAN_OBJ f;
    memset(&f, 0, sizeof f);
    f.ID = id, f.ExternFlag = (U8)ext, f.DataLen = 8;
    memcpy(f.Data, data, 8);
    deliver(ctx, &f);
}

/* ---- ASC trace replay ---- */

/* "<time> <chn> <id hex>[x] Rx|Tx d <len> <bytes...>" -> frame; 0 if not such a line. */
static int parse_asc(const char *line, double *t, int *chn, VCI_CAN_OBJ *f) {
    char id[16], dir[4], dt[2], *e; int pos, len, i, k; unsigned b;
    if (strstr(line, "ErrorFrame") || sscanf(line, "%lf %d %15s %3s %1s %d%n", t, chn, id, dir, dt,
                                              &len, &pos) != 6) return 0;
    memset(f, 0, sizeof *f);
    f->ID = (U32)strtoul(id, &e, 16);
    if (e == id) return 0;
    if (*e == 'x' || *e == 'X') f->ExternFlag = 1, e++;
    if (*e || (strcmp(dir, "Rx") && strcmp(dir, "Tx")) || strcmp(dt, "d") || len < 0 || len > 8)
        return 0;
    f->ID &= f->ExternFlag ? 0x1FFFFFFF : 0x7FF;
    for (i = 0; i < len; i++, pos += k) {
        if (sscanf(line + pos, "%2x%n", &b, &k) != 1) return 0;
        f->Data[i] = (U8)b;
    }
    f->DataLen = (U8)len;
    return 1;
}

static void *replay_main(void *arg) {
    ReplayArg ra = *(ReplayArg *)arg;
    Dev *d = &dev[ra.di];
    const char *path = getenv("VCAN_TRACE"), *lp = getenv("VCAN_TRACE_LOOP");
    int loop = lp && strcmp(lp, "1") == 0, chn, frames = 0;
    double t, first = 0, off = 0, last = 0;
    char line[1024]; struct timespec start, due; VCI_CAN_OBJ f; FILE *fp;
    free(arg);
    if (!path || !(fp = fopen(path, "r"))) return NULL;
    clock_gettime(CLOCK_MONOTONIC, &start);
    for (;;) {
        if (!fgets(line, sizeof line, fp)) {
            if (!loop || !frames) break;
            rewind(fp);
            off = last + 0.001;                   /* next pass starts 1 ms after the last frame */
            continue;
        }
        if (!parse_asc(line, &t, &chn, &f)) continue;
        if (frames++ == 0) first = t;
        last = off + (t - first);
        due = start;
        add_ns(&due, (long long)(last * 1e9));
        lock();
        while (d->gen == ra.gen && pthread_cond_timedwait(&cv, &mu, &due) != ETIMEDOUT)
            ;
        if (d->gen != ra.gen) { unlock(); break; }
        if (chn == 1 || chn == 2) deliver(&d->ch[chn - 1], &f);
        unlock();
    }
    fclose(fp);
    return NULL;
}

/* ---- Exported calls (DeviceType is ignored) ---- */

U32 VCI_OpenDevice(U32 type, U32 di, U32 reserved) {
    if (di >= NDEV) return 0;
    lock();
    if (!dev[di].open) {                          /* opening an open device is fine */
        Dev *d = &dev[di];
        d->open = 1, d->gen++;
        clock_gettime(CLOCK_MONOTONIC, &d->ch[0].t0);
        d->ch[1].t0 = d->ch[0].t0;
        d->ch[0].ecu.send = d->ch[1].ecu.send = ecu_out;
        d->ch[0].ecu.ctx = &d->ch[0], d->ch[1].ecu.ctx = &d->ch[1];
    }
    unlock();
    return 1;
}

U32 VCI_CloseDevice(U32 type, U32 di) {
    Dev *d; pthread_t th; int i, join;
    lock();
    if (!(d = get_dev(di))) { unlock(); return 0; }
    d->open = 0, d->gen++;
    join = d->replaying, th = d->replay, d->replaying = 0;
    for (i = 0; i < NCHN; i++) {
        ecu_reset(&d->ch[i].ecu, 1);
        d->ch[i].started = d->ch[i].count = d->ch[i].head = 0;
    }
    pthread_cond_broadcast(&cv);
    unlock();
    if (join) pthread_join(th, NULL);
    return 1;
}

U32 VCI_InitCAN(U32 type, U32 di, U32 ci, INIT_CFG *cfg) {
    Chan *c;
    lock();
    if ((c = get_chan(di, ci)) != NULL && cfg) c->cfg = *cfg;
    unlock();
    return c && cfg;
}

U32 VCI_ReadBoardInfo(U32 type, U32 di, VCI_BOARD_INFO *p) {
    if (!p || !is_open(di)) return 0;
    memset(p, 0, sizeof *p);
    p->hw_Version = p->fw_Version = p->dr_Version = p->in_Version = 0x0100, p->can_Num = NCHN;
    snprintf(p->str_Serial_Num, sizeof p->str_Serial_Num, "VCAN%08u", di);
    snprintf(p->str_hw_Type, sizeof p->str_hw_Type, "VCAN-STUB");
    return 1;
}

U32 VCI_GetReceiveNum(U32 type, U32 di, U32 ci) {
    Chan *c; U32 n;
    lock();
    n = (c = get_chan(di, ci)) != NULL ? (U32)c->count : 0;
    unlock();
    return n;
}

U32 VCI_ClearBuffer(U32 type, U32 di, U32 ci) {
    Chan *c;
    lock();
    if ((c = get_chan(di, ci)) != NULL) c->count = c->head = 0;
    unlock();
    return c != NULL;
}

U32 VCI_StartCAN(U32 type, U32 di, U32 ci) {
    Dev *d; ReplayArg *ra;
    lock();
    if (!(d = get_dev(di)) || ci >= NCHN) { unlock(); return 0; }
    d->ch[ci].started = 1;
    if (!d->replaying && getenv("VCAN_TRACE") && (ra = malloc(sizeof *ra)) != NULL) {
        ra->di = di, ra->gen = d->gen;
        if (pthread_create(&d->replay, NULL, replay_main, ra) == 0) d->replaying = 1;
        else free(ra);
    }
    unlock();
    return 1;
}

U32 VCI_ResetCAN(U32 type, U32 di, U32 ci) {
    Chan *c;
    lock();
    if ((c = get_chan(di, ci)) != NULL) {
        c->started = c->count = c->head = 0;
        ecu_reset(&c->ecu, 0);
    }
    unlock();
    return c != NULL;
}

U32 VCI_Transmit(U32 type, U32 di, U32 ci, VCI_CAN_OBJ *p, U32 len) {
    Dev *d; VCI_CAN_OBJ f; U32 i = 0;
    lock();
    if ((d = get_dev(di)) != NULL && p && ci < NCHN && d->ch[ci].started) {
        for (; i < len; i++) {
            f = p[i];
            f.ExternFlag = f.ExternFlag ? 1 : 0, f.RemoteFlag = f.RemoteFlag ? 1 : 0;
            f.ID &= f.ExternFlag ? 0x1FFFFFFF : 0x7FF;
            f.DataLen = f.DataLen > 8 ? 8 : f.DataLen;
            memset(f.Reserved, 0, sizeof f.Reserved);
            deliver(&d->ch[1 - ci], &f);          /* the other channel sees it on the wire */
            if (!f.RemoteFlag)                    /* the ECU may answer on this channel */
                ecu_frame(&d->ch[ci].ecu, f.ID, f.ExternFlag, f.Data, f.DataLen);
        }
    }
    unlock();
    return i;
}

U32 VCI_Receive(U32 type, U32 di, U32 ci, VCI_CAN_OBJ *p, U32 len, int wait) {
    Chan *c; struct timespec due; U32 n = 0;
    lock();
    if (wait > 0 && (c = get_chan(di, ci)) != NULL && c->count == 0) {
        clock_gettime(CLOCK_MONOTONIC, &due);
        add_ns(&due, wait * 1000000LL);
        while ((c = get_chan(di, ci)) != NULL && c->count == 0 &&
               pthread_cond_timedwait(&cv, &mu, &due) != ETIMEDOUT)
            ;
    }
    for (c = get_chan(di, ci); c && p && n < len && c->count > 0; c->count--) {
        p[n++] = c->ring[c->head];
        c->head = (c->head + 1) % RING_SIZE;
    }
    unlock();
    return n;
}

U32 VCI_ConnectDevice(U32 type, U32 di) { return is_open(di); }

U32 VCI_UsbDeviceReset(U32 type, U32 di, U32 reserved) { return 1; }

U32 VCI_FindUsbDevice(VCI_BOARD_INFO2 *p) {
    if (p) {
        memset(p, 0, sizeof *p);
        p->hw_Version = p->fw_Version = p->dr_Version = p->in_Version = 0x0100, p->can_Num = NCHN;
        memcpy(p->str_Serial_Num, "VCAN0000", 8);
        snprintf(p->str_hw_Type, sizeof p->str_hw_Type, "VCAN-STUB");
        snprintf(p->str_Usb_Serial, sizeof p->str_Usb_Serial, "VCAN00000000");
    }
    return 1;                                     /* one device found */
}

U32 VCI_ReadCANStatus(U32 type, U32 di, U32 ci, CAN_STATUS *p) {
    if (!p || !is_open(di) || ci >= NCHN) return 0;
    memset(p, 0, sizeof *p);
    return 1;
}

/* Any CANIndex (the vendor API also takes -1 for the device); ErrCode 0x0400 = not open. */
U32 VCI_ReadErrInfo(U32 type, U32 di, U32 ci, CAN_ERR_INFO *p) {
    if (!p) return 0;
    memset(p, 0, sizeof *p);
    p->ErrCode = is_open(di) ? 0 : 0x0400;
    return 1;
}

/* The ECanVci.dll names: the same calls without the prefix. */
#define ALIAS(n) extern __typeof__(VCI_##n) n __attribute__((alias("VCI_" #n)));
ALIAS(OpenDevice) ALIAS(CloseDevice) ALIAS(InitCAN) ALIAS(ReadBoardInfo) ALIAS(GetReceiveNum)
ALIAS(ClearBuffer) ALIAS(StartCAN) ALIAS(ResetCAN) ALIAS(Transmit) ALIAS(Receive)
ALIAS(ConnectDevice) ALIAS(UsbDeviceReset) ALIAS(FindUsbDevice) ALIAS(ReadCANStatus)
ALIAS(ReadErrInfo)
