// Stand-in for the TORRIZO Mod Hub service that BriviLia starts beside its exe; plain Node, no packages.
// GET / answers a page naming TORRIZO; GET /app-update?action=check|download serves app updates
// from the folder named by BRIVILIA_UPDATE_SOURCE (its manifest.json: {"version","file","sha256"}).
"use strict";
const http = require("http"), fs = require("fs"), path = require("path"), crypto = require("crypto");
const APP_VERSION = "1.4.0", PORT = 18765, DIR = __dirname;

function newer(a, b) {
  const x = a.split(".").map(Number), y = b.split(".").map(Number);
  for (let i = 0; i < 3; i++) if (x[i] !== y[i]) return x[i] > y[i];
  return false;
}
function release() {
  const src = process.env.BRIVILIA_UPDATE_SOURCE;
  if (!src) return null;
  const m = JSON.parse(fs.readFileSync(path.join(src, "manifest.json"), "utf8"));
  if (!/^\d{1,3}\.\d{1,3}\.\d{1,3}$/.test(m.version)) throw new Error("bad version");
  return { version: m.version, file: path.join(src, path.basename(m.file)), sha256: String(m.sha256).toLowerCase() };
}
function send(res, status, body) {
  res.writeHead(status, { "Content-Type": "application/json" });
  res.end(JSON.stringify(body));
}
function appUpdate(req, res, action) {
  const token = process.env.BRIVILIA_APP_TOKEN;
  if (!token || req.headers["x-torrizo-app"] !== token) return send(res, 403, { ok: false, code: "TOKEN" });
  let r;
  try { r = release(); } catch (e) { return send(res, 502, { ok: false, code: "SOURCE" }); }
  const available = r !== null && newer(r.version, APP_VERSION);
  if (action === "check") return send(res, 200, { available, version: available ? r.version : APP_VERSION });
  if (action !== "download") return send(res, 400, { ok: false, code: "ACTION" });
  if (!available) return send(res, 409, { ok: false, code: "NO_UPDATE" });
  const target = path.join(DIR, "UPDATE", "BriviLia-Setup-" + r.version + ".exe");
  try {
    fs.mkdirSync(path.dirname(target), { recursive: true });
    fs.copyFileSync(r.file, target);
    fs.chmodSync(target, fs.statSync(r.file).mode);
  } catch (e) { return send(res, 502, { ok: false, code: "DOWNLOAD" }); }
  const sum = crypto.createHash("sha256").update(fs.readFileSync(target)).digest("hex");
  if (sum !== r.sha256) { fs.unlinkSync(target); return send(res, 502, { ok: false, code: "CHECKSUM" }); }
  send(res, 200, { ok: true, file: target });
}

const server = http.createServer((req, res) => {
  const url = new URL(req.url, "http://127.0.0.1");
  if (req.method === "GET" && url.pathname === "/") {
    res.writeHead(200, { "Content-Type": "text/html; charset=utf-8" });
    return res.end("<!doctype html><title>TORRIZO Mod Hub</title><h1>TORRIZO Mod Hub service</h1>");
  }
  if (req.method === "GET" && url.pathname === "/app-update") return appUpdate(req, res, url.searchParams.get("action"));
  send(res, 404, { ok: false, code: "NOT_FOUND" });
});
server.on("error", (e) => { console.error(e.message); process.exit(1); });
server.listen(PORT, "127.0.0.1");
