#!/usr/bin/env python3
# Stand-in for the game's asset server (CDN): packs the text sources in content/ into bundles in the
# engine stand-in's bundle format (a zip archive, one entry per asset) and serves them over HTTP on 127.0.0.1.
# A source a/b.ext becomes the bundle a/b.assetbundle (a source with no extension keeps its name);
# each name in the first config's "Assembly" becomes assembly/<name>.assetbundle holding the .NET assembly given.
import argparse, functools, glob, http.server, json, os, shutil, sys, tempfile, zipfile

here = os.path.dirname(os.path.abspath(__file__))


def bundle(path, name, data):
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with zipfile.ZipFile(path, 'w') as z:
        z.writestr(name, data)


def pack(sources, out, assembly):
    for root, _, files in os.walk(sources):
        for f in files:
            rel = os.path.relpath(os.path.join(root, f), sources).replace(os.sep, '/')
            stem, ext = os.path.splitext(rel)
            with open(os.path.join(root, f), 'rb') as fh:
                bundle(os.path.join(out, stem + ('.assetbundle' if ext else '')), 'assets/export/' + rel.lower(), fh.read())
    with open(os.path.join(sources, 'firstdownloadconfig.json')) as fh:
        names = json.load(fh)['Assembly']
    with open(assembly, 'rb') as fh:
        code = fh.read()
    for name in names:
        bundle(os.path.join(out, 'assembly', name + '.assetbundle'), name + '.bytes', code)


class Server(http.server.ThreadingHTTPServer):
    request_queue_size = 128  # the launcher asks for many bundles at once


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument('--sources', default=os.path.join(here, 'content'))
    ap.add_argument('--assembly', help='a .NET assembly to ship as the code bundles (default: the built LitJson.dll)')
    ap.add_argument('--port', type=int, default=8090)
    a = ap.parse_args()
    assembly = a.assembly or next(iter(glob.glob(os.path.join(here, '..', 'LitJson', 'bin', '*', '*', 'LitJson.dll'))), None)
    if not assembly:
        sys.exit('asset server: no assembly to ship; build the solution first or pass --assembly')
    out = os.path.join(tempfile.gettempdir(), 'pal-asset-server-%d' % a.port)
    shutil.rmtree(out, ignore_errors=True)
    pack(a.sources, out, assembly)
    server = Server(('127.0.0.1', a.port), functools.partial(http.server.SimpleHTTPRequestHandler, directory=out))
    print('asset server: serving http://127.0.0.1:%d/' % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main()
