#!/usr/bin/env python3
"""Local stand-in for the course platform's web services, for running and testing the program without them.

It is NOT the real servers: it answers on 127.0.0.1 as an HTTP proxy (http_proxy/https_proxy point at it), so the
program's fixed addresses stay as written and no request leaves the machine. It stands in for
  - sign-in: COS (cos.coursehub.example/COS{n}, www.coursehub.example/COS2Z), Velravo (login.cramnet.example)
    and CMS (203.0.113.10:8088, 203.0.113.20:9099), checked against data/accounts.json, all but CMS over https only;
  - licence (getCourseLicenseForTv): this stand-in always refuses, stat "0" and no courses;
  - versions (course-center.example): the platform's from data/platform_version.txt or $COURSEPLAYER_PLATFORM_VERSION
    (over https only, like the platform's installers), the curriculum's the highest version in the series definition;
  - files: course definitions (files.example, built from data/courses.json and data/series.json), courseware
    (course-files.example/Courses/..., XOR-encrypted from data/files/ as FileEncryption3 reads it), installers (zip
    files made on the fly), course pages (files.example/pages/<course>/<kind>.html), lecture-hall files
    (files.example/beeclass/..., plain);
  - the lecture-hall API (www.courseplatform.example, https schoolapi.courseplatform.example) from data/classes.json.
https addresses arrive as CONNECT; TLS is ended with --certs DIR/server.crt and server.key (see make-certs.sh).
Usage: python3 server.py --port 8899 [--certs DIR]
"""
import argparse, datetime, hashlib, io, json, os, re, ssl, sys, zipfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs, unquote

DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), 'data')
FILES = os.path.join(DATA, 'files')
KEY = b'FileEncryption3'
COS_HOSTS = {'cos.coursehub.example', 'www.coursehub.example', 'login.cramnet.example'}
CMS_HOSTS = {'203.0.113.10:8088', '203.0.113.20:9099'}
LICENCE_HOSTS = {'www.coursehub.example', '203.0.113.10:9096', '203.0.113.10:8099'}
INSTALLERS = {('course-files.example', '/course_platform_installer_cn.zip'), ('course-files.example', '/course_platform_installer_en.zip'),
              ('course-files.example', '/course_platform_installer_jp.zip'), ('study-app.example', '/gameDownload/thinking_platform.zip'),
              ('download-center.example', '/cloud_disk_installer.zip')}
TLS = None


def load(name):
    with open(os.path.join(DATA, name), encoding='utf-8') as f:
        return json.load(f)


def data_file(rel):
    """Path of a file under data/files, or None when absent or outside it."""
    path = os.path.realpath(os.path.join(FILES, unquote(rel)))
    return path if path.startswith(FILES + os.sep) and os.path.isfile(path) else None


def answer(obj):
    return 200, 'application/json; charset=utf-8', json.dumps(obj, ensure_ascii=False).encode('utf-8')


def login(name, password, cos, hashed):
    for a in load('accounts.json'):
        pw = hashlib.md5(a['password'].encode('utf-8')).hexdigest() if hashed else a['password']
        if a['userName'] == name and pw == password and a['cosNum'] == cos:
            return answer({'ret': '1', 'userStaffID': a['staffID'], 'userName': a['staffName']})
    return answer({'ret': '0', 'userStaffID': '', 'userName': ''})


def version_key(v):
    return tuple(int(x) for x in v.split('.'))


def versions(method):
    if method == 'getCoursePlatformVersion':
        v = os.environ.get('COURSEPLAYER_PLATFORM_VERSION') or open(os.path.join(DATA, 'platform_version.txt')).read().strip()
    else:
        v = max((s['version'] for s in load('series.json')['series'].values()), key=version_key)
    return answer({'Ret': '1', 'Data': [{'Id': 1, 'VersionNum': v, 'ReleaseDate': datetime.date.today().isoformat() + 'T00:00:00'}]})


def course_definition(ids):
    pool = load('courses.json')
    return answer({i: pool[i] for i in ids})


def page(course_id, kind):
    course = load('courses.json').get(course_id)
    titles = {'official': '课程官网', 'teacher': '教师学习中心', 'link': '拓展阅读'}
    if course is None or kind not in titles:
        return None
    html = ('<!DOCTYPE html><html><head><meta charset="utf-8"><title>%s - %s</title></head><body><h1>%s</h1><h2>%s</h2>'
            '<p>%s</p><p>%s, %s</p></body></html>' % (course['name'], titles[kind], course['name'], titles[kind],
                                                      course['desc'], course['company'], course['author']))
    return 200, 'text/html; charset=utf-8', html.encode('utf-8')


def installer(name):
    buf = io.BytesIO()
    with zipfile.ZipFile(buf, 'w', zipfile.ZIP_DEFLATED) as z:
        z.writestr('README.txt', 'Stand-in for %s, made by the local test server; it installs nothing.\n' % name)
        z.writestr('setup.txt', ''.join('%04d %s %s\n' % (i, name, hashlib.md5(b'%d' % i).hexdigest()) for i in range(200)))
    return 200, 'application/zip', buf.getvalue(), {'Content-Disposition': 'attachment; filename="%s"' % name}


def classroom(method, q):
    classes = load('classes.json')
    cls = next((c for c in classes if c['ID'] == q.get('courseID')), None)
    if method == 'getMyCreateClassCourse':
        return answer({'data': [{k: c[k] for k in ('ID', 'CourseName', 'CourseNum')} for c in classes
                                if c['staffID'] == q.get('staffID') and c['cosNum'] == q.get('cosNum')]})
    if method == 'getCalendarType':
        return answer(cls['partitions'].get(q.get('type'), []) if cls else [])
    if method == 'getCalendarByCourseID':
        year, kind, type_id = datetime.date.today().year, q.get('type') or 'COURSE', q.get('typeID', '-1')
        found = []
        for cal in cls['calendars'] if cls else []:
            date = '%d-%s' % (year, cal['date'])
            if (cal['type'] == kind and type_id in ('-1', str(cal['typeID']))
                    and (not q.get('dateFrom') or date >= q['dateFrom']) and (not q.get('dateTo') or date <= q['dateTo'])):
                found.append({'ID': cal['ID'], 'CalendarName': cal['CalendarName'], 'CalendarDate': date,
                              'TargetSettingNum': cal['TargetSettingNum']})
        return answer({'data': sorted(found, key=lambda c: c['CalendarDate'])})
    if method == 'getCourseFiles':
        cal = next((c for c in (cls['calendars'] if cls else []) if c['ID'] == q.get('calendarID')), None)
        return answer({'data': [dict(f, Path=f['Path'] if isinstance(f['Path'], str) else json.dumps(f['Path']))
                                for f in (cal['files'] if cal else [])]})
    return None


def route(method, host, path, q, body, secure):
    """The answer to a request: (status, content type, body[, extra headers]) or None for 404."""
    m = q.get('method', '')
    if not secure and (m in ('login', 'getCoursePlatformVersion') or path.startswith('/course_platform_installer')):
        return None
    if host in COS_HOSTS and path.endswith('/m_IntegratedMenu/CosApp.aspx') and m == 'login':
        n = re.match(r'/COS(\d+)/', path)
        return login(body.get('userName'), body.get('passWord'), n.group(1) if n else q.get('cosNum'), False)
    if host in CMS_HOSTS and path == '/CosClass.aspx' and m == 'loginJP':
        return login(body.get('email'), body.get('passWord'), q.get('cosNum'), True)
    if host in LICENCE_HOSTS and path.endswith('/CosCenter.aspx') and m == 'getCourseLicenseForTv':
        return answer({'stat': '0', 'data': []})
    if host == 'course-center.example' and path == '/CosCenter.aspx' and m in ('getCoursePlatformVersion', 'getCoursePlatformCurriculumVersion'):
        return versions(m)
    if (host, path) in INSTALLERS:
        return installer(path.rsplit('/', 1)[1])
    if host == 'course-files.example' and path.startswith('/Courses/'):
        f = data_file(path[len('/Courses/'):])
        if f:
            plain = open(f, 'rb').read()
            return 200, 'application/octet-stream', bytes(b ^ KEY[i % len(KEY)] for i, b in enumerate(plain))
    if host == 'files.example':
        series = load('series.json')
        if path == '/courses_trial.json':
            return course_definition(series['trial'])
        if path == '/courses_series_definition.json':
            return answer({k: {f: s[f] for f in ('name', 'version', 'file')} for k, s in series['series'].items()})
        for s in series['series'].values():
            if path == '/' + s['file']:
                return course_definition(s['courses'])
        p = re.match(r'/pages/([^/]+)/(\w+)\.html$', path)
        if p:
            return page(unquote(p.group(1)), p.group(2))
        if path.startswith('/beeclass/'):
            f = data_file(path[len('/beeclass/'):])
            if f:
                return 200, 'text/plain; charset=utf-8' if f.endswith('.txt') else 'application/octet-stream', open(f, 'rb').read()
    if host == 'www.courseplatform.example' and path == '/COSCLASS/BeeClassRoom/CosClass.aspx':
        return classroom(m, q)
    if host == 'schoolapi.courseplatform.example' and path == '/train-web-api/QRCodeMessage/getQRURL':
        cls = next((c for c in load('classes.json') if c['ID'] == q.get('courseID')), None)
        return answer({'url': cls['link'] if cls else ''})
    return None


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'
    tunnel = None  # host of a CONNECT tunnel, once TLS is ended

    def do_CONNECT(self):
        if TLS is None:
            return self.send_error(502, 'no --certs given, so no https')
        self.send_response(200, 'Connection Established')
        self.end_headers()
        self.tunnel = self.path.rsplit(':', 1)[0].lower()
        try:
            self.connection = TLS.wrap_socket(self.connection, server_side=True)
        except OSError as e:  # the client refused the certificate or went away
            self.close_connection = True
            return sys.stderr.write('TLS with the client for %s failed: %s\n' % (self.tunnel, e))
        self.rfile = self.connection.makefile('rb')
        self.wfile = self.connection.makefile('wb')

    def serve(self):
        url = urlsplit(self.path)
        if self.tunnel:
            host, self.url = self.tunnel, 'https://' + self.tunnel + self.path
        else:
            host, self.url = (url.netloc or self.headers.get('Host', '')).lower(), self.path
        host = re.sub(r':(80|443)$', '', host)
        path = re.sub(r'/+', '/', url.path)
        q = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
        body = self.read_body().decode('utf-8', 'replace')
        form = {k: v[0] for k, v in parse_qs(body, keep_blank_values=True).items()}
        result = route(self.command, host, path, q, form, bool(self.tunnel))
        status, ctype, content, extra = (result + ({},))[:4] if result else (404, 'text/plain', b'not found\n', {})
        self.send_response(status)
        self.send_header('Content-Type', ctype)
        self.send_header('Content-Length', str(len(content)))
        for k, v in extra.items():
            self.send_header(k, v)
        self.end_headers()
        if self.command != 'HEAD':
            self.wfile.write(content)

    def read_body(self):
        if self.headers.get('Transfer-Encoding', '').lower() == 'chunked':
            data = b''
            while True:
                size = int(self.rfile.readline().split(b';')[0], 16)
                data += self.rfile.read(size)
                self.rfile.readline()
                if size == 0:
                    return data
        return self.rfile.read(int(self.headers.get('Content-Length') or 0))

    do_GET = do_POST = do_HEAD = serve

    def log_request(self, code='-', size='-'):
        sys.stderr.write('%s %s %s\n' % (self.command, getattr(self, 'url', self.path), code))


def main():
    global TLS
    ap = argparse.ArgumentParser(description='Local stand-in for the course platform web services (HTTP proxy endpoint).')
    ap.add_argument('--port', type=int, default=8899)
    ap.add_argument('--certs', help='folder holding server.crt and server.key, for the https addresses')
    args = ap.parse_args()
    if args.certs:
        TLS = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
        TLS.load_cert_chain(os.path.join(args.certs, 'server.crt'), os.path.join(args.certs, 'server.key'))
    server = ThreadingHTTPServer(('127.0.0.1', args.port), Handler)
    sys.stderr.write('stand-in server on 127.0.0.1:%d\n' % args.port)
    server.serve_forever()


if __name__ == '__main__':
    main()
