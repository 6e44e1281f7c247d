-- Stand-in for the Access databases: the tables and columns that the two converters read.
-- Make an input database with: sqlite3 input.db < stubs/OleDb/schema.sql

CREATE TABLE betriebsanweisungen (
    newid TEXT PRIMARY KEY,
    titel TEXT,
    untertitel TEXT,
    betriebsanweisungnr TEXT,
    betrieb TEXT,
    baustelle TEXT,
    piktogramme INTEGER,
    ghspiktogramm1 TEXT,
    ghspiktogramm2 TEXT,
    ghspiktogramm3 TEXT,
    ghspiktogramm4 TEXT,
    ghspiktogramm5 TEXT,
    ghspiktogramm6 TEXT
);

CREATE TABLE betrantexte (
    betrannewid TEXT,
    betranblock TEXT,
    newnr TEXT,
    gruppe TEXT,
    param1 TEXT,
    param2 TEXT,
    param3 TEXT,
    param4 TEXT,
    param5 TEXT,
    newline BIT,
    sort INTEGER
);

CREATE TABLE UserBetranFreiTexte (
    newid TEXT PRIMARY KEY,
    Text TEXT
);

CREATE TABLE gvzbetriebe (
    id INTEGER PRIMARY KEY,
    bezeichnung TEXT
);

CREATE TABLE gvzarbeitsbereiche (
    id INTEGER PRIMARY KEY,
    betriebid INTEGER,
    bezeichnung TEXT
);

CREATE TABLE gvzstoffe (
    id INTEGER PRIMARY KEY,
    arbeitsbereichid INTEGER,
    bezeichnung TEXT,
    mengenbereich TEXT,
    gisbaunr TEXT,
    wgk TEXT,
    abfallschluessel TEXT,
    ggvse TEXT,
    sicherheitsdatenblatt TEXT,
    lagerklasse TEXT,
    giscode TEXT,
    be_betrieb TEXT,
    be_betrannr TEXT,
    be_baustelle TEXT,
    be_augenschutz TEXT,
    be_handschutz TEXT,
    be_atemschutz TEXT,
    be_koerperschutz TEXT,
    be_hautschutz TEXT,
    be_arzt TEXT,
    be_unfall TEXT,
    be_ersthelfer TEXT,
    be_entsorgung TEXT,
    be_entsorgungx TEXT,
    ghs_piktogramm1 TEXT,
    ghs_piktogramm2 TEXT,
    ghs_piktogramm3 TEXT,
    ghs_piktogramm4 TEXT,
    ghs_piktogramm5 TEXT,
    ghs_hsaetze TEXT,
    ghs_psaetze TEXT,
    ghs_signalwort TEXT,
    ghs_sonstigeeinstufung TEXT
);

CREATE TABLE gvzdokumente (
    id INTEGER PRIMARY KEY,
    stoffid INTEGER,
    path TEXT,
    filename TEXT,
    remarks TEXT
);
