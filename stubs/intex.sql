-- Stand-in for the ERP's Oracle database that the report service reads: the six tables that the
-- query and report SQL name, with just the columns it uses, and the two Oracle functions it calls
-- that PostgreSQL lacks. No rows: each test or run inserts its own.
SET client_min_messages = warning;
DROP TABLE IF EXISTS WBBEW, LAGPL, WBBST, WBFEHL, TXTIND, TXTKON;

CREATE TABLE WBBEW (
    WBEWMANDANT varchar, WBEWJJJJ varchar, WBEWBELEG varchar, WBEWLFDNR varchar,
    WBEWDPART varchar, WBEWART varchar, WBEWFARBE varchar, WBEWVAR varchar,
    WBEWAUFKRS varchar, WBEWAUFLFD varchar, WBEWAUFPOS varchar,
    WBEWLO varchar, WBEWLB varchar, WBEWLP varchar, WBEWWAKZ varchar, WBEWBS varchar,
    WBEWFC varchar, WBEWBUCHDAT varchar);
CREATE TABLE LAGPL (LPMANDANT varchar, LPLO varchar, LPLB varchar, LPPLATZ varchar, LPLBKZ varchar);
CREATE TABLE WBBST (WBBMANDANT varchar, WBBRWKRS varchar, WBBRWLFD varchar, WBBPOS varchar, WBBDPART varchar);
CREATE TABLE WBFEHL (WBFMANDANT varchar, WBFRWKRS varchar, WBFRWLFD varchar, WBFRWPOS varchar,
    WBFVERSION varchar, WBFFSCHL varchar);
CREATE TABLE TXTIND (TXTIMANDANT varchar, TXTISIND varchar, TXTIPIND varchar);
CREATE TABLE TXTKON (TXTKMANDANT varchar, TXTKPIND varchar, TXTKTEXT varchar);

CREATE OR REPLACE FUNCTION TO_NUMBER(text) RETURNS numeric
    AS 'SELECT $1::numeric' LANGUAGE sql IMMUTABLE;

-- Strict: the first value starts the result, the values after it are joined with ','.
CREATE OR REPLACE FUNCTION STRAGG_STEP(text, text) RETURNS text
    AS 'SELECT $1 || '','' || $2' LANGUAGE sql IMMUTABLE STRICT;
CREATE OR REPLACE AGGREGATE STRAGG(text) (SFUNC = STRAGG_STEP, STYPE = text);
