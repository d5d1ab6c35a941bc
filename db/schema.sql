-- The CarServer database on PostgreSQL. Names are unquoted, so they fold to lower case, as the
-- T-SQL that the SQL Server stand-in passes on does once its brackets are gone. Each stored
-- procedure that the pages call is a function taking the pages' parameter names (without @) and
-- User_Id; a parameter left out, null or empty means no filter. End dates include their whole day.

CREATE TABLE MLevels (
    Id integer PRIMARY KEY,
    Name varchar(50) NOT NULL
);

CREATE TABLE MUsers (
    Id serial PRIMARY KEY,
    Code varchar(20),
    UserName varchar(50) NOT NULL UNIQUE,
    Password varchar(100) NOT NULL,
    Email varchar(100),
    Name varchar(100),
    LastName varchar(100),
    Level integer NOT NULL REFERENCES MLevels (Id),
    Display varchar(200)
);

CREATE TABLE UserLogins (
    Id serial PRIMARY KEY,
    UserId integer NOT NULL REFERENCES MUsers (Id),
    SessionId varchar(100),
    IpAddress varchar(50),
    LoginTime timestamp NOT NULL
);

CREATE TABLE Agents (
    Id serial PRIMARY KEY,
    Name varchar(100) NOT NULL
);

CREATE TABLE CarTypes (
    Id serial PRIMARY KEY,
    Name varchar(100) NOT NULL
);

CREATE TABLE States (
    Code varchar(10) PRIMARY KEY,
    Name varchar(100) NOT NULL
);

CREATE TABLE Sites (
    Code varchar(10) PRIMARY KEY,
    Name varchar(100) NOT NULL,
    StateCode varchar(10) REFERENCES States (Code)
);

CREATE TABLE Cars (
    LicenseNumber varchar(20) PRIMARY KEY,
    FullLicense varchar(100) NOT NULL,
    CarTypeId integer REFERENCES CarTypes (Id),
    AgentId integer REFERENCES Agents (Id)
);

-- Status: 0 in, 1 out, 2 other.
CREATE TABLE ParkingLogs (
    Id serial PRIMARY KEY,
    LicenseNumber varchar(20) NOT NULL REFERENCES Cars (LicenseNumber),
    SiteCode varchar(10) NOT NULL REFERENCES Sites (Code),
    Status integer NOT NULL,
    LogTime timestamp NOT NULL
);

CREATE VIEW View_UserInfo AS
SELECT u.Code AS User_Code, u.UserName, u.Name AS User_Name, u.LastName,
       u.Level AS Level_Code, l.Name AS Level_Name,
       NULL::varchar AS Branch_Code, NULL::varchar AS Branch_Desc, NULL::varchar AS District,
       (SELECT g.IpAddress FROM UserLogins g WHERE g.UserId = u.Id ORDER BY g.LoginTime DESC LIMIT 1) AS IpAddress
FROM MUsers u JOIN MLevels l ON l.Id = u.Level;

-- Each log row with its car, type, agent and branch, for the reports.
CREATE VIEW View_ParkingLog AS
SELECT g.Id, g.LogTime, g.Status,
       CASE g.Status WHEN 0 THEN 'In' WHEN 1 THEN 'Out' ELSE 'Other' END AS Status_Name,
       c.LicenseNumber, c.FullLicense, c.CarTypeId, t.Name AS CarType_Name, c.AgentId, a.Name AS Agent_Name,
       s.Code AS Branch_Code, s.Name AS Branch_Name
FROM ParkingLogs g
JOIN Cars c ON c.LicenseNumber = g.LicenseNumber
LEFT JOIN CarTypes t ON t.Id = c.CarTypeId
LEFT JOIN Agents a ON a.Id = c.AgentId
JOIN Sites s ON s.Code = g.SiteCode;

-- Each entry paired with the car's next exit at the same site: one visit.
CREATE VIEW View_CarVisits AS
SELECT v.*, round(extract(epoch FROM v.ExitTime - v.EntryTime) / 60)::integer AS Minutes
FROM (SELECT p.LicenseNumber, p.FullLicense, p.CarTypeId, p.CarType_Name, p.AgentId, p.Agent_Name,
             p.Branch_Code, p.Branch_Name, p.LogTime AS EntryTime,
             (SELECT min(o.LogTime) FROM ParkingLogs o
              WHERE o.LicenseNumber = p.LicenseNumber AND o.SiteCode = p.Branch_Code
                AND o.Status = 1 AND o.LogTime >= p.LogTime) AS ExitTime
      FROM View_ParkingLog p WHERE p.Status = 0) v
WHERE v.ExitTime IS NOT NULL;

-- True when the comma list is empty or holds the value.
CREATE FUNCTION InList(list text, val text) RETURNS boolean LANGUAGE sql IMMUTABLE AS $$
    SELECT coalesce(list, '') = '' OR val = ANY (string_to_array(list, ','))
$$;

-- True when the time falls between the start and the whole end day; a missing bound is no bound.
CREATE FUNCTION InPeriod(val timestamp, start_date timestamp, end_date timestamp) RETURNS boolean LANGUAGE sql IMMUTABLE AS $$
    SELECT (start_date IS NULL OR val >= start_date) AND (end_date IS NULL OR val < end_date::date + 1)
$$;

CREATE FUNCTION SP_GetParkingLog(Start_Date timestamp DEFAULT NULL, End_Date timestamp DEFAULT NULL,
    LicenseNumber text DEFAULT NULL, CarTyps text DEFAULT NULL, AgentCodes text DEFAULT NULL,
    BrachCodes text DEFAULT NULL, Status text DEFAULT NULL, User_Id integer DEFAULT NULL)
RETURNS SETOF View_ParkingLog LANGUAGE sql STABLE AS $$
    SELECT p.* FROM View_ParkingLog p
    WHERE InPeriod(p.LogTime, $1, $2)
      AND p.LicenseNumber LIKE '%' || coalesce($3, '') || '%'
      AND InList($4, p.CarTypeId::text) AND InList($5, p.AgentId::text)
      AND InList($6, p.Branch_Code) AND InList($7, p.Status::text)
    ORDER BY p.LogTime, p.Id
$$;

CREATE FUNCTION SP_GetCarParkTracking(Start_Date timestamp DEFAULT NULL, End_Date timestamp DEFAULT NULL,
    LicenseDigit text DEFAULT NULL, CarTyps text DEFAULT NULL, AgentCodes text DEFAULT NULL,
    BrachCodes text DEFAULT NULL, User_Id integer DEFAULT NULL)
RETURNS SETOF View_ParkingLog LANGUAGE sql STABLE AS $$
    SELECT p.* FROM View_ParkingLog p
    WHERE InPeriod(p.LogTime, $1, $2)
      AND InList($3, p.LicenseNumber) AND InList($4, p.CarTypeId::text)
      AND InList($5, p.AgentId::text) AND InList($6, p.Branch_Code)
    ORDER BY p.LicenseNumber, p.LogTime, p.Id
$$;

CREATE FUNCTION sp_GetCarParkCount(Start_Date timestamp DEFAULT NULL, End_Date timestamp DEFAULT NULL,
    CarTyps text DEFAULT NULL, AgentCodes text DEFAULT NULL, BrachCodes text DEFAULT NULL,
    User_Id integer DEFAULT NULL)
RETURNS TABLE (Branch_Code varchar, Branch_Name varchar, Entries integer) LANGUAGE sql STABLE AS $$
    SELECT s.Code, s.Name,
           (SELECT count(*)::integer FROM View_ParkingLog p
            WHERE p.Branch_Code = s.Code AND p.Status = 0
              AND InPeriod(p.LogTime, $1, $2)
              AND InList($3, p.CarTypeId::text) AND InList($4, p.AgentId::text))
    FROM Sites s WHERE InList($5, s.Code)
    ORDER BY s.Code
$$;

CREATE FUNCTION Sp_GetCarParkTimUse(Start_Date timestamp DEFAULT NULL, End_Date timestamp DEFAULT NULL,
    BrachCodes text DEFAULT NULL, MaxFlag text DEFAULT 'Y', RowConut integer DEFAULT 10,
    AgentCodes text DEFAULT NULL, CarTyps text DEFAULT NULL, User_Id integer DEFAULT NULL)
RETURNS SETOF View_CarVisits LANGUAGE sql STABLE AS $$
    SELECT v.* FROM View_CarVisits v
    WHERE InPeriod(v.EntryTime, $1, $2)
      AND InList($3, v.Branch_Code) AND InList($6, v.AgentId::text) AND InList($7, v.CarTypeId::text)
    ORDER BY CASE WHEN $4 = 'Y' THEN -v.Minutes ELSE v.Minutes END, v.EntryTime
    LIMIT $5
$$;

CREATE FUNCTION Sp_GetCarParkTimUseCompare(Start_Date timestamp DEFAULT NULL, End_Date timestamp DEFAULT NULL,
    BrachCodes text DEFAULT NULL, MaxFlag text DEFAULT 'Y', User_Id integer DEFAULT NULL)
RETURNS SETOF View_CarVisits LANGUAGE sql STABLE AS $$
    SELECT DISTINCT ON (v.Branch_Code) v.* FROM View_CarVisits v
    WHERE InPeriod(v.EntryTime, $1, $2)
      AND InList($3, v.Branch_Code)
    ORDER BY v.Branch_Code, CASE WHEN $4 = 'Y' THEN -v.Minutes ELSE v.Minutes END, v.EntryTime
$$;

CREATE FUNCTION Sp_GetUserLogin(Start_Date timestamp DEFAULT NULL, End_Date timestamp DEFAULT NULL,
    User_Id integer DEFAULT NULL)
RETURNS TABLE (User_Code varchar, UserName varchar, Display varchar, SessionId varchar, IpAddress varchar, LoginTime timestamp)
LANGUAGE sql STABLE AS $$
    SELECT u.Code, u.UserName, u.Display, g.SessionId, g.IpAddress, g.LoginTime
    FROM UserLogins g JOIN MUsers u ON u.Id = g.UserId
    WHERE InPeriod(g.LoginTime, $1, $2)
    ORDER BY g.LoginTime
$$;

INSERT INTO MLevels (Id, Name) VALUES (1, 'Administrator'), (2, 'User');

INSERT INTO MUsers (Code, UserName, Password, Email, Name, LastName, Level, Display)
VALUES ('A001', 'admin', 'Ella#2026', 'admin@ellabex.example', 'System', 'Administrator', 1, 'System Administrator');
