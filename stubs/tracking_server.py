"""Stand-in for the post's tracking service: answers on 127.0.0.1 (reached through http_proxy)
with the JSON that ConnectTracking reads, built from the request's barcodeList and tracking.json."""
import json, os, sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlsplit, parse_qs

DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "tracking.json")


class Handler(BaseHTTPRequestHandler):
    def log_message(self, *args):
        pass

    def do_GET(self):
        barcode = parse_qs(urlsplit(self.path).query).get("barcodeList", [""])[0]
        with open(DATA, encoding="utf-8") as f:
            items = json.load(f)
        item = items.get(barcode) or {"commonStatus": "", "mailType": "", "originCountryName": "",
                                      "sender": "", "recipient": "", "title": "",
                                      "trackingHistoryItemList": None}
        body = json.dumps({"list": [{"trackingItem": dict(item, barcode=barcode)}]},
                          ensure_ascii=False).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
