#!/usr/bin/python3
# Stand-in for the servers the plug-in talks to: licence check and WooCommerce/WordPress shop (HTTP 80), company intranet feeds and ICP web service (HTTPS 443), FTP servers (FTP 21).
"""Run with /usr/bin/python3 (Debian's pyftpdlib).

    servers.py --state DIR --cert CERT --key KEY

The state folder is emptied at start and on `POST /__reset` (port 80), then seeded from data/
next to this file.
"""

import argparse
import base64
import copy
import datetime
import hashlib
import hmac
import json
import logging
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
    return str(Decimal(str(valor)).quantize(Decimal("0.01"), ROUND_HALF_UP))


def como_int(valor):
    try:
        return int(Decimal(str(valor)))
    except (InvalidOperation, ValueError, TypeError):
        return 0


def pagina(itens, query):
    """Page ?page=N (from 1) of a list, as WooCommerce lists products and orders: WordPress's posts_per_page (10) a page."""
    n = max(como_int(query.get("page") or 1), 1)
    return itens[(n - 1) * 10:n * 10]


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
        self.clientes = {c["id"]: copy.deepcopy(c) for c in dados.get("customers", [])}
        self.encomendas = {e["id"]: copy.deepcopy(e) for e in dados.get("orders", [])}
        self.anexos = {}
        self.host = "localhost"
        # WordPress counters: posts (products, orders, media), users (1 is the administrator),
        # terms (categories and tags), tax rates.
        self.prox_post = max(list(self.encomendas) + [100]) + 1
        self.prox_user = max(list(self.clientes) + [1]) + 1
        self.prox_term = 1
        self.prox_taxa = 1

    def novo_post(self):
        n = self.prox_post
        self.prox_post += 1
        return n

    # -- OAuth 1.0a as the plug-in signs (IntegrationService/FrmImportWordpress.GetOAuthEndPoint) --
    def autentica(self, metodo, url_base, query):
        params = dict(query)
        if params.get("oauth_consumer_key") != CONSUMER_KEY:
            raise ApiError(401, "woocommerce_api_authentication_error", "Consumer key is invalid.")
        assinatura = params.pop("oauth_signature", "")
        # Base string: METHOD & escaped URL & key%3Dvalue%26... over the sorted parameters, the
        # values as sent (not escaped again), the last %26 cut off.
        pares = "%26".join(k + "%3D" + params[k] for k in sorted(params))
        base = metodo.upper() + "&" + rfc3986(url_base) + "&" + pares
        chave = (CONSUMER_SECRET + "&").encode("utf-8")
        esperada = base64.b64encode(hmac.new(chave, base.encode("utf-8"), hashlib.sha256).digest()).decode()
        if not hmac.compare_digest(esperada, assinatura):
            log.info("OAuth base string %s does not match the signature", base)
            raise ApiError(401, "woocommerce_api_authentication_error",
                           "Invalid signature - provided signature does not match")

    # -- routing --
    def api(self, metodo, partes, corpo, host, query):
        """partes: the path after wc-api/v3/, split on '/'; query: the request's parameters. Answers (status, object)."""
        self.host = host
        n = len(partes)
        dados = None
        if metodo == "POST":
            try:
                dados = json.loads(corpo.decode("utf-8"), parse_float=Decimal) if corpo.strip() else None
            except (ValueError, UnicodeDecodeError):
                dados = None
        p0 = partes[0] if n else ""
        if p0 == "products":
            if n == 1 and metodo == "GET":
                return 200, {"products": [self.produto_json(p) for p in pagina(list(self.produtos.values()), query)]}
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
            if n == 3 and partes[1] in ("categories", "tags") and metodo == "DELETE":
                tipo = "product_category" if partes[1] == "categories" else "product_tag"
                self.apaga_termo(tipo, self.termo(tipo, partes[2]))
                return 200, {"message": "Deleted " + tipo}
            if n == 2:
                produto = self.produto(partes[1])
                if metodo == "POST":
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
            if n == 2 and metodo == "POST":
                return 200, {"tax": self.taxa_json(self.grava_taxa(self.taxa(partes[1]), self.corpo(dados, "tax")))}
        elif p0 == "customers":
            if n == 1 and metodo == "GET":
                return 200, {"customers": [self.cliente_json(c) for c in self.clientes.values()]}
            if n == 1 and metodo == "POST":
                return 201, {"customer": self.cliente_json(self.cria_cliente(self.corpo(dados, "customer")))}
            if n == 2 and metodo == "POST":
                return 200, {"customer": self.cliente_json(self.edita_cliente(self.cliente(partes[1]), self.corpo(dados, "customer")))}
        elif p0 == "orders":
            if n == 1 and metodo == "GET":
                return 200, {"orders": [self.encomenda_json(e) for e in pagina(list(self.encomendas.values()), query)]}
        raise ApiError(404, "woocommerce_api_no_route", "No route was found matching the URL and request method")

    @staticmethod
    def corpo(dados, nome):
        """The request body's object under its type name ({"product": {...}}), or {} as WC reads it."""
        if isinstance(dados, dict) and isinstance(dados.get(nome), dict):
            return dados[nome]
        return {}

    # -- products --
    def produto(self, ident):
        p = self.produtos.get(como_int(ident)) if str(ident).isdigit() else None
        if p is None:
            raise ApiError(404, "woocommerce_api_invalid_product_id", "Invalid product ID")
        return p

    def cria_produto(self, dados):
        if "title" not in dados:
            raise ApiError(400, "woocommerce_api_missing_product_title", "Missing parameter title")
        p = {"id": 0, "title": "", "downloadable": False, "virtual": False, "sku": "", "regular_price": "",
             "sale_price": "", "tax_status": "taxable", "tax_class": "", "managing_stock": False, "stock_quantity": 0,
             "in_stock": True, "weight": "", "dimensions": {"length": "", "width": "", "height": ""},
             "description": "", "short_description": "", "related_ids": [], "upsell_ids": [],
             "categories": [], "tags": [], "featured": None, "gallery": [], "downloads": []}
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
        if d.get("sku") is not None:
            p["sku"] = str(d["sku"]).strip()
        if d.get("title") is not None:
            p["title"] = str(d["title"])
        for campo in ("description", "short_description", "tax_status"):
            if d.get(campo) is not None:
                p[campo] = str(d[campo])
        if d.get("tax_class") is not None:
            p["tax_class"] = "" if d["tax_class"] == "standard" else str(d["tax_class"])
        for campo in ("regular_price", "sale_price"):
            if d.get(campo) is not None:
                p[campo] = wc_format_decimal(d[campo])
        if d.get("virtual") is not None:
            p["virtual"] = bool(d["virtual"])
        if d.get("downloadable") is not None:
            p["downloadable"] = bool(d["downloadable"])
        if d.get("weight") is not None:
            p["weight"] = wc_format_decimal(d["weight"])
        if isinstance(d.get("dimensions"), dict):
            for campo in ("length", "width", "height"):
                if d["dimensions"].get(campo) is not None:
                    p["dimensions"][campo] = wc_format_decimal(d["dimensions"][campo])
        if d.get("managing_stock") is not None:
            p["managing_stock"] = bool(d["managing_stock"])
        if d.get("in_stock") is not None:
            p["in_stock"] = bool(d["in_stock"])
        if p["managing_stock"]:
            if d.get("stock_quantity") is not None:
                p["stock_quantity"] = como_int(d["stock_quantity"])
            p["in_stock"] = p["stock_quantity"] > 0
        for campo, termos in (("categories", self.categorias), ("tags", self.etiquetas)):
            if isinstance(d.get(campo), list):
                ids = []
                for v in d[campo]:
                    v = como_int(v)
                    if v in termos and v not in ids:
                        ids.append(v)
                p[campo] = ids
        for campo in ("related_ids", "upsell_ids"):
            if isinstance(d.get(campo), list):
                p[campo] = [como_int(v) for v in d[campo] if como_int(v) > 0]
        if isinstance(d.get("images"), list):
            self.aplica_imagens(p, d["images"])
        if p["downloadable"] and isinstance(d.get("downloads"), list):
            ficheiros = []
            for f in d["downloads"]:
                ficheiros.append({"name": str(f.get("name") or ""), "file": str(f["file"])})
            p["downloads"] = ficheiros

    def aplica_imagens(self, p, imagens):
        destaque, galeria = None, []
        for img in imagens:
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
        # The web site that the FTP target feeds: http://localhost/<path> is the file <path> in ftp_user's site/ folder.
        endereco = urllib.parse.urlsplit(src)
        caminho = urllib.parse.unquote(endereco.path).lstrip("/")
        nome = os.path.basename(caminho)
        ficheiro = self.estado.caminho("ftp", "ftp_user", "site", *caminho.split("/"))
        if endereco.scheme != "http" or endereco.hostname != "localhost" or not os.path.isfile(ficheiro):
            raise ApiError(400, "woocommerce_api_invalid_remote_product_image",
                           "Error getting remote image " + src + ".")
        with open(ficheiro, "rb") as f:
            conteudo = f.read()
        return self.novo_anexo(nome, conteudo)["id"]

    def novo_anexo(self, nome, conteudo):
        nome = sanitize_file_name(nome) or "ficheiro"
        pasta = self.estado.caminho("uploads")
        raiz, ext = os.path.splitext(nome)
        i = 1
        while os.path.exists(os.path.join(pasta, nome)):
            nome = "%s-%d%s" % (raiz, i, ext)
            i += 1
        with open(os.path.join(pasta, nome), "wb") as f:
            f.write(conteudo)
        anexo = {"id": self.novo_post(), "title": os.path.splitext(nome)[0], "alt": "",
                 "url": "http://" + self.host + "/wp-content/uploads/" + urllib.parse.quote(nome)}
        self.anexos[anexo["id"]] = anexo
        return anexo

    def produto_json(self, p):
        def preco(v):
            return dec2(v) if v != "" else ""
        imagens = []
        for pos, anexo_id in enumerate(([p["featured"]] if p["featured"] in self.anexos else []) +
                                       [a for a in p["gallery"] if a in self.anexos]):
            a = self.anexos[anexo_id]
            imagens.append({"id": a["id"], "src": a["url"], "title": a["title"], "alt": a["alt"], "position": pos})
        return {
            "title": p["title"], "id": p["id"], "downloadable": p["downloadable"], "virtual": p["virtual"],
            "sku": p["sku"], "regular_price": preco(p["regular_price"]), "sale_price": preco(p["sale_price"]) or None,
            "tax_status": p["tax_status"], "tax_class": p["tax_class"],
            "managing_stock": p["managing_stock"], "stock_quantity": p["stock_quantity"],
            "in_stock": p["in_stock"], "weight": p["weight"] or None, "dimensions": p["dimensions"],
            "description": p["description"], "short_description": p["short_description"],
            "related_ids": p["related_ids"], "upsell_ids": p["upsell_ids"],
            "categories": [self.categorias[c]["name"] for c in p["categories"] if c in self.categorias],
            "tags": [self.etiquetas[t]["name"] for t in p["tags"] if t in self.etiquetas],
            "images": imagens, "downloads": p["downloads"] if p["downloadable"] else []}

    # -- product categories and tags (WordPress terms) --
    def termo(self, tipo, ident):
        termos = self.categorias if tipo == "product_category" else self.etiquetas
        t = termos.get(como_int(ident)) if str(ident).isdigit() else None
        if t is None:
            raise ApiError(404, "woocommerce_api_invalid_%s_id" % tipo,
                           "A %s with the provided ID could not be found" % tipo.replace("_", " "))
        return t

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

    def aplica_termo(self, tipo, t, d):
        if tipo == "product_category" and d.get("parent") is not None:
            t["parent"] = como_int(d["parent"])
        if d.get("description") is not None:
            t["description"] = str(d["description"])
        t["slug"] = sanitize_title(d.get("slug") or t["name"])

    def apaga_termo(self, tipo, t):
        termos = self.categorias if tipo == "product_category" else self.etiquetas
        del termos[t["id"]]
        for o in termos.values():
            if o.get("parent") == t["id"]:
                o["parent"] = t.get("parent", 0)
        campo = "categories" if tipo == "product_category" else "tags"
        for p in self.produtos.values():
            p[campo] = [i for i in p[campo] if i != t["id"]]

    def termo_json(self, tipo, t):
        if tipo == "product_category":
            return self.categoria_json(t)
        return self.etiqueta_json(t)

    def categoria_json(self, c):
        return {"id": c["id"], "name": c["name"], "slug": c["slug"], "parent": c["parent"],
                "description": c["description"]}

    def etiqueta_json(self, t):
        return {"id": t["id"], "name": t["name"], "slug": t["slug"], "description": t["description"]}

    # -- taxes and tax classes --
    def classes_json(self):
        return [{"slug": "standard", "name": "Standard Rate"}] + [dict(c) for c in self.classes]

    def cria_classe(self, d):
        if not d.get("name"):
            raise ApiError(400, "woocommerce_api_missing_tax_class_name", "Missing parameter name")
        nome = str(d["name"]).strip()
        classe = {"slug": sanitize_title(nome), "name": nome}
        self.classes.append(classe)
        return dict(classe)

    def apaga_classe(self, slug):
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
        t = dict(taxa) if taxa else {"id": 0, "country": "", "rate": "", "name": "", "shipping": True, "class": ""}
        for campo in ("country", "name"):
            if d.get(campo) is not None:
                t[campo] = str(d[campo]).strip().upper() if campo == "country" else str(d[campo]).strip()
        if d.get("rate") is not None:
            t["rate"] = "%.4f" % para_decimal(d["rate"])
        if d.get("shipping") is not None:
            t["shipping"] = bool(d["shipping"])
        if d.get("class") is not None:
            # The class is kept only when its sanitised name is the slug of an existing class.
            slug = sanitize_title(d["class"])
            t["class"] = slug if slug in [c["slug"] for c in self.classes] else ""
        if taxa is None:
            t["id"] = self.prox_taxa
            self.prox_taxa += 1
        self.taxas[t["id"]] = t
        return t

    @staticmethod
    def taxa_json(t):
        return {"id": t["id"], "country": t["country"], "rate": t["rate"], "name": t["name"],
                "shipping": t["shipping"], "class": t["class"] or "standard"}

    # -- customers --
    def cliente(self, ident):
        c = self.clientes.get(como_int(ident)) if str(ident).isdigit() else None
        if c is None:
            raise ApiError(404, "woocommerce_api_invalid_customer_id", "Invalid customer ID")
        return c

    def cria_cliente(self, d):
        if "email" not in d:
            raise ApiError(400, "woocommerce_api_missing_customer_email", "Missing parameter email")
        c = {"id": 0, "email": str(d.get("email") or "").strip(), "username": str(d.get("username") or "").strip(),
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
        self.aplica_cliente(novo, d)
        self.clientes[c["id"]] = novo
        return novo

    @staticmethod
    def aplica_cliente(c, d):
        if d.get("password"):
            c["password"] = str(d["password"])
        if d.get("first_name") is not None:
            c["first_name"] = str(d["first_name"])
        for morada, campos in (("billing_address", MORADA_FAC), ("shipping_address", MORADA_ENV)):
            if isinstance(d.get(morada), dict):
                for campo in campos:
                    if d[morada].get(campo) is not None:
                        c[morada][campo] = str(d[morada][campo])

    def cliente_json(self, c):
        return {"id": c["id"], "email": c["email"],
                "first_name": c["first_name"], "last_name": c["last_name"], "username": c["username"],
                "billing_address": {k: c["billing_address"].get(k, "") for k in MORADA_FAC},
                "shipping_address": {k: c["shipping_address"].get(k, "") for k in MORADA_ENV}}

    # -- orders (placed in the shop: the data file) --
    def cliente_da_encomenda(self, e):
        """The shop links an order to the customer account of its e-mail; 0 is a guest."""
        email = (e.get("customer_email") or "").lower()
        for c in self.clientes.values():
            if email and c["email"].lower() == email:
                return c["id"]
        return 0

    def encomenda_json(self, e):
        cliente_id = self.cliente_da_encomenda(e)
        linhas = [{"price": dec2(l["price"]), "quantity": como_int(l["quantity"]), "sku": l["sku"]}
                  for l in e["line_items"]]
        if cliente_id:
            cliente = self.cliente_json(self.clientes[cliente_id])
        else:
            fac = e.get("billing_address", {})
            cliente = {"id": 0, "email": fac.get("email", ""), "first_name": fac.get("first_name", ""),
                       "last_name": fac.get("last_name", ""),
                       "billing_address": {k: fac.get(k, "") for k in MORADA_FAC},
                       "shipping_address": {k: e.get("shipping_address", {}).get(k, "") for k in MORADA_ENV}}
        return {
            "id": e["id"], "total_shipping": dec2(e.get("total_shipping", "0")),
            "payment_details": {"method_title": e.get("payment_method_title", "")},
            "billing_address": {k: e.get("billing_address", {}).get(k, "") for k in MORADA_FAC},
            "note": e.get("note", ""), "customer_id": cliente_id, "line_items": linhas, "customer": cliente}

    # -- WordPress XML-RPC media upload --
    def xmlrpc(self, corpo, host):
        """metaWeblog.newMediaObject as the JoeBlogs replacement posts it: (blog, user, password, file). Only the
        administrator uploads; a customer logs in with the password the shop keeps, without the right to upload."""
        self.host = host
        params, _ = xmlrpc.client.loads(corpo, use_builtin_types=True)
        _, utilizador, password, dados = params
        if any(c["username"] == utilizador and c.get("password") == password for c in self.clientes.values()):
            return xmlrpc.client.Fault(401, "Sorry, you are not allowed to upload files.")
        if utilizador != WP_USER or password != WP_PASSWORD:
            return xmlrpc.client.Fault(403, "Incorrect username or password.")
        return ({"url": self.novo_anexo(str(dados["name"]), dados["bits"])["url"]},)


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
                docs.append(d)
            self.pendentes[feed] = docs
        self.marcacoes = []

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


def icp_grabar_pedido(estado, corpo):
    """Answers the SOAP envelope text."""
    corpo_soap = next(c for c in ET.fromstring(corpo) if local(c.tag) == "Body")
    operacao = next(iter(corpo_soap))
    solicitud = next(c for c in operacao if local(c.tag) == "solicitud")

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

    descricao = ('<a:DescripcionError i:nil="true"/>' if erro is None
                 else "<a:DescripcionError>%s</a:DescripcionError>" % escape(erro))
    return ('<s:Envelope xmlns:s="%s"><s:Body><GrabarPedidoResponse xmlns="%s">'
            '<GrabarPedidoResult xmlns:a="%s" xmlns:i="%s"><a:CodResultado>%d</a:CodResultado>%s'
            '</GrabarPedidoResult></GrabarPedidoResponse></s:Body></s:Envelope>'
            % (SOAP_ENV, escape(namespace(operacao.tag)), escape(ns_contrato), XSI, codigo, descricao))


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

    def do_DELETE(self):
        self.trata("DELETE")

    def le_corpo(self):
        return self.rfile.read(int(self.headers.get("Content-Length") or 0))

    def responde(self, status, corpo, tipo):
        if isinstance(corpo, str):
            corpo = corpo.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", tipo)
        self.send_header("Content-Length", str(len(corpo)))
        self.end_headers()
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
                self.trata_http(metodo, caminho, query, corpo, host)
        except Exception:
            log.exception("error answering %s %s", metodo, self.path)
            self.responde(500, "Internal Server Error", "text/plain; charset=UTF-8")

    # -- port 80: licence check, shop --
    def trata_http(self, metodo, caminho, query, corpo, host):
        estado = self.estado
        if caminho == "/__reset" and metodo == "POST":
            estado.reset()
            return self.responde(200, "OK", "text/plain; charset=UTF-8")
        if caminho == "/aplicacoes/verifica.php":
            # The licence server stand-in refuses every site: the demo version.
            return self.responde(200, "false", "text/html; charset=UTF-8")
        if caminho.startswith("/wc-api/v3/"):
            partes = [p for p in caminho[len("/wc-api/v3"):].split("/") if p]
            with lock:
                loja = estado.loja
                try:
                    loja.autentica(metodo, "http://" + host + caminho, query)
                    status, obj = loja.api(metodo, partes, corpo, host, query)
                except ApiError as e:
                    log.info("wc-api %s %s: %d %s", metodo, caminho, e.status, e.message)
                    status, obj = e.status, {"errors": [{"code": e.code, "message": e.message}]}
            return self.responde(status, json_wc(obj), JSON_TYPE)
        if caminho == "/xmlrpc.php" and metodo == "POST":
            with lock:
                resposta = estado.loja.xmlrpc(corpo, host)
            texto = xmlrpc.client.dumps(resposta, methodresponse=True, encoding="UTF-8", allow_none=False)
            return self.responde(200, texto, "text/xml; charset=UTF-8")
        if caminho == "/" and metodo == "GET":
            # The shop's home page: the plug-in's connection test (a signed GET of the shop address).
            nome = escape(estado.loja.info.get("name", ""))
            return self.responde(200, "<!DOCTYPE html><html><head><title>%s</title></head><body><h1>%s</h1></body></html>"
                                 % (nome, nome), "text/html; charset=UTF-8")
        return self.responde(404, "<!DOCTYPE html><html><body><h1>Not Found</h1></body></html>", "text/html; charset=UTF-8")

    # -- port 443: intranet feeds, ICP web service --
    def trata_https(self, metodo, caminho, query, corpo):
        estado = self.estado
        m = re.match(r"^/melribex/(suppliers|internet|orders)/export\.php$", caminho)
        if m and metodo == "GET":
            with lock:
                if "IDDOC" in query:
                    return self.responde(200, estado.intranet.marca(m.group(1), query), "text/html; charset=UTF-8")
                return self.responde(200, estado.intranet.exporta(m.group(1), query), "text/xml; charset=UTF-8")
        if caminho.lower() == "/ws_i2c/servicios.svc" and metodo == "POST":
            return self.responde(200, icp_grabar_pedido(estado, corpo), "text/xml; charset=utf-8")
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
        if self.https:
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
    ap.add_argument("--state", required=True)
    ap.add_argument("--cert", required=True)
    ap.add_argument("--key", required=True)
    args = ap.parse_args()

    logging.basicConfig(stream=sys.stderr, level=logging.INFO,
                        format="%(asctime)s %(name)s %(message)s")
    estado = Estado(os.path.abspath(args.state))
    estado.reset()
    Pedido.estado = estado

    contexto = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    contexto.load_cert_chain(args.cert, args.key)

    servidores = []
    for ip in enderecos_localhost():
        servidores.append(Servidor((ip, 80)))
        servidores.append(Servidor((ip, 443), contexto))
    for s in servidores:
        threading.Thread(target=s.serve_forever, daemon=True).start()

    autorizador = DummyAuthorizer()
    for utilizador, password, pasta, _ in FTP_UTILIZADORES:
        autorizador.add_user(utilizador, password, estado.caminho("ftp", pasta), perm="elradfmwMT")
    FTPHandler.authorizer = autorizador
    FTPHandler.banner = "Drarotro stand-in FTP server ready."
    ftps = [FTPServer((ip, 21), FTPHandler) for ip in enderecos_localhost()]
    log.info("listening on %s: HTTP 80, HTTPS 443, FTP 21; state in %s", ", ".join(enderecos_localhost()), estado.pasta)
    try:
        ftps[0].serve_forever()
    except KeyboardInterrupt:
        pass
    finally:
        for f in ftps:
            f.close_all()


if __name__ == "__main__":
    main()
