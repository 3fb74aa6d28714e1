-- Sample Pohoda database (stand-in for the Access .mdb), for the OleDb stand-in: sqlite3 pohoda.db < pohoda.sql
-- Columns stand at the positions ImportProcess reads; BIT columns are Access Yes/No (true = -1).
CREATE TABLE sAnalytika (ID INTEGER PRIMARY KEY, Poradi INTEGER, Poznamka TEXT, RelAgID INTEGER, IDS TEXT, SText TEXT);
INSERT INTO sAnalytika VALUES (1, 1, '', 3, '3Fv', 'Prodej zboží');
INSERT INTO sAnalytika VALUES (2, 2, '', 3, '3Fs', 'Prodej služeb');

CREATE TABLE sDPH (ID INTEGER PRIMARY KEY, Poradi INTEGER, Poznamka TEXT, Naklad BIT, IDS TEXT, SText TEXT, RelTypDPH INTEGER, Zkratka TEXT, Aktivni BIT);
INSERT INTO sDPH VALUES (1, 1, '', 0, 'UD', 'Plnění s místem plnění v tuzemsku', 1, 'UD', -1);
INSERT INTO sDPH VALUES (2, 2, '', 0, 'UDdp', 'Přenesení daňové povinnosti', 2, 'UDdp', -1);
INSERT INTO sDPH VALUES (3, 3, '', -1, 'PD', 'Přijaté plnění v tuzemsku', 1, 'PD', 0);

CREATE TABLE sPlatidla (ID INTEGER PRIMARY KEY, Nazev TEXT, IDS TEXT, Vychozi BIT);
INSERT INTO sPlatidla VALUES (1, 'Euro', 'EUR', 0);
INSERT INTO sPlatidla VALUES (2, 'Koruna česká', 'CZK', -1);
