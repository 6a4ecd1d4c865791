/*
 * obd.c - a stand-in serial OBD adapter (not a real one): it only lets the program's UDS over the
 * serial adapter (Main.SerilPortRev, ZLG_CAN.PcToOBD) run without hardware. Built by the build as
 * the program "obdpty" beside the exe.
 * - Makes a pseudo-terminal, prints its path (e.g. /dev/pts/5) on stdout and, when given a path
 *   argument, also links that path to it; SaveCon.ini's [OBD] Port names one of the two.
 * - Reads packets from the program: 7E, command 06 20, length 00 0D, CAN ID big-endian, channel,
 *   8 data bytes, XOR of the bytes from the command to the data, 7E; inside the markers 7D 01
 *   stands for 7D and 7D 02 for 7E. Packets of another size or with a bad XOR are dropped.
 * - Hands each frame to the simulated ECU (ecu.c, #included below) and sends every frame the ECU
 *   answers back in the same layout, on the channel of the last request.
 * Runs until killed (SIGTERM/SIGINT remove the link).
 */
#define _DEFAULT_SOURCE
#define _XOPEN_SOURCE 600
#include <fcntl.h>
#include <signal.h>
#include <stdio.h>
#include <termios.h>
#include <unistd.h>

#include "../vcan/ecu.c"          /* the simulated ECU */

static int master;
static unsigned char chn;
static const char *link_path;

static void put(unsigned char *out, int *n, unsigned char b) {
    if (b == 0x7D || b == 0x7E) out[(*n)++] = 0x7D, out[(*n)++] = b == 0x7D ? 1 : 2;
    else out[(*n)++] = b;
}

/* An ECU reply frame -> one escaped packet to the program. */
static void reply(void *ctx, unsigned int id, int ext, const unsigned char data[8]) {
    unsigned char p[18] = { 0x06, 0x20, 0x00, 0x0D, id >> 24, id >> 16, id >> 8, id, chn }, out[40];
    int i, n = 0;
    (void)ctx, (void)ext;
    memcpy(p + 9, data, 8);
    for (p[17] = 0, i = 0; i < 17; i++) p[17] ^= p[i];
    out[n++] = 0x7E;
    for (i = 0; i < 18; i++) put(out, &n, p[i]);
    out[n++] = 0x7E;
    if (write(master, out, n) != n) perror("obdpty: write");
}

/* The bytes between two 7E markers: unescape, check, hand the frame to the ECU. */
static void packet(Ecu *e, const unsigned char *b, int n) {
    unsigned char p[18]; int i, k = 0; unsigned char x = 0;
    for (i = 0; i < n && k < 18; i++) p[k++] = b[i] == 0x7D && i + 1 < n ? (b[++i] == 1 ? 0x7D : 0x7E) : b[i];
    if (k != 18 || i != n || p[0] != 0x06 || p[1] != 0x20) return;
    for (i = 0; i < 17; i++) x ^= p[i];
    if (x != p[17]) return;
    unsigned int id = (unsigned int)p[4] << 24 | p[5] << 16 | p[6] << 8 | p[7];
    chn = p[8];
    ecu_frame(e, id, id > 0x7FF, p + 9, 8);
}

static void quit(int sig) {
    (void)sig;
    if (link_path) unlink(link_path);
    _exit(0);
}

int main(int argc, char **argv) {
    static Ecu ecu;
    unsigned char buf[256], pk[64];
    int slave, n, i, pn = 0;
    struct termios t;
    const char *name;
    master = posix_openpt(O_RDWR | O_NOCTTY);
    if (master < 0 || grantpt(master) || unlockpt(master) || !(name = ptsname(master))) {
        perror("obdpty: pty");
        return 1;
    }
    /* Kept open so that the pty stays up (and raw) while the program closes and reopens it. */
    slave = open(name, O_RDWR | O_NOCTTY);
    if (slave < 0 || tcgetattr(slave, &t)) { perror("obdpty: slave"); return 1; }
    cfmakeraw(&t);
    tcsetattr(slave, TCSANOW, &t);
    if (argc > 1) {
        link_path = argv[1];
        unlink(link_path);
        if (symlink(name, link_path)) { perror("obdpty: link"); return 1; }
    }
    signal(SIGTERM, quit);
    signal(SIGINT, quit);
    ecu.send = reply;
    printf("%s\n", name);
    fflush(stdout);
    while ((n = read(master, buf, sizeof buf)) > 0) {
        for (i = 0; i < n; i++) {
            if (buf[i] != 0x7E) {
                if (pn < (int)sizeof pk) pk[pn++] = buf[i];
                else pn = sizeof pk + 1;           /* too long: dropped at the next marker */
                continue;
            }
            if (pn > 0 && pn <= (int)sizeof pk) packet(&ecu, pk, pn);
            pn = 0;
        }
    }
    perror("obdpty: read");
    quit(0);
    return 0;
}
