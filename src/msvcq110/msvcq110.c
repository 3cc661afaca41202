/*
 * msvcq110: the program's own native helper library (not Microsoft's runtime, despite the name).
 * Behaviour was worked out from the C# callers (see specs/native-msvcq110.md); the C# names of
 * the imports are often misleading. Plain C, SysV ABI, loaded by Mono through a dllmap.
 *
 * Encodings: dates are yyyymmdd ints, clock times hhmmss (int, or double with sub-seconds).
 * Text inputs are ASCII periods ("m5", "h1", "tick") passed with a trailing '\0', or UTF-8
 * strings (F033, F063). Text outputs go into a StringBuilder(255) and are UTF-8.
 * Per-slot state (rests, period, session, current bar key) is copied in; the arrays passed
 * are only valid during the call. One mutex guards all state (ticks arrive on other threads).
 */
#include <limits.h>
#include <locale.h>
#include <math.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define OUTMAX 255
#define NSLOT 16
#define LOCK pthread_mutex_lock(&mu)
#define UNLOCK pthread_mutex_unlock(&mu)

enum { U_BAD, U_TICK, U_S, U_M, U_H, U_D, U_W, U_MO, U_Y };
static const char *const CODE[] = { "", "tick", "s", "m", "h", "d", "w", "mo", "y" };
static const char *const WORD[] = { "", "tick", "秒", "分钟", "小时", "日", "周", "月", "年" };

typedef struct {
    int init, nr, rests[64];          /* (start,end) hhmmss pairs, zero-length pairs dropped */
    int unit, count, tdB, tdE, dB, dE; /* period and session (F058) */
    int bar[3];                        /* current bar key {anchor, index, time}, -1 = none */
} Slot;

static pthread_mutex_t mu = PTHREAD_MUTEX_INITIALIZER;
static int hol[512], nhol;            /* inclusive (first,last) yyyymmdd pairs */
static Slot S[NSLOT], scratch;

static Slot *get(int i)
{
    Slot *s = (i >= 0 && i < NSLOT) ? &S[i] : &scratch;
    if (!s->init || s == &scratch) {
        memset(s, 0, sizeof *s);
        s->init = 1; s->unit = U_M; s->count = 1;
        s->tdE = s->dE = 240000;
        s->bar[0] = s->bar[1] = s->bar[2] = -1;
    }
    return s;
}

/* ---------- time and calendar ---------- */

static double dsec(double t)          /* hhmmss(.fff) -> seconds of day */
{
    if (!(t >= 0)) t = (t < 0) ? -t : 0;
    double h = floor(t / 10000), m = fmod(floor(t / 100), 100);
    return h * 3600 + m * 60 + (t - h * 10000 - m * 100);
}

static long long tms(double t)        /* hhmmss(.fff) -> milliseconds of day, rounded */
{
    return (t >= 0) ? llround(dsec(t) * 1000) : 0;
}

static double hms_of_ms(long long ms)
{
    return (double)(ms / 3600000 * 10000 + ms / 60000 % 60 * 100 + ms / 1000 % 60) + (ms % 1000) / 1000.0;
}

static int mdays(int y, int m)
{
    static const int n[] = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
    return n[m - 1] + (m == 2 && ((y % 4 == 0 && y % 100 != 0) || y % 400 == 0));
}

static int dn(int ymd, long *out)     /* yyyymmdd -> days since 1970-01-01; 0 if invalid */
{
    int y = ymd / 10000, m = ymd / 100 % 100, d = ymd % 100;
    if (ymd <= 0 || y < 1 || m < 1 || m > 12 || d < 1 || d > mdays(y, m)) return 0;
    y -= m <= 2;
    long era = y / 400, yoe = y - era * 400;
    long doy = (153 * (m + (m > 2 ? -3 : 9)) + 2) / 5 + d - 1;
    *out = era * 146097 + yoe * 365 + yoe / 4 - yoe / 100 + doy - 719468;
    return 1;
}

static int ymd_of(long z)
{
    z += 719468;
    long era = (z >= 0 ? z : z - 146096) / 146097, doe = z - era * 146097;
    long yoe = (doe - doe / 1460 + doe / 36524 - doe / 146096) / 365;
    long doy = doe - (365 * yoe + yoe / 4 - yoe / 100), mp = (5 * doy + 2) / 153;
    long d = doy - (153 * mp + 2) / 5 + 1, m = mp < 10 ? mp + 3 : mp - 9;
    return (int)((yoe + era * 400 + (m <= 2)) * 10000 + m * 100 + d);
}

static int working(long D)            /* Monday..Friday and not a holiday */
{
    int wd = (int)(((D % 7) + 7 + 4) % 7), ymd = ymd_of(D);   /* 0 = Sunday */
    if (wd == 0 || wd == 6) return 0;
    for (int i = 0; i + 1 < nhol; i += 2)
        if (ymd >= hol[i] && ymd <= hol[i + 1]) return 0;
    return 1;
}

static int step_working(int ymd, int dir)  /* nearest working day strictly after/before */
{
    long D;
    if (!dn(ymd, &D)) return ymd;
    for (int i = 1; i <= 800; i++)
        if (working(D + dir * i)) return ymd_of(D + dir * i);
    return ymd_of(D + dir);
}

static double ov(double a, double b, double c, double d)
{
    double l = a > c ? a : c, h = b < d ? b : d;
    return h > l ? h - l : 0;
}

/* seconds of [lo,hi) (seconds of one clock day) inside [db,de) and outside every rest */
static double trading_in(const Slot *s, double lo, double hi, double db, double de)
{
    if (lo < db) lo = db;
    if (hi > de) hi = de;
    if (hi <= lo) return 0;
    double r = hi - lo;
    for (int i = 0; i + 1 < s->nr; i += 2) {
        double a = dsec(s->rests[i]), z = dsec(s->rests[i + 1]);
        r -= (a < z) ? ov(lo, hi, a, z) : ov(lo, hi, a, 86400) + ov(lo, hi, 0, z);
    }
    return r > 0 ? r : 0;
}

static int in_trading(const Slot *s, double t, double db, double de)
{
    if (t < db || t >= de) return 0;
    for (int i = 0; i + 1 < s->nr; i += 2) {
        double a = dsec(s->rests[i]), z = dsec(s->rests[i + 1]);
        if (a < z ? (t >= a && t < z) : (t >= a || t < z)) return 0;
    }
    return 1;
}

/* ---------- periods ---------- */

/* "m5", "h1", "s30", "d1", "w1", "mo1", "y1", "tick"; reads at most 32 bytes of [A-Za-z0-9] */
static int parse_period(const unsigned char *p, int *cnt)
{
    char L[8];
    int nl = 0, nd = 0;
    long n = 0;
    *cnt = 1;
    if (!p) return U_BAD;
    for (int i = 0; i < 32; i++) {
        int c = p[i];
        if (c >= '0' && c <= '9') { if (n < 100000) n = n * 10 + c - '0'; nd++; }
        else if ((c | 32) >= 'a' && (c | 32) <= 'z') { if (nl == 7) return U_BAD; L[nl++] = (char)(c | 32); }
        else break;
    }
    L[nl] = 0;
    if (nd && n > 0) *cnt = (int)n;
    for (int u = U_TICK; u <= U_Y; u++)
        if (!strcmp(L, CODE[u])) return u;
    return U_BAD;
}

static double day_secs(const Slot *s)
{
    return trading_in(s, 0, 86400, dsec(s->dB), dsec(s->dE));
}

static int iso_week(int ymd)          /* ISO year*100 + week */
{
    long D, J;
    if (!dn(ymd, &D)) return ymd / 100;
    int wd = (int)(((D % 7) + 7 + 3) % 7);                   /* 0 = Monday */
    long th = D - wd + 3;
    int y = ymd_of(th) / 10000;
    dn(y * 10000 + 101, &J);
    return y * 100 + (int)((th - J) / 7) + 1;
}

/* bar key of a tick: (anchor date, bar number) for s/m/h, (trading day/week/month/year, 0) */
static void bar_key(const Slot *s, int u, int n, int date, double time, int dB, int dE, int k[2])
{
    double t = dsec(time), tb = dsec(s->tdB), db = dsec(dB), de = dsec(dE), ts;
    int night = s->tdB > s->tdE, anchor = date;
    if (night && t < tb - 300) {
        anchor = step_working(date, -1);
        ts = trading_in(s, tb, 86400, db, de) + trading_in(s, 0, t, db, de);
    } else
        ts = t > tb ? trading_in(s, tb, t, db, de) : 0;
    if (!in_trading(s, t, db, de)) ts -= 0.001;   /* outside trading: joins the bar before */
    if (ts < 0) ts = 0;
    k[1] = 0;
    if (u == U_S || u == U_M || u == U_H) {
        k[0] = anchor;
        k[1] = (int)floor(ts / ((double)n * (u == U_S ? 1 : u == U_M ? 60 : 3600)));
    } else {
        int td = night ? step_working(anchor, 1) : anchor;
        k[0] = u == U_D ? td : u == U_W ? iso_week(td) : u == U_MO ? td / 100 : td / 10000;
    }
}

static int new_bar(int slot, int date, double time, const unsigned char *per, int has, int args, int dB, int dE)
{
    int n, u = parse_period(per, &n), k[2], r = 1;
    if (u == U_TICK) return 1;
    LOCK;
    Slot *s = get(slot);
    if (u == U_BAD) { u = s->unit; n = s->count; }
    if (!args) { dB = s->dB; dE = s->dE; }
    if (u != U_TICK) {
        bar_key(s, u, n, date, time, dB, dE, k);
        if (has && s->bar[0] >= 0 && (k[0] < s->bar[0] || (k[0] == s->bar[0] && k[1] <= s->bar[1])))
            r = 0;
        else { s->bar[0] = k[0]; s->bar[1] = k[1]; s->bar[2] = (int)time; }
    }
    UNLOCK;
    return r;
}

/* ---------- A. arithmetic ---------- */

static double snap(double x) { return fabs(x) < 1e9 ? round(x * 1e6) / 1e6 : x; }

double F010(double a, double b) { return snap(a + b); }
double F011(double a, double b) { return snap(a - b); }
double F012(double a, double b) { return snap(a * b); }
int F019(int x) { return x < 0 ? (int)(0u - (unsigned)x) : x; }
double F020(double x) { return fabs(x); }
int F021(int a, int b) { return a > b ? a : b; }
int F022(int a, int b) { return a < b ? a : b; }
double F023(double a, double b) { return a > b ? a : b; }
double F024(double a, double b) { return a < b ? a : b; }

int F025(int n)
{
    long long r = n > 0 ? (long long)n * (n + 1) / 2 : 0;
    return r > INT_MAX ? INT_MAX : (int)r;
}

int F026(double x)
{
    if (x != x) return 0;
    if (x >= 2147483647.0) return INT_MAX;
    if (x <= -2147483648.0) return INT_MIN;
    return (int)x;
}

/* ---------- B. clock and dates ---------- */

double F006(void)
{
    struct timespec ts;
    struct tm tm;
    clock_gettime(CLOCK_REALTIME, &ts);
    localtime_r(&ts.tv_sec, &tm);
    return tm.tm_hour * 10000 + tm.tm_min * 100 + tm.tm_sec + (ts.tv_nsec / 1000000) / 1000.0;
}

int F008(void)
{
    time_t now = time(NULL);
    struct tm tm;
    localtime_r(&now, &tm);
    return (tm.tm_year + 1900) * 10000 + (tm.tm_mon + 1) * 100 + tm.tm_mday;
}

int F028(int a, int b)
{
    long d = (long)(dsec(a) - dsec(b));
    return (int)(((d + 43200) % 86400 + 86400) % 86400 - 43200);
}

int F029(double from, double to)
{
    double ms = (dsec(to) - dsec(from)) * 1000;
    return ms >= INT_MAX ? INT_MAX : ms <= INT_MIN ? INT_MIN : (int)llround(ms);
}

int F030(const unsigned char *p)      /* "HH:MM:SS" -> hhmmss */
{
    long f[3] = { 0, 0, 0 };
    int nf = 0, nd = 0;
    if (!p) return 0;
    for (int i = 0; i < 12; i++) {
        int c = p[i];
        if (c >= '0' && c <= '9') { if (f[nf] < 1000000) f[nf] = f[nf] * 10 + c - '0'; nd++; }
        else if (c == ':' && nf < 2) nf++;
        else break;
    }
    if (!nd) return 0;
    if (nf == 0) return f[0] <= 240000 ? (int)f[0] : 0;
    if (f[0] > 24 || f[1] > 59 || f[2] > 59) return 0;
    return (int)(f[0] * 10000 + f[1] * 100 + f[2]);
}

double F079(double t, double ds)      /* clock time + ds seconds, modulo 24 h */
{
    long long ms = llround((dsec(t) + ds) * 1000) % 86400000;
    return hms_of_ms(ms < 0 ? ms + 86400000 : ms);
}

int F080(int date, int n)             /* date + n calendar days */
{
    long D;
    return dn(date, &D) ? ymd_of(D + n) : date;
}

int F054(int d1, int d2)              /* calendar days from d1 to d2 */
{
    long a, b;
    return (dn(d1, &a) && dn(d2, &b)) ? (int)(b - a) : 0;
}

int F050(int date)                    /* 1 if a valid yyyymmdd date (years 1900..2999) */
{
    long D;
    return dn(date, &D) && date >= 19000101 && date <= 29991231;
}

/* ---------- C. session calendar and per-slot state ---------- */

void F040(const int *v, int n)        /* holiday table: inclusive (first,last) pairs */
{
    LOCK;
    nhol = 0;
    for (int i = 0; v && i + 1 < n && nhol + 1 < 512; i += 2)
        if (v[i] > 0 && v[i + 1] > 0) { hol[nhol++] = v[i]; hol[nhol++] = v[i + 1]; }
    UNLOCK;
}

void F056(int slot, const int *v, int n)   /* rest periods of a slot */
{
    LOCK;
    Slot *s = get(slot);
    s->nr = 0;
    for (int i = 0; v && i + 1 < n && s->nr < 64; i += 2)
        if (v[i] != v[i + 1]) { s->rests[s->nr++] = v[i]; s->rests[s->nr++] = v[i + 1]; }
    UNLOCK;
}

int F057(int slot, int dB, int dE, int wkB, int wkE, const unsigned char *period)
{
    LOCK;
    int r = (int)trading_in(get(slot), 0, 86400, dsec(dB), dsec(dE));
    UNLOCK;
    return r;
}

void F058(int slot, const unsigned char *period, int tdB, int tdE, int dB, int dE)
{
    int n, u = parse_period(period, &n);
    LOCK;
    Slot *s = get(slot);
    if (u != U_BAD) { s->unit = u; s->count = n; } else { s->unit = U_M; s->count = 1; }
    s->tdB = tdB; s->tdE = tdE; s->dB = dB; s->dE = dE;
    UNLOCK;
}

void F059(int slot, int a, int b, int c)
{
    LOCK;
    Slot *s = get(slot);
    s->bar[0] = a; s->bar[1] = b; s->bar[2] = c;
    UNLOCK;
}

void F037(int slot, int date, double time, int dB, int dE, int wkB, int wkE)
{
    int k[2];
    LOCK;
    Slot *s = get(slot);
    if (s->unit == U_TICK) s->bar[0] = -1;
    else {
        bar_key(s, s->unit, s->count, date, time, dB, dE, k);
        s->bar[0] = k[0]; s->bar[1] = k[1]; s->bar[2] = (int)time;
    }
    UNLOCK;
}

int F067(int slot, int date, double time, const unsigned char *period, int hasBars, int dB, int dE, int wkB, int wkE)
{
    return new_bar(slot, date, time, period, hasBars, 1, dB, dE);
}

int F078(int slot, int date, double time, const unsigned char *period, int hasBars)
{
    return new_bar(slot, date, time, period, hasBars, 0, 0, 0);
}

int F074(int date, double time, int d1, int t1, int d2, int t2)
{
    double t = dsec(time);
    if (date < d1 || (date == d1 && t < dsec(t1))) return 0;
    if (date > d2 || (date == d2 && t > dsec(t2))) return 0;
    return 1;
}

int F060(int slot, double time, int dB, int dE)
{
    double t = dsec(time);
    int r = t >= dsec(dB) && t <= dsec(dE);
    LOCK;
    Slot *s = get(slot);
    for (int i = 0; r && i + 1 < s->nr; i += 2) {
        double a = dsec(s->rests[i]), z = dsec(s->rests[i + 1]);
        if (a < z ? (t > a && t < z) : (t > a || t < z)) r = 0;
    }
    UNLOCK;
    return r;
}

int F039(int slot, int sd, int st, int ed, int et, int dB, int dE, int wkB, int wkE)
{
    long a, b;
    if (!dn(sd, &a) || !dn(ed, &b)) return 0;
    double s0 = a * 86400.0 + dsec(st), s1 = b * 86400.0 + dsec(et), sum = 0;
    if (s1 <= s0) return 0;
    double wb = dsec(wkB), we = (wkE > 0 && wkE >= wkB) ? dsec(wkE) : 86400 + dsec(wkE);
    double db = dsec(dB), de = dsec(dE);
    LOCK;
    Slot *s = get(slot);
    for (long D = a - 1; D <= b && sum < INT_MAX; D++) {
        if (!working(D)) continue;
        double lo = D * 86400.0 + wb, hi = D * 86400.0 + we;
        if (lo < s0) lo = s0;
        if (hi > s1) hi = s1;
        while (lo < hi) {                       /* split the window into clock days */
            double day = floor(lo / 86400) * 86400, pe = hi < day + 86400 ? hi : day + 86400;
            sum += trading_in(s, lo - day, pe - day, db, de);
            lo = pe;
        }
    }
    UNLOCK;
    return sum >= INT_MAX ? INT_MAX : (int)sum;
}

void F038(int slot, int *out)         /* rest boundaries, ascending, exactly 10 ints */
{
    int v[64], n;
    if (!out) return;
    LOCK;
    Slot *s = get(slot);
    n = s->nr;
    memcpy(v, s->rests, sizeof(int) * n);
    UNLOCK;
    for (int i = 1; i < n; i++)
        for (int j = i; j > 0 && v[j - 1] > v[j]; j--) { int x = v[j]; v[j] = v[j - 1]; v[j - 1] = x; }
    for (int i = 0; i < 10; i++) out[i] = i < n ? v[i] : 0;
}

int F073(int slot, const unsigned char *period)   /* bar period in seconds */
{
    int n, u = parse_period(period, &n);
    double r;
    if (u == U_TICK) return 0;
    if (u == U_BAD) return 60;
    LOCK;
    double day = day_secs(get(slot));
    UNLOCK;
    r = u == U_S ? n : u == U_M ? 60.0 * n : u == U_H ? 3600.0 * n
      : n * day * (u == U_D ? 1 : u == U_W ? 5 : u == U_MO ? 21 : 250);
    return r < 1 ? 60 : r >= INT_MAX ? INT_MAX : (int)r;
}

int F066(int slot, int time, int tdB, int dB, int dE)   /* trading minutes since tdBegin */
{
    double t = dsec(time), tb = dsec(tdB), db = dsec(dB), de = dsec(dE), ts;
    LOCK;
    Slot *s = get(slot);
    if (t >= tb) ts = trading_in(s, tb, t, db, de);
    else if (tb > db) ts = trading_in(s, tb, 86400, db, de) + trading_in(s, 0, t, db, de);
    else ts = 0;                                        /* before a day-only session */
    UNLOCK;
    return (int)floor(ts / 60);
}

int F052(int today, double now, int tdB, int tdE)   /* date the current trading day begins */
{
    long D;
    if (!dn(today, &D)) return today;
    LOCK;
    int T = (working(D) && dsec(now) <= dsec(tdE)) ? today : step_working(today, 1);
    if (tdB > tdE) T = step_working(T, -1);
    UNLOCK;
    return T;
}

int F053(int date)                    /* next working day after date */
{
    LOCK;
    int r = step_working(date, 1);
    UNLOCK;
    return r;
}

int F061(const int *begin, const int *end, int n)  /* 1 if now is inside any [begin, end] of a working day */
{
    long D;
    double now = F006();
    int r = 0;
    if (!dn(F008(), &D)) return 0;
    LOCK;
    for (int i = 0; i < n && working(D) && !r; i++)
        r = begin[i] < end[i] && dsec(now) >= dsec(begin[i]) && dsec(now) <= dsec(end[i]);
    UNLOCK;
    return r;
}

/* ---------- D. text ---------- */

static void put(char *out, const char *s)
{
    if (out) snprintf(out, OUTMAX, "%s", s);
}

/* UTF-8 unit word at p (optionally followed by 线); returns unit, sets *len consumed */
static int unit_word(const char *p, size_t *len)
{
    static const struct { const char *w; int u; } T[] = {
        { "tick", U_TICK }, { "分笔", U_TICK }, { "秒", U_S }, { "分钟", U_M }, { "分", U_M },
        { "小时", U_H }, { "日", U_D }, { "天", U_D }, { "周", U_W }, { "月", U_MO }, { "年", U_Y } };
    for (size_t i = 0; i < sizeof T / sizeof T[0]; i++) {
        size_t n = strlen(T[i].w);
        if (!strncmp(p, T[i].w, n)) {
            if (!strncmp(p + n, "线", 3)) n += 3;
            *len = n;
            return T[i].u;
        }
    }
    return U_BAD;
}

void F033(const char *in, char *out)  /* unit word (UTF-8 string) -> period prefix */
{
    size_t n;
    int c, u = in ? unit_word(in, &n) : U_BAD;
    if (u == U_BAD && in) u = parse_period((const unsigned char *)in, &c);
    put(out, u == U_BAD ? "m" : CODE[u]);
}

int F055(const unsigned char *period) /* period -> count, 1..1000 */
{
    int n;
    parse_period(period, &n);
    return n > 1000 ? 1000 : n;
}

void F032(const unsigned char *period, char *out)   /* period -> unit word */
{
    int n, u = parse_period(period, &n);
    put(out, u == U_BAD ? "分钟" : WORD[u]);
}

void F031(const unsigned char *period, char *out)   /* period -> unit prefix */
{
    int n, u = parse_period(period, &n);
    put(out, u == U_BAD ? "m" : CODE[u]);
}

void F064(const unsigned char *period, char *out)   /* period -> display text */
{
    int n, u = parse_period(period, &n);
    if (!out) return;
    if (u == U_BAD || u == U_TICK) put(out, u ? "tick" : "未知");
    else if (u >= U_D && n == 1) snprintf(out, OUTMAX, "%s线", WORD[u]);
    else snprintf(out, OUTMAX, "%d%s%s", n, WORD[u], u >= U_D ? "线" : "");
}

void F063(const char *in, char *out)  /* TB export period "1分钟" (UTF-8 string) -> "m1" */
{
    long n = 0;
    int nd = 0, u = U_BAD;
    size_t len;
    if (!out) return;
    if (in) {
        while (*in == ' ') in++;
        for (; *in >= '0' && *in <= '9'; in++, nd++) if (n < 100000) n = n * 10 + *in - '0';
        while (*in == ' ') in++;
        u = unit_word(in, &len);
        if (u != U_BAD) for (in += len; *in == ' '; in++) {}
        if (u != U_BAD && *in) u = U_BAD;
    }
    if (u == U_BAD) put(out, "unknown");
    else if (u == U_TICK) put(out, "tick");
    else snprintf(out, OUTMAX, "%s%ld", CODE[u], nd && n > 0 ? n : 1);
}

static int toklen(const unsigned char *p)
{
    int n = 0;
    while (n < 32 && (((p[n] | 32) >= 'a' && (p[n] | 32) <= 'z') || (p[n] >= '0' && p[n] <= '9'))) n++;
    return n;
}

int F062(const unsigned char *a, const unsigned char *b)   /* same period? */
{
    int na, nb, ua, ub;
    if (!a || !b) return 0;
    na = toklen(a);
    if (na == toklen(b) && !strncasecmp((const char *)a, (const char *)b, na)) return 1;
    ua = parse_period(a, &na);
    ub = parse_period(b, &nb);
    if (ua <= U_TICK || ub <= U_TICK) return 0;
    if (ua <= U_H && ub <= U_H) {
        long sa = (long)na * (ua == U_S ? 1 : ua == U_M ? 60 : 3600);
        long sb = (long)nb * (ub == U_S ? 1 : ub == U_M ? 60 : 3600);
        return sa == sb;
    }
    return ua == ub && na == nb;
}

void F027(int date, int sep, char *out)   /* 20160915, '-' -> "2016-09-15" */
{
    char s[4] = { '-', 0, 0, 0 };
    sep &= 0xFFFF;
    if (sep > 0 && sep < 0x80) s[0] = (char)sep;
    else if (sep >= 0x80 && sep < 0x800) { s[0] = (char)(0xC0 | sep >> 6); s[1] = (char)(0x80 | (sep & 63)); }
    else if (sep >= 0x800 && (sep < 0xD800 || sep > 0xDFFF)) {
        s[0] = (char)(0xE0 | sep >> 12); s[1] = (char)(0x80 | (sep >> 6 & 63)); s[2] = (char)(0x80 | (sep & 63));
    }
    if (date < 0) date = 0;
    if (out) snprintf(out, OUTMAX, "%04d%s%02d%s%02d", date / 10000, s, date / 100 % 100, s, date % 100);
}

void F036(double t, char *out)        /* hhmmss.fff -> "h,m,s,ms" */
{
    long long ms = tms(t);
    if (out) snprintf(out, OUTMAX, "%lld,%lld,%lld,%lld", ms / 3600000, ms / 60000 % 60, ms / 1000 % 60, ms % 1000);
}

void F048(double t, int type, char *out)   /* 2 "HH:MM", 3 "HH:MM:SS", 4 "HH:MM:SS.mmm" */
{
    long long ms = tms(t), h = ms / 3600000, m = ms / 60000 % 60, s = ms / 1000 % 60;
    if (!out) return;
    if (type == 2) snprintf(out, OUTMAX, "%02lld:%02lld", h, m);
    else if (type == 4) snprintf(out, OUTMAX, "%02lld:%02lld:%02lld.%03lld", h, m, s, ms % 1000);
    else snprintf(out, OUTMAX, "%02lld:%02lld:%02lld", h, m, s);
}

double F049(const unsigned char *p)   /* text -> double, '.' as decimal point */
{
    char b[33];
    int n = 0;
    char dp = *localeconv()->decimal_point;
    for (; p && n < 32 && p[n] && strchr("0123456789+-.eE", p[n]); n++) b[n] = p[n] == '.' ? dp : (char)p[n];
    b[n] = 0;
    return strtod(b, NULL);
}

int F051(int c)                       /* 1 if an ASCII digit */
{
    c &= 0xFFFF;
    return c >= '0' && c <= '9';
}

/* F007 and F077 have no reachable caller: they write nothing (an empty string). */
void F007(char *out) { put(out, ""); }
void F077(char *out) { put(out, ""); }
