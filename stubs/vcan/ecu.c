/*
 * ecu.c - a stand-in simulated ECU (not a real one) for the stand-in adapters: UDS over ISO-TP
 * (ISO 15765-2). #included by vcan.c; any other stand-in may #include it the same way. It keeps
 * no locks: the includer serialises calls per Ecu. Set e->send/e->ctx, then feed every frame the
 * tester sends to ecu_frame(); replies come out through e->send, always 8 bytes padded with PAD.
 * - Requests: 29-bit 0x18DAxxyy (target xx, tester yy) -> replies 0x18DAyyxx;
 *   11-bit 0x7E0-0x7E7 -> replies on request ID + 8. Anything else is ignored.
 * - Tester first frame: answered with flow control 30 00 00 (clear to send, BS 0, STmin 0).
 * - Replies over 7 bytes: first frame, then CFs on each 30 BS xx from the tester, BS frames
 *   at a time (0 = all); STmin is not waited for. 31 (wait) keeps waiting, 32 aborts.
 * - Services: 10 -> 50 xx 00 32 01 F4; 11 -> 51 xx; 3E -> 7E xx (10/11/3E with bit 0x80: no
 *   reply); 27 odd -> 67 xx 12 34 56 78, even -> 67 xx (any key); 14 -> 54; 31 -> 71 xx id id 00;
 *   34 -> 74 30 00 0F FF, 35 -> 75 30 00 0F FF (address/size per the addressAndLengthFormat
 *   byte; an 8-byte request that does not fit it is read as 34/35, a 3-byte address and a
 *   4-byte size, and its 36 then carry no block counter and get 76 alone);
 *   36 -> 76 nn (download: stores the data at the running address; upload: + the next up to
 *   0xFFD bytes); 37 -> 77; 22 -> 62 DID "VCANSTUB123456789"; other -> 7F SID 11
 *   (short requests 7F SID 13, 36 outside a transfer 7F 36 24).
 * - Memory: MEM_SIZE bytes per Ecu, allocated at the first 34/35, initially 0xFF, addressed
 *   modulo its size.
 */
#include <stdlib.h>
#include <string.h>

#define PAD 0xAA              /* padding byte of the ECU's frames */
#define MEM_SIZE (1u << 20)
#define TP_MAX 4095           /* largest ISO-TP message (12-bit length) */
#define MAX_BLOCK 0x0FFF      /* maxNumberOfBlockLength announced by 34/35 */

typedef void EcuSend(void *ctx, unsigned int id, int ext, const unsigned char data[8]);

typedef struct {
    EcuSend *send;
    void *ctx;
    unsigned int resp_id, addr, left;     /* reply ID; transfer address, upload bytes left */
    int ext, xfer, nocnt;                 /* xfer: 0 none, 1 download, 2 upload; nocnt: 36
                                             without block counter */
    unsigned char rx[TP_MAX], tx[TP_MAX], *mem;
    int rx_len, rx_got, rx_sn;            /* request being collected from FF + CFs */
    int tx_len, tx_pos, tx_sn, tx_wait;   /* reply being sent as FF + CFs */
} Ecu;

/* Forget any transfer in progress; with free_mem also release the memory. */
static void ecu_reset(Ecu *e, int free_mem) {
    e->rx_len = e->tx_wait = e->xfer = 0;
    if (free_mem) free(e->mem), e->mem = NULL;
}

static void ecu_send(Ecu *e, const unsigned char *b, int n) {
    unsigned char f[8];
    memset(f, PAD, 8);
    memcpy(f, b, n);
    e->send(e->ctx, e->resp_id, e->ext, f);
}

/* Send the next block of bs consecutive frames (0 = all), then wait for flow control again. */
static void ecu_send_cfs(Ecu *e, int bs) {
    unsigned char b[8]; int n, sent;
    for (sent = 0; e->tx_pos < e->tx_len && (bs == 0 || sent < bs); sent++) {
        n = e->tx_len - e->tx_pos > 7 ? 7 : e->tx_len - e->tx_pos;
        b[0] = 0x20 | e->tx_sn;
        memcpy(b + 1, e->tx + e->tx_pos, n);
        ecu_send(e, b, n + 1);
        e->tx_pos += n, e->tx_sn = (e->tx_sn + 1) & 15;
    }
    e->tx_wait = e->tx_pos < e->tx_len;
}

/* Reply as a single frame, or as a first frame whose CFs follow the tester's flow control. */
static void ecu_reply(Ecu *e, const unsigned char *r, int n) {
    unsigned char b[8];
    if (n <= 7) { b[0] = (unsigned char)n; memcpy(b + 1, r, n); ecu_send(e, b, n + 1); return; }
    memcpy(e->tx, r, n);
    e->tx_len = n, e->tx_pos = 6, e->tx_sn = 1, e->tx_wait = 1;
    b[0] = 0x10 | (n >> 8), b[1] = n & 0xFF;
    memcpy(b + 2, r, 6);
    ecu_send(e, b, 8);
}

/* 34/35 request: SID dataFormat addressAndLengthFormat address... size... */
static int ecu_addr_len(const unsigned char *q, int n, unsigned int *addr, unsigned int *len) {
    int na = n > 2 ? q[2] & 15 : 0, nl = n > 2 ? q[2] >> 4 : 0, i;
    if (na < 1 || na > 4 || nl < 1 || nl > 4 || n != 3 + na + nl) return 0;
    for (*addr = 0, i = 0; i < na; i++) *addr = *addr << 8 | q[3 + i];
    for (*len = 0, i = 0; i < nl; i++) *len = *len << 8 | q[3 + na + i];
    return 1;
}

static void ecu_uds(Ecu *e, const unsigned char *q, int n) {
    unsigned char r[TP_MAX], sid = q[0], sub = n > 1 ? q[1] & 0x7F : 0;
    int rn = 0, nrc = 0;
    unsigned int i, k;
    if ((sid == 0x10 || sid == 0x11 || sid == 0x3E) && n > 1 && (q[1] & 0x80))
        return;                                   /* suppressPosRspMsgIndicationBit */
    r[0] = sid + 0x40;
    switch (sid) {
    case 0x10:                                    /* session: P2 50 ms, P2* 5000 ms */
        if (n < 2) { nrc = 0x13; break; }
        r[1] = sub, r[2] = 0x00, r[3] = 0x32, r[4] = 0x01, r[5] = 0xF4, rn = 6;
        break;
    case 0x11: case 0x3E:
        if (n < 2) { nrc = 0x13; break; }
        r[1] = sub, rn = 2;
        break;
    case 0x27:                                    /* odd: seed 12 34 56 78; even: any key */
        if (n < 2) { nrc = 0x13; break; }
        r[1] = q[1], rn = 2;
        if (q[1] & 1) r[2] = 0x12, r[3] = 0x34, r[4] = 0x56, r[5] = 0x78, rn = 6;
        break;
    case 0x37:
        e->xfer = 0;
        /* fall through */
    case 0x14:
        rn = 1;
        break;
    case 0x31:
        if (n < 4) { nrc = 0x13; break; }
        r[1] = q[1], r[2] = q[2], r[3] = q[3], r[4] = 0x00, rn = 5;
        break;
    case 0x34: case 0x35:
        e->nocnt = !ecu_addr_len(q, n, &e->addr, &e->left);
        if (e->nocnt && n != 8) { nrc = 0x13; break; }
        if (e->nocnt)
            e->addr = q[1] << 16 | q[2] << 8 | q[3], e->left = (unsigned int)q[4] << 24 | q[5] << 16 | q[6] << 8 | q[7];
        if (!e->mem && (e->mem = malloc(MEM_SIZE)) != NULL) memset(e->mem, 0xFF, MEM_SIZE);
        if (!e->mem) { nrc = 0x22; break; }
        e->xfer = sid == 0x34 ? 1 : 2;
        r[1] = 0x30, r[2] = 0, r[3] = MAX_BLOCK >> 8, r[4] = MAX_BLOCK & 0xFF, rn = 5;
        break;
    case 0x36:
        if (n < 2) { nrc = 0x13; break; }
        if (!e->xfer) { nrc = 0x24; break; }
        r[1] = q[1], rn = 2 - e->nocnt;
        if (e->xfer == 1) {                       /* download: store at the running address */
            for (i = 2 - e->nocnt; i < (unsigned int)n; i++) e->mem[e->addr++ % MEM_SIZE] = q[i];
        } else {                                  /* upload: the next up-to-0xFFD bytes */
            k = e->left < MAX_BLOCK - 2 ? e->left : MAX_BLOCK - 2;
            for (i = 0; i < k; i++) r[rn++] = e->mem[e->addr++ % MEM_SIZE];
            e->left -= k;
        }
        break;
    case 0x22:                                    /* any DID: a 17-byte VIN-like string */
        if (n < 3) { nrc = 0x13; break; }
        r[1] = q[1], r[2] = q[2], rn = 20;
        memcpy(r + 3, "VCANSTUB123456789", 17);
        break;
    default:
        nrc = 0x11;
    }
    if (nrc) r[0] = 0x7F, r[1] = sid, r[2] = (unsigned char)nrc, rn = 3;
    ecu_reply(e, r, rn);
}

/* A data frame the tester sent: handle it if it is a UDS physical request. */
static void ecu_frame(Ecu *e, unsigned int id, int ext, const unsigned char *p, int len) {
    static const unsigned char fc[3] = { 0x30, 0x00, 0x00 };
    int n;
    if (len < 1) return;
    if (ext && (id & 0x1FFF0000) == 0x18DA0000)
        e->resp_id = 0x18DA0000 | (id & 0xFF) << 8 | (id >> 8 & 0xFF);
    else if (!ext && id >= 0x7E0 && id <= 0x7E7)
        e->resp_id = id + 8;
    else
        return;
    e->ext = ext;
    switch (p[0] >> 4) {
    case 0:                                       /* single frame */
        n = p[0] & 15;
        if (n < 1 || n >= len) break;
        e->tx_wait = e->rx_len = 0;
        ecu_uds(e, p + 1, n);
        break;
    case 1:                                       /* first frame: answer with flow control */
        n = (p[0] & 15) << 8 | p[1];
        if (len < 8 || n < 8) break;
        e->tx_wait = 0, e->rx_len = n, e->rx_got = 6, e->rx_sn = 1;
        memcpy(e->rx, p + 2, 6);
        ecu_send(e, fc, 3);
        break;
    case 2:                                       /* consecutive frame; out of order: drop all */
        if (!e->rx_len || (p[0] & 15) != e->rx_sn) { e->rx_len = 0; break; }
        n = e->rx_len - e->rx_got > 7 ? 7 : e->rx_len - e->rx_got;
        n = n > len - 1 ? len - 1 : n;
        memcpy(e->rx + e->rx_got, p + 1, n);
        e->rx_got += n, e->rx_sn = (e->rx_sn + 1) & 15;
        if (e->rx_got < e->rx_len) break;
        n = e->rx_len, e->rx_len = 0;
        ecu_uds(e, e->rx, n);
        break;
    case 3:                                       /* flow control for our reply */
        if (e->tx_wait && (p[0] & 15) == 0 && len >= 2) ecu_send_cfs(e, p[1]);
        else if ((p[0] & 15) == 2) e->tx_wait = 0;
        break;
    }
}
