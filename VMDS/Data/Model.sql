-- SQLite schema of ModelContainer (Model.ssdl): sqlite3 vmds.db < Model.sql
CREATE TABLE ClientPCs (Id INTEGER PRIMARY KEY AUTOINCREMENT, IP nvarchar, Name nvarchar);
CREATE TABLE Subjects (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name nvarchar);
CREATE TABLE OSs (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name nvarchar, Version int NOT NULL);
CREATE TABLE VMs (Id INTEGER PRIMARY KEY AUTOINCREMENT, SubjectId int, Name nvarchar, Description nvarchar,
    Version int NOT NULL, OSId int, CreatedBy nvarchar, Date datetime NOT NULL);
CREATE TABLE Tasks (Id INTEGER PRIMARY KEY AUTOINCREMENT, ClientPCId int NOT NULL, VMId int NOT NULL, CreatedBy nvarchar,
    Completed bit NOT NULL, ExpDate datetime, IsManual bit NOT NULL, State_Value int NOT NULL, Priority_Value int NOT NULL);
CREATE TABLE ScreenShots (Id INTEGER PRIMARY KEY AUTOINCREMENT, VMId int NOT NULL, FileName nvarchar);
CREATE TABLE PcHDDstateLogs (Id INTEGER PRIMARY KEY AUTOINCREMENT, MbFreeSpace nvarchar, ClientPCId int NOT NULL, Date nvarchar);
CREATE TABLE PcNetSpeedLogs (Id INTEGER PRIMARY KEY AUTOINCREMENT, ClientPCId int NOT NULL, KbPerSec nvarchar, Date nvarchar);
