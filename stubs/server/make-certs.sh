#!/bin/sh
# Makes the TLS certificates of the local stand-in server (server.py --certs DIR): DIR/ca.crt and ca.key, a CA made
# here, and DIR/server.crt and server.key for the program's https names, signed by that CA. The start
# command adds DIR/ca.crt to the user's Mono trust with `cert-sync --user DIR/ca.crt`. Skips what is already there,
# but for a server certificate made for other names.
set -e
DIR=${1:?usage: make-certs.sh DIR}
mkdir -p "$DIR"
cd "$DIR"
SAN="subjectAltName=DNS:login.cramnet.example,DNS:download-center.example,DNS:schoolapi.courseplatform.example,\
DNS:cos.coursehub.example,DNS:www.coursehub.example,DNS:course-center.example,DNS:course-files.example"
[ "$(cat server.san 2>/dev/null)" = "$SAN" ] || rm -f server.crt server.key
if [ ! -f ca.crt ] || [ ! -f ca.key ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 3650 -keyout ca.key -out ca.crt \
        -subj "/CN=CoursePlayer local test CA" \
        -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" 2>/dev/null
    rm -f server.crt server.key
fi
if [ ! -f server.crt ] || [ ! -f server.key ]; then
    openssl req -newkey rsa:2048 -nodes -sha256 -keyout server.key -out server.csr \
        -subj "/CN=login.cramnet.example" 2>/dev/null
    printf '%s\n' "basicConstraints=CA:FALSE" "keyUsage=critical,digitalSignature,keyEncipherment" \
        "extendedKeyUsage=serverAuth" \
        "$SAN" > server.ext
    openssl x509 -req -in server.csr -CA ca.crt -CAkey ca.key -CAcreateserial -sha256 -days 825 \
        -extfile server.ext -out server.crt 2>/dev/null
    rm -f server.csr server.ext ca.srl
    echo "$SAN" > server.san
fi
