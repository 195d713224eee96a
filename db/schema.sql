-- Ranking tables the game's SQL reads and writes (run in the database attached as melvolor_ranking).
-- TOBATSU1: every cleared run. TOBATSURANK: one best time per device id and mission (the game deletes, then inserts).
-- time is sent as 'F4' text and sorted as a number; date is sent as 'yyyy/MM/dd HH:mm:ss'.
CREATE TABLE IF NOT EXISTS TOBATSU1 (
	name TEXT,
	time REAL,
	id TEXT,
	date DATETIME,
	mission TEXT
);
CREATE TABLE IF NOT EXISTS TOBATSURANK (
	name TEXT,
	time REAL,
	id TEXT,
	date DATETIME,
	mission TEXT
);
