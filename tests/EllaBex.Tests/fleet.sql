-- Cars, agents, types and branches that the report tests read; March 2030 is theirs alone.
INSERT INTO States VALUES ('TS1', 'Test State');
INSERT INTO Sites VALUES ('T1', 'Test North', 'TS1'), ('T2', 'Test South', 'TS1');
INSERT INTO Agents (Id, Name) VALUES (101, 'Test Agent A'), (102, 'Test Agent B');
INSERT INTO CarTypes (Id, Name) VALUES (201, 'Test Truck'), (202, 'Test Van'), (203, 'Test Pickup');
INSERT INTO Cars VALUES ('T111', 'T111 Test', 201, 101), ('T222', 'T222 Test', 202, 102), ('T333', 'T333 Test', 203, 101);
INSERT INTO ParkingLogs (LicenseNumber, SiteCode, Status, LogTime) VALUES
    ('T111', 'T1', 0, '2030-03-01 08:00'), ('T111', 'T1', 1, '2030-03-01 10:00'),
    ('T222', 'T2', 0, '2030-03-01 09:00'), ('T222', 'T2', 1, '2030-03-01 09:30'),
    ('T333', 'T1', 0, '2030-03-01 12:00'), ('T333', 'T1', 1, '2030-03-01 12:45'),
    ('T333', 'T1', 0, '2030-03-02 23:00'), ('T333', 'T1', 2, '2030-03-03 01:00'),
    ('T222', 'T1', 0, '2030-03-05 07:00');
