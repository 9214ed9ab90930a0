-- Stands in for the Drarotro ERP's demo company DRAROTRO (README, "The demo company").
-- No user field that IntegrationService.CriaCamposBD creates is set here: Initialize creates them.

-- Shipping lines and new articles carry VAT 23; the transport guides made from stock transfers are sales documents of type GT.
INSERT INTO Parametros (ClienteVD, ArmazemSugestao, MoedaBase, IvaPortes, IvaDefeito, TipoDocBensCirculacao) VALUES ('VD', 'A1', 'EUR', '23', '23', 'GT');

INSERT INTO StdCamposVar (Tabela, Campo, Descricao, Query, Texto, Visivel, Ordem, ValorDefeito, ExportarTTE) VALUES
('Artigo', 'CDU_ComprimentoWoo', 'Comprimento (WooCommerce)', '', 'Comprimento', 1, 1, NULL, 0),
('Artigo', 'CDU_LarguraWoo', 'Largura (WooCommerce)', '', 'Largura', 1, 2, NULL, 0),
('Artigo', 'CDU_AlturaWoo', 'Altura (WooCommerce)', '', 'Altura', 1, 3, NULL, 0),
('MoradasAlternativas', 'CDU_EmailLoja', 'Email da Loja', '', 'Email Loja', 1, 1, NULL, 0);

INSERT INTO Iva (Iva, Descricao, Taxa) VALUES
('23', 'Taxa Normal 23%', 23),
('13', 'Taxa Intermédia 13%', 13),
('06', 'Taxa Reduzida 6%', 6);

INSERT INTO Familias (Familia, Descricao) VALUES
('F01', 'Alimentação'),
('F02', 'Acessórios');

INSERT INTO SubFamilias (Familia, SubFamilia, Descricao) VALUES
('F01', 'S01', 'Cão'),
('F01', 'S02', 'Gato'),
('F02', 'S03', 'Brinquedos');

INSERT INTO Marcas (Marca, Descricao) VALUES
('M01', 'PetFood'),
('M02', 'PetToys'),
('M03', 'CleanPet');

-- A001: related (ArtigoSubstituto A002) and up-sell (ArtigoAssociado A005) articles; A003: dimensions and weight
INSERT INTO Artigo (Artigo, Descricao, CodBarras, Familia, SubFamilia, Marca, Iva, UnidadeBase, Peso, ArtigoSubstituto, ArtigoAssociado, StkActual, PCUltimo, CDU_ComprimentoWoo, CDU_LarguraWoo, CDU_AlturaWoo, DataCriacao) VALUES
('A001', 'Ração Cão Adulto 10kg', '5601234000011', 'F01', 'S01', 'M01', '23', 'UN', 10, 'A002', 'A005', 25, 18.5, NULL, NULL, NULL, NOW()),
('A002', 'Ração Gato 2kg', '5601234000028', 'F01', 'S02', 'M01', '23', 'UN', 2, NULL, NULL, 40, 5.8, NULL, NULL, NULL, NOW()),
('A003', 'Coleira Couro', '5601234000035', 'F02', 'S03', 'M02', '23', 'UN', 0.15, NULL, NULL, 15, 6.2, 45, 2.5, 0.5, NOW()),
('A004', 'Bola Borracha', '5601234000042', 'F02', 'S03', 'M02', '13', 'UN', 0.1, NULL, NULL, 60, 1.4, NULL, NULL, NULL, NOW()),
('A005', 'Areia Gato 5L', '5601234000059', 'F01', 'S02', 'M03', '06', 'UN', 5, NULL, NULL, 30, 3.9, NULL, NULL, NULL, NOW());

INSERT INTO ArtigoMoeda (Artigo, Moeda, Unidade, PVP1, PVP2, PVP3, PVP4, PVP5, PVP6) VALUES
('A001', 'EUR', 'UN', 29.90, 26.90, 27.50, 28.00, 28.50, 29.00),
('A002', 'EUR', 'UN', 9.50, 8.50, 8.75, 9.00, 9.10, 9.20),
('A003', 'EUR', 'UN', 12.00, 10.80, 11.00, 11.25, 11.50, 11.75),
('A004', 'EUR', 'UN', 3.20, 2.90, 3.00, 3.05, 3.10, 3.15),
('A005', 'EUR', 'UN', 6.75, 5.99, 6.25, 6.40, 6.50, 6.60);

INSERT INTO ArtigoIdioma (Artigo, Idioma, Descricao, Caracteristicas, DescricaoComercial) VALUES
('A001', 'PT', 'Ração Cão Adulto 10kg', 'Para cães adultos', 'Ração completa para cães adultos de todas as raças.'),
('A001', 'EN', 'Adult Dog Food 10kg', 'For adult dogs', 'Complete food for adult dogs of all breeds.');

-- Attachments of articles (Tabela 4); the files are stubs/erp/data/ANEXOS/<Id><extension>.
-- The image of A003 has no file (the "missing file" case).
INSERT INTO Anexos (Id, Tabela, Chave, Tipo, Descricao, FicheiroOrig, Web) VALUES
('0a000000-0000-0000-0000-000000000001', 4, 'A001', 'NOR', 'Ficha Técnica A001', 'ficha-a001.pdf', 0),
('0a000000-0000-0000-0000-000000000002', 4, 'A001', 'NOR', 'Imagem A001', 'racao-cao.jpg', 1),
('0a000000-0000-0000-0000-000000000003', 4, 'A002', 'NOR', 'Imagem A002', 'racao-gato.png', 1),
('0a000000-0000-0000-0000-000000000004', 4, 'A003', 'NOR', 'Imagem A003', 'coleira.jpg', 1);

INSERT INTO Clientes (Cliente, Nome, Fac_Mor, Fac_Mor2, Fac_Local, Fac_Cp, Fac_Cploc, Fac_Tel, Pais, NumContrib, CondPag, ModoPag, Moeda) VALUES
('4', 'Lojas', 'Rua Central 1', NULL, 'Lisboa', '1000-001', 'Lisboa', '210000001', 'PT', '500000000', '1', 'NUM', 'EUR'),
('C001', 'Maria Silva', 'Rua das Flores 10', '2º Esq.', 'Lisboa', '1200-192', 'Lisboa', '910000001', 'PT', '123456789', '1', 'NUM', 'EUR'),
('C002', 'João Costa', 'Avenida da Boavista 300', NULL, 'Porto', '4100-111', 'Porto', '920000002', 'PT', '987654321', '1', 'NUM', 'EUR'),
('FS', 'Consumidor Final', NULL, NULL, NULL, NULL, NULL, NULL, 'PT', '999999990', '1', 'NUM', 'EUR'),
('VD', 'Venda a Dinheiro', NULL, NULL, NULL, NULL, NULL, NULL, 'PT', '999999990', '1', 'NUM', 'EUR');

INSERT INTO Contactos (Id, Contacto, Nome, Email, EmailAssist, EmailResid, Telefone) VALUES
('0c000000-0000-0000-0000-000000000001', 'CT001', 'Maria Silva', 'maria@example.com', NULL, NULL, '910000001'),
('0c000000-0000-0000-0000-000000000002', 'CT002', 'João Costa', NULL, NULL, NULL, '920000002');

INSERT INTO LinhasContactoEntidades (IdContacto, TipoEntidade, Entidade) VALUES
('0c000000-0000-0000-0000-000000000001', 'C', 'C001'),
('0c000000-0000-0000-0000-000000000002', 'C', 'C002');

INSERT INTO Fornecedores (Fornecedor, Nome, Morada, Morada2, Local, Cp, CpLoc, Tel, Pais, NumContrib, CondPag, ModoPag, Moeda, Email) VALUES
('20', 'Cesman', 'Rua da Indústria 20', NULL, 'Leiria', '2400-001', 'Leiria', '244000020', 'PT', '501111111', '1', 'TRF', 'EUR', 'encomendas@cesman.example'),
('1', 'Orniex', 'Avenida do Comércio 1', NULL, 'Braga', '4700-001', 'Braga', '253000001', 'PT', '502222222', '1', 'TRF', 'EUR', 'encomendas@orniex.example'),
('100', 'Propecuaria', 'Calle Mayor 100', NULL, 'Madrid', '28001', 'Madrid', '910000100', 'ES', 'B12345678', '1', 'TRF', 'EUR', 'pedidos@propecuaria.example');

-- "ERM" is the warehouse that the intranet window falls back to and sells internet orders from.
INSERT INTO Armazens (Armazem, Descricao, Morada, Localidade, Cp, CpLocalidade, Pais) VALUES
('A1', 'Armazém Central', 'Rua Central 1', 'Lisboa', '1000-001', 'Lisboa', 'PT'),
('ICP', 'Armazém ICP', 'Parque Logístico ICP, Lote 5', 'Azambuja', '2050-001', 'Azambuja', 'PT'),
('LJ01', 'Loja Lisboa', 'Rua Augusta 100', 'Lisboa', '1100-053', 'Lisboa', 'PT'),
('LJ02', 'Loja Porto', 'Rua de Santa Catarina 200', 'Porto', '4000-442', 'Porto', 'PT'),
('ERM', 'Armazém E-commerce', 'Rua Central 1', 'Lisboa', '1000-001', 'Lisboa', 'PT');

INSERT INTO MoradasAlternativas (TipoEntidade, Entidade, MoradaAlternativa, Morada, Morada2, Localidade, Cp, CpLocalidade, Pais, CodigoLocal, CDU_EmailLoja) VALUES
('C', '4', 'LJ01', 'Rua Augusta 100', NULL, 'Lisboa', '1100-053', 'Lisboa', 'PT', 'LISBOA', 'lisboa@shop.example'),
('C', '4', 'LJ02', 'Rua de Santa Catarina 200', NULL, 'Porto', '4000-442', 'Porto', 'PT', 'PORTO', 'porto@shop.example');

-- Document types (TipoDocumento: 2 order, 3 stock/transport, 4 invoice) and their "A" series of this year
INSERT INTO DocumentosCompra (Documento, Descricao, TipoDocumento, PagarReceber, TipoDocSTK, LigaStocks) VALUES
('VFA', 'Fatura fornecedor', 4, 'P', 'E', 1),
('VNC', 'Nota de crédito fornecedor', 4, 'R', 'S', 1),
('ECF', 'Encomenda a fornecedor', 2, 'P', NULL, 0);

INSERT INTO DocumentosInternos (Documento, Descricao, TipoDocumento, PagarReceber, TipoDocSTK) VALUES
('DI', 'Documento interno', 1, NULL, NULL);

INSERT INTO DocumentosStk (Documento, Descricao, TipoDocumento) VALUES
('TRA', 'Transferência', 3);

INSERT INTO DocumentosVenda (Documento, Descricao, TipoDocumento) VALUES
('FA', 'Fatura', 4),
('GR', 'Guia de remessa', 3),
('ECL', 'Encomenda cliente', 2),
('GT', 'Guia de transporte', 3);

INSERT INTO SeriesCompras (TipoDoc, Serie, Descricao, DataInicial, DataFinal, SerieInactiva, SeriePorDefeito, Numerador) VALUES
('VFA', 'A', 'Série A', MAKEDATE(YEAR(CURDATE()), 1), MAKEDATE(YEAR(CURDATE()) + 1, 1) - INTERVAL 1 SECOND, 0, 1, 0),
('VNC', 'A', 'Série A', MAKEDATE(YEAR(CURDATE()), 1), MAKEDATE(YEAR(CURDATE()) + 1, 1) - INTERVAL 1 SECOND, 0, 1, 0),
('ECF', 'A', 'Série A', MAKEDATE(YEAR(CURDATE()), 1), MAKEDATE(YEAR(CURDATE()) + 1, 1) - INTERVAL 1 SECOND, 0, 1, 1);

INSERT INTO SeriesInternos (TipoDoc, Serie, Descricao, DataInicial, DataFinal, SerieInactiva, SeriePorDefeito, Numerador) VALUES
('DI', 'A', 'Série A', MAKEDATE(YEAR(CURDATE()), 1), MAKEDATE(YEAR(CURDATE()) + 1, 1) - INTERVAL 1 SECOND, 0, 1, 0);

INSERT INTO SeriesStocks (TipoDoc, Serie, Descricao, DataInicial, DataFinal, SerieInactiva, SeriePorDefeito, Numerador) VALUES
('TRA', 'A', 'Série A', MAKEDATE(YEAR(CURDATE()), 1), MAKEDATE(YEAR(CURDATE()) + 1, 1) - INTERVAL 1 SECOND, 0, 1, 0);

INSERT INTO SeriesVendas (TipoDoc, Serie, Descricao, DataInicial, DataFinal, SerieInactiva, SeriePorDefeito, Numerador) VALUES
('FA', 'A', 'Série A', MAKEDATE(YEAR(CURDATE()), 1), MAKEDATE(YEAR(CURDATE()) + 1, 1) - INTERVAL 1 SECOND, 0, 1, 0),
('GR', 'A', 'Série A', MAKEDATE(YEAR(CURDATE()), 1), MAKEDATE(YEAR(CURDATE()) + 1, 1) - INTERVAL 1 SECOND, 0, 1, 0),
('ECL', 'A', 'Série A', MAKEDATE(YEAR(CURDATE()), 1), MAKEDATE(YEAR(CURDATE()) + 1, 1) - INTERVAL 1 SECOND, 0, 1, 1),
('GT', 'A', 'Série A', MAKEDATE(YEAR(CURDATE()), 1), MAKEDATE(YEAR(CURDATE()) + 1, 1) - INTERVAL 1 SECOND, 0, 1, 0);

-- The open supplier order ECF A/1 of supplier "1" (the ICP reception file refers to it by its Id)
INSERT INTO CabecCompras (Id, Filial, TipoDoc, Serie, NumDoc, DataDoc, DataIntroducao, TipoEntidade, Entidade, Nome, Morada, Localidade, CodigoPostal, LocalidadeCodigoPostal, Pais, NumContribuinte, CondPag, ModoPag, Moeda, Observacoes, TotalMerc, TotalDesc, TotalIva, TotalDocumento) VALUES
('11111111-2222-3333-4444-555555555555', '000', 'ECF', 'A', 1, CURDATE(), CURDATE(), 'F', '1', 'Orniex', 'Avenida do Comércio 1', 'Braga', '4700-001', 'Braga', 'PT', '502222222', '1', 'TRF', 'EUR', 'Encomenda de reposição', 214, 0, 49.22, 263.22);

INSERT INTO LinhasCompras (Id, IdCabecCompras, NumLinha, TipoLinha, Artigo, Descricao, Quantidade, QuantSatisfeita, Unidade, PrecUnit, Desconto1, CodIva, TaxaIva, Armazem, Localizacao, TotalIliquido, TotalDesc, TotalIva, PrecoLiquido) VALUES
('11111111-2222-3333-4444-000000000001', '11111111-2222-3333-4444-555555555555', 1, 'Artigo', 'A001', 'Ração Cão Adulto 10kg', 10, 0, 'UN', 18.5, 0, '23', 23, 'A1', 'A1', 185, 0, 42.55, 185),
('11111111-2222-3333-4444-000000000002', '11111111-2222-3333-4444-555555555555', 2, 'Artigo', 'A002', 'Ração Gato 2kg', 5, 0, 'UN', 5.8, 0, '23', 23, 'A1', 'A1', 29, 0, 6.67, 29);

-- A sales order from the shop (ECL A/1 of customer C001), listed in the orders tab once it has a shop order id
INSERT INTO CabecDoc (Id, Filial, TipoDoc, Serie, NumDoc, Documento, Data, TipoEntidade, Entidade, Nome, Morada, Morada2, Localidade, CodigoPostal, LocalidadeCodigoPostal, Pais, NumContribuinte, NomeFac, MoradaFac, LocalidadeFac, CodigoPostalFac, LocalidadeCodigoPostalFac, PaisFac, NumContribuinteFac, CondPag, ModoPag, Moeda, Observacoes, TotalMerc, TotalDesc, TotalIva, TotalDocumento) VALUES
('0d000000-0000-0000-0000-000000000001', '000', 'ECL', 'A', 1, 'ECL A/1', CURDATE(), 'C', 'C001', 'Maria Silva', 'Rua das Flores 10', '2º Esq.', 'Lisboa', '1200-192', 'Lisboa', 'PT', '123456789', 'Maria Silva', 'Rua das Flores 10', 'Lisboa', '1200-192', 'Lisboa', 'PT', '123456789', '1', 'NUM', 'EUR', 'Encomenda da loja online', 29.9, 0, 6.88, 36.78);

INSERT INTO LinhasDoc (Id, IdCabecDoc, NumLinha, TipoLinha, Artigo, Descricao, Quantidade, Unidade, PrecUnit, Desconto1, CodIva, TaxaIva, Armazem, Localizacao, TotalIliquido, TotalDesc, TotalIva, PrecoLiquido) VALUES
('0d000000-0000-0000-0000-000000000101', '0d000000-0000-0000-0000-000000000001', 1, 'Artigo', 'A001', 'Ração Cão Adulto 10kg', 1, 'UN', 29.9, 0, '23', 23, 'A1', 'A1', 29.9, 0, 6.88, 29.9);
