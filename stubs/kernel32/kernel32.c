/* Stand-in for Windows kernel32.dll (this is not the real one): Mono maps the names "kernel32" and
 * "kernel32.dll" to this library with <dllmap> in the exe's .config. It exports the three calls the
 * program imports: GetPrivateProfileString, WritePrivateProfileString (INI files) and GetComputerName.
 * INI files on disk are GBK/CP936 with CRLF line ends, as on a Chinese Windows; strings on the API
 * side are UTF-8 (Mono's Ansi marshalling), converted with iconv. Section and key names match
 * case-insensitively. Windows paths: '\' becomes '/', and a name missing under its exact case is
 * looked up case-insensitively, one path component at a time.
 * Build: gcc -shared -fPIC -O2 -Wall -o libkernel32stub.so stubs/kernel32/kernel32.c
 * Knobs: COMPUTERNAME (overrides the host name), KERNEL32_WINDIR (folder for bare INI file names,
 * which Windows keeps in %WINDIR%; unset: such files count as missing and are not written). */
#include <dirent.h>
#include <errno.h>
#include <iconv.h>
#include <limits.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

typedef struct { char *p; size_t n, cap; } buf_t;

static void put(buf_t *b, const char *s, size_t n)
{
    if (b->n + n + 1 > b->cap) {
        b->cap = (b->n + n + 1) * 2;
        if (!(b->p = realloc(b->p, b->cap))) abort();
    }
    memcpy(b->p + b->n, s, n);
    b->n += n;
    b->p[b->n] = 0;
}

static void puts0(buf_t *b, const char *s) { put(b, s, strlen(s)); }

/* Length of the valid UTF-8 sequence at s, 0 if there is none. */
static size_t u8len(const unsigned char *s, size_t n)
{
    size_t k = s[0] < 0x80 ? 1 : s[0] < 0xC2 ? 0 : s[0] < 0xE0 ? 2 : s[0] < 0xF0 ? 3 : s[0] < 0xF5 ? 4 : 0, i;
    if (!k || k > n) return 0;
    for (i = 1; i < k; i++)
        if ((s[i] & 0xC0) != 0x80) return 0;
    return k;
}

/* to_gbk: UTF-8 -> GBK, a character GBK lacks becomes '?'. Else GBK -> UTF-8, a byte that is not
 * GBK is kept if it starts valid UTF-8, else it becomes '?'. */
static void conv(buf_t *o, const char *s, size_t n, int to_gbk)
{
    iconv_t cd = to_gbk ? iconv_open("GBK", "UTF-8") : iconv_open("UTF-8", "GBK");
    char tmp[4096];
    if (cd == (iconv_t)-1) { put(o, s, n); return; }
    while (n) {
        char *ip = (char *)s, *op = tmp;
        size_t il = n, ol = sizeof tmp, r = iconv(cd, &ip, &il, &op, &ol);
        int err = errno;
        put(o, tmp, op - tmp);
        s = ip;
        n = il;
        if (r == (size_t)-1 && err != E2BIG && n) {
            size_t k = u8len((const unsigned char *)s, n);
            if (k && !to_gbk) put(o, s, k); else put(o, "?", 1);
            s += k ? k : 1;
            n -= k ? k : 1;
        }
    }
    iconv_close(cd);
}

/* Windows path -> Unix path. Returns 1 if out exists, 0 if only its last component is missing
 * (the file may be created there), -1 otherwise (no name, or a missing folder). */
static int resolve(const char *win, char *out)
{
    char p[PATH_MAX], *c = p;
    const char *wd = getenv("KERNEL32_WINDIR");
    struct stat st;
    int i;
    if (!win || !*win) return -1;
    if (!strpbrk(win, "\\/")) {
        if (!wd || !*wd || snprintf(p, sizeof p, "%s/%s", wd, win) >= (int)sizeof p) return -1;
    } else if (snprintf(p, sizeof p, "%s", win) >= (int)sizeof p) return -1;
    for (i = 0; p[i]; i++)
        if (p[i] == '\\') p[i] = '/';
    if (!stat(p, &st)) { strcpy(out, p); return 1; }
    strcpy(out, p[0] == '/' ? "" : ".");
    while (*c) {
        char *e = c + strcspn(c, "/"), *rest = *e ? e + 1 : e;
        size_t l = strlen(out);
        int last = !rest[strspn(rest, "/")];
        *e = 0;
        if (*c) {
            if (l + strlen(c) + 2 > PATH_MAX) return -1;
            sprintf(out + l, "/%s", c);
            if (stat(out, &st)) {
                DIR *d;
                struct dirent *de;
                out[l] = 0;
                if (!(d = opendir(l ? out : "/"))) return -1;
                while ((de = readdir(d)) && strcasecmp(de->d_name, c));
                sprintf(out + l, "/%s", de ? de->d_name : c);
                closedir(d);
                if (!de) return last ? 0 : -1;
            }
        }
        c = rest;
    }
    return 1;
}

static int blank(char c) { return c == ' ' || c == '\t' || c == '\r' || c == '\v' || c == '\f' || c == 0x1a; }

/* Copy of s without surrounding blanks, NULL for NULL. */
static char *dupt(const char *s)
{
    size_t n;
    char *r;
    if (!s) return NULL;
    while (blank(*s)) s++;
    for (n = strlen(s); n && blank(s[n - 1]); n--);
    if (!(r = malloc(n + 1))) abort();
    memcpy(r, s, n);
    r[n] = 0;
    return r;
}

/* A line: 0 blank or ';' comment, 1 "[section]" (a = name), 2 "key=value" (a = key, v = value,
 * NULL when there is no '='), all trimmed. */
static int parse(const char *s, const char **a, size_t *an, const char **v, size_t *vn)
{
    const char *e;
    while (blank(*s)) s++;
    if (!*s || *s == ';') return 0;
    if (*s == '[') {
        for (*a = ++s; blank(**a); ++*a);
        e = strchr(*a, ']');
        for (e = e ? e : *a + strlen(*a); e > *a && blank(e[-1]); e--);
        *an = e - *a;
        return 1;
    }
    *a = s;
    e = strchr(s, '=');
    *v = NULL;
    *vn = 0;
    if (e) {
        for (*v = e + 1; blank(**v); ++*v);
        for (*vn = strlen(*v); *vn && blank((*v)[*vn - 1]); --*vn);
    } else e = s + strlen(s);
    for (; e > s && blank(e[-1]); e--);
    *an = e - s;
    return 2;
}

static int same(const char *a, size_t an, const char *b) { return strlen(b) == an && !strncasecmp(a, b, an); }

typedef struct { buf_t t; char **ln; int n; } ini_t;

/* Reads the file as UTF-8 lines (CR and LF stripped). Returns -1 if it exists but cannot be read. */
static int load(const char *path, ini_t *f)
{
    struct stat st;
    FILE *fp;
    char *raw, *s;
    size_t n;
    memset(f, 0, sizeof *f);
    if (stat(path, &st)) return 0;
    if (!S_ISREG(st.st_mode) || !(fp = fopen(path, "rb"))) return -1;
    if (!(raw = malloc(st.st_size + 1))) abort();
    n = fread(raw, 1, st.st_size, fp);
    fclose(fp);
    conv(&f->t, raw, n, 0);
    free(raw);
    if (!f->t.p) return 0;
    if (!(f->ln = malloc((f->t.n + 1) * sizeof *f->ln))) abort();
    for (s = f->t.p; *s; ) {
        char *e = strchr(s, '\n');
        f->ln[f->n++] = s;
        if (!e) break;
        *e = 0;
        if (e > s && e[-1] == '\r') e[-1] = 0;
        s = e + 1;
    }
    return 0;
}

static void unload(ini_t *f) { free(f->t.p); free(f->ln); }

/* Copies into out (size bytes) without splitting a UTF-8 sequence; returns what Windows returns:
 * the bytes copied without the NUL, or size - 2 for a truncated list of names. */
static int copyout(char *out, int size, const char *s, size_t n, int list)
{
    size_t m = (size_t)size - (list ? 2 : 1);
    if (size < (list ? 2 : 1)) { if (size > 0) out[0] = 0; return 0; }
    if (n < (size_t)size) {
        memcpy(out, s, n);
        out[n] = 0;
        if (list && !n) out[1] = 0;
        return n;
    }
    while (m && ((unsigned char)s[m] & 0xC0) == 0x80) m--;
    memcpy(out, s, m);
    out[m] = 0;
    if (list) out[m + 1] = 0;
    return list ? size - 2 : (int)m;
}

EXPORT int GetPrivateProfileString(const char *section, const char *key, const char *def,
                                   char *out, int size, const char *file)
{
    char path[PATH_MAX], *S, *K, *D;
    const char *a, *v, *val = NULL;
    size_t an, vn, valn = 0;
    ini_t f;
    buf_t r = {0};
    int i, t, state = 0, found = 0, ret;
    if (!out || size <= 0) return 0;
    pthread_mutex_lock(&lock);
    S = dupt(section);
    K = dupt(key);
    if (!(D = strdup(def ? def : ""))) abort();
    for (i = strlen(D); i > 0 && blank(D[i - 1]); i--) D[i - 1] = 0; /* Windows trims the default's tail */
    if (resolve(file, path) == 1) load(path, &f);
    else memset(&f, 0, sizeof f);
    for (i = 0; i < f.n && !found; i++) {
        t = parse(f.ln[i], &a, &an, &v, &vn);
        if (t == 1) {
            if (!S) { put(&r, a, an); put(&r, "", 1); }
            else if (state == 1) break;
            else if (same(a, an, S)) state = 1;
        } else if (t == 2 && state == 1) {
            if (!K) { put(&r, a, an); put(&r, "", 1); }
            else if (same(a, an, K)) { found = 1; val = v ? v : ""; valn = vn; }
        }
    }
    if (!S || !K) ret = copyout(out, size, r.p ? r.p : "", r.n, 1);
    else {
        if (!found) { val = D; valn = strlen(D); }
        else if (valn >= 2 && (val[0] == '"' || val[0] == '\'') && val[valn - 1] == val[0]) { val++; valn -= 2; }
        ret = copyout(out, size, val, valn, 0);
    }
    unload(&f);
    free(r.p);
    free(S);
    free(K);
    free(D);
    pthread_mutex_unlock(&lock);
    return ret;
}

/* key NULL deletes the section, value NULL deletes the key. Returns 1 on success, 0 on failure
 * (NULL section, no file name, missing folder, write error). */
EXPORT long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    char path[PATH_MAX], tmp[PATH_MAX + 32], *S = dupt(section), *K = dupt(key);
    const char *a, *v, *kv = NULL;
    size_t an, vn, kvn = 0;
    ini_t f;
    buf_t o = {0}, g = {0};
    int i, t, ex = -1, hs = -1, he = -1, k = -1, last = -1, ok = 0;
    struct stat st;
    FILE *fp;
    pthread_mutex_lock(&lock);
    memset(&f, 0, sizeof f);
    if (!S || (ex = resolve(file, path)) < 0) goto done;
    if (ex == 1 && load(path, &f) < 0) goto done;
    for (i = 0; i < f.n; i++) {
        t = parse(f.ln[i], &a, &an, &v, &vn);
        if (t == 1 && hs >= 0) { he = i; break; }
        if (t == 1 && same(a, an, S)) hs = last = i;
        else if (hs >= 0 && t) {
            last = i;
            if (t == 2 && K && k < 0 && same(a, an, K)) { k = i; kv = v ? v : ""; kvn = vn; }
        }
    }
    if (hs >= 0 && he < 0) he = f.n;
    ok = 1;
    if (K ? (value ? k >= 0 && strlen(value) == kvn && !strncmp(value, kv, kvn) : k < 0) : hs < 0)
        goto done; /* nothing changes */
    for (i = 0; i < f.n; i++) {
        if (!K && i >= hs && i < he) continue;
        if (i == k) {
            if (!value) continue;
            parse(f.ln[i], &a, &an, &v, &vn);
            put(&o, a, an);
            puts0(&o, "=");
            puts0(&o, value);
        } else puts0(&o, f.ln[i]);
        puts0(&o, "\r\n");
        if (K && value && k < 0 && i == last) { puts0(&o, K); puts0(&o, "="); puts0(&o, value); puts0(&o, "\r\n"); }
    }
    if (K && value && hs < 0) {
        puts0(&o, "["); puts0(&o, S); puts0(&o, "]\r\n");
        puts0(&o, K); puts0(&o, "="); puts0(&o, value); puts0(&o, "\r\n");
    }
    if (o.n) conv(&g, o.p, o.n, 1);
    /* Through a temp file and rename(), so a reader never sees half a file. */
    snprintf(tmp, sizeof tmp, "%s.k32~%d", path, (int)getpid());
    ok = 0;
    if (!(fp = fopen(tmp, "wb"))) goto done;
    ok = fwrite(g.p ? g.p : "", 1, g.n, fp) == g.n;
    ok = !fclose(fp) && ok;
    if (ok && ex == 1 && !stat(path, &st)) chmod(tmp, st.st_mode & 07777);
    if (!ok || rename(tmp, path)) { unlink(tmp); ok = 0; }
done:
    unload(&f);
    free(o.p);
    free(g.p);
    free(S);
    free(K);
    pthread_mutex_unlock(&lock);
    return ok;
}

/* NetBIOS-style name: the host name up to the first '.', upper case, at most 15 characters. On
 * success *size = length without the NUL; if the buffer is too small, *size = length + 1 and 0. */
EXPORT int GetComputerName(char *buf, int *size)
{
    char h[256] = "";
    const char *e = getenv("COMPUTERNAME");
    int i, n;
    if (e && *e) snprintf(h, sizeof h, "%s", e);
    else if (gethostname(h, sizeof h - 1)) h[0] = 0;
    h[strcspn(h, ".")] = 0;
    h[15] = 0;
    for (i = 0; h[i]; i++)
        if (h[i] >= 'a' && h[i] <= 'z') h[i] -= 32;
    n = strlen(h);
    if (!size) return 0;
    if (!buf || !n || *size < n + 1) {
        if (buf && *size > 0) buf[0] = 0;
        if (n) *size = n + 1;
        return 0;
    }
    memcpy(buf, h, n + 1);
    *size = n;
    return 1;
}
