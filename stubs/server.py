#!/usr/bin/env python3
"""Stand-ins for the servers the transfer client talks to, for running and testing it here.

    python3 stubs/server.py config [PORT] [DATA]   the configuration server (port 81)
    python3 stubs/server.py recv [PORT] [DATA]     the receive web service (port 8091)
    python3 stubs/server.py send [PORT] [DATA]     the send web service (port 8092)

DATA (default stubs/data) holds what they answer from: accounts.json (each account's name,
password, .pfx and certificate), config.json (the configuration entries and their version) and
recv/<projectEName>/<msgType>/ (files waiting for download). What they receive is kept there too:
logs/<user>/ (uploaded error logs) and sent/<projectEName>/<msgType>/ (uploaded files, unzipped).
The web services speak SOAP 1.1 document/literal and check each call's login: the password,
encrypted with the account certificate's private key, must decrypt with the certificate to the
account's password.
"""
import base64
import hashlib
import io
import json
import os
import sys
import time
import urllib.parse
import zipfile
import email.parser
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

from cryptography import x509

ROLE = sys.argv[1] if len(sys.argv) > 1 else "config"
PORT = int(sys.argv[2]) if len(sys.argv) > 2 else {"config": 81, "recv": 8091, "send": 8092}[ROLE]
DATA = os.path.abspath(sys.argv[3] if len(sys.argv) > 3 else os.path.join(os.path.dirname(__file__), "data"))
SOAP_NS = {"recv": "http://recv.webservice.transmit.bridaza/", "send": "http://send.webservice.transmit.bridaza/"}


def load(name):
    with open(os.path.join(DATA, name), encoding="utf-8") as f:
        return json.load(f)


def account(name):
    return next((a for a in load("accounts.json") if a["name"] == name), None)


def md5_hex(text):
    return hashlib.md5(text.encode("utf-8")).hexdigest()


def login_ok(name, encrypted):
    """The password was encrypted with the private key (PKCS#1 v1.5, type 1): undo it with the
    certificate's public key and compare."""
    acc = account(name or "")
    if not acc or not encrypted:
        return False
    with open(os.path.join(DATA, acc["cert"]), "rb") as f:
        numbers = x509.load_pem_x509_certificate(f.read()).public_key().public_numbers()
    size = (numbers.n.bit_length() + 7) // 8
    try:
        block = pow(int.from_bytes(base64.b64decode(encrypted), "big"), numbers.e, numbers.n).to_bytes(size, "big")
    except ValueError:
        return False
    if block[:2] != b"\x00\x01" or b"\x00" not in block[2:]:
        return False
    return block[block.index(b"\x00", 2) + 1:].decode("utf-8", "replace") == acc["password"]


def inside(root, *parts):
    path = os.path.abspath(os.path.join(root, *parts))
    return path if path.startswith(os.path.abspath(root) + os.sep) else None


def children(element):
    """Child elements by local name: a list for repeated names."""
    found = {}
    for child in element:
        found.setdefault(child.tag.split("}")[-1], []).append(child)
    return found


def text(found, name):
    return (found[name][0].text or "") if name in found else ""


def xml_of(value):
    """A response object as elements: dicts nest, lists repeat their name."""
    out = []
    for key, item in value.items():
        for one in item if isinstance(item, list) else [item]:
            out.append("<%s>%s</%s>" % (key, xml_of(one) if isinstance(one, dict) else escape(str(one)), key))
    return "".join(out)


def default_response(code, message):
    return {"respCode": code, "procMessage": message, "respDateTime": time.strftime("%Y-%m-%d %H:%M:%S")}


def recv_call(method, args, filters):
    root = os.path.join(DATA, "recv")
    if method == "waitDownloadList":
        # Without a filter every waiting file is listed.
        folder = inside(root, filters.get("projectEName", ""), filters.get("msgType", "")) if filters else root
        files = []
        if folder and os.path.isdir(folder):
            files = sorted(os.path.relpath(os.path.join(d, n), root) for d, _, names in os.walk(folder) for n in names)
        return {"defaultResponse": default_response("0000", "成功"), "totalFilesCount": len(files),
                "filesList": [{"fileTempID": f} for f in files[:10]]}
    path = inside(root, text(args, "fileTempID"))
    if not path or not os.path.isfile(path):
        return {"defaultResponse": default_response("0001", "文件不存在")}
    if method == "downloadOneFile":
        with open(path, "rb") as f:
            content = base64.b64encode(f.read()).decode()
        mime = "application/zip" if path.lower().endswith(".zip") else "application/xml"
        return {"defaultResponse": default_response("0000", "成功"),
                "downloadFileInfo": {"fileFullName": os.path.basename(path), "fileMimeType": mime, "fileBase64": content}}
    os.remove(path)
    return {"defaultResponse": default_response("0000", "回执已接收")}


def send_call(method, args, filters):
    folder = inside(os.path.join(DATA, "sent"), filters.get("projectEName", ""), filters.get("msgType", ""))
    if not folder or not filters.get("projectEName") or not filters.get("msgType"):
        return {"defaultResponse": default_response("0001", "缺少业务名称或报文类型")}
    try:
        archive = zipfile.ZipFile(io.BytesIO(base64.b64decode(text(args, "fileBase64"))))
        os.makedirs(folder, exist_ok=True)
        for name in archive.namelist():
            target = inside(folder, name)
            if not target:
                return {"defaultResponse": default_response("0001", "文件名不合法")}
            with open(target, "wb") as f:
                f.write(archive.read(name))
    except zipfile.BadZipFile:
        return {"defaultResponse": default_response("0001", "文件不是zip格式")}
    return {"defaultResponse": default_response("0000", "接收成功")}


class Handler(BaseHTTPRequestHandler):
    def answer(self, body, content_type="application/json; charset=utf-8"):
        data = body.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def result(self, success, data=None, reason=""):
        self.answer(json.dumps({"Success": success, "FailReason": reason, "Data": data}, ensure_ascii=False))

    def body(self):
        return self.rfile.read(int(self.headers.get("Content-Length", 0)))

    def do_GET(self):
        url = urllib.parse.urlparse(self.path)
        user = urllib.parse.parse_qs(url.query).get("userName", [""])[0]
        config = load("config.json")
        if url.path == "/configs/server/getVersion":
            return self.result(True, config["version"])
        if not account(user):
            return self.result(False, "账户不存在", "账户不存在")
        if url.path == "/configs":
            return self.result(True, config["configs"])
        if url.path == "/configs/server/getVersionByUser":
            return self.result(True, config["version"])
        self.send_error(404)

    def do_POST(self):
        path = urllib.parse.urlparse(self.path).path
        if ROLE != "config":
            return self.soap()
        if path == "/server/logger/saveFile":
            return self.save_log()
        request = json.loads(self.body() or b"{}")
        if path == "/configs/account/check":
            acc = account(request.get("Name"))
            if acc and md5_hex(acc["password"]) == request.get("Password"):
                return self.result(True, "账户校验通过")
            return self.result(False, "用户名或密码错误", "用户名或密码错误")
        if path == "/pmc/cert/checkByUserName":
            acc = account(request.get("userName"))
            if acc:
                with open(os.path.join(DATA, acc["pfx"]), "rb") as f:
                    if md5_hex(base64.b64encode(f.read()).decode()) == request.get("md5"):
                        return self.result(True, "证书校验通过")
            return self.result(False, "证书与账户不符", "证书与账户不符")
        self.send_error(404)

    def save_log(self):
        message = email.parser.BytesParser().parsebytes(
            b"Content-Type: " + self.headers["Content-Type"].encode() + b"\r\n\r\n" + self.body())
        fields = {part.get_param("name", header="content-disposition"): part for part in message.get_payload()}
        user = fields["userName"].get_payload(decode=True).decode("utf-8")
        upload = fields["fileName"]
        folder = inside(os.path.join(DATA, "logs"), user)
        if not folder or not account(user):
            return self.result(False, "账户不存在", "账户不存在")
        os.makedirs(folder, exist_ok=True)
        name = time.strftime("%Y%m%d%H%M%S_") + os.path.basename(upload.get_filename())
        with open(os.path.join(folder, name), "wb") as f:
            f.write(upload.get_payload(decode=True))
        self.result(True, name)

    def soap(self):
        body = ET.fromstring(self.body()).find("{http://schemas.xmlsoap.org/soap/envelope/}Body")[0]
        method = body.tag.split("}")[-1]
        args = children(body)
        login = children(args["loginInfo"][0]) if "loginInfo" in args else {}
        filters = {text(children(f), "key"): text(children(f), "value") for f in args.get("filter", [])}
        if not login_ok(text(login, "loginName"), text(login, "loginPassword")):
            response = {"defaultResponse": default_response("0001", "登录校验失败")}
        else:
            response = (recv_call if ROLE == "recv" else send_call)(method, args, filters)
        self.answer('<?xml version="1.0" encoding="utf-8"?>'
                    '<soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body>'
                    '<%sResponse xmlns="%s"><%sResult>%s</%sResult></%sResponse></soap:Body></soap:Envelope>'
                    % (method, SOAP_NS[ROLE], method, xml_of(response), method, method), "text/xml; charset=utf-8")


if __name__ == "__main__":
    ThreadingHTTPServer(("0.0.0.0", PORT), Handler).serve_forever()
