CREATE TABLE Accounts (accountId INTEGER PRIMARY KEY, accountName TEXT, languageId INTEGER, timeZone INTEGER, trial INTEGER, companyName TEXT, status INTEGER, timeAttendance INTEGER, sso INTEGER);
CREATE TABLE Identifier (userName TEXT PRIMARY KEY, password TEXT, accountId INTEGER, userId INTEGER);
CREATE TABLE ResetCode (userName TEXT PRIMARY KEY, code INTEGER, validTo TEXT);
CREATE TABLE Token (id TEXT PRIMARY KEY, bl INTEGER);
