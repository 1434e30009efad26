-- The old-schema copy of data/Colposcopy.sql that the upgrade tests (ManualUpgradeTests, OldDbFixture) start from:
-- the Colposcopy database as it was before the 7.0 upgrade, with a few rows in it.
CREATE DATABASE Colposcopy COLLATE Thai_CI_AS
GO
USE Colposcopy
GO
CREATE TABLE Physician (
    Physician_ID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_Physician PRIMARY KEY,
    Initial char(10) NULL,
    FirstName nvarchar(100) NULL,
    LastName nvarchar(100) NULL,
    PositionDes nvarchar(100) NULL,
    Login nvarchar(50) NULL,
    Password nvarchar(50) NULL,
    AuthorizeCode nvarchar(50) NULL,
    HomeAddr nvarchar(255) NULL,
    HomeTel nvarchar(50) NULL,
    MobileTel nvarchar(50) NULL,
    OfficeTel nvarchar(50) NULL,
    Email nvarchar(100) NULL,
    bAdmin bit NOT NULL DEFAULT 0,
    bHideProcess bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE Patient (
    Patient_ID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_Patient PRIMARY KEY,
    Initial nvarchar(30) NULL,
    FirstName nvarchar(100) NOT NULL,
    LastName varchar(100) NOT NULL,
    Sex char(10) NULL,
    BirthDate datetime NULL,
    HN varchar(20) NULL,
    IdCard nvarchar(20) NULL
)
GO
CREATE UNIQUE INDEX IX_Patient ON Patient (FirstName, LastName)
GO
-- A patient in a physician's account.
CREATE TABLE PatientLog (
    PatientLog_ID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_PatientLog PRIMARY KEY,
    Physician_ID int NOT NULL CONSTRAINT FK_PatientLog_Physician REFERENCES Physician (Physician_ID),
    Patient_ID int NOT NULL CONSTRAINT FK_PatientLog_Patient REFERENCES Patient (Patient_ID),
    bEnableAuthCode bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE Status (
    Status_id int IDENTITY(1,1) NOT NULL CONSTRAINT PK_Status PRIMARY KEY,
    StatusDes nvarchar(50) NULL
)
GO
INSERT INTO Status (StatusDes) VALUES (N'Waiting')
INSERT INTO Status (StatusDes) VALUES (N'Contacted')
INSERT INTO Status (StatusDes) VALUES (N'Done')
INSERT INTO Status (StatusDes) VALUES (N'Cancelled')
GO
CREATE TABLE ReminderLog (
    ReminderLog_ID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_ReminderLog PRIMARY KEY,
    Patient_ID int NOT NULL CONSTRAINT FK_ReminderLog_Patient REFERENCES Patient (Patient_ID),
    Physician_ID int NULL,
    Note nvarchar(255) NULL,
    NoteDateTime datetime NULL,
    DueDateTime datetime NULL,
    Status_ID int NULL CONSTRAINT FK_ReminderLog_Status REFERENCES Status (Status_id)
)
GO
-- Station: organisation (hospital), site (branch) and unit.
CREATE TABLE InstallOrganize (
    InstallOrganize_id int IDENTITY(1,1) NOT NULL CONSTRAINT PK_InstallOrganize PRIMARY KEY,
    OrganizeName nvarchar(255) NULL,
    Addr nvarchar(255) NULL,
    ReportLine1 nvarchar(255) NULL,
    ReportLine2 nvarchar(255) NULL,
    Logo varbinary(max) NULL,
    Version nvarchar(50) NULL
)
GO
CREATE TABLE InstallSite (
    InstallSite_id int IDENTITY(1,1) NOT NULL CONSTRAINT PK_InstallSite PRIMARY KEY,
    SiteName nvarchar(255) NULL,
    SiteAddr nvarchar(255) NULL
)
GO
CREATE TABLE InstallUnit (
    InstallUnit_id int IDENTITY(1,1) NOT NULL CONSTRAINT PK_InstallUnit PRIMARY KEY,
    UnitName varchar(100) NULL,
    Location nvarchar(255) NULL,
    InstallOrganize_id int NULL CONSTRAINT FK_InstallUnit_InstallOrganize REFERENCES InstallOrganize (InstallOrganize_id),
    InstallSite_id int NULL CONSTRAINT FK_InstallUnit_InstallSite REFERENCES InstallSite (InstallSite_id)
)
GO
INSERT INTO InstallOrganize (OrganizeName, Addr, ReportLine1, ReportLine2) VALUES (N'Hospital', N'', N'', N'')
INSERT INTO InstallSite (SiteName, SiteAddr) VALUES (N'Main site', N'')
INSERT INTO InstallUnit (UnitName, Location, InstallOrganize_id, InstallSite_id) VALUES (N'Colposcopy 1', N'', 1, 1)
GO
-- Master lists.
CREATE TABLE Margin (Margin_id int IDENTITY(1,1) NOT NULL CONSTRAINT PK_Margin PRIMARY KEY, Des nvarchar(255) NULL)
CREATE TABLE Colour (Colour_id int IDENTITY(1,1) NOT NULL CONSTRAINT PK_Colour PRIMARY KEY, Des nvarchar(255) NULL)
CREATE TABLE Vessels (Vessels_id int IDENTITY(1,1) NOT NULL CONSTRAINT PK_Vessels PRIMARY KEY, Des nvarchar(255) NULL)
CREATE TABLE Iodine (Iodine_id int IDENTITY(1,1) NOT NULL CONSTRAINT PK_Iodine PRIMARY KEY, Des nvarchar(255) NULL)
CREATE TABLE Anatomy (Anatomy_id int IDENTITY(1,1) NOT NULL CONSTRAINT PK_Anatomy PRIMARY KEY, AnatomyName nvarchar(100) NULL)
GO
-- Reid colposcopic index scores.
INSERT INTO Margin (Des) VALUES (N'0: Condylomatous or micropapillary contour, indistinct, feathered margins, satellite lesions')
INSERT INTO Margin (Des) VALUES (N'1: Regular-shaped, symmetrical lesions with smooth, straight outlines')
INSERT INTO Margin (Des) VALUES (N'2: Rolled, peeling edges, internal demarcation between areas of differing appearance')
INSERT INTO Colour (Des) VALUES (N'0: Shiny, snow-white, indistinct or transparent acetowhitening')
INSERT INTO Colour (Des) VALUES (N'1: Intermediate shade, shiny grey-white')
INSERT INTO Colour (Des) VALUES (N'2: Dull, oyster-white, grey')
INSERT INTO Vessels (Des) VALUES (N'0: Fine calibre, closely spaced, uniform vessels')
INSERT INTO Vessels (Des) VALUES (N'1: Absent surface vessels')
INSERT INTO Vessels (Des) VALUES (N'2: Well-defined coarse punctation or mosaic, sharply demarcated')
INSERT INTO Iodine (Des) VALUES (N'0: Positive iodine uptake, mahogany brown')
INSERT INTO Iodine (Des) VALUES (N'1: Partial iodine uptake, variegated')
INSERT INTO Iodine (Des) VALUES (N'2: Negative iodine uptake of a significant lesion, mustard yellow')
INSERT INTO Anatomy (AnatomyName) VALUES (N'Cervix')
INSERT INTO Anatomy (AnatomyName) VALUES (N'Vagina')
INSERT INTO Anatomy (AnatomyName) VALUES (N'Vulva')
GO
-- One row per visit (examination).
CREATE TABLE PatientLogDetail (
    PatientLogDetail_ID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_PatientLogDetail PRIMARY KEY,
    Patient_ID int NOT NULL CONSTRAINT FK_PatientLogDetail_Patient REFERENCES Patient (Patient_ID),
    PatientLog_ID int NULL,
    Physician_ID int NULL,
    InstallUnit_id int NULL,
    VisitDateTime datetime NULL,
    ReferBy varchar(255) NULL,
    ReasonForVisit nvarchar(255) NULL,
    ProblemArea nvarchar(255) NULL
)
GO
CREATE TABLE ColpoAssessment (
    ColpoAssessment_ID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_ColpoAssessment PRIMARY KEY,
    PatientLogDetail_ID int NOT NULL CONSTRAINT FK_ColpoAssessment_PatientLogDetail REFERENCES PatientLogDetail (PatientLogDetail_ID),
    Anatomy_id int NULL CONSTRAINT FK_ColpoAssessment_Anatomy REFERENCES Anatomy (Anatomy_id),
    Margin_id int NULL CONSTRAINT FK_ColpoAssessment_Margin REFERENCES Margin (Margin_id),
    Colour_id int NULL CONSTRAINT FK_ColpoAssessment_Colour REFERENCES Colour (Colour_id),
    Vessels_id int NULL CONSTRAINT FK_ColpoAssessment_Vessels REFERENCES Vessels (Vessels_id),
    Iodine_id int NULL CONSTRAINT FK_ColpoAssessment_Iodine REFERENCES Iodine (Iodine_id)
)
GO
CREATE TABLE ImageList (
    ImageList_ID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_ImageList PRIMARY KEY,
    PatientLogDetail_ID int NOT NULL CONSTRAINT FK_ImageList_PatientLogDetail REFERENCES PatientLogDetail (PatientLogDetail_ID),
    Picture varbinary(max) NULL
)
GO
-- Video clip files referenced by a visit.
CREATE TABLE ClipLog (
    ClipLog_ID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_ClipLog PRIMARY KEY,
    PatientLogDetail_ID int NOT NULL CONSTRAINT FK_ClipLog_PatientLogDetail REFERENCES PatientLogDetail (PatientLogDetail_ID),
    ClipFileName nvarchar(260) NULL
)
GO
-- Views.
CREATE VIEW ViewPatientLog AS
SELECT l.Physician_ID AS Physician_id, l.PatientLog_ID, p.Patient_ID, p.Initial, p.FirstName, p.LastName,
       p.BirthDate, p.Sex, p.HN, p.IdCard,
       (SELECT COUNT(*) FROM PatientLogDetail d WHERE d.Patient_ID = p.Patient_ID) AS NumVisit,
       (SELECT MAX(d.VisitDateTime) FROM PatientLogDetail d WHERE d.Patient_ID = p.Patient_ID) AS LastVisit,
       l.bEnableAuthCode
FROM PatientLog l INNER JOIN Patient p ON p.Patient_ID = l.Patient_ID
GO
-- DfirstName as FormAddPatient's grid looks it up: Mono's DataGridView finds columns by exact name.
CREATE VIEW ViewAllPatientLog AS
SELECT p.Patient_ID, l.Physician_ID AS Physician_id, d.FirstName AS DfirstName, d.LastName AS DLastName,
       p.FirstName, p.LastName, p.HN, p.IdCard, p.Initial, p.BirthDate, p.Sex
FROM Patient p
LEFT JOIN PatientLog l ON l.Patient_ID = p.Patient_ID
LEFT JOIN Physician d ON d.Physician_ID = l.Physician_ID
GO
CREATE VIEW View_PatientLogDetail AS
SELECT d.*, p.Initial, p.FirstName, p.LastName, p.Sex, p.BirthDate, p.HN, p.IdCard
FROM PatientLogDetail d INNER JOIN Patient p ON p.Patient_ID = d.Patient_ID
GO
CREATE VIEW ViewClipList AS
SELECT c.ClipLog_ID, c.PatientLogDetail_ID, c.ClipFileName, d.VisitDateTime, d.Patient_ID
FROM ClipLog c INNER JOIN PatientLogDetail d ON d.PatientLogDetail_ID = c.PatientLogDetail_ID
GO
-- Stored procedures.
CREATE PROCEDURE AddNewPatientAccount @Physician_ID int, @FirstName nvarchar(100), @LastName nvarchar(100),
    @Initial nvarchar(30), @Sex nvarchar(20), @BirthDate datetime, @HN nvarchar(20), @IdCard nvarchar(20)
AS
INSERT INTO Patient (Initial, FirstName, LastName, Sex, BirthDate, HN, IdCard)
VALUES (@Initial, @FirstName, @LastName, @Sex, @BirthDate, @HN, @IdCard)
INSERT INTO PatientLog (Physician_ID, Patient_ID)
SELECT @Physician_ID, Patient_ID FROM Patient WHERE FirstName = @FirstName AND LastName = @LastName
GO
CREATE PROCEDURE Update_Patient @Patient_ID int, @FirstName nvarchar(100), @LastName nvarchar(100),
    @Initial nvarchar(30), @Sex nvarchar(20), @BirthDate datetime, @HN nvarchar(20), @IdCard nvarchar(20)
AS
UPDATE Patient SET Initial = @Initial, FirstName = @FirstName, LastName = @LastName, Sex = @Sex,
    BirthDate = @BirthDate, HN = @HN, IdCard = @IdCard
WHERE Patient_ID = @Patient_ID
GO
CREATE PROCEDURE GetPatientClipList @Patient_ID int
AS
SELECT ClipFileName, VisitDateTime FROM ViewClipList WHERE Patient_ID = @Patient_ID
GO
CREATE PROCEDURE Add_Physician @Initial nvarchar(30), @FirstName nvarchar(100), @LastName nvarchar(100),
    @PositionDes nvarchar(100), @Login nvarchar(50), @Password nvarchar(50), @AuthorizeCode nvarchar(50),
    @HomeAddr nvarchar(255), @HomeTel nvarchar(50), @MobileTel nvarchar(50), @OfficeTel nvarchar(50),
    @Email nvarchar(100), @bAdmin bit, @bHideProcess bit
AS
INSERT INTO Physician (Initial, FirstName, LastName, PositionDes, Login, Password, AuthorizeCode, HomeAddr,
    HomeTel, MobileTel, OfficeTel, Email, bAdmin, bHideProcess)
VALUES (@Initial, @FirstName, @LastName, @PositionDes, @Login, @Password, @AuthorizeCode, @HomeAddr,
    @HomeTel, @MobileTel, @OfficeTel, @Email, @bAdmin, @bHideProcess)
GO
CREATE PROCEDURE Update_Physician @Physician_ID int, @Initial nvarchar(30), @FirstName nvarchar(100),
    @LastName nvarchar(100), @PositionDes nvarchar(100), @Login nvarchar(50), @Password nvarchar(50),
    @AuthorizeCode nvarchar(50), @HomeAddr nvarchar(255), @HomeTel nvarchar(50), @MobileTel nvarchar(50),
    @OfficeTel nvarchar(50), @Email nvarchar(100), @bAdmin bit, @bHideProcess bit
AS
UPDATE Physician SET Initial = @Initial, FirstName = @FirstName, LastName = @LastName, PositionDes = @PositionDes,
    Login = @Login, Password = @Password, AuthorizeCode = @AuthorizeCode, HomeAddr = @HomeAddr,
    HomeTel = @HomeTel, MobileTel = @MobileTel, OfficeTel = @OfficeTel, Email = @Email,
    bAdmin = @bAdmin, bHideProcess = @bHideProcess
WHERE Physician_ID = @Physician_ID
GO
CREATE PROCEDURE Add_PatientLogDetail @Patient_ID int, @PatientLog_ID int, @Physician_ID int, @InstallUnit_id int,
    @VisitDateTime datetime, @ReferBy nvarchar(255), @ReasonForVisit nvarchar(255), @ProblemArea nvarchar(255)
AS
INSERT INTO PatientLogDetail (Patient_ID, PatientLog_ID, Physician_ID, InstallUnit_id, VisitDateTime, ReferBy, ReasonForVisit, ProblemArea)
VALUES (@Patient_ID, @PatientLog_ID, @Physician_ID, @InstallUnit_id, @VisitDateTime, @ReferBy, @ReasonForVisit, @ProblemArea)
SELECT SCOPE_IDENTITY() AS PatientLogDetail_ID
GO
CREATE PROCEDURE Update_PatientLogDetail @PatientLogDetail_ID int, @VisitDateTime datetime, @ReferBy nvarchar(255),
    @ReasonForVisit nvarchar(255), @ProblemArea nvarchar(255)
AS
UPDATE PatientLogDetail SET VisitDateTime = @VisitDateTime, ReferBy = @ReferBy, ReasonForVisit = @ReasonForVisit, ProblemArea = @ProblemArea
WHERE PatientLogDetail_ID = @PatientLogDetail_ID
GO
CREATE PROCEDURE Add_ColpoAssessment @PatientLogDetail_ID int, @Anatomy_id int, @Margin_id int, @Colour_id int,
    @Vessels_id int, @Iodine_id int
AS
INSERT INTO ColpoAssessment (PatientLogDetail_ID, Anatomy_id, Margin_id, Colour_id, Vessels_id, Iodine_id)
VALUES (@PatientLogDetail_ID, @Anatomy_id, @Margin_id, @Colour_id, @Vessels_id, @Iodine_id)
GO
CREATE PROCEDURE Update_ColpoAssessment @ColpoAssessment_ID int, @Anatomy_id int, @Margin_id int, @Colour_id int,
    @Vessels_id int, @Iodine_id int
AS
UPDATE ColpoAssessment SET Anatomy_id = @Anatomy_id, Margin_id = @Margin_id, Colour_id = @Colour_id,
    Vessels_id = @Vessels_id, Iodine_id = @Iodine_id
WHERE ColpoAssessment_ID = @ColpoAssessment_ID
GO
CREATE PROCEDURE Add_Image @PatientLogDetail_ID int, @Picture varbinary(max)
AS
INSERT INTO ImageList (PatientLogDetail_ID, Picture) VALUES (@PatientLogDetail_ID, @Picture)
GO
CREATE PROCEDURE Update_Image @ImageList_ID int, @Picture varbinary(max)
AS
UPDATE ImageList SET Picture = @Picture WHERE ImageList_ID = @ImageList_ID
GO
-- old rows (a database in use before the upgrade)
INSERT INTO Physician (Initial, FirstName, LastName, Login, Password, AuthorizeCode, bAdmin, bHideProcess) VALUES ('Dr', 'Old', 'Doctor', 'olddoc', '', '1111', 1, 0)
INSERT INTO Physician (Initial, FirstName, LastName, Login, Password, AuthorizeCode, bAdmin, bHideProcess) VALUES ('Prof', 'Second', 'Doctor', 'prof2', '', '', 0, 0)
INSERT INTO Patient (Initial, FirstName, LastName, Sex, BirthDate, HN, IdCard) VALUES (N'Mrs.', N'Anong', 'Srisuk', 'Female', '1975-03-04', 'HN-OLD-1', '1234567890123')
INSERT INTO Patient (Initial, FirstName, LastName, Sex, BirthDate, HN, IdCard) VALUES (N'Ms.', N'Busaba', 'Kaewta', 'Female', '1988-11-20', 'HN-OLD-2', NULL)
INSERT INTO PatientLog (Physician_ID, Patient_ID) VALUES (1, 1)
INSERT INTO PatientLog (Physician_ID, Patient_ID) VALUES (1, 2)
INSERT INTO PatientLogDetail (Patient_ID, PatientLog_ID, Physician_ID, InstallUnit_id, VisitDateTime, ReferBy, ReasonForVisit, ProblemArea) VALUES (1, 1, 1, 1, '2019-05-06 09:30:00', 'Clinic A', 'Abnormal pap', 'Cervix')
INSERT INTO PatientLogDetail (Patient_ID, PatientLog_ID, Physician_ID, InstallUnit_id, VisitDateTime, ReferBy, ReasonForVisit, ProblemArea) VALUES (2, 2, 1, 1, '2020-02-03 10:00:00', 'Clinic B', 'Follow-up', 'Vagina')
INSERT INTO ColpoAssessment (PatientLogDetail_ID, Anatomy_id, Margin_id, Colour_id, Vessels_id, Iodine_id) VALUES (1, 1, 2, 2, 1, 3)
INSERT INTO ReminderLog (Patient_ID, Physician_ID, Note, NoteDateTime, DueDateTime, Status_ID) VALUES (1, 1, N'Pap smear in 6 months', '2019-05-06', '2019-11-06', 1)
GO
