-- The belvaro database that AlSend reads and writes through belvaroDataSet's table adapters.
-- Names are unquoted, so PostgreSQL folds them to lower case; a DataRow finds its column
-- by name in any case ("ID", "Alu", "x").

-- A screen resolution, keyed "width*height" (for example "1366*768").
CREATE TABLE ScreenClass (
    ID serial PRIMARY KEY,
    Class varchar(20) NOT NULL UNIQUE
);

-- The 26 click positions of a resolution; in ID order they are the positions that timer2
-- uses by index 0 to 25.
CREATE TABLE ScreenAbs (
    ID serial PRIMARY KEY,
    ClassID integer NOT NULL REFERENCES ScreenClass (ID),
    x integer NOT NULL,
    y integer NOT NULL
);

-- The marketplace account; the form logs in with the first row in EmpID order.
CREATE TABLE employee (
    EmpID serial PRIMARY KEY,
    Alu varchar(50) NOT NULL,
    Alp varchar(50) NOT NULL
);

-- The listings to post; Sent is set once the site has accepted one.
CREATE TABLE AlSendTmp (
    ID serial PRIMARY KEY,
    mtitle text NOT NULL DEFAULT '',
    keyvalue text NOT NULL DEFAULT '',
    danjia numeric(12, 2) NOT NULL DEFAULT 0,
    pic1 text NOT NULL DEFAULT '',
    pic2 text NOT NULL DEFAULT '',
    pic3 text NOT NULL DEFAULT '',
    pingpai text NOT NULL DEFAULT '',
    xinghao text NOT NULL DEFAULT '',
    leixing text NOT NULL DEFAULT '',
    swcl text NOT NULL DEFAULT '',
    wlydgj text NOT NULL DEFAULT '',
    bieming text NOT NULL DEFAULT '',
    yt text NOT NULL DEFAULT '',
    smcs text NOT NULL DEFAULT '',
    smcd text NOT NULL DEFAULT '',
    skcc text NOT NULL DEFAULT '',
    zdrld text NOT NULL DEFAULT '',
    zhongl text NOT NULL DEFAULT '',
    gonglv text NOT NULL DEFAULT '',
    mcontent text NOT NULL DEFAULT '',
    Sent boolean NOT NULL DEFAULT false
);

-- The listings not yet sent.
CREATE VIEW v_AlSendTmp AS
    SELECT * FROM AlSendTmp WHERE NOT Sent;
