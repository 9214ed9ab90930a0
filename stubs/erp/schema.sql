-- Stands in for the Drarotro ERP's company database: the tables and columns that the plug-in's SQL and the ERP stand-in read.
-- The user fields (CDU_) and the table TDU_SyncWordpress that IntegrationService.CriaCamposBD creates are left out on purpose.
-- Loaded by load-company.sh into MariaDB started with --lower-case-table-names=1 and sql_mode=MSSQL.

-- Company parameters (Params, Contexto)
CREATE TABLE Parametros (
    ClienteVD VARCHAR(12) NULL,
    ArmazemSugestao VARCHAR(5) NULL,
    MoedaBase VARCHAR(3) NULL,
    IvaPortes VARCHAR(5) NULL,
    IvaDefeito VARCHAR(5) NULL,
    TipoDocBensCirculacao VARCHAR(5) NULL
);

-- User fields registered in the ERP (CriaCamposBD inserts here)
CREATE TABLE StdCamposVar (
    Tabela VARCHAR(50) NOT NULL,
    Campo VARCHAR(50) NOT NULL,
    Descricao VARCHAR(255) NULL,
    Query LONGTEXT NULL,
    Texto VARCHAR(50) NULL,
    Visivel TINYINT(1) NULL,
    Ordem INT NULL,
    ValorDefeito VARCHAR(255) NULL,
    ExportarTTE TINYINT(1) NULL,
    PRIMARY KEY (Tabela, Campo)
);

-- Row versions: VersaoUltAct changes on every insert and update of a row (triggers below)
CREATE SEQUENCE SeqVersaoUltAct START WITH 1 INCREMENT BY 1;

CREATE TABLE Iva (
    Iva VARCHAR(5) NOT NULL PRIMARY KEY,
    Descricao VARCHAR(50) NULL,
    Taxa DOUBLE NOT NULL DEFAULT 0
);

CREATE TABLE Familias (
    Familia VARCHAR(10) NOT NULL PRIMARY KEY,
    Descricao VARCHAR(50) NULL
);

CREATE TABLE SubFamilias (
    Familia VARCHAR(10) NOT NULL,
    SubFamilia VARCHAR(10) NOT NULL,
    Descricao VARCHAR(50) NULL,
    PRIMARY KEY (Familia, SubFamilia)
);

CREATE TABLE Marcas (
    Marca VARCHAR(10) NOT NULL PRIMARY KEY,
    Descricao VARCHAR(50) NULL
);

CREATE TABLE Modelos (
    Marca VARCHAR(10) NOT NULL,
    Modelo VARCHAR(10) NOT NULL,
    Descricao VARCHAR(50) NULL,
    PRIMARY KEY (Marca, Modelo)
);

CREATE TABLE Artigo (
    Artigo VARCHAR(48) NOT NULL PRIMARY KEY,
    Descricao VARCHAR(100) NULL,
    CodBarras VARCHAR(48) NULL,
    Familia VARCHAR(10) NULL,
    SubFamilia VARCHAR(10) NULL,
    Marca VARCHAR(10) NULL,
    Modelo VARCHAR(10) NULL,
    Iva VARCHAR(5) NULL,
    UnidadeBase VARCHAR(5) NULL,
    TratamentoDim INT NOT NULL DEFAULT 0,
    Peso DOUBLE NOT NULL DEFAULT 0,
    ArtigoSubstituto VARCHAR(48) NULL,
    ArtigoAssociado VARCHAR(48) NULL,
    StkActual DOUBLE NOT NULL DEFAULT 0,
    PCUltimo DOUBLE NOT NULL DEFAULT 0,
    ArmazemSugestao VARCHAR(5) NULL,
    LocalizacaoSugestao VARCHAR(30) NULL,
    DataCriacao DATETIME NULL,
    CDU_ComprimentoWoo DOUBLE NULL,
    CDU_LarguraWoo DOUBLE NULL,
    CDU_AlturaWoo DOUBLE NULL,
    VersaoUltAct BIGINT UNSIGNED NOT NULL DEFAULT 0,
    KEY IX_Artigo_CodBarras (CodBarras)
);

CREATE TABLE ArtigoMoeda (
    Artigo VARCHAR(48) NOT NULL,
    Moeda VARCHAR(3) NOT NULL,
    Unidade VARCHAR(5) NOT NULL,
    PVP1 DOUBLE NOT NULL DEFAULT 0,
    PVP2 DOUBLE NOT NULL DEFAULT 0,
    PVP3 DOUBLE NOT NULL DEFAULT 0,
    PVP4 DOUBLE NOT NULL DEFAULT 0,
    PVP5 DOUBLE NOT NULL DEFAULT 0,
    PVP6 DOUBLE NOT NULL DEFAULT 0,
    PRIMARY KEY (Artigo, Moeda, Unidade)
);

CREATE TABLE ArtigoIdioma (
    Artigo VARCHAR(48) NOT NULL,
    Idioma VARCHAR(5) NOT NULL,
    Descricao VARCHAR(100) NULL,
    Caracteristicas LONGTEXT NULL,
    DescricaoComercial LONGTEXT NULL,
    PRIMARY KEY (Artigo, Idioma)
);

-- Attachments (Tabela 4 = articles); the files lie in <company data folder>/ANEXOS/<Id><extension>
CREATE TABLE Anexos (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    Tabela INT NOT NULL,
    Chave VARCHAR(100) NOT NULL,
    Tipo VARCHAR(5) NULL,
    Descricao VARCHAR(255) NULL,
    FicheiroOrig VARCHAR(255) NULL,
    Web TINYINT(1) NOT NULL DEFAULT 0
);

CREATE TABLE Clientes (
    Cliente VARCHAR(12) NOT NULL PRIMARY KEY,
    Nome VARCHAR(100) NULL,
    Fac_Mor VARCHAR(100) NULL,
    Fac_Mor1 VARCHAR(100) NULL,
    Fac_Mor2 VARCHAR(100) NULL,
    Fac_Local VARCHAR(50) NULL,
    Fac_Cp VARCHAR(20) NULL,
    Fac_Cploc VARCHAR(50) NULL,
    Fac_Tel VARCHAR(20) NULL,
    Pais VARCHAR(2) NULL,
    NumContrib VARCHAR(20) NULL,
    CondPag VARCHAR(5) NULL,
    ModoPag VARCHAR(5) NULL,
    Moeda VARCHAR(3) NULL,
    VersaoUltAct BIGINT UNSIGNED NOT NULL DEFAULT 0,
    KEY IX_Clientes_NumContrib (NumContrib)
);

CREATE TABLE Fornecedores (
    Fornecedor VARCHAR(12) NOT NULL PRIMARY KEY,
    Nome VARCHAR(100) NULL,
    Morada VARCHAR(100) NULL,
    Morada2 VARCHAR(100) NULL,
    Local VARCHAR(50) NULL,
    Cp VARCHAR(20) NULL,
    CpLoc VARCHAR(50) NULL,
    Tel VARCHAR(20) NULL,
    Pais VARCHAR(2) NULL,
    NumContrib VARCHAR(20) NULL,
    CondPag VARCHAR(5) NULL,
    ModoPag VARCHAR(5) NULL,
    Moeda VARCHAR(3) NULL,
    Email VARCHAR(100) NULL
);

CREATE TABLE EntidadesExternas (
    Entidade VARCHAR(12) NOT NULL PRIMARY KEY,
    Nome VARCHAR(100) NULL,
    VersaoUltAct BIGINT UNSIGNED NOT NULL DEFAULT 0
);

-- CRM contacts and the entities they belong to
CREATE TABLE Contactos (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    Contacto VARCHAR(20) NULL,
    Nome VARCHAR(100) NULL,
    Email VARCHAR(100) NULL,
    EmailAssist VARCHAR(100) NULL,
    EmailResid VARCHAR(100) NULL,
    Telefone VARCHAR(20) NULL
);

CREATE TABLE LinhasContactoEntidades (
    IdContacto CHAR(36) NOT NULL,
    TipoEntidade VARCHAR(1) NOT NULL,
    Entidade VARCHAR(12) NOT NULL,
    PRIMARY KEY (IdContacto, TipoEntidade, Entidade)
);

CREATE TABLE Armazens (
    Armazem VARCHAR(5) NOT NULL PRIMARY KEY,
    Descricao VARCHAR(50) NULL,
    Morada VARCHAR(100) NULL,
    Localidade VARCHAR(50) NULL,
    Cp VARCHAR(20) NULL,
    CpLocalidade VARCHAR(50) NULL,
    Pais VARCHAR(2) NULL
);

CREATE TABLE MoradasAlternativas (
    TipoEntidade VARCHAR(1) NOT NULL,
    Entidade VARCHAR(12) NOT NULL,
    MoradaAlternativa VARCHAR(10) NOT NULL,
    Morada VARCHAR(100) NULL,
    Morada2 VARCHAR(100) NULL,
    Localidade VARCHAR(50) NULL,
    Cp VARCHAR(20) NULL,
    CpLocalidade VARCHAR(50) NULL,
    Pais VARCHAR(2) NULL,
    CodigoLocal VARCHAR(20) NULL,
    CDU_EmailLoja VARCHAR(100) NULL,
    PRIMARY KEY (TipoEntidade, Entidade, MoradaAlternativa)
);

-- Document types and their series
CREATE TABLE DocumentosVenda (
    Documento VARCHAR(5) NOT NULL PRIMARY KEY,
    Descricao VARCHAR(50) NULL,
    TipoDocumento INT NOT NULL DEFAULT 0
);

CREATE TABLE DocumentosCompra (
    Documento VARCHAR(5) NOT NULL PRIMARY KEY,
    Descricao VARCHAR(50) NULL,
    TipoDocumento INT NOT NULL DEFAULT 0,
    PagarReceber VARCHAR(1) NULL,
    TipoDocSTK VARCHAR(5) NULL,
    LigaStocks TINYINT(1) NOT NULL DEFAULT 0
);

CREATE TABLE DocumentosInternos (
    Documento VARCHAR(5) NOT NULL PRIMARY KEY,
    Descricao VARCHAR(50) NULL,
    TipoDocumento INT NOT NULL DEFAULT 0,
    PagarReceber VARCHAR(1) NULL,
    TipoDocSTK VARCHAR(5) NULL
);

CREATE TABLE DocumentosStk (
    Documento VARCHAR(5) NOT NULL PRIMARY KEY,
    Descricao VARCHAR(50) NULL,
    TipoDocumento INT NOT NULL DEFAULT 0
);

CREATE TABLE SeriesVendas (
    TipoDoc VARCHAR(5) NOT NULL,
    Serie VARCHAR(5) NOT NULL,
    Descricao VARCHAR(50) NULL,
    DataInicial DATETIME NOT NULL,
    DataFinal DATETIME NOT NULL,
    SerieInactiva TINYINT(1) NOT NULL DEFAULT 0,
    SeriePorDefeito TINYINT(1) NOT NULL DEFAULT 0,
    Numerador INT NOT NULL DEFAULT 0,
    PRIMARY KEY (TipoDoc, Serie)
);

CREATE TABLE SeriesCompras LIKE SeriesVendas;
CREATE TABLE SeriesInternos LIKE SeriesVendas;
CREATE TABLE SeriesStocks LIKE SeriesVendas;

-- Sales documents
CREATE TABLE CabecDoc (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    Filial VARCHAR(3) NOT NULL DEFAULT '000',
    TipoDoc VARCHAR(5) NOT NULL,
    Serie VARCHAR(5) NOT NULL,
    NumDoc INT NOT NULL,
    Documento VARCHAR(30) NULL,
    Data DATETIME NULL,
    TipoEntidade VARCHAR(1) NULL,
    Entidade VARCHAR(12) NULL,
    Nome VARCHAR(100) NULL,
    Morada VARCHAR(100) NULL,
    Morada2 VARCHAR(100) NULL,
    Localidade VARCHAR(50) NULL,
    CodigoPostal VARCHAR(20) NULL,
    LocalidadeCodigoPostal VARCHAR(50) NULL,
    Pais VARCHAR(2) NULL,
    NumContribuinte VARCHAR(20) NULL,
    NomeFac VARCHAR(100) NULL,
    MoradaFac VARCHAR(100) NULL,
    LocalidadeFac VARCHAR(50) NULL,
    CodigoPostalFac VARCHAR(20) NULL,
    LocalidadeCodigoPostalFac VARCHAR(50) NULL,
    PaisFac VARCHAR(2) NULL,
    NumContribuinteFac VARCHAR(20) NULL,
    CondPag VARCHAR(5) NULL,
    ModoPag VARCHAR(5) NULL,
    Moeda VARCHAR(3) NULL,
    Observacoes LONGTEXT NULL,
    TotalMerc DOUBLE NOT NULL DEFAULT 0,
    TotalDesc DOUBLE NOT NULL DEFAULT 0,
    TotalIva DOUBLE NOT NULL DEFAULT 0,
    TotalDocumento DOUBLE NOT NULL DEFAULT 0,
    TipoEntidadeEntrega VARCHAR(1) NULL,
    EntidadeDescarga VARCHAR(12) NULL,
    UsaMoradaAlternativaEntrega TINYINT(1) NOT NULL DEFAULT 0,
    MoradaAlternativaEntrega VARCHAR(10) NULL,
    MoradaCarga VARCHAR(100) NULL,
    CodPostalCarga VARCHAR(20) NULL,
    CodPostalLocalidadeCarga VARCHAR(50) NULL,
    LocalidadeCarga VARCHAR(50) NULL,
    PaisCarga VARCHAR(2) NULL,
    MoradaEntrega VARCHAR(100) NULL,
    CodPostalEntrega VARCHAR(20) NULL,
    CodPostalLocalidadeEntrega VARCHAR(50) NULL,
    LocalidadeEntrega VARCHAR(50) NULL,
    PaisEntrega VARCHAR(2) NULL,
    IdCabecOrigem CHAR(36) NULL,
    CodigoAT VARCHAR(50) NULL,
    DataComunicacaoAT DATETIME NULL,
    Anulado TINYINT(1) NOT NULL DEFAULT 0,
    MotivoAnulacao VARCHAR(255) NULL,
    UNIQUE KEY UX_CabecDoc (TipoDoc, Serie, NumDoc, Filial)
);

CREATE TABLE LinhasDoc (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    IdCabecDoc CHAR(36) NOT NULL,
    NumLinha INT NOT NULL,
    TipoLinha VARCHAR(10) NOT NULL,
    Artigo VARCHAR(48) NULL,
    Descricao LONGTEXT NULL,
    Quantidade DOUBLE NOT NULL DEFAULT 0,
    Unidade VARCHAR(5) NULL,
    PrecUnit DOUBLE NOT NULL DEFAULT 0,
    PrecoIvaIncluido TINYINT(1) NOT NULL DEFAULT 0,
    Desconto1 DOUBLE NOT NULL DEFAULT 0,
    CodIva VARCHAR(5) NULL,
    TaxaIva DOUBLE NOT NULL DEFAULT 0,
    Armazem VARCHAR(5) NULL,
    Localizacao VARCHAR(30) NULL,
    Lote VARCHAR(30) NULL,
    TotalIliquido DOUBLE NOT NULL DEFAULT 0,
    TotalDesc DOUBLE NOT NULL DEFAULT 0,
    TotalIva DOUBLE NOT NULL DEFAULT 0,
    PrecoLiquido DOUBLE NOT NULL DEFAULT 0,
    IdLinhaOrigem CHAR(36) NULL,
    KEY IX_LinhasDoc_Cabec (IdCabecDoc, NumLinha)
);

-- Purchase documents
CREATE TABLE CabecCompras (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    Filial VARCHAR(3) NOT NULL DEFAULT '000',
    TipoDoc VARCHAR(5) NOT NULL,
    Serie VARCHAR(5) NOT NULL,
    NumDoc INT NOT NULL,
    DataDoc DATETIME NULL,
    DataIntroducao DATETIME NULL,
    TipoEntidade VARCHAR(1) NULL,
    Entidade VARCHAR(12) NULL,
    Nome VARCHAR(100) NULL,
    Morada VARCHAR(100) NULL,
    Morada2 VARCHAR(100) NULL,
    Localidade VARCHAR(50) NULL,
    CodigoPostal VARCHAR(20) NULL,
    LocalidadeCodigoPostal VARCHAR(50) NULL,
    Pais VARCHAR(2) NULL,
    NumContribuinte VARCHAR(20) NULL,
    NumDocExterno VARCHAR(50) NULL,
    CondPag VARCHAR(5) NULL,
    ModoPag VARCHAR(5) NULL,
    Moeda VARCHAR(3) NULL,
    Observacoes LONGTEXT NULL,
    TotalMerc DOUBLE NOT NULL DEFAULT 0,
    TotalDesc DOUBLE NOT NULL DEFAULT 0,
    TotalIva DOUBLE NOT NULL DEFAULT 0,
    TotalDocumento DOUBLE NOT NULL DEFAULT 0,
    TipoEntidadeEntrega VARCHAR(1) NULL,
    EntidadeDescarga VARCHAR(12) NULL,
    UsaMoradaAlternativaEntrega TINYINT(1) NOT NULL DEFAULT 0,
    MoradaAlternativaEntrega VARCHAR(10) NULL,
    MoradaCarga VARCHAR(100) NULL,
    CodPostalCarga VARCHAR(20) NULL,
    CodPostalLocalidadeCarga VARCHAR(50) NULL,
    LocalidadeCarga VARCHAR(50) NULL,
    PaisCarga VARCHAR(2) NULL,
    MoradaEntrega VARCHAR(100) NULL,
    CodPostalEntrega VARCHAR(20) NULL,
    CodPostalLocalidadeEntrega VARCHAR(50) NULL,
    LocalidadeEntrega VARCHAR(50) NULL,
    PaisEntrega VARCHAR(2) NULL,
    CodigoAT VARCHAR(50) NULL,
    DataComunicacaoAT DATETIME NULL,
    Anulado TINYINT(1) NOT NULL DEFAULT 0,
    UNIQUE KEY UX_CabecCompras (TipoDoc, Serie, NumDoc, Filial)
);

CREATE TABLE LinhasCompras (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    IdCabecCompras CHAR(36) NOT NULL,
    NumLinha INT NOT NULL,
    TipoLinha VARCHAR(10) NOT NULL,
    Artigo VARCHAR(48) NULL,
    Descricao LONGTEXT NULL,
    Quantidade DOUBLE NOT NULL DEFAULT 0,
    QuantSatisfeita DOUBLE NOT NULL DEFAULT 0,
    Unidade VARCHAR(5) NULL,
    PrecUnit DOUBLE NOT NULL DEFAULT 0,
    PrecoIvaIncluido TINYINT(1) NOT NULL DEFAULT 0,
    Desconto1 DOUBLE NOT NULL DEFAULT 0,
    CodIva VARCHAR(5) NULL,
    TaxaIva DOUBLE NOT NULL DEFAULT 0,
    Armazem VARCHAR(5) NULL,
    Localizacao VARCHAR(30) NULL,
    Lote VARCHAR(30) NULL,
    TotalIliquido DOUBLE NOT NULL DEFAULT 0,
    TotalDesc DOUBLE NOT NULL DEFAULT 0,
    TotalIva DOUBLE NOT NULL DEFAULT 0,
    PrecoLiquido DOUBLE NOT NULL DEFAULT 0,
    IdLinhaOrigem CHAR(36) NULL,
    KEY IX_LinhasCompras_Cabec (IdCabecCompras, NumLinha)
);

-- Stock documents
CREATE TABLE CabecStk (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    Filial VARCHAR(3) NOT NULL DEFAULT '000',
    TipoDoc VARCHAR(5) NOT NULL,
    Serie VARCHAR(5) NOT NULL,
    NumDoc INT NOT NULL,
    DataDoc DATETIME NULL,
    TipoEntidade VARCHAR(1) NULL,
    Entidade VARCHAR(12) NULL,
    Nome VARCHAR(100) NULL,
    ArmazemOrigem VARCHAR(5) NULL,
    Observacoes LONGTEXT NULL,
    CodigoAT VARCHAR(50) NULL,
    DataComunicacaoAT DATETIME NULL,
    Anulado TINYINT(1) NOT NULL DEFAULT 0,
    UNIQUE KEY UX_CabecStk (TipoDoc, Serie, NumDoc, Filial)
);

CREATE TABLE LinhasStk (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    IdCabecStk CHAR(36) NOT NULL,
    NumLinha INT NOT NULL,
    TipoLinha VARCHAR(10) NOT NULL,
    Artigo VARCHAR(48) NULL,
    Descricao LONGTEXT NULL,
    EntradaSaida VARCHAR(1) NULL,
    Quantidade DOUBLE NOT NULL DEFAULT 0,
    Unidade VARCHAR(5) NULL,
    PrecUnit DOUBLE NOT NULL DEFAULT 0,
    Desconto1 DOUBLE NOT NULL DEFAULT 0,
    Armazem VARCHAR(5) NULL,
    Localizacao VARCHAR(30) NULL,
    Lote VARCHAR(30) NULL,
    KEY IX_LinhasStk_Cabec (IdCabecStk, NumLinha)
);

-- Internal documents
CREATE TABLE CabecInternos (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    Filial VARCHAR(3) NOT NULL DEFAULT '000',
    TipoDoc VARCHAR(5) NOT NULL,
    Serie VARCHAR(5) NOT NULL,
    NumDoc INT NOT NULL,
    DataDoc DATETIME NULL,
    TipoEntidade VARCHAR(1) NULL,
    Entidade VARCHAR(12) NULL,
    Nome VARCHAR(100) NULL,
    Observacoes LONGTEXT NULL,
    CodigoAT VARCHAR(50) NULL,
    DataComunicacaoAT DATETIME NULL,
    Anulado TINYINT(1) NOT NULL DEFAULT 0,
    UNIQUE KEY UX_CabecInternos (TipoDoc, Serie, NumDoc, Filial)
);

CREATE TABLE LinhasInternos (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    IdCabecInternos CHAR(36) NOT NULL,
    NumLinha INT NOT NULL,
    TipoLinha VARCHAR(10) NOT NULL,
    Artigo VARCHAR(48) NULL,
    Descricao LONGTEXT NULL,
    Quantidade DOUBLE NOT NULL DEFAULT 0,
    Unidade VARCHAR(5) NULL,
    PrecUnit DOUBLE NOT NULL DEFAULT 0,
    Desconto1 DOUBLE NOT NULL DEFAULT 0,
    Armazem VARCHAR(5) NULL,
    Localizacao VARCHAR(30) NULL,
    Lote VARCHAR(30) NULL,
    KEY IX_LinhasInternos_Cabec (IdCabecInternos, NumLinha)
);

DELIMITER //

-- 1 when the table has the column, else 0 (names compared without case)
CREATE FUNCTION STD_FieldExists(p_Tabela VARCHAR(128), p_Campo VARCHAR(128)) RETURNS INT
READS SQL DATA
BEGIN
    RETURN (SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END FROM information_schema.COLUMNS
            WHERE TABLE_SCHEMA = DATABASE() AND LOWER(TABLE_NAME) = LOWER(p_Tabela) AND LOWER(COLUMN_NAME) = LOWER(p_Campo));
END//

-- 1 when the table exists, else 0
CREATE FUNCTION STD_TableExists(p_Tabela VARCHAR(128)) RETURNS INT
READS SQL DATA
BEGIN
    RETURN (SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END FROM information_schema.TABLES
            WHERE TABLE_SCHEMA = DATABASE() AND LOWER(TABLE_NAME) = LOWER(p_Tabela));
END//

CREATE TRIGGER Artigo_VersaoIns BEFORE INSERT ON Artigo FOR EACH ROW SET NEW.VersaoUltAct = NEXTVAL(SeqVersaoUltAct)//
CREATE TRIGGER Artigo_VersaoUpd BEFORE UPDATE ON Artigo FOR EACH ROW SET NEW.VersaoUltAct = NEXTVAL(SeqVersaoUltAct)//
CREATE TRIGGER Clientes_VersaoIns BEFORE INSERT ON Clientes FOR EACH ROW SET NEW.VersaoUltAct = NEXTVAL(SeqVersaoUltAct)//
CREATE TRIGGER Clientes_VersaoUpd BEFORE UPDATE ON Clientes FOR EACH ROW SET NEW.VersaoUltAct = NEXTVAL(SeqVersaoUltAct)//
CREATE TRIGGER EntidadesExternas_VersaoIns BEFORE INSERT ON EntidadesExternas FOR EACH ROW SET NEW.VersaoUltAct = NEXTVAL(SeqVersaoUltAct)//
CREATE TRIGGER EntidadesExternas_VersaoUpd BEFORE UPDATE ON EntidadesExternas FOR EACH ROW SET NEW.VersaoUltAct = NEXTVAL(SeqVersaoUltAct)//

DELIMITER ;
