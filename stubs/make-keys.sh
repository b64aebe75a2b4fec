#!/usr/bin/env bash
# Makes the test certificate of an account of the stand-in servers:
#   bash stubs/make-keys.sh [NAME] [PFX_PASSWORD] [DATA]
# writes DATA/keys/NAME.pfx (key and certificate, for the client; 3DES, which BouncyCastle reads)
# and DATA/keys/NAME.crt (the certificate, for the stand-ins). Defaults: demo, pfx12345, stubs/data.
set -e
name=${1:-demo}
pfxpass=${2:-pfx12345}
data=${3:-$(dirname "$0")/data}
mkdir -p "$data/keys"
openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=$name" \
  -keyout "$data/keys/$name.key" -out "$data/keys/$name.crt" 2>/dev/null
openssl pkcs12 -export -in "$data/keys/$name.crt" -inkey "$data/keys/$name.key" -out "$data/keys/$name.pfx" \
  -passout "pass:$pfxpass" -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1
rm "$data/keys/$name.key"
