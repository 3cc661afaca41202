#!/usr/bin/env python3
"""Stand-in for the program's data server (not the real one), on 127.0.0.1 only:
- the ASMX SOAP 1.1 service "WebFunctions" (contract WebFunctionsSoap, namespace http://tempuri.org/):
  setText stores the text and answers "0"; getCSV answers "<contract>_<row>#<row>..." from the
  1-minute bars in DATA/<contract>_m1.csv (their days moved to the latest weekdays), aggregated to
  the requested m<N> period;
- the help/news text the start window downloads with WebClient (reached through the proxy setting):
  a GET, in proxy form or origin form, whose path ends in ctpsampletext.txt or intr.txt gets DATA/intr.txt.
Python 3 standard library only.  Usage: python3 server.py [PORT] [--data DIR] [--last N]
"""
import argparse, datetime, glob, html, os, re, sys, threading, time
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit

TNS = "http://tempuri.org/"
SOAP11 = "http://schemas.xmlsoap.org/soap/envelope/"
HELP_NAMES = ("ctpsampletext.txt", "intr.txt")
DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "data")
LAST_N = 600  # bars returned when the request carries no point
lock = threading.Lock()


def num(x):
    """A number as .NET's double.ToString() writes it: 5505, 5505.5."""
    s = repr(float(x))
    return s[:-2] if s.endswith(".0") else s


def load_m1(contract):
    """Rows (date, time, o, h, l, c, |volume|, oi) of DATA/<contract>_m1.csv, in time order."""
    rows = []
    with open(os.path.join(DATA, contract + "_m1.csv"), encoding="gb2312", errors="replace") as f:
        for line in f:
            p = line.strip().split(",")
            try:
                r = (int(p[0]), int(float(p[1])), float(p[2]), float(p[3]), float(p[4]), float(p[5]),
                     abs(int(float(p[6]))), float(p[7]) if len(p) > 7 else 0.0)
            except (ValueError, IndexError):
                continue
            rows.append(r)
    rows.sort(key=lambda r: (r[0], r[1]))
    return recent(rows)


def recent(rows):
    """The held bars moved by whole weekdays so that their last day is the latest weekday whose
    day session has closed (15:00): the client empties a csv file whose last bar is a trading day
    or more before now, so bars with their old dates would be thrown away after the back-fill."""
    wd = lambda o: (o - 1) // 7 * 5 + min((o - 1) % 7, 5)  # date ordinal -> weekday count
    now = datetime.datetime.now()
    end = now.toordinal() - (now.hour < 15)
    while (end - 1) % 7 >= 5:
        end -= 1
    ymd = lambda d: datetime.date(d // 10000, d // 100 % 100, d % 100).toordinal()
    k = wd(end) - wd(ymd(rows[-1][0])) if rows else 0
    day = lambda n: int(datetime.date.fromordinal(n // 5 * 7 + n % 5 + 1).strftime("%Y%m%d"))
    return [(day(wd(ymd(r[0])) + k),) + r[1:] for r in rows]


def new_trading_day(prev, cur):
    """True when bar cur starts a new trading day (a night session belongs to the next day)."""
    (pd, pt), (cd, ct) = prev, cur
    night = lambda t: t >= 180000 or t < 30000
    if ct >= 180000:
        return not (pt >= 180000 and pd == cd)
    if ct < 30000:
        return not night(pt)
    return not night(pt) and pd != cd


def aggregate(rows, n):
    """m1 rows -> m<n> bars: n trading minutes at a time, counted from each trading day's first bar
    (breaks do not count). A bar's time is its first minute's; volume is signed as the program
    signs it: + if close > open, - if close < open, on a tie compared with the day's first open."""
    bars, cur, idx, day_open, prev = [], None, 0, 0.0, None
    for r in rows:
        if prev is None or new_trading_day(prev, (r[0], r[1])):
            idx, day_open = 0, r[2]
        if idx % n == 0:
            cur = [r[0], r[1], r[2], r[3], r[4], r[5], r[6], r[7], day_open]
            bars.append(cur)
        else:
            cur[3], cur[4], cur[5] = max(cur[3], r[3]), min(cur[4], r[4]), r[5]
            cur[6] += r[6]
            cur[7] = r[7]
        idx += 1
        prev = (r[0], r[1])
    out = []
    for d, t, o, h, l, c, v, oi, d0 in bars:
        sign = 1 if c > o else -1 if c < o else (-1 if c < d0 else 1)
        out.append((d, t, "%d,%d,%s,%s,%s,%s,%d,%s" % (d, t, num(o), num(h), num(l), num(c), sign * v, num(oi))))
    return out


def product_of(contract):
    m = re.match(r"[A-Za-z]+", contract)
    return m.group(0) if m else ""


def get_csv(req):
    """req: '<tag> CTPUI2.1#<product>#<period>[#<contract>_<yyyymmdd>_<time>{,...}]'."""
    parts = req.split("#")
    if len(parts) < 3:
        return ""
    product, period = parts[1].strip(), parts[2].strip()
    m = re.fullmatch(r"m(\d+)", period)
    held = {}
    for path in glob.glob(os.path.join(DATA, "*_m1.csv")):
        c = os.path.basename(path)[:-7]
        if product_of(c) == product and "_" not in c and "#" not in c:
            held[c] = load_m1(c)
    held = {c: r for c, r in held.items() if r}
    if not m or int(m.group(1)) <= 0 or not held:
        return ""  # no main contract for this product/period: the client reports it and goes on
    points, last = {}, None
    for p in (parts[3].split(",") if len(parts) > 3 else []):
        q = p.strip().split("_")
        if len(q) >= 3:
            try:
                points[q[0]] = (int(q[1]), float(q[2]))
                last = q[0]
            except ValueError:
                pass
    # The client keeps one drop count, for the last file it scanned: answer for that contract.
    contract = last if last in held else \
        max(held, key=lambda c: (held[c][-1][0], held[c][-1][1], len(held[c])))
    bars = aggregate(held[contract], int(m.group(1)))
    start = points.get(contract)
    rows = [b[2] for b in bars if (b[0], b[1]) >= start] if start else [b[2] for b in bars[-LAST_N:]]
    return contract + "_" + "#".join(rows)


def set_text(text):
    os.makedirs(DATA, exist_ok=True)
    with lock, open(os.path.join(DATA, "received.txt"), "a", encoding="utf-8") as f:
        f.write(time.strftime("%Y-%m-%d %H:%M:%S") + "\t" + text.replace("\n", " ") + "\n")
    return "0"


def call(op, args):
    if op == "setText":
        return set_text(args.get("input", ""))
    if op == "getCSV":
        return get_csv(args.get("input", ""))
    if op == "addIntTest":
        return str(int(args.get("a") or 0) + int(args.get("b") or 0))
    return ""  # the other operations are never called


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def send(self, code, body, ctype, head=False):
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        if not head:
            self.wfile.write(body)

    def body(self):
        if "chunked" in self.headers.get("Transfer-Encoding", "").lower():
            data = b""
            while True:
                size = int(self.rfile.readline().split(b";")[0].strip() or b"0", 16)
                if not size:
                    while self.rfile.readline().strip():
                        pass
                    return data
                data += self.rfile.read(size)
                self.rfile.readline()
        return self.rfile.read(int(self.headers.get("Content-Length") or 0))

    def do_GET(self, head=False):
        # Through a proxy the request line carries the absolute URL: take its path either way.
        path = urlsplit(self.path).path
        name = path.rsplit("/", 1)[-1].lower()
        help_file = os.path.join(DATA, "intr.txt")
        if name in HELP_NAMES and os.path.isfile(help_file):
            with open(help_file, "rb") as f:
                self.send(200, f.read(), "text/plain", head)
        else:
            self.send(404, b"not found\r\n", "text/plain", head)

    def do_HEAD(self):
        self.do_GET(head=True)

    def do_POST(self):
        env = SOAP11
        try:
            root = ET.fromstring(self.body())
            env = root.tag[1:].split("}")[0] if root.tag.startswith("{") else SOAP11
            body = next(e for e in root if e.tag.split("}")[-1] == "Body")
            opel = next(iter(body))
            op = opel.tag.split("}")[-1]
            args = {e.tag.split("}")[-1]: (e.text or "") for e in opel}
            result = call(op, args)
            inner = '<%sResponse xmlns="%s"><%sResult>%s</%sResult></%sResponse>' % (
                op, TNS, op, html.escape(result, quote=False), op, op)
            code = 200
        except Exception as ex:  # malformed request: a SOAP fault
            inner = "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>%s</faultstring></soap:Fault>" \
                    % html.escape(str(ex), quote=False)
            code = 500
        xml = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s" '
               'xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" xmlns:xsd="http://www.w3.org/2001/XMLSchema">'
               '<soap:Body>%s</soap:Body></soap:Envelope>') % (env, inner)
        ctype = "text/xml; charset=utf-8" if env == SOAP11 else "application/soap+xml; charset=utf-8"
        self.send(code, xml.encode("utf-8"), ctype)


def main():
    global DATA, LAST_N
    ap = argparse.ArgumentParser(description=__doc__.split("\n")[0])
    ap.add_argument("port", nargs="?", type=int, default=8765)
    ap.add_argument("--data", default=DATA, help="folder with intr.txt, <contract>_m1.csv, received.txt")
    ap.add_argument("--last", type=int, default=LAST_N, help="bars returned when no point is sent")
    a = ap.parse_args()
    DATA, LAST_N = os.path.abspath(a.data), a.last
    srv = ThreadingHTTPServer(("127.0.0.1", a.port), Handler)
    srv.daemon_threads = True
    print("WebFunctions stand-in on http://127.0.0.1:%d/WebFunctions.asmx, data in %s" % (a.port, DATA), flush=True)
    try:
        srv.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
