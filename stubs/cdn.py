#!/usr/bin/env python3
"""Stand-in for the patch CDN and the launcher web server, for runs and tests on this machine.

  cdn.py make CLIENT_DIR CDN_DIR VERSION LAUNCHER_VERSION [LAUNCHER_EXE]
      Fills CDN_DIR from a folder of client files: each file under its relative name,
      Version.ini, LauncherVersion.ini and PatchFileList.dsr in the library's format
      (UTF-16 with BOM, one "name^MD5^version^zip count^size^" line a file), and the
      launcher exe, when given, under "SuperRumble Launcher.exe".
  cdn.py serve DIR PORT POST_FILE
      Serves DIR on 127.0.0.1:PORT and appends the body of each POST to POST_FILE.
"""
import functools
import hashlib
import http.server
import os
import shutil
import sys


def make(client_dir, cdn_dir, version, launcher_version, launcher_exe=None):
    os.makedirs(cdn_dir, exist_ok=True)
    lines = []
    for root, _, files in os.walk(client_dir):
        for name in sorted(files):
            source = os.path.join(root, name)
            relative = os.path.relpath(source, client_dir)
            target = os.path.join(cdn_dir, relative)
            os.makedirs(os.path.dirname(target), exist_ok=True)
            shutil.copyfile(source, target)
            with open(source, "rb") as file:
                md5 = hashlib.md5(file.read()).hexdigest().upper()
            fields = [relative.replace("/", "\\"), md5, str(version), "0", str(os.path.getsize(source))]
            lines.append("^".join(fields) + "^")
    with open(os.path.join(cdn_dir, "PatchFileList.dsr"), "w", encoding="utf-16", newline="\r\n") as file:
        file.write("\n".join(lines) + "\n")
    with open(os.path.join(cdn_dir, "Version.ini"), "w") as file:
        file.write("[PATCHMANAGER]\nVERSION=%s\n" % version)
    with open(os.path.join(cdn_dir, "LauncherVersion.ini"), "w") as file:
        file.write("[PATCHMANAGER]\nLauncherVersion=%s\n" % launcher_version)
    if launcher_exe:
        shutil.copyfile(launcher_exe, os.path.join(cdn_dir, "SuperRumble Launcher.exe"))


class Handler(http.server.SimpleHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        with open(self.server.post_file, "ab") as file:
            file.write(body + b"\n")
        self.send_response(200)
        self.send_header("Content-Length", "0")
        self.end_headers()


def serve(directory, port, post_file):
    server = http.server.ThreadingHTTPServer(("127.0.0.1", int(port)), functools.partial(Handler, directory=directory))
    server.post_file = post_file
    server.serve_forever()


if __name__ == "__main__":
    commands = {"make": make, "serve": serve}
    if len(sys.argv) < 2 or sys.argv[1] not in commands:
        sys.exit(__doc__)
    commands[sys.argv[1]](*sys.argv[2:])
