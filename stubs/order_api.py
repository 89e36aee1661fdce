# Stand-in for the order API server that BriteLio.Support's GetPrintReceiverPhone asks.
# Started as: python3 stubs/order_api.py PORT SECRET; bound to 127.0.0.1.
# Answers the receiver phone of the order named in the query from orders.txt beside it
# (a line an order: order number, phone), and refuses a wrong secret or an unknown order.
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlparse

ORDERS = os.path.join(os.path.dirname(os.path.abspath(__file__)), "orders.txt")


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        query = parse_qs(urlparse(self.path).query)
        if query.get("secret") != [sys.argv[2]]:
            return self.send_error(403)
        with open(ORDERS, encoding="utf-8") as f:
            orders = dict(line.strip().split(",", 1) for line in f if line.strip())
        phone = orders.get(query.get("orderSn", [""])[0])
        if phone is None:
            return self.send_error(404)
        body = phone.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


server = HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
print("order API on 127.0.0.1:%d" % server.server_port, flush=True)
server.serve_forever()
