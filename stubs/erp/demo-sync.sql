-- Stands in for the ERP's synchronisation state with the shop: rows already in WordPress (ids in the shop stand-in),
-- so that each tab of the WordPress window lists one. Needs the user fields and TDU_SyncWordpress that
-- IntegrationService.Initialize creates; applied by "load-company.sh --sync".
UPDATE Familias SET CDU_ExportaWordpress = 1, CDU_IDWordpress = '11' WHERE Familia = 'F01';
UPDATE SubFamilias SET CDU_ExportaWordpress = 1, CDU_IDWordpress = '12' WHERE Familia = 'F01' AND SubFamilia = 'S01';
UPDATE Marcas SET CDU_ExportaWordpress = 1, CDU_IDWordpress = '21' WHERE Marca = 'M01';
UPDATE Artigo SET CDU_ExportaWordpress = 1, CDU_IDWordpress = '31' WHERE Artigo = 'A001';
UPDATE Clientes SET CDU_ExportaWordpress = 1, CDU_IDWordpress = '41', CDU_PasswordWordpress = 'DEMO2024' WHERE Cliente = 'C001';
UPDATE CabecDoc SET CDU_IDWordpress = '1001' WHERE Id = '0d000000-0000-0000-0000-000000000001';

DELETE FROM TDU_SyncWordpress WHERE (CDU_Tabela = 'Artigo' AND CDU_Codigo = 'A001') OR (CDU_Tabela = 'Clientes' AND CDU_Codigo = 'C001');
INSERT INTO TDU_SyncWordpress (CDU_Tabela, CDU_Codigo, CDU_VersaoUltAct)
SELECT 'Artigo', Artigo, CONCAT('0x', LPAD(HEX(VersaoUltAct), 16, '0')) FROM Artigo WHERE Artigo = 'A001';
INSERT INTO TDU_SyncWordpress (CDU_Tabela, CDU_Codigo, CDU_VersaoUltAct)
SELECT 'Clientes', Cliente, CONCAT('0x', LPAD(HEX(VersaoUltAct), 16, '0')) FROM Clientes WHERE Cliente = 'C001';
