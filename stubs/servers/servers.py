#!/usr/bin/python3
# Stand-in for the servers the plug-in talks to: licence check and WooCommerce/WordPress shop (HTTP 80), company intranet feeds and ICP web service (HTTPS 443), FTP servers (FTP 21).
"""Run with /usr/bin/python3 (Debian's pyftpdlib).

    servers.py [--state DIR] [--cert CERT --key KEY]

The state folder (default $DRAROTRO_STUBS_STATE or /tmp/drarotro-stubs) is emptied at start and
on `POST /__reset` (port 80), then seeded from data/ next to this file. Without --cert/--key
(or $DRAROTRO_STUBS_CERT/$DRAROTRO_STUBS_KEY) port 443 is not served.
"""

import argparse
import base64
import copy
import datetime
import hashlib
import hmac
import json
import logging
import mimetypes
import os
import re
import shutil
import socket
import ssl
import sys
import threading
import time
import unicodedata
import urllib.parse
import xml.etree.ElementTree as ET
import xmlrpc.client
from decimal import Decimal, InvalidOperation, ROUND_HALF_UP
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer

AQUI = os.path.dirname(os.path.abspath(__file__))
DADOS = os.path.join(AQUI, "data")

# The shop's REST API key and the WordPress administrator (the demo company contract).
CONSUMER_KEY = "ck_demo"
CONSUMER_SECRET = "cs_demo"
WP_USER = "admin"
WP_PASSWORD = "admin"
# The ICP web service's credentials, as the code sends them.
ICP_LOGIN = "<icp-login>"
ICP_PASSWORD = "<icp-password>"
# FTP users as the code names them: (user, password, home folder under <state>/ftp, folders in it).
FTP_UTILIZADORES = [
    ("ftp_user", "<FTP_PASSWORD>", "ftp_user", ["site"]),
    ("<ftp-user>", "<ftp-password>", "icp", ["EF", "GT"]),
    ("<ftp-site-user>", "<ftp-site-password>", "site", []),
]
# Files kept by start-servers.sh in the state folder; a reset leaves them.
FICHEIROS_DO_ARRANQUE = {"servers.log", "servers.pid"}

JSON_TYPE = "application/json; charset=UTF-8"
SOAP_ENV = "http://schemas.xmlsoap.org/soap/envelope/"
XSI = "http://www.w3.org/2001/XMLSchema-instance"
ICP_ACTION = "http://tempuri.org/IServicios/GrabarPedido"
IMAGE_TYPES = {".jpg": "image/jpeg", ".jpeg": "image/jpeg", ".jpe": "image/jpeg", ".gif": "image/gif",
               ".png": "image/png", ".bmp": "image/bmp", ".ico": "image/x-icon"}
UPLOAD_TYPES = dict(IMAGE_TYPES, **{
    ".pdf": "application/pdf", ".doc": "application/msword", ".docx":
    "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
    ".xls": "application/vnd.ms-excel", ".xlsx":
    "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
    ".txt": "text/plain", ".csv": "text/csv", ".zip": "application/zip"})

log = logging.getLogger("servers")
lock = threading.RLock()


# ----------------------------------------------------------------------------------------------
# State
# ----------------------------------------------------------------------------------------------

class Estado:
    """Everything the servers keep; reset() empties the state folder and seeds it from data/."""

    def __init__(self, pasta):
        self.pasta = pasta
        self.loja = None
        self.intranet = None
        self.icp = None

    def caminho(self, *partes):
        return os.path.join(self.pasta, *partes)

    def reset(self):
        with lock:
            os.makedirs(self.pasta, exist_ok=True)
            for nome in os.listdir(self.pasta):
                if nome in FICHEIROS_DO_ARRANQUE:
                    continue
                p = self.caminho(nome)
                if os.path.isdir(p) and not os.path.islink(p):
                    shutil.rmtree(p)
                else:
                    os.remove(p)
            os.makedirs(self.caminho("uploads"))
            for _, _, pasta, subpastas in FTP_UTILIZADORES:
                destino = self.caminho("ftp", pasta)
                semente = os.path.join(DADOS, "ftp", pasta)
                if os.path.isdir(semente):
                    shutil.copytree(semente, destino)
                os.makedirs(destino, exist_ok=True)
                for sub in subpastas:
                    os.makedirs(os.path.join(destino, sub), exist_ok=True)
            self.loja = Loja(self, ler_json(os.path.join(DADOS, "shop.json")))
            self.intranet = Intranet(self, ler_json(os.path.join(DADOS, "intranet.json")))
            self.icp = []
            self.loja.guarda()
            self.intranet.guarda()
            self.guarda("icp.json", self.icp)
            log.info("state reset in %s", self.pasta)

    def guarda(self, nome, obj):
        tmp = self.caminho(nome + ".tmp")
        with open(tmp, "w", encoding="utf-8") as f:
            json.dump(obj, f, ensure_ascii=False, indent=1, default=str)
        os.replace(tmp, self.caminho(nome))


def ler_json(caminho):
    with open(caminho, encoding="utf-8") as f:
        return json.load(f)


# ----------------------------------------------------------------------------------------------
# Helpers shaped after WordPress / WooCommerce
# ----------------------------------------------------------------------------------------------

class ApiError(Exception):
    def __init__(self, status, code, message):
        Exception.__init__(self, message)
        self.status, self.code, self.message = status, code, message


def agora_iso():
    return time.strftime("%Y-%m-%dT%H:%M:%SZ", time.gmtime())


def sanitize_title(texto):
    """WordPress's sanitize_title: accents off, lower case, dashes."""
    texto = unicodedata.normalize("NFKD", str(texto or "")).encode("ascii", "ignore").decode("ascii")
    texto = re.sub(r"%[a-fA-F0-9]{2}", "", texto.lower())
    texto = re.sub(r"[^a-z0-9 _-]", "", texto)
    texto = re.sub(r"[\s-]+", "-", texto)
    return texto.strip("-")


def sanitize_file_name(nome):
    nome = re.sub(r"[?\[\]/\\=<>:;,'\"&$#*()|~`!{}%+]", "", os.path.basename(str(nome)))
    nome = re.sub(r"[\s-]+", "-", nome).strip(".-_")
    return nome


def para_decimal(valor):
    """PHP's (double) cast: the leading number of the text, 0 when there is none."""
    m = re.match(r"\s*[-+]?(\d+(\.\d*)?|\.\d+)", str(valor if valor is not None else ""))
    return Decimal(m.group(0).strip()) if m else Decimal(0)


def wc_format_decimal(valor):
    """WooCommerce's wc_format_decimal: the shop's decimal comma becomes a dot."""
    if valor is None:
        return ""
    texto = str(valor).strip().replace(",", ".")
    texto = re.sub(r"[^0-9.\-]", "", texto)
    return texto


def dec2(valor):
    try:
        return str(Decimal(str(valor)).quantize(Decimal("0.01"), ROUND_HALF_UP))
    except InvalidOperation:
        return "0.00"


def como_int(valor):
    try:
        return int(Decimal(str(valor)))
    except (InvalidOperation, ValueError, TypeError):
        return 0


def como_bool(valor):
    if isinstance(valor, str):
        return valor.strip().lower() in ("1", "true", "yes")
    return bool(valor)


def json_wc(obj):
    """json_encode as PHP writes it: compact, ASCII only, slashes escaped."""
    return json.dumps(obj, ensure_ascii=True, separators=(",", ":"), default=str).replace("/", "\\/")


def rfc3986(texto):
    """Uri.EscapeDataString."""
    return urllib.parse.quote(texto, safe="-_.~")


# ----------------------------------------------------------------------------------------------
# The shop: WooCommerce legacy REST API v3 and WordPress media
# ----------------------------------------------------------------------------------------------

class Loja:
    def __init__(self, estado, dados):
        self.estado = estado
        self.info = dados.get("loja", {})
        self.produtos = {}
        self.categorias = {}
        self.etiquetas = {}
        self.taxas = {}
        self.classes = [dict(c) for c in dados.get("tax_classes", [])]
        self.clientes = {}
        for c in dados.get("customers", []):
            c = copy.deepcopy(c)
            c["password_hash"] = hashlib.sha256(c.pop("password", "").encode()).hexdigest()
            self.clientes[c["id"]] = c
        self.encomendas = {e["id"]: copy.deepcopy(e) for e in dados.get("orders", [])}
        self.anexos = {}
        self.nonces = set()
        self.host = "localhost"
        # WordPress counters: posts (products, orders, media), users (1 is the administrator),
        # terms (categories and tags), tax rates.
        self.prox_post = max(list(self.encomendas) + [100]) + 1
        self.prox_user = max(list(self.clientes) + [1]) + 1
        self.prox_term = 1
        self.prox_taxa = 1

    # -- persistence (the state folder's shop.json: for looking at, never read back) --
    def guarda(self):
        self.estado.guarda("shop.json", {
            "products": [self.produto_json(p) for p in self.produtos.values()],
            "product_categories": [self.categoria_json(c) for c in self.categorias.values()],
            "product_tags": [self.etiqueta_json(t) for t in self.etiquetas.values()],
            "tax_classes": self.classes_json(),
            "taxes": [self.taxa_json(t) for t in self.taxas.values()],
            "customers": [dict(self.cliente_json(c), password_hash=c["password_hash"])
                          for c in self.clientes.values()],
            "orders": [self.encomenda_json(e) for e in self.encomendas.values()],
            "media": list(self.anexos.values()),
        })

    def novo_post(self):
        n = self.prox_post
        self.prox_post += 1
        return n

    # -- OAuth 1.0a as the plug-in signs (IntegrationService/FrmImportWordpress.GetOAuthEndPoint) --
    def autentica(self, metodo, url_base, query):
        params = dict(query)
        for nome in ("oauth_consumer_key", "oauth_signature", "oauth_signature_method",
                     "oauth_nonce", "oauth_timestamp"):
            if nome not in params:
                raise ApiError(401, "woocommerce_api_authentication_error", nome + " parameter is missing")
        if params["oauth_consumer_key"] != CONSUMER_KEY:
            raise ApiError(401, "woocommerce_api_authentication_error", "Consumer key is invalid.")
        algoritmo = {"HMAC-SHA1": hashlib.sha1, "HMAC-SHA256": hashlib.sha256}.get(params["oauth_signature_method"])
        if algoritmo is None:
            raise ApiError(401, "woocommerce_api_authentication_error",
                           "Invalid signature - signature method is invalid")
        assinatura = params.pop("oauth_signature")
        # Base string: METHOD & escaped URL & key%3Dvalue%26... over the sorted parameters, the
        # values as sent (not escaped again), the last %26 cut off.
        pares = "%26".join(k + "%3D" + params[k] for k in sorted(params))
        base = metodo.upper() + "&" + rfc3986(url_base) + "&" + pares
        chave = (CONSUMER_SECRET + "&").encode("utf-8")
        esperada = base64.b64encode(hmac.new(chave, base.encode("utf-8"), algoritmo).digest()).decode()
        if not hmac.compare_digest(esperada, assinatura):
            log.info("OAuth base string %s does not match the signature", base)
            raise ApiError(401, "woocommerce_api_authentication_error",
                           "Invalid signature - provided signature does not match")
        try:
            ts = int(params["oauth_timestamp"])
        except ValueError:
            ts = 0
        if abs(time.time() - ts) > 15 * 60:
            raise ApiError(401, "woocommerce_api_authentication_error", "Invalid timestamp")
        if (ts, params["oauth_nonce"]) in self.nonces:
            raise ApiError(401, "woocommerce_api_authentication_error",
                           "Invalid nonce - nonce has already been used")
        self.nonces.add((ts, params["oauth_nonce"]))

    # -- routing --
    def api(self, metodo, partes, query, corpo, host):
        """partes: the path after wc-api/v3/, split on '/'. Answers (status, object)."""
        self.host = host
        n = len(partes)
        dados = None
        if metodo in ("POST", "PUT", "PATCH"):
            try:
                dados = json.loads(corpo.decode("utf-8"), parse_float=Decimal) if corpo.strip() else None
            except (ValueError, UnicodeDecodeError):
                dados = None
        editar = metodo in ("POST", "PUT", "PATCH")
        p0 = partes[0] if n else ""
        if p0 == "products":
            if n == 1 and metodo == "GET":
                return 200, {"products": self.pagina(query, [self.produto_json(p) for p in self.produtos.values()])}
            if n == 1 and metodo == "POST":
                return 201, {"product": self.produto_json(self.cria_produto(self.corpo(dados, "product")))}
            if n == 2 and partes[1] in ("categories", "tags"):
                tipo = "product_category" if partes[1] == "categories" else "product_tag"
                termos = self.categorias if tipo == "product_category" else self.etiquetas
                if metodo == "GET":
                    chave = "product_categories" if tipo == "product_category" else "product_tags"
                    return 200, {chave: [self.termo_json(tipo, t) for t in termos.values()]}
                if metodo == "POST":
                    return 201, {tipo: self.termo_json(tipo, self.cria_termo(tipo, self.corpo(dados, tipo)))}
            if n == 3 and partes[1] in ("categories", "tags"):
                tipo = "product_category" if partes[1] == "categories" else "product_tag"
                termo = self.termo(tipo, partes[2])
                if metodo == "GET":
                    return 200, {tipo: self.termo_json(tipo, termo)}
                if editar:
                    return 200, {tipo: self.termo_json(tipo, self.edita_termo(tipo, termo, self.corpo(dados, tipo)))}
                if metodo == "DELETE":
                    self.apaga_termo(tipo, termo)
                    return 200, {"message": "Deleted " + tipo}
            if n == 2:
                produto = self.produto(partes[1])
                if metodo == "GET":
                    return 200, {"product": self.produto_json(produto)}
                if editar:
                    return 200, {"product": self.produto_json(self.edita_produto(produto, self.corpo(dados, "product")))}
                if metodo == "DELETE":
                    del self.produtos[produto["id"]]
                    return 202, {"message": "Deleted product"}
        elif p0 == "taxes":
            if n == 1 and metodo == "GET":
                return 200, {"taxes": [self.taxa_json(t) for t in self.taxas.values()]}
            if n == 1 and metodo == "POST":
                return 201, {"tax": self.taxa_json(self.grava_taxa(None, self.corpo(dados, "tax")))}
            if n == 2 and partes[1] == "classes":
                if metodo == "GET":
                    return 200, {"tax_classes": self.classes_json()}
                if metodo == "POST":
                    return 201, {"tax_class": self.cria_classe(self.corpo(dados, "tax_class"))}
            if n == 3 and partes[1] == "classes" and metodo == "DELETE":
                self.apaga_classe(partes[2])
                return 200, {"message": "Deleted tax_class"}
            if n == 2:
                taxa = self.taxa(partes[1])
                if metodo == "GET":
                    return 200, {"tax": self.taxa_json(taxa)}
                if editar:
                    return 200, {"tax": self.taxa_json(self.grava_taxa(taxa, self.corpo(dados, "tax")))}
                if metodo == "DELETE":
                    del self.taxas[taxa["id"]]
                    return 200, {"message": "Deleted tax"}
        elif p0 == "customers":
            if n == 1 and metodo == "GET":
                return 200, {"customers": self.pagina(query, [self.cliente_json(c) for c in self.clientes.values()])}
            if n == 1 and metodo == "POST":
                return 201, {"customer": self.cliente_json(self.cria_cliente(self.corpo(dados, "customer")))}
            if n == 2:
                cliente = self.cliente(partes[1])
                if metodo == "GET":
                    return 200, {"customer": self.cliente_json(cliente)}
                if editar:
                    return 200, {"customer": self.cliente_json(self.edita_cliente(cliente, self.corpo(dados, "customer")))}
        elif p0 == "orders":
            if n == 1 and metodo == "GET":
                return 200, {"orders": self.pagina(query, [self.encomenda_json(e) for e in self.encomendas.values()])}
            if n == 2 and metodo == "GET":
                return 200, {"order": self.encomenda_json(self.encomenda(partes[1]))}
        raise ApiError(404, "woocommerce_api_no_route", "No route was found matching the URL and request method")

    @staticmethod
    def corpo(dados, nome):
        """The request body's object under its type name ({"product": {...}}), or {} as WC reads it."""
        if isinstance(dados, dict) and isinstance(dados.get(nome), dict):
            return dados[nome]
        return {}

    @staticmethod
    def pagina(query, itens):
        """WordPress lists 10 a page unless filter[limit] says otherwise."""
        limite = como_int(query.get("filter[limit]", 10)) or 10
        pagina = max(como_int(query.get("page", 1)), 1)
        if limite < 0:
            return itens
        return itens[(pagina - 1) * limite: pagina * limite]

    def index(self, host):
        url = "http://" + host
        rotas = {}
        for rota, suporta in [("/products", ["HEAD", "GET", "POST"]), ("/products/<id>", ["HEAD", "GET", "POST", "PUT", "PATCH", "DELETE"]),
                              ("/products/categories", ["HEAD", "GET", "POST"]), ("/products/categories/<id>", ["HEAD", "GET", "POST", "PUT", "PATCH", "DELETE"]),
                              ("/products/tags", ["HEAD", "GET", "POST"]), ("/products/tags/<id>", ["HEAD", "GET", "POST", "PUT", "PATCH", "DELETE"]),
                              ("/taxes", ["HEAD", "GET", "POST"]), ("/taxes/<id>", ["HEAD", "GET", "POST", "PUT", "PATCH", "DELETE"]),
                              ("/taxes/classes", ["HEAD", "GET", "POST"]), ("/taxes/classes/<slug>", ["DELETE"]),
                              ("/customers", ["HEAD", "GET", "POST"]), ("/customers/<id>", ["HEAD", "GET", "POST", "PUT", "PATCH"]),
                              ("/orders", ["HEAD", "GET"]), ("/orders/<id>", ["HEAD", "GET"])]:
            r = {"supports": suporta}
            if "POST" in suporta:
                r["accepts_data"] = True
            rotas[rota] = r
        return {"store": {
            "name": self.info.get("name", ""), "description": self.info.get("description", ""),
            "URL": url, "wc_version": self.info.get("wc_version", "2.6.14"), "version": "3.1.0",
            "routes": rotas,
            "meta": {"timezone": "Europe/Lisbon", "currency": "EUR", "currency_format": "\u20ac",
                     "currency_position": "right_space", "thousand_separator": ".", "decimal_separator": ",",
                     "price_num_decimals": 2, "tax_included": False, "weight_unit": "kg",
                     "dimension_unit": "cm", "ssl_enabled": False, "permalinks_enabled": True,
                     "generate_password": False,
                     "links": {"help": "https://woocommerce.github.io/woocommerce-rest-api-docs/"}}}}

    # -- products --
    def produto(self, ident):
        p = self.produtos.get(como_int(ident)) if str(ident).isdigit() else None
        if p is None:
            raise ApiError(404, "woocommerce_api_invalid_product_id", "Invalid product ID")
        return p

    def cria_produto(self, dados):
        if "title" not in dados:
            raise ApiError(400, "woocommerce_api_missing_product_title", "Missing parameter title")
        p = {"id": 0, "title": "", "name": "", "created_at": agora_iso(), "type": "simple", "status": "publish",
             "downloadable": False, "virtual": False, "sku": "", "regular_price": "", "sale_price": "",
             "tax_status": "taxable", "tax_class": "", "managing_stock": False, "stock_quantity": 0,
             "in_stock": True, "weight": "", "dimensions": {"length": "", "width": "", "height": ""},
             "description": "", "short_description": "", "related_ids": [], "upsell_ids": [],
             "cross_sell_ids": [], "categories": [], "tags": [], "featured": None, "gallery": [],
             "downloads": []}
        self.aplica_produto(p, dados)
        p["id"] = self.novo_post()
        self.produtos[p["id"]] = p
        return p

    def edita_produto(self, p, dados):
        novo = copy.deepcopy(p)
        self.aplica_produto(novo, dados)
        self.produtos[p["id"]] = novo
        return novo

    def aplica_produto(self, p, d):
        if "sku" in d and d["sku"] is not None:
            sku = str(d["sku"]).strip()
            if sku and any(o["sku"] == sku and o["id"] != p["id"] for o in self.produtos.values()):
                raise ApiError(400, "woocommerce_api_product_sku_already_exists",
                               "The SKU already exists on another product")
            p["sku"] = sku
        if d.get("title") is not None:
            p["title"] = str(d["title"])
            p["name"] = self.slug_unico(sanitize_title(p["title"]) or str(p["id"]),
                                        [o["name"] for o in self.produtos.values() if o["id"] != p["id"]])
        for campo in ("type", "status", "description", "short_description", "tax_status"):
            if d.get(campo) is not None:
                p[campo] = str(d[campo])
        if d.get("tax_class") is not None:
            p["tax_class"] = "" if d["tax_class"] == "standard" else str(d["tax_class"])
        for campo in ("regular_price", "sale_price"):
            if d.get(campo) is not None:
                p[campo] = wc_format_decimal(d[campo])
        if d.get("virtual") is not None:
            p["virtual"] = como_bool(d["virtual"])
        if d.get("downloadable") is not None:
            p["downloadable"] = como_bool(d["downloadable"])
        if d.get("weight") is not None:
            p["weight"] = wc_format_decimal(d["weight"])
        if isinstance(d.get("dimensions"), dict):
            for campo in ("length", "width", "height"):
                if d["dimensions"].get(campo) is not None:
                    p["dimensions"][campo] = wc_format_decimal(d["dimensions"][campo])
        if d.get("managing_stock") is not None:
            p["managing_stock"] = como_bool(d["managing_stock"])
        if d.get("in_stock") is not None:
            p["in_stock"] = como_bool(d["in_stock"])
        if p["managing_stock"]:
            if d.get("stock_quantity") is not None:
                p["stock_quantity"] = como_int(d["stock_quantity"])
            p["in_stock"] = p["stock_quantity"] > 0
        for campo, termos in (("categories", self.categorias), ("tags", self.etiquetas)):
            if isinstance(d.get(campo), list):
                ids = []
                for v in d[campo]:
                    v = como_int(v.get("id") if isinstance(v, dict) else v)
                    if v in termos and v not in ids:
                        ids.append(v)
                p[campo] = ids
        for campo in ("related_ids", "upsell_ids", "cross_sell_ids"):
            if isinstance(d.get(campo), list):
                p[campo] = [como_int(v) for v in d[campo] if como_int(v) > 0]
        if isinstance(d.get("images"), list):
            self.aplica_imagens(p, d["images"])
        if p["downloadable"] and isinstance(d.get("downloads"), list):
            ficheiros = []
            for f in d["downloads"]:
                if not isinstance(f, dict):
                    continue
                url = f.get("url") or f.get("file")
                if not url:
                    continue
                url = str(url)
                ficheiros.append({"id": hashlib.md5(url.encode("utf-8")).hexdigest(),
                                  "name": str(f.get("name") or ""), "file": url})
            p["downloads"] = ficheiros

    def aplica_imagens(self, p, imagens):
        destaque, galeria = None, []
        for img in imagens:
            if not isinstance(img, dict):
                continue
            anexo_id = como_int(img.get("id"))
            if anexo_id not in self.anexos:
                anexo_id = self.carrega_imagem(str(img.get("src") or ""))
            anexo = self.anexos[anexo_id]
            if img.get("alt"):
                anexo["alt"] = str(img["alt"])
            if img.get("title"):
                anexo["title"] = str(img["title"])
            if como_int(img.get("position")) == 0:
                destaque = anexo_id
            else:
                galeria.append(anexo_id)
        p["featured"] = destaque
        p["gallery"] = galeria

    def carrega_imagem(self, src):
        """WooCommerce fetches a new image from its URL into the media library."""
        u = urllib.parse.urlsplit(src)
        if u.scheme not in ("http", "https") or not u.netloc:
            raise ApiError(400, "woocommerce_api_invalid_product_image", "Invalid URL " + src)
        nome = os.path.basename(urllib.parse.unquote(u.path))
        ficheiro = self.ficheiro_do_url(src)
        if ficheiro is None:
            raise ApiError(400, "woocommerce_api_invalid_remote_product_image",
                           "Error getting remote image " + src + ".")
        if os.path.splitext(nome)[1].lower() not in IMAGE_TYPES:
            raise ApiError(400, "woocommerce_api_invalid_image", "Invalid image type.")
        with open(ficheiro, "rb") as f:
            conteudo = f.read()
        anexo = self.novo_anexo(nome, conteudo, IMAGE_TYPES[os.path.splitext(nome)[1].lower()], False)
        return anexo["id"]

    def ficheiro_do_url(self, url):
        """The file a web address serves: the media library (/wp-content/uploads/) or the web site
        that the FTP target feeds (ftp_user's site/ folder, served at this host's root and
        standing in for the site the code names)."""
        u = urllib.parse.urlsplit(url)
        caminho = urllib.parse.unquote(u.path)
        if u.hostname in ("localhost", "127.0.0.1", "::1") and caminho.startswith("/wp-content/uploads/"):
            base, resto = self.estado.caminho("uploads"), caminho[len("/wp-content/uploads/"):]
        else:
            base, resto = self.estado.caminho("ftp", "ftp_user", "site"), caminho.lstrip("/")
        f = os.path.normpath(os.path.join(base, resto))
        if not f.startswith(os.path.normpath(base) + os.sep) or not os.path.isfile(f):
            return None
        return f

    def novo_anexo(self, nome, conteudo, tipo, substitui):
        nome = sanitize_file_name(nome) or "ficheiro"
        pasta = self.estado.caminho("uploads")
        if substitui:
            for a in list(self.anexos.values()):
                if a["file"] == nome:
                    del self.anexos[a["id"]]
        else:
            raiz, ext = os.path.splitext(nome)
            i = 1
            while os.path.exists(os.path.join(pasta, nome)):
                nome = "%s-%d%s" % (raiz, i, ext)
                i += 1
        with open(os.path.join(pasta, nome), "wb") as f:
            f.write(conteudo)
        anexo = {"id": self.novo_post(), "created_at": agora_iso(), "file": nome,
                 "title": os.path.splitext(nome)[0], "alt": "", "type": tipo,
                 "url": "http://" + self.host + "/wp-content/uploads/" + urllib.parse.quote(nome)}
        self.anexos[anexo["id"]] = anexo
        return anexo

    def produto_json(self, p):
        def preco(v):
            return dec2(v) if v != "" else ""
        em_promocao = p["sale_price"] != ""
        preco_actual = p["sale_price"] if em_promocao else p["regular_price"]
        imagens = []
        for pos, anexo_id in enumerate(([p["featured"]] if p["featured"] in self.anexos else []) +
                                       [a for a in p["gallery"] if a in self.anexos]):
            a = self.anexos[anexo_id]
            imagens.append({"id": a["id"], "created_at": a["created_at"], "updated_at": a["created_at"],
                            "src": a["url"], "title": a["title"], "alt": a["alt"], "position": pos})
        if not imagens:
            placeholder = "http://" + self.host + "/wp-content/plugins/woocommerce/assets/images/placeholder.png"
            imagens.append({"id": 0, "created_at": agora_iso(), "updated_at": agora_iso(), "src": placeholder,
                            "title": "Placeholder", "alt": "Placeholder", "position": 0})
        destaque = self.anexos[p["featured"]]["url"] if p["featured"] in self.anexos else ""
        return {
            "title": p["title"], "id": p["id"], "created_at": p["created_at"], "updated_at": p["created_at"],
            "type": p["type"], "status": p["status"], "downloadable": p["downloadable"], "virtual": p["virtual"],
            "permalink": "http://" + self.host + "/produto/" + p["name"] + "/", "sku": p["sku"],
            "price": preco(preco_actual), "regular_price": preco(p["regular_price"]),
            "sale_price": dec2(p["sale_price"]) if em_promocao else None,
            "taxable": p["tax_status"] == "taxable", "tax_status": p["tax_status"], "tax_class": p["tax_class"],
            "managing_stock": p["managing_stock"], "stock_quantity": p["stock_quantity"],
            "in_stock": p["in_stock"], "on_sale": em_promocao, "purchaseable": preco_actual != "",
            "weight": p["weight"] or None,
            "dimensions": dict(p["dimensions"], unit="cm"),
            "description": p["description"], "short_description": p["short_description"],
            "related_ids": p["related_ids"], "upsell_ids": p["upsell_ids"], "cross_sell_ids": p["cross_sell_ids"],
            "parent_id": 0,
            "categories": [self.categorias[c]["name"] for c in p["categories"] if c in self.categorias],
            "tags": [self.etiquetas[t]["name"] for t in p["tags"] if t in self.etiquetas],
            "images": imagens, "featured_src": destaque,
            "downloads": p["downloads"] if p["downloadable"] else [],
            "total_sales": 0, "variations": [], "parent": []}

    # -- product categories and tags (WordPress terms) --
    def termo(self, tipo, ident):
        termos = self.categorias if tipo == "product_category" else self.etiquetas
        t = termos.get(como_int(ident)) if str(ident).isdigit() else None
        if t is None:
            raise ApiError(404, "woocommerce_api_invalid_%s_id" % tipo,
                           "A %s with the provided ID could not be found" % tipo.replace("_", " "))
        return t

    @staticmethod
    def slug_unico(slug, existentes):
        final, i = slug, 2
        while final in existentes:
            final = "%s-%d" % (slug, i)
            i += 1
        return final

    def cria_termo(self, tipo, d):
        termos = self.categorias if tipo == "product_category" else self.etiquetas
        if not d.get("name"):
            raise ApiError(400, "woocommerce_api_missing_%s_name" % tipo, "Missing parameter name")
        t = {"id": 0, "name": str(d["name"]).strip(), "slug": "", "description": "", "parent": 0}
        self.aplica_termo(tipo, t, d)
        t["id"] = self.prox_term
        self.prox_term += 1
        termos[t["id"]] = t
        return t

    def edita_termo(self, tipo, t, d):
        novo = dict(t)
        if d.get("name"):
            novo["name"] = str(d["name"]).strip()
        self.aplica_termo(tipo, novo, d)
        (self.categorias if tipo == "product_category" else self.etiquetas)[t["id"]] = novo
        return novo

    def aplica_termo(self, tipo, t, d):
        termos = self.categorias if tipo == "product_category" else self.etiquetas
        if tipo == "product_category" and d.get("parent") is not None:
            pai = como_int(d["parent"])
            if pai and (pai not in self.categorias or pai == t["id"]):
                raise ApiError(400, "woocommerce_api_cannot_create_product_category", "Parent term does not exist.")
            t["parent"] = pai
        if any(o["name"].lower() == t["name"].lower() and o.get("parent", 0) == t["parent"] and o["id"] != t["id"]
               for o in termos.values()):
            raise ApiError(400, "woocommerce_api_cannot_create_%s" % tipo,
                           "A term with the name provided already exists with this parent.")
        if d.get("description") is not None:
            t["description"] = str(d["description"])
        if d.get("slug") or not t["slug"]:
            slug = sanitize_title(d.get("slug") or t["name"]) or sanitize_title(t["name"]) or "termo"
            t["slug"] = self.slug_unico(slug, [o["slug"] for o in termos.values() if o["id"] != t["id"]])

    def apaga_termo(self, tipo, t):
        termos = self.categorias if tipo == "product_category" else self.etiquetas
        del termos[t["id"]]
        for o in termos.values():
            if o.get("parent") == t["id"]:
                o["parent"] = t.get("parent", 0)
        campo = "categories" if tipo == "product_category" else "tags"
        for p in self.produtos.values():
            p[campo] = [i for i in p[campo] if i != t["id"]]

    def conta(self, tipo, t):
        campo = "categories" if tipo == "product_category" else "tags"
        return sum(1 for p in self.produtos.values() if t["id"] in p[campo])

    def termo_json(self, tipo, t):
        if tipo == "product_category":
            return self.categoria_json(t)
        return self.etiqueta_json(t)

    def categoria_json(self, c):
        return {"id": c["id"], "name": c["name"], "slug": c["slug"], "parent": c["parent"],
                "description": c["description"], "display": "default", "image": "",
                "count": self.conta("product_category", c)}

    def etiqueta_json(self, t):
        return {"id": t["id"], "name": t["name"], "slug": t["slug"], "description": t["description"],
                "count": self.conta("product_tag", t)}

    # -- taxes and tax classes --
    def classes_json(self):
        return [{"slug": "standard", "name": "Standard Rate"}] + [dict(c) for c in self.classes]

    def cria_classe(self, d):
        if not d.get("name"):
            raise ApiError(400, "woocommerce_api_missing_tax_class_name", "Missing parameter name")
        nome = str(d["name"]).strip()
        slug = sanitize_title(nome)
        if not slug or any(c["slug"] == slug for c in self.classes_json()):
            raise ApiError(400, "woocommerce_api_cannot_create_tax_class", "Tax class already exists")
        classe = {"slug": slug, "name": nome}
        self.classes.append(classe)
        return dict(classe)

    def apaga_classe(self, slug):
        slug = urllib.parse.unquote(slug)
        for c in self.classes:
            if c["slug"] == slug:
                self.classes.remove(c)
                for t in list(self.taxas.values()):
                    if t["class"] == slug:
                        del self.taxas[t["id"]]
                return
        raise ApiError(404, "woocommerce_api_invalid_tax_class_slug",
                       "A tax class with the provided slug could not be found")

    def taxa(self, ident):
        t = self.taxas.get(como_int(ident)) if str(ident).isdigit() else None
        if t is None:
            raise ApiError(404, "woocommerce_api_invalid_tax_id", "A tax rate with the provided ID could not be found")
        return t

    def grava_taxa(self, taxa, d):
        t = dict(taxa) if taxa else {"id": 0, "country": "", "state": "", "postcode": "", "city": "",
                                     "rate": "", "name": "", "priority": 1, "compound": False,
                                     "shipping": True, "order": 0, "class": ""}
        for campo in ("country", "state", "postcode", "city", "name"):
            if d.get(campo) is not None:
                t[campo] = str(d[campo]).strip()
        t["country"] = t["country"].upper()
        t["state"] = t["state"].upper()
        if d.get("rate") is not None:
            t["rate"] = "%.4f" % para_decimal(d["rate"])
        for campo in ("priority", "order"):
            if d.get(campo) is not None:
                t[campo] = como_int(d[campo])
        for campo in ("compound", "shipping"):
            if d.get(campo) is not None:
                t[campo] = como_bool(d[campo])
        if d.get("class") is not None:
            # The class is kept only when its sanitised name is the slug of an existing class.
            slug = sanitize_title(d["class"])
            t["class"] = slug if slug in [c["slug"] for c in self.classes] else ""
        if not t["name"]:
            t["name"] = "Tax"
        if taxa is None:
            t["id"] = self.prox_taxa
            self.prox_taxa += 1
        self.taxas[t["id"]] = t
        return t

    @staticmethod
    def taxa_json(t):
        return {"id": t["id"], "country": t["country"], "state": t["state"], "postcode": t["postcode"],
                "city": t["city"], "rate": t["rate"], "name": t["name"], "priority": t["priority"],
                "compound": t["compound"], "shipping": t["shipping"], "order": t["order"],
                "class": t["class"] or "standard"}

    # -- customers --
    def cliente(self, ident):
        c = self.clientes.get(como_int(ident)) if str(ident).isdigit() else None
        if c is None:
            raise ApiError(404, "woocommerce_api_invalid_customer_id", "Invalid customer ID")
        return c

    def cria_cliente(self, d):
        if "email" not in d:
            raise ApiError(400, "woocommerce_api_missing_customer_email", "Missing parameter email")
        email = str(d.get("email") or "").strip()
        if not re.match(r"^[^@\s]+@[^@\s]+\.[^@\s]+$", email):
            raise ApiError(400, "registration-error-invalid-email", "Please provide a valid email address.")
        if any(c["email"].lower() == email.lower() for c in self.clientes.values()):
            raise ApiError(400, "registration-error-email-exists",
                           "An account is already registered with your email address. Please login.")
        utilizador = str(d.get("username") or "").strip() or email.split("@")[0]
        if not re.match(r"^[A-Za-z0-9 _.\-@]+$", utilizador):
            raise ApiError(400, "registration-error-invalid-username", "Please enter a valid account username.")
        if any(c["username"].lower() == utilizador.lower() for c in self.clientes.values()) or utilizador == WP_USER:
            raise ApiError(400, "registration-error-username-exists",
                           "An account is already registered with that username. Please choose another.")
        c = {"id": 0, "created_at": agora_iso(), "email": email, "username": utilizador,
             "password_hash": hashlib.sha256(str(d.get("password") or "").encode()).hexdigest(),
             "first_name": "", "last_name": "", "billing_address": {}, "shipping_address": {}}
        self.aplica_cliente(c, d)
        c["id"] = self.prox_user
        self.prox_user += 1
        self.clientes[c["id"]] = c
        return c

    def edita_cliente(self, c, d):
        novo = copy.deepcopy(c)
        if d.get("email"):
            novo["email"] = str(d["email"]).strip()
        if d.get("password"):
            novo["password_hash"] = hashlib.sha256(str(d["password"]).encode()).hexdigest()
        self.aplica_cliente(novo, d)
        self.clientes[c["id"]] = novo
        return novo

    @staticmethod
    def aplica_cliente(c, d):
        for campo in ("first_name", "last_name"):
            if d.get(campo) is not None:
                c[campo] = str(d[campo])
        for morada, campos in (("billing_address", MORADA_FAC), ("shipping_address", MORADA_ENV)):
            if isinstance(d.get(morada), dict):
                for campo in campos:
                    if d[morada].get(campo) is not None:
                        c[morada][campo] = str(d[morada][campo])

    def cliente_json(self, c):
        encomendas = [e for e in self.encomendas.values() if self.cliente_da_encomenda(e) == c["id"]]
        ultima = max(encomendas, key=lambda e: e["id"]) if encomendas else None
        return {"id": c["id"], "created_at": c["created_at"], "email": c["email"],
                "first_name": c["first_name"], "last_name": c["last_name"], "username": c["username"],
                "role": "customer",
                "last_order_id": ultima["id"] if ultima else None,
                "last_order_date": ultima["created_at"] if ultima else None,
                "orders_count": len(encomendas),
                "total_spent": dec2(sum(Decimal(self.totais(e)["total"]) for e in encomendas)),
                "avatar_url": "http://" + self.host + "/avatar/" + hashlib.md5(c["email"].lower().encode()).hexdigest(),
                "billing_address": {k: c["billing_address"].get(k, "") for k in MORADA_FAC},
                "shipping_address": {k: c["shipping_address"].get(k, "") for k in MORADA_ENV}}

    # -- orders (placed in the shop: the data file) --
    def encomenda(self, ident):
        e = self.encomendas.get(como_int(ident)) if str(ident).isdigit() else None
        if e is None:
            raise ApiError(404, "woocommerce_api_invalid_order_id", "Invalid order ID")
        return e

    def cliente_da_encomenda(self, e):
        """The shop links an order to the customer account of its e-mail; 0 is a guest."""
        email = (e.get("customer_email") or "").lower()
        for c in self.clientes.values():
            if email and c["email"].lower() == email:
                return c["id"]
        return 0

    @staticmethod
    def totais(e):
        subtotal = sum(Decimal(str(l["price"])) * Decimal(str(l["quantity"])) for l in e["line_items"])
        portes = Decimal(str(e.get("total_shipping", "0")))
        return {"subtotal": dec2(subtotal), "total_shipping": dec2(portes), "total": dec2(subtotal + portes)}

    def encomenda_json(self, e):
        cliente_id = self.cliente_da_encomenda(e)
        t = self.totais(e)
        skus = {p["sku"]: p["id"] for p in self.produtos.values() if p["sku"]}
        linhas = []
        for i, l in enumerate(e["line_items"], 1):
            total = dec2(Decimal(str(l["price"])) * Decimal(str(l["quantity"])))
            linhas.append({"id": e["id"] * 10 + i, "subtotal": total, "subtotal_tax": "0.00", "total": total,
                           "total_tax": "0.00", "price": dec2(l["price"]), "quantity": como_int(l["quantity"]),
                           "tax_class": None, "name": l.get("name", ""), "product_id": skus.get(l["sku"], 0),
                           "sku": l["sku"], "meta": []})
        if cliente_id:
            cliente = self.cliente_json(self.clientes[cliente_id])
        else:
            fac = e.get("billing_address", {})
            cliente = {"id": 0, "email": fac.get("email", ""), "first_name": fac.get("first_name", ""),
                       "last_name": fac.get("last_name", ""),
                       "billing_address": {k: fac.get(k, "") for k in MORADA_FAC},
                       "shipping_address": {k: e.get("shipping_address", {}).get(k, "") for k in MORADA_ENV}}
        return {
            "id": e["id"], "order_number": str(e["id"]), "order_key": "wc_order_%d" % e["id"],
            "created_at": e["created_at"], "updated_at": e["created_at"], "completed_at": e["created_at"],
            "status": e.get("status", "processing"), "currency": "EUR", "total": t["total"],
            "subtotal": t["subtotal"], "total_line_items_quantity": sum(como_int(l["quantity"]) for l in e["line_items"]),
            "total_tax": "0.00", "total_shipping": t["total_shipping"], "cart_tax": "0.00", "shipping_tax": "0.00",
            "total_discount": "0.00", "shipping_methods": e.get("shipping_method", ""),
            "payment_details": {"method_id": e.get("payment_method_id", ""),
                                "method_title": e.get("payment_method_title", ""), "paid": False},
            "billing_address": {k: e.get("billing_address", {}).get(k, "") for k in MORADA_FAC},
            "shipping_address": {k: e.get("shipping_address", {}).get(k, "") for k in MORADA_ENV},
            "note": e.get("note", ""), "customer_ip": "127.0.0.1", "customer_user_agent": "",
            "customer_id": cliente_id,
            "view_order_url": "http://" + self.host + "/minha-conta/ver-encomenda/%d" % e["id"],
            "line_items": linhas,
            "shipping_lines": [{"id": e["id"] * 10, "method_id": "flat_rate", "method_title": e.get("shipping_method", ""),
                                "total": t["total_shipping"]}] if Decimal(t["total_shipping"]) else [],
            "tax_lines": [], "fee_lines": [], "coupon_lines": [], "customer": cliente}

    # -- WordPress XML-RPC media upload --
    def xmlrpc(self, corpo, host):
        self.host = host
        try:
            params, metodo = xmlrpc.client.loads(corpo, use_builtin_types=True)
        except Exception:
            return xmlrpc.client.Fault(-32700, "parse error. not well formed")
        if metodo not in ("wp.uploadFile", "metaWeblog.newMediaObject"):
            return xmlrpc.client.Fault(-32601, "server error. requested method %s does not exist." % metodo)
        if len(params) < 4:
            return xmlrpc.client.Fault(400, "Insufficient arguments passed to this XML-RPC method.")
        _, utilizador, password, dados = params[:4]
        if utilizador != WP_USER or password != WP_PASSWORD:
            return xmlrpc.client.Fault(403, "Incorrect username or password.")
        if not isinstance(dados, dict) or not dados.get("name") or "bits" not in dados:
            return xmlrpc.client.Fault(500, "Could not write file  (Empty filename).")
        nome = str(dados["name"])
        bits = dados["bits"]
        if isinstance(bits, str):
            bits = base64.b64decode(bits)
        ext = os.path.splitext(nome)[1].lower()
        if ext not in UPLOAD_TYPES:
            return xmlrpc.client.Fault(500, "Could not write file %s (Sorry, this file type is not permitted for security reasons.)." % nome)
        tipo = str(dados.get("type") or UPLOAD_TYPES[ext])
        anexo = self.novo_anexo(nome, bits, tipo, como_bool(dados.get("overwrite", False)))
        return ({"attachment_id": str(anexo["id"]), "date_created_gmt": xmlrpc.client.DateTime(time.gmtime()),
                 "parent": 0, "link": anexo["url"], "title": anexo["file"], "caption": "", "description": "",
                 "metadata": {}, "type": tipo, "thumbnail": anexo["url"], "id": str(anexo["id"]),
                 "file": anexo["file"], "url": anexo["url"]},)


MORADA_FAC = ["first_name", "last_name", "company", "address_1", "address_2", "city", "state", "postcode",
              "country", "email", "phone"]
MORADA_ENV = ["first_name", "last_name", "company", "address_1", "address_2", "city", "state", "postcode",
              "country"]


# ----------------------------------------------------------------------------------------------
# The intranet feeds (melribex/*/export.php)
# ----------------------------------------------------------------------------------------------

# Child elements in the order the code reads them by position.
CAMPOS_FORNECEDOR = ["id", "fornecedor", "nomefornecedor", "tipodoc", "serie", "numdoc", "data",
                     "datavencimento", "moeda", "totalmercadoria", "totaliva", "destinatario",
                     "nifdestinatario", "moradadestino", "codpostaldestino", "localidadedestino",
                     "totaldocumento", "codarmazem", "linhas"]
CAMPOS_LINHA_FORNECEDOR = ["numlinha", "referencia", "ean", "descricao", "lote", "unidade", "quantidade",
                           "preco", "desconto", "taxaiva"]
CAMPOS_INTERNET = ["estado", "numencomenda", "data", "nome", "email", "moradafac", "codigopostalfac",
                   "localidadefac", "paisfac", "clientefinal", "telefone", "morada", "codigopostal",
                   "localidade", "pais", "pagamento", "contribuinte", "portes", "idintranet", "codigolocal",
                   "estadodoc", "moradaentrega", "linhas"]
CAMPOS_LINHA_INTERNET = ["artigo", "quantidade", "preco"]
CAMPOS_LOJA = ["numencomenda", "loja", "data", "nomeloja", "fornecedor", "nomefornecedor", "encomendaicp",
               "encomendafornecedor", "emailfornecedor", "encomendacliente", "linhas"]
CAMPOS_LINHA_LOJA = ["artigo", "quantidade"]

# feed: (data file list, id field, root, element, fields, line fields)
FEEDS = {
    "suppliers": ("fornecedores", "id", "documentos", "documento", CAMPOS_FORNECEDOR, CAMPOS_LINHA_FORNECEDOR),
    "internet": ("internet", "numencomenda", "encomendas", "encomenda", CAMPOS_INTERNET, CAMPOS_LINHA_INTERNET),
    "orders": ("lojas", "numencomenda", "encomendas", "encomenda", CAMPOS_LOJA, CAMPOS_LINHA_LOJA),
}


class Intranet:
    def __init__(self, estado, dados):
        self.estado = estado
        hoje = datetime.date.today()
        inicio_ano = datetime.date(hoje.year, 1, 1)
        self.pendentes = {}
        for feed, (lista, _, _, _, _, _) in FEEDS.items():
            docs = []
            for d in dados.get(lista, []):
                d = copy.deepcopy(d)
                # "dias": days before today, never before 1 January (the series of this year).
                data = max(hoje - datetime.timedelta(days=int(d.pop("dias", 0))), inicio_ano)
                d["data"] = data.isoformat()
                if feed == "suppliers":
                    self.totais_fornecedor(d, data)
                docs.append(d)
            self.pendentes[feed] = docs
        self.marcacoes = []

    @staticmethod
    def totais_fornecedor(d, data):
        d["datavencimento"] = (data + datetime.timedelta(days=30)).isoformat()
        mercadoria = iva = Decimal(0)
        for i, l in enumerate(d["linhas"], 1):
            l["numlinha"] = str(i)
            valor = (Decimal(l["quantidade"]) * Decimal(l["preco"]) *
                     (1 - Decimal(l.get("desconto") or "0") / 100)).quantize(Decimal("0.01"), ROUND_HALF_UP)
            mercadoria += valor
            iva += (valor * Decimal(l.get("taxaiva") or "0") / 100).quantize(Decimal("0.01"), ROUND_HALF_UP)
        d["totalmercadoria"] = str(mercadoria)
        d["totaliva"] = str(iva)
        d["totaldocumento"] = str(mercadoria + iva)

    def guarda(self):
        self.estado.guarda("intranet.json", {"pendentes": self.pendentes, "marcacoes": self.marcacoes})

    def exporta(self, feed, query):
        lista, _, raiz, elemento, campos, campos_linha = FEEDS[feed]
        docs = self.pendentes[feed]
        if feed == "suppliers":
            armazem = query.get("ARMAZEM", "").strip().upper()
            fornecedor = query.get("FORNECEDOR", "").strip().upper()
            docs = [d for d in docs if (not armazem or d.get("codarmazem", "").upper() == armazem)
                    and (not fornecedor or d.get("fornecedor", "").upper() == fornecedor)]

        def valor(v):
            # The intranet URL-encodes each value (PHP urlencode), as the code decodes them.
            return escape(urllib.parse.quote_plus(str(v if v is not None else "")))

        partes = ['<?xml version="1.0" encoding="UTF-8"?>', "<%s>" % raiz]
        for d in docs:
            partes.append("<%s>" % elemento)
            for c in campos:
                if c == "linhas":
                    partes.append("<linhas>")
                    for l in d.get("linhas", []):
                        partes.append("<linha>" + "".join("<%s>%s</%s>" % (k, valor(l.get(k)), k)
                                                          for k in campos_linha) + "</linha>")
                    partes.append("</linhas>")
                else:
                    partes.append("<%s>%s</%s>" % (c, valor(d.get(c)), c))
            partes.append("</%s>" % elemento)
        partes.append("</%s>" % raiz)
        return "".join(partes)

    def marca(self, feed, query):
        """?IDDOC=<id>[&IDDOCERP=<ERP documents>]: drops the document (every node of it) from the
        feed and answers OK; an id that is not pending answers ERRO."""
        _, campo_id, _, _, _, _ = FEEDS[feed]
        iddoc = query.get("IDDOC", "")
        docs = [d for d in self.pendentes[feed] if d.get(campo_id) == iddoc]
        if not iddoc or not docs:
            log.info("intranet %s: IDDOC %r is not pending", feed, iddoc)
            return "ERRO"
        self.pendentes[feed] = [d for d in self.pendentes[feed] if d.get(campo_id) != iddoc]
        marca = {"feed": feed, "IDDOC": iddoc, "data": agora_iso()}
        if "IDDOCERP" in query:
            marca["IDDOCERP"] = query["IDDOCERP"]
        self.marcacoes.append(marca)
        self.guarda()
        return "OK"


# ----------------------------------------------------------------------------------------------
# The ICP web service (WS_I2C/Servicios.svc, SOAP 1.1, GrabarPedido)
# ----------------------------------------------------------------------------------------------

def local(tag):
    return tag.rsplit("}", 1)[-1]


def namespace(tag):
    return tag[1:].split("}", 1)[0] if tag.startswith("{") else ""


def soap_fault(codigo, texto):
    return ('<s:Envelope xmlns:s="%s"><s:Body><s:Fault><faultcode>%s</faultcode>'
            '<faultstring xml:lang="en-US">%s</faultstring></s:Fault></s:Body></s:Envelope>'
            % (SOAP_ENV, escape(codigo), escape(texto)))


def icp_grabar_pedido(estado, corpo, accao):
    """Answers (status, SOAP envelope text)."""
    accao = (accao or "").strip().strip('"')
    if accao != ICP_ACTION:
        return 500, soap_fault("s:Client", "The message with Action '%s' cannot be processed at the receiver, "
                                           "due to a ContractFilter mismatch at the EndpointDispatcher." % accao)
    try:
        raiz = ET.fromstring(corpo)
    except ET.ParseError as e:
        return 400, soap_fault("s:Client", "The request is not well-formed XML: %s" % e)
    corpo_soap = next((c for c in raiz if local(c.tag) == "Body"), None)
    operacao = next(iter(corpo_soap), None) if corpo_soap is not None else None
    if operacao is None or local(operacao.tag) != "GrabarPedido":
        return 500, soap_fault("s:Client", "The message has no GrabarPedido element.")
    solicitud = next((c for c in operacao if local(c.tag) == "solicitud"), None)
    if solicitud is None:
        return 500, soap_fault("s:Client", "The message has no solicitud element.")

    def texto(el):
        return None if el.get("{%s}nil" % XSI) == "true" else (el.text or "")

    pedido, linhas, ns_contrato = {}, [], ""
    for c in solicitud:
        ns_contrato = ns_contrato or namespace(c.tag)
        if local(c.tag) == "Lineas":
            for linea in c:
                linhas.append({local(x.tag): texto(x) for x in linea})
        else:
            pedido[local(c.tag)] = texto(c)
    pedido["Lineas"] = linhas

    if pedido.get("Login") != ICP_LOGIN or pedido.get("Password") != ICP_PASSWORD:
        codigo, erro = 1, "Usuario o contraseña incorrectos"
    elif not linhas:
        codigo, erro = 2, "El pedido no tiene líneas"
    else:
        codigo, erro = 0, None
        with lock:
            pedido["recebido"] = agora_iso()
            estado.icp.append(pedido)
            estado.guarda("icp.json", estado.icp)
    log.info("ICP GrabarPedido %s: CodResultado %d", pedido.get("IdSolicitud"), codigo)

    pfx = "a:" if ns_contrato else ""
    xmlns_a = ' xmlns:a="%s"' % escape(ns_contrato) if ns_contrato else ""
    descricao = ('<%sDescripcionError i:nil="true"/>' % pfx if erro is None
                 else "<%sDescripcionError>%s</%sDescripcionError>" % (pfx, escape(erro), pfx))
    return 200, ('<s:Envelope xmlns:s="%s"><s:Body><GrabarPedidoResponse xmlns="%s">'
                 '<GrabarPedidoResult%s xmlns:i="%s"><%sCodResultado>%d</%sCodResultado>%s'
                 '</GrabarPedidoResult></GrabarPedidoResponse></s:Body></s:Envelope>'
                 % (SOAP_ENV, escape(namespace(operacao.tag)), xmlns_a, XSI, pfx, codigo, pfx, descricao))


# ----------------------------------------------------------------------------------------------
# HTTP and HTTPS
# ----------------------------------------------------------------------------------------------

class Pedido(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    server_version = "Apache"
    sys_version = ""
    estado = None  # set in main

    def log_message(self, fmt, *args):
        log.info("%s %s", "https" if self.server.https else "http", fmt % args)

    def do_GET(self):
        self.trata("GET")

    def do_POST(self):
        self.trata("POST")

    def do_PUT(self):
        self.trata("PUT")

    def do_PATCH(self):
        self.trata("PATCH")

    def do_DELETE(self):
        self.trata("DELETE")

    def do_HEAD(self):
        self.trata("HEAD")

    def le_corpo(self):
        if self.headers.get("Transfer-Encoding", "").lower() == "chunked":
            partes = []
            while True:
                tamanho = int(self.rfile.readline().split(b";")[0].strip() or b"0", 16)
                if tamanho == 0:
                    while self.rfile.readline().strip():
                        pass
                    break
                partes.append(self.rfile.read(tamanho))
                self.rfile.readline()
            return b"".join(partes)
        return self.rfile.read(int(self.headers.get("Content-Length") or 0))

    def responde(self, status, corpo, tipo):
        if isinstance(corpo, str):
            corpo = corpo.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", tipo)
        self.send_header("Content-Length", str(len(corpo)))
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(corpo)

    def trata(self, metodo):
        corpo = self.le_corpo()
        url = urllib.parse.urlsplit(self.path)
        caminho = urllib.parse.unquote(url.path)
        # Query values as the client sent them, decoded without turning '+' into a space.
        query = {}
        for par in url.query.split("&") if url.query else []:
            k, _, v = par.partition("=")
            query.setdefault(urllib.parse.unquote(k), urllib.parse.unquote(v))
        host = self.headers.get("Host") or "localhost"
        try:
            if self.server.https:
                self.trata_https(metodo, caminho, query, corpo)
            else:
                self.trata_http(metodo, caminho, url.query, query, corpo, host)
        except Exception:
            log.exception("error answering %s %s", metodo, self.path)
            self.responde(500, "Internal Server Error", "text/plain; charset=UTF-8")

    # -- port 80: licence check, shop --
    def trata_http(self, metodo, caminho, query_texto, query, corpo, host):
        estado = self.estado
        if caminho == "/__reset" and metodo == "POST":
            estado.reset()
            return self.responde(200, "OK", "text/plain; charset=UTF-8")
        if caminho == "/aplicacoes/verifica.php":
            # The licence server stand-in refuses every site: the demo version.
            return self.responde(200, "false", "text/html; charset=UTF-8")
        if caminho == "/wc-api/v3" or caminho.startswith("/wc-api/v3/"):
            partes = [p for p in caminho[len("/wc-api/v3"):].split("/") if p]
            with lock:
                loja = estado.loja
                try:
                    if not partes:
                        # The API index answers without authentication.
                        return self.responde(200, json_wc(loja.index(host)), JSON_TYPE)
                    loja.autentica(metodo, "http://" + host + caminho, query)
                    status, obj = loja.api(metodo, partes, query, corpo, host)
                    if metodo != "GET":
                        loja.guarda()
                except ApiError as e:
                    log.info("wc-api %s %s: %d %s", metodo, caminho, e.status, e.message)
                    status, obj = e.status, {"errors": [{"code": e.code, "message": e.message}]}
            return self.responde(status, json_wc(obj), JSON_TYPE)
        if caminho == "/xmlrpc.php" and metodo == "POST":
            with lock:
                resposta = estado.loja.xmlrpc(corpo, host)
                estado.loja.guarda()
            texto = xmlrpc.client.dumps(resposta, methodresponse=True, encoding="UTF-8", allow_none=False)
            return self.responde(200, texto, "text/xml; charset=UTF-8")
        if metodo in ("GET", "HEAD"):
            with lock:
                ficheiro = estado.loja.ficheiro_do_url("http://" + host + urllib.parse.quote(caminho))
            if ficheiro:
                with open(ficheiro, "rb") as f:
                    conteudo = f.read()
                tipo = mimetypes.guess_type(ficheiro)[0] or "application/octet-stream"
                return self.responde(200, conteudo, tipo)
            if caminho == "/":
                nome = escape(estado.loja.info.get("name", ""))
                return self.responde(200, "<!DOCTYPE html><html><head><title>%s</title></head><body><h1>%s</h1></body></html>"
                                     % (nome, nome), "text/html; charset=UTF-8")
        return self.responde(404, "<!DOCTYPE html><html><body><h1>Not Found</h1></body></html>", "text/html; charset=UTF-8")

    # -- port 443: intranet feeds, ICP web service --
    def trata_https(self, metodo, caminho, query, corpo):
        estado = self.estado
        m = re.match(r"^/melribex/(suppliers|internet|orders)/export\.php$", caminho)
        if m and metodo in ("GET", "HEAD"):
            with lock:
                if "IDDOC" in query:
                    return self.responde(200, estado.intranet.marca(m.group(1), query), "text/html; charset=UTF-8")
                return self.responde(200, estado.intranet.exporta(m.group(1), query), "text/xml; charset=UTF-8")
        if caminho.lower() == "/ws_i2c/servicios.svc" and metodo == "POST":
            status, texto = icp_grabar_pedido(estado, corpo, self.headers.get("SOAPAction"))
            return self.responde(status, texto, "text/xml; charset=utf-8")
        return self.responde(404, "<!DOCTYPE html><html><body><h1>Not Found</h1></body></html>", "text/html; charset=UTF-8")


class Servidor(ThreadingHTTPServer):
    daemon_threads = True

    def __init__(self, endereco, contexto=None):
        self.address_family = socket.AF_INET6 if ":" in endereco[0] else socket.AF_INET
        ThreadingHTTPServer.__init__(self, endereco, Pedido)
        self.https = contexto is not None
        self.contexto = contexto

    def get_request(self):
        sock, addr = self.socket.accept()
        if self.contexto is not None:
            # The TLS handshake happens on the first read, in the request's own thread.
            sock = self.contexto.wrap_socket(sock, server_side=True, do_handshake_on_connect=False)
        return sock, addr


def enderecos_localhost():
    vistos = []
    for info in socket.getaddrinfo("localhost", None, type=socket.SOCK_STREAM):
        ip = info[4][0]
        if ip not in vistos:
            vistos.append(ip)
    return vistos


def main():
    ap = argparse.ArgumentParser(description="Stand-in servers on localhost: HTTP 80, HTTPS 443, FTP 21.")
    ap.add_argument("--state", default=os.environ.get("DRAROTRO_STUBS_STATE", "/tmp/drarotro-stubs"))
    ap.add_argument("--cert", default=os.environ.get("DRAROTRO_STUBS_CERT"))
    ap.add_argument("--key", default=os.environ.get("DRAROTRO_STUBS_KEY"))
    ap.add_argument("--http-port", type=int, default=80)
    ap.add_argument("--https-port", type=int, default=443)
    ap.add_argument("--ftp-port", type=int, default=21)
    args = ap.parse_args()

    logging.basicConfig(stream=sys.stderr, level=logging.INFO,
                        format="%(asctime)s %(name)s %(message)s")
    estado = Estado(os.path.abspath(args.state))
    estado.reset()
    Pedido.estado = estado

    contexto = None
    if args.cert and args.key:
        contexto = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
        contexto.load_cert_chain(args.cert, args.key)

    servidores = []
    for ip in enderecos_localhost():
        servidores.append(Servidor((ip, args.http_port)))
        if contexto is not None:
            servidores.append(Servidor((ip, args.https_port), contexto))
    for s in servidores:
        threading.Thread(target=s.serve_forever, daemon=True).start()

    autorizador = DummyAuthorizer()
    for utilizador, password, pasta, _ in FTP_UTILIZADORES:
        autorizador.add_user(utilizador, password, estado.caminho("ftp", pasta), perm="elradfmwMT")
    FTPHandler.authorizer = autorizador
    FTPHandler.banner = "Drarotro stand-in FTP server ready."
    ftps = [FTPServer((ip, args.ftp_port), FTPHandler) for ip in enderecos_localhost()]
    log.info("listening on %s: HTTP %d, HTTPS %s, FTP %d; state in %s", ", ".join(enderecos_localhost()),
             args.http_port, args.https_port if contexto else "off", args.ftp_port, estado.pasta)
    try:
        ftps[0].serve_forever()
    except KeyboardInterrupt:
        pass
    finally:
        for f in ftps:
            f.close_all()


if __name__ == "__main__":
    main()
