/* Stand-in for the broker's CTP trading and market-data fronts (CTP.dll), which can't be had here.
 * Mono loads this library in place of CTP.dll (App.config <dllmap>, see dllmap.xml) and it plays
 * both fronts in-process: a front address on loopback connects (any other stays silent), logins are
 * checked against accounts.txt, the instrument query answers instruments.txt, and each subscribed
 * instrument gets 2-4 random-walk ticks a second. Interface: shared/specs/ctp-host.md.
 * Threads: one scheduler thread queues events and makes ticks and never calls managed code; each
 * event is delivered on a short-lived thread that the scheduler joins before the next one, so
 * callbacks run one at a time, never under the lock, from threads that end.
 * Build: gcc -shared -fPIC -O2 -Wall -o libctpstub.so ctp.c -lpthread -lm */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <math.h>
#include <pthread.h>
#include <stddef.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

typedef struct { int ErrorID; char ErrorMsg[81]; } CThostFtdcRspInfoField;
typedef struct {
  char InstrumentID[31], ExchangeID[9], InstrumentName[21], ExchangeInstID[31], ProductID[31], ProductClass;
  int DeliveryYear, DeliveryMonth, MaxMarketOrderVolume, MinMarketOrderVolume, MaxLimitOrderVolume,
      MinLimitOrderVolume, VolumeMultiple;
  double PriceTick;
  char CreateDate[9], OpenDate[9], ExpireDate[9], StartDelivDate[9], EndDelivDate[9], InstLifePhase;
  int IsTrading;
  char PositionType, PositionDateType;
  double LongMarginRatio, ShortMarginRatio;
  char MaxMarginSideAlgorithm, UnderlyingInstrID[31];
  double StrikePrice;
  char OptionsType;
  double UnderlyingMultiple;
  char CombinationType;
} CThostFtdcInstrumentField;
typedef struct {
  char TradingDay[9], LoginTime[9], BrokerID[11], UserID[16], SystemName[41];
  int FrontID, SessionID;
  char MaxOrderRef[13], SHFETime[9], DCETime[9], CZCETime[9], FFEXTime[9], INETime[9];
} CThostFtdcRspUserLoginField;
typedef struct { char BrokerID[11], InvestorID[13], ConfirmDate[9], ConfirmTime[9]; } CThostFtdcSettlementInfoConfirmField;
typedef struct { double BidPrice; int BidVolume; double AskPrice; int AskVolume; } Level; /* BidPrice1..AskVolume5 */
typedef struct {
  char TradingDay[9], InstrumentID[31], ExchangeID[9], ExchangeInstID[31];
  double LastPrice, PreSettlementPrice, PreClosePrice, PreOpenInterest, OpenPrice, HighestPrice, LowestPrice;
  int Volume;
  double Turnover, OpenInterest, ClosePrice, SettlementPrice, UpperLimitPrice, LowerLimitPrice, PreDelta, CurrDelta;
  char UpdateTime[9];
  int UpdateMillisec;
  Level L[5];
  double AveragePrice;
  char ActionDay[9];
} CThostFtdcDepthMarketDataField;
_Static_assert(sizeof(CThostFtdcRspInfoField) == 88 && sizeof(CThostFtdcInstrumentField) == 296 &&
               sizeof(CThostFtdcRspUserLoginField) == 156 && sizeof(CThostFtdcSettlementInfoConfirmField) == 42 &&
               sizeof(CThostFtdcDepthMarketDataField) == 408 && offsetof(CThostFtdcDepthMarketDataField, L[0].AskPrice) == 240 &&
               offsetof(CThostFtdcDepthMarketDataField, ActionDay) == 392, "CTP struct layout");

typedef void (*ctp_void_cb)(void);
typedef void (*ctp_login_cb)(CThostFtdcRspUserLoginField *, CThostFtdcRspInfoField *, int isLast);
typedef void (*ctp_settle_cb)(CThostFtdcSettlementInfoConfirmField *, CThostFtdcRspInfoField *, int isLast);
typedef void (*ctp_inst_cb)(CThostFtdcInstrumentField *, int isLast);
typedef void (*ctp_err_cb)(CThostFtdcRspInfoField *, int isLast);
typedef void (*ctp_md_cb)(CThostFtdcDepthMarketDataField *);
static struct {
  ctp_void_cb front[2]; ctp_login_cb login[2]; ctp_err_cb err[2]; ctp_settle_cb settle; ctp_inst_cb inst; ctp_md_cb md;
} cb; /* [0] trading front, [1] market-data front */

#define MAXI 64
typedef struct {
  char id[31], ex[9], prod[31], name[21], expire[9];
  double tick, ref, preoi; int mult;                           /* from instruments.txt */
  long lo, hi, p;                                              /* limits and bid, in ticks */
  int sub, queued, vol; long long due; double open, high, low, oi, turnover; /* walk state */
} Inst;
static Inst ins[MAXI];
static int nins;

enum { FRONT, LOGIN, ERR, SETTLE, QRY, TICK };
typedef struct Ev {
  struct Ev *next; int kind, side, inst; unsigned gen; CThostFtdcRspInfoField rsp;
  union { CThostFtdcRspUserLoginField login; CThostFtdcSettlementInfoConfirmField conf; CThostFtdcDepthMarketDataField md; char f[4][31]; } u;
} Ev;
static Ev *head, *tail;
static pthread_mutex_t mx = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t cv;
static pthread_t sched_th;
static int started, quit, state[2], session; /* state: 0 none, 1 front connected, 2 logged in */
static unsigned gen[2];                       /* a new connect drops the events of the old session */
static char tday[9];
static unsigned long long rng;

static unsigned rnd(unsigned n) { rng ^= rng << 13; rng ^= rng >> 7; rng ^= rng << 17; return rng % n; }
static long long now_ms(void) { struct timespec t; clock_gettime(CLOCK_MONOTONIC, &t); return t.tv_sec * 1000LL + t.tv_nsec / 1000000; }
static double px(long p, double tick) { return round(p * tick * 1e6) / 1e6; }
static void stamp(char *day, char *hms, int *ms) { /* local clock */
  struct timespec t; struct tm tm;
  clock_gettime(CLOCK_REALTIME, &t); localtime_r(&t.tv_sec, &tm);
  if (day) strftime(day, 9, "%Y%m%d", &tm);
  if (hms) strftime(hms, 9, "%H:%M:%S", &tm);
  if (ms) *ms = t.tv_nsec / 1000000;
}

/* A char[] from Mono has no terminating zero: take at most max printable ASCII bytes. */
static void arg(char *d, const char *s, int max, int spaces) {
  int n = 0;
  while (s && n < max && ((s[n] > 0x20 && s[n] < 0x7f) || (spaces && s[n] == ' '))) { d[n] = s[n]; n++; }
  d[n] = 0;
}
static int utf8ok(const unsigned char *s) { /* Mono's marshaller dies on anything else */
  while (*s) {
    int n = *s < 0x80 ? 0 : *s >> 5 == 6 ? 1 : *s >> 4 == 14 ? 2 : *s >> 3 == 30 ? 3 : -1;
    if (n < 0) return 0;
    for (s++; n--; s++) if ((*s & 0xC0) != 0x80) return 0;
  }
  return 1;
}

static FILE *open_data(const char *name) { /* next to this library, else in the current directory */
  Dl_info di; char path[4096]; const char *sl;
  if (dladdr((void *)open_data, &di) && di.dli_fname && (sl = strrchr(di.dli_fname, '/'))) {
    snprintf(path, sizeof path, "%.*s/%s", (int)(sl - di.dli_fname), di.dli_fname, name);
    FILE *f = fopen(path, "r");
    if (f) return f;
  }
  FILE *f = fopen(name, "r");
  if (!f) fprintf(stderr, "ctp stand-in: %s not found\n", name);
  return f;
}

static void load(void) {
  char l[512], name[64]; double ref, lo, hi; FILE *f = open_data("instruments.txt");
  while (f && nins < MAXI && fgets(l, sizeof l, f)) {
    Inst *s = &ins[nins];
    if (l[strspn(l, " \t")] == '#' || sscanf(l, "%30s %8s %30s %63s %lf %d %8s %lf %lf %lf %lf", s->id, s->ex, s->prod,
                                              name, &s->tick, &s->mult, s->expire, &ref, &lo, &hi, &s->preoi) != 11) continue;
    if (s->tick > 0) s->lo = lround(lo / s->tick), s->hi = lround(hi / s->tick), s->p = lround(ref / s->tick);
    if (s->tick <= 0 || s->mult <= 0 || s->p <= s->lo || s->p + 2 >= s->hi) {
      fprintf(stderr, "ctp stand-in: instruments.txt: bad line for %s\n", s->id);
      continue;
    }
    const char *nm = utf8ok((unsigned char *)name) ? name : s->id; /* not UTF-8: the id instead */
    size_t k = strlen(nm);
    if (k > 20) for (k = 20; (nm[k] & 0xC0) == 0x80; k--); /* never cut a UTF-8 character */
    memcpy(s->name, nm, k); s->name[k] = 0;
    s->ref = px(s->p, s->tick);
    nins++;
  }
  if (f) fclose(f);
}

/* 0: good, 1: wrong password, 2: no such broker/user */
static int check(const char *b, const char *u, const char *p) {
  char l[256], B[64], U[64], P[64]; int r = 2; FILE *f = open_data("accounts.txt");
  while (f && r == 2 && fgets(l, sizeof l, f)) {
    for (char *q = l; *q; q++) if (*q == ',') *q = ' ';
    if (l[strspn(l, " \t")] != '#' && sscanf(l, "%63s %63s %63s", B, U, P) == 3 && !strcmp(B, b) && !strcmp(U, u))
      r = strcmp(P, p) ? 1 : 0;
  }
  if (f) fclose(f);
  return r;
}

static void fill_inst(CThostFtdcInstrumentField *f, const Inst *s) {
  int y = atoi(s->expire) / 10000, m = atoi(s->expire) / 100 % 100, dm = atoi(s->id + strlen(s->id) - 2);
  memset(f, 0, sizeof *f);
  strcpy(f->InstrumentID, s->id); strcpy(f->ExchangeID, s->ex); strcpy(f->InstrumentName, s->name);
  strcpy(f->ExchangeInstID, s->id); strcpy(f->ProductID, s->prod);
  f->ProductClass = '1'; f->DeliveryYear = y + (dm < m); f->DeliveryMonth = dm;
  f->MaxMarketOrderVolume = 500; f->MinMarketOrderVolume = 1; f->MaxLimitOrderVolume = 1000; f->MinLimitOrderVolume = 1;
  f->VolumeMultiple = s->mult; f->PriceTick = s->tick;
  char t[40];
  snprintf(t, sizeof t, "%04d%02d01%04d%02d16", y - 1, m, y - 1, m); /* listed about a year before expiry */
  memcpy(f->CreateDate, t, 8); memcpy(f->OpenDate, t + 8, 8);
  strcpy(f->ExpireDate, s->expire); strcpy(f->StartDelivDate, s->expire); strcpy(f->EndDelivDate, s->expire);
  f->InstLifePhase = '1'; f->IsTrading = 1; f->PositionType = '2'; f->PositionDateType = '1';
  f->LongMarginRatio = f->ShortMarginRatio = 0.1; f->MaxMarginSideAlgorithm = '1'; f->UnderlyingMultiple = 1;
  f->CombinationType = '0';
}

static void *deliver(void *a) { /* a short-lived thread: one event (one burst for the query) */
  Ev *e = a; int idx[MAXI], n = 0;
  pthread_mutex_lock(&mx);
  int live = e->gen == gen[e->side] && (e->kind != TICK || ins[e->inst].sub);
  if (e->kind == TICK) ins[e->inst].queued = 0;
  __typeof__(cb) c = cb;
  pthread_mutex_unlock(&mx);
  if (live) switch (e->kind) {
    case FRONT: if (c.front[e->side]) c.front[e->side](); break;
    case LOGIN: if (c.login[e->side]) c.login[e->side](&e->u.login, &e->rsp, 1); break;
    case ERR: if (c.err[e->side]) c.err[e->side](&e->rsp, 1); break;
    case SETTLE: if (c.settle) c.settle(&e->u.conf, &e->rsp, 1); break;
    case TICK: if (c.md) c.md(&e->u.md); break;
    case QRY:
      for (int i = 0; i < nins; i++) {
        const char *v[4] = {ins[i].id, ins[i].ex, ins[i].id, ins[i].prod};
        int k = 0;
        while (k < 4 && (!e->u.f[k][0] || !strcmp(e->u.f[k], v[k]))) k++;
        if (k == 4) idx[n++] = i;
      }
      for (int k = 0; k < n && c.inst; k++) { /* no match: no callback at all */
        CThostFtdcInstrumentField f;
        fill_inst(&f, &ins[idx[k]]);
        c.inst(&f, k == n - 1);
      }
  }
  free(e);
  return 0;
}

static Ev *push(int kind, int side) { /* under mx */
  Ev *e = calloc(1, sizeof *e);
  e->kind = kind; e->side = side; e->gen = gen[side];
  if (tail) tail->next = e; else head = e;
  tail = e;
  pthread_cond_signal(&cv);
  return e;
}
static void error(int side, int id, const char *msg) { /* under mx */
  Ev *e = push(ERR, side);
  e->rsp.ErrorID = id; strcpy(e->rsp.ErrorMsg, msg);
}

static void tick(int i, long long now) { /* under mx: one step of the walk, queued as a tick */
  Inst *s = &ins[i];
  s->due = now + 250 + rnd(251);
  s->p += (long)rnd(3) - 1;
  if (s->p <= s->lo) s->p = s->lo + 1;
  if (s->p + 2 > s->hi) s->p = s->hi - 2; /* lower < bid < ask < upper */
  double last = px(s->p + rnd(2), s->tick); /* at the bid or at the ask */
  int dv = 1 + rnd(30);
  if (!s->vol) s->open = s->high = s->low = last, s->oi = s->preoi;
  s->vol += dv; s->turnover += dv * last * s->mult; s->oi += (double)rnd(2 * dv + 1) - dv;
  if (s->oi < 0) s->oi = 0;
  if (last > s->high) s->high = last;
  if (last < s->low) s->low = last;
  Ev *e = push(TICK, 1);
  CThostFtdcDepthMarketDataField *d = &e->u.md;
  e->inst = i; s->queued = 1;
  strcpy(d->TradingDay, tday); strcpy(d->InstrumentID, s->id); strcpy(d->ExchangeID, s->ex); strcpy(d->ExchangeInstID, s->id);
  d->LastPrice = last; d->PreSettlementPrice = d->PreClosePrice = s->ref; d->PreOpenInterest = s->preoi;
  d->OpenPrice = s->open; d->HighestPrice = s->high; d->LowestPrice = s->low; d->Volume = s->vol;
  d->Turnover = s->turnover; d->OpenInterest = s->oi;
  d->UpperLimitPrice = px(s->hi, s->tick); d->LowerLimitPrice = px(s->lo, s->tick);
  stamp(d->ActionDay, d->UpdateTime, &d->UpdateMillisec);
  for (int k = 0; k < 5; k++) {
    if (s->p - k > s->lo) d->L[k].BidPrice = px(s->p - k, s->tick), d->L[k].BidVolume = 1 + rnd(200);
    if (s->p + 1 + k < s->hi) d->L[k].AskPrice = px(s->p + 1 + k, s->tick), d->L[k].AskVolume = 1 + rnd(200);
  }
  d->AveragePrice = round(s->turnover / s->vol / s->mult * 100) / 100;
}

static void *sched(void *a) { /* never calls managed code */
  pthread_mutex_lock(&mx);
  while (!quit) {
    long long now = now_ms(), next = now + 1000;
    for (int i = 0; i < nins; i++)
      if (ins[i].sub) {
        if (ins[i].due <= now && !ins[i].queued) tick(i, now); /* a slow callback: no backlog */
        if (ins[i].due < next) next = ins[i].due;
      }
    if (!head) {
      struct timespec t = {next / 1000, next % 1000 * 1000000};
      pthread_cond_timedwait(&cv, &mx, &t);
      continue;
    }
    Ev *e = head;
    if (!(head = e->next)) tail = 0;
    pthread_mutex_unlock(&mx);
    pthread_t t;
    if (pthread_create(&t, 0, deliver, e)) free(e); else pthread_join(t, 0);
    pthread_mutex_lock(&mx);
  }
  pthread_mutex_unlock(&mx);
  return a;
}

static void lk(void) { /* take the lock; the first time, load the data and start the scheduler */
  pthread_mutex_lock(&mx);
  if (started) return;
  started = 1;
  rng = (unsigned long long)time(0) << 20 ^ getpid() ^ 0x9E3779B97F4A7C15ULL;
  session = rnd(1 << 20);
  load();
  pthread_condattr_t ca;
  pthread_condattr_init(&ca); pthread_condattr_setclock(&ca, CLOCK_MONOTONIC); pthread_cond_init(&cv, &ca);
  if (pthread_create(&sched_th, 0, sched, 0)) started = 2, fprintf(stderr, "ctp stand-in: no scheduler thread\n");
}

__attribute__((destructor)) static void fini(void) { /* dlclose or process exit: stop the scheduler */
  pthread_mutex_lock(&mx);
  int s = started;
  quit = 1;
  if (s) pthread_cond_broadcast(&cv);
  pthread_mutex_unlock(&mx);
  struct timespec t;
  clock_gettime(CLOCK_REALTIME, &t); t.tv_sec += 2; /* a callback stuck in a dying runtime must not hang exit */
  if (s == 1) pthread_timedjoin_np(sched_th, 0, &t);
}

static void connect_front(int side, const char *addr) {
  char a[256], *h = a + 6;
  arg(a, addr, 255, 0);
  lk();
  gen[side]++; state[side] = 0;
  if (side) for (int i = 0; i < nins; i++) ins[i].sub = 0;
  if (!strncmp(a, "tcp://", 6) && strchr(h, ':') && (!strncmp(h, "127.", 4) || !strncmp(h, "localhost:", 10) || !strncmp(h, "[::1]:", 6))) {
    state[side] = 1;
    push(FRONT, side);
  } else fprintf(stderr, "ctp stand-in: front \"%s\" unreachable (only tcp://127.x.x.x:port answers)\n", a);
  pthread_mutex_unlock(&mx);
}

static void login(int side, const char *broker, const char *user, const char *password) {
  char b[11], u[16], p[41];
  arg(b, broker, 10, 0); arg(u, user, 15, 0); arg(p, password, 40, 0);
  int r = check(b, u, p);
  lk();
  if (state[side]) { /* before front-connected the request goes nowhere */
    Ev *e = push(LOGIN, side);
    CThostFtdcRspUserLoginField *l = &e->u.login;
    if (r) {
      e->rsp.ErrorID = 3;
      strcpy(e->rsp.ErrorMsg, r == 1 ? "CTP:invalid login (wrong password)" : "CTP:invalid login (unknown broker or user)");
    } else {
      state[side] = 2;
      stamp(tday, l->LoginTime, 0);
      strcpy(l->TradingDay, tday); strcpy(l->BrokerID, b); strcpy(l->UserID, u); strcpy(l->SystemName, "CTP stand-in");
      l->FrontID = 1; l->SessionID = ++session; strcpy(l->MaxOrderRef, "1");
      strcpy(l->SHFETime, l->LoginTime); strcpy(l->DCETime, l->LoginTime); strcpy(l->CZCETime, l->LoginTime);
      strcpy(l->FFEXTime, l->LoginTime); strcpy(l->INETime, l->LoginTime);
    }
  }
  pthread_mutex_unlock(&mx);
}

static void subscribe(const char *ids, int on) {
  char a[1024], *s, *t;
  arg(a, ids, 1023, 1);
  lk();
  if (on && state[1] < 2) error(1, 6, "CTP:not logged in");
  else
    for (t = strtok_r(a, ",; ", &s); t; t = strtok_r(0, ",; ", &s))
      for (int i = 0; i < nins; i++) /* an unknown id just gets no ticks */
        if (!strcmp(ins[i].id, t) && ins[i].sub != on) ins[i].sub = on, ins[i].due = now_ms() + rnd(250);
  pthread_cond_signal(&cv);
  pthread_mutex_unlock(&mx);
}

#define REG(name, field, type) void ctp_##name(type f) { pthread_mutex_lock(&mx); cb.field = f; pthread_mutex_unlock(&mx); }
REG(registerOnTdFrontConnected, front[0], ctp_void_cb)
REG(registerOnMdFrontConnected, front[1], ctp_void_cb)
REG(registerOnRspTdUserLogin, login[0], ctp_login_cb)
REG(registerOnRspMdUserLogin, login[1], ctp_login_cb)
REG(registerOnRspTdError, err[0], ctp_err_cb)
REG(registerOnRspMdError, err[1], ctp_err_cb)
REG(registerOnRspSettlementInfoConfirm, settle, ctp_settle_cb)
REG(registerOnRspQryInstrument, inst, ctp_inst_cb)
REG(registerOnRtnDepthMarketData, md, ctp_md_cb)
void ctp_setLogPath(const char *path) { (void)path; }

void _connectTd(const char *addr) { connect_front(0, addr); }
void _connectMd(const char *addr) { connect_front(1, addr); }
void _loginByTd(const char *tradingDay, const char *broker, const char *user, const char *password, const char *upi,
                const char *ipi, const char *proto, const char *mac, const char *otp, const char *ip) { login(0, broker, user, password); }
void _loginByMd(const char *tradingDay, const char *broker, const char *user, const char *password, const char *upi,
                const char *ipi, const char *proto, const char *mac, const char *otp, const char *ip) { login(1, broker, user, password); }
void _SubscribeMarketData(const char *ids) { subscribe(ids, 1); }
void _UnSubscribeMarketData(const char *ids) { subscribe(ids, 0); }

void _getTradingDay(char *out) {
  pthread_mutex_lock(&mx);
  if (out) strcpy(out, state[0] == 2 ? tday : "");
  pthread_mutex_unlock(&mx);
}

void _ReqSettlementInfoConfirm(const char *broker, const char *investor, const char *date, const char *time) {
  lk();
  if (state[0] < 2) error(0, 6, "CTP:not logged in");
  else {
    CThostFtdcSettlementInfoConfirmField *c = &push(SETTLE, 0)->u.conf;
    arg(c->BrokerID, broker, 10, 0); arg(c->InvestorID, investor, 12, 0);
    stamp(c->ConfirmDate, c->ConfirmTime, 0);
  }
  pthread_mutex_unlock(&mx);
}

void _ReqQryInstrument(const char *id, const char *exchange, const char *exchangeInstId, const char *product) {
  lk();
  if (state[0] < 2) error(0, 6, "CTP:not logged in");
  else {
    Ev *e = push(QRY, 0);
    arg(e->u.f[0], id, 30, 0); arg(e->u.f[1], exchange, 8, 0); arg(e->u.f[2], exchangeInstId, 30, 0); arg(e->u.f[3], product, 30, 0);
  }
  pthread_mutex_unlock(&mx);
}
