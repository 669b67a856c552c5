-- The DaldeNia database: the tables, views and table-valued functions that the payment DAL reads.
-- T-SQL for SQL Server; the SQL Server stand-in (stubs/SqlServerStandIn) runs the same script.

CREATE TABLE dbo.InspectorateSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Code int NOT NULL,
    ShortPrintName nvarchar(255) NULL,
    PenaltyPlan decimal(18,2) NULL,
    GostaxPlan decimal(18,2) NULL,
    RegionCode tinyint NULL
)
GO
CREATE TABLE dbo.OKATOSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Code nvarchar(20) NULL,
    Inspectorate_Id bigint NULL REFERENCES dbo.InspectorateSet (Id),
    IsActive bit NOT NULL,
    IsDefault bit NOT NULL,
    IsDefaultForSite bit NOT NULL
)
GO
CREATE TABLE dbo.PaymentGroupSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name nvarchar(255) NULL
)
GO
CREATE TABLE dbo.KBKSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Code nvarchar(20) NULL,
    PaymentGroup_Id bigint NULL REFERENCES dbo.PaymentGroupSet (Id)
)
GO
CREATE TABLE dbo.RegionSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name nvarchar(255) NULL
)
GO
CREATE TABLE dbo.PersonSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Number bigint NULL,
    Fullname nvarchar(255) NULL,
    FullAddress nvarchar(255) NULL,
    Region_Id bigint NULL REFERENCES dbo.RegionSet (Id)
)
GO
CREATE TABLE dbo.PersonSet_PhysicalPerson (
    Id bigint NOT NULL PRIMARY KEY REFERENCES dbo.PersonSet (Id),
    Surname nvarchar(100) NULL,
    Firstname nvarchar(100) NULL,
    Middlename nvarchar(100) NULL
)
GO
CREATE TABLE dbo.PersonSet_JuridicalPerson (
    Id bigint NOT NULL PRIMARY KEY REFERENCES dbo.PersonSet (Id),
    Name nvarchar(255) NULL
)
GO
CREATE TABLE dbo.InspectorSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    FullName nvarchar(255) NULL
)
GO
CREATE TABLE dbo.PaymentDocumentTypeSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ShortName nvarchar(50) NULL
)
GO
CREATE TABLE dbo.PaymentDocumentSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Number nvarchar(50) NULL,
    MoneySum decimal(18,2) NULL,
    PaymentDate datetime2 NULL,
    GISGMPPaymentId nvarchar(50) NULL,
    PguId nvarchar(50) NULL,
    Person_Id bigint NULL REFERENCES dbo.PersonSet (Id),
    Inspectorate_Id bigint NULL REFERENCES dbo.InspectorateSet (Id),
    PaymentDocumentType_Id bigint NULL REFERENCES dbo.PaymentDocumentTypeSet (Id),
    Inspector_Id bigint NULL REFERENCES dbo.InspectorSet (Id),
    DatePresentation datetime2 NULL,
    IsClosed bit NULL
)
GO
CREATE TABLE dbo.PaymentDocumentSet_KnownPayment (
    Id bigint NOT NULL PRIMARY KEY REFERENCES dbo.PaymentDocumentSet (Id),
    GISGMPBankIdentity nvarchar(50) NULL,
    KBK_Id bigint NULL REFERENCES dbo.KBKSet (Id),
    OKATO_Id bigint NULL REFERENCES dbo.OKATOSet (Id),
    PaymentGroup_Id bigint NULL REFERENCES dbo.PaymentGroupSet (Id)
)
GO
CREATE TABLE dbo.PaymentDocumentSet_UnknownPayment (
    Id bigint NOT NULL PRIMARY KEY REFERENCES dbo.PaymentDocumentSet (Id)
)
GO
CREATE TABLE dbo.AdjustmentPaymentSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    OKATOAdjustment_Id bigint NULL REFERENCES dbo.OKATOSet (Id),
    PaymentGroup_Id bigint NULL REFERENCES dbo.PaymentGroupSet (Id),
    UnknownPayment_Id bigint NOT NULL REFERENCES dbo.PaymentDocumentSet_UnknownPayment (Id) ON DELETE CASCADE
)
GO
CREATE TABLE dbo.PaidActionTypeSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Code nvarchar(20) NULL,
    Name nvarchar(255) NULL,
    KBK nvarchar(20) NULL,
    OldKBK nvarchar(20) NULL,
    PaymentGroup_Id bigint NULL REFERENCES dbo.PaymentGroupSet (Id)
)
GO
CREATE TABLE dbo.PaidActionSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PaidActionType_Id bigint NULL REFERENCES dbo.PaidActionTypeSet (Id),
    Operation_Id bigint NULL,
    Price decimal(18,2) NULL
)
GO
CREATE TABLE dbo.PaymentSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Price decimal(18,2) NULL,
    PaidAction_Id bigint NULL REFERENCES dbo.PaidActionSet (Id),
    PaymentDocument_Id bigint NULL REFERENCES dbo.PaymentDocumentSet (Id)
)
GO
CREATE TABLE dbo.BICSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Code nvarchar(20) NULL,
    Name nvarchar(255) NULL
)
GO
-- Region options have fixed ids; 160: the online client sees a person's residue in every inspectorate ("1")
CREATE TABLE dbo.RegionOptionSet (
    Id bigint NOT NULL PRIMARY KEY,
    ValueData nvarchar(255) NULL
)
GO
INSERT INTO dbo.RegionOptionSet (Id, ValueData) VALUES (160, N'0')
GO
CREATE TABLE dbo.ClaimCheckSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    OperationDate datetime2 NOT NULL
)
GO
-- Operations of the other modules that paid actions pay for (vwPaidAction), by the operation's Id.
CREATE TABLE dbo.OperationSet (
    Id bigint NOT NULL,
    Name nvarchar(255) NULL,
    OperationDate datetime2 NULL,
    PersonNumber bigint NULL,
    InspectorateCode int NULL,
    GrzCar nvarchar(20) NULL,
    MarkName nvarchar(100) NULL,
    CarName nvarchar(100) NULL,
    WorkNumber nvarchar(50) NULL,
    Svr nvarchar(50) NULL,
    OperationInspectorFullName nvarchar(255) NULL
)
GO

-- Payment lists

CREATE VIEW dbo.vwClaimCheck AS
SELECT Id, OperationDate FROM dbo.ClaimCheckSet
GO
CREATE VIEW dbo.vwAllPayment AS
SELECT pd.Id, pd.Number, pd.MoneySum, pd.Inspectorate_Id, pd.PaymentDate AS DatePay, pd.DatePresentation, pe.Fullname AS PersonFullName
FROM dbo.PaymentDocumentSet pd
LEFT JOIN dbo.PersonSet pe ON pe.Id = pd.Person_Id
GO
CREATE VIEW dbo.vwPaidAction AS
SELECT pa.Id, pa.Price, pa.PaidActionType_Id AS PaidActionTypeId, pat.Name AS PaidName, pat.KBK AS PaidActionTypeKBK, pat.OldKBK AS PaidActionTypeOldKBK,
    ISNULL((SELECT SUM(p.Price) FROM dbo.PaymentSet p WHERE p.PaidAction_Id = pa.Id), 0) AS SumPayment,
    o.Name, o.OperationDate, o.PersonNumber, o.InspectorateCode, o.GrzCar, o.MarkName, o.CarName, o.WorkNumber, o.Svr, o.OperationInspectorFullName
FROM dbo.PaidActionSet pa
LEFT JOIN dbo.PaidActionTypeSet pat ON pat.Id = pa.PaidActionType_Id
LEFT JOIN dbo.OperationSet o ON o.Id = pa.Operation_Id
GO
-- The person's payment documents: residue after their payments, known (1) or unknown (0), group and KBK, closed
CREATE FUNCTION dbo.fnGetPaymentByPerson (@personNumber bigint)
RETURNS TABLE AS RETURN (
    SELECT pd.Id, pd.Number, pd.MoneySum, pd.Inspectorate_Id, pd.PaymentDate AS DatePay, pd.IsClosed,
        pd.MoneySum - ISNULL((SELECT SUM(p.Price) FROM dbo.PaymentSet p WHERE p.PaymentDocument_Id = pd.Id), 0) AS Residue,
        CASE WHEN kp.Id IS NULL THEN 0 ELSE 1 END AS KnownOrUnknown,
        pg.Name AS typePayment, k.Code AS kbk, pg.Id AS TypePaymentId, o.Code AS Okato
    FROM dbo.PaymentDocumentSet pd
    JOIN dbo.PersonSet pe ON pe.Id = pd.Person_Id
    LEFT JOIN dbo.PaymentDocumentSet_KnownPayment kp ON kp.Id = pd.Id
    LEFT JOIN dbo.AdjustmentPaymentSet ap ON ap.UnknownPayment_Id = pd.Id
    LEFT JOIN dbo.PaymentGroupSet pg ON pg.Id = ISNULL(kp.PaymentGroup_Id, ap.PaymentGroup_Id)
    LEFT JOIN dbo.KBKSet k ON k.Id = kp.KBK_Id
    LEFT JOIN dbo.OKATOSet o ON o.Id = ISNULL(kp.OKATO_Id, ap.OKATOAdjustment_Id)
    WHERE pe.Number = @personNumber
)
GO
-- Payers; with @onlyWithPayments those with a payment document (of the inspectorate when given)
CREATE FUNCTION dbo.fnGetPayer (@onlyWithPayments bit, @inspectorateId bigint, @gisGmpVersion nvarchar(20))
RETURNS TABLE AS RETURN (
    SELECT pe.Id, pe.Fullname AS FullName, pe.FullAddress AS Address, pe.Number
    FROM dbo.PersonSet pe
    WHERE @onlyWithPayments = 0 OR EXISTS (SELECT 1 FROM dbo.PaymentDocumentSet pd
        WHERE pd.Person_Id = pe.Id AND (@inspectorateId IS NULL OR pd.Inspectorate_Id = @inspectorateId))
)
GO
-- Known payments with the OKATO code in the period
CREATE FUNCTION dbo.fnReportDutiesBash (@inspectorateId bigint, @okatoCode nvarchar(20), @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT pd.Id, pd.PaymentDate AS DatePay, pd.Number AS DocNumber
    FROM dbo.PaymentDocumentSet pd
    JOIN dbo.PaymentDocumentSet_KnownPayment kp ON kp.Id = pd.Id
    JOIN dbo.OKATOSet o ON o.Id = kp.OKATO_Id
    WHERE o.Code = @okatoCode AND (@inspectorateId IS NULL OR pd.Inspectorate_Id = @inspectorateId)
        AND pd.PaymentDate BETWEEN @beginDate AND @endDate
)
GO

-- Operation reports: each function reads dated rows of its own table

CREATE TABLE dbo.ReportOperationSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL, PersonType int NULL,
    GroupNumber int NOT NULL, RowNumber int NOT NULL,
    OperationCount int NULL, OperationSum decimal(18,2) NULL, Penalty decimal(18,2) NULL, Tax decimal(18,2) NULL, GosTax decimal(18,2) NULL
)
GO
-- The rows (group, row) of the operation report form: every one is returned, with zeros when the period has none
CREATE TABLE dbo.ReportOperationPositionSet (
    GroupNumber int NOT NULL,
    RowNumber int NOT NULL,
    PRIMARY KEY (GroupNumber, RowNumber)
)
GO
INSERT INTO dbo.ReportOperationPositionSet (GroupNumber, RowNumber) VALUES (1, 1), (1, 2), (2, 2), (3, 1), (4, 0), (4, 1), (5, 0), (6, 0), (6, 1), (6, 2),
    (7, 1), (7, 2), (8, 0), (11, 1), (11, 2), (11, 3), (11, 4), (11, 5), (11, 21), (12, 1)
GO
CREATE FUNCTION dbo.fnReportOperation (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2, @personType int)
RETURNS TABLE AS RETURN (
    SELECT p.GroupNumber, p.RowNumber, ISNULL(SUM(r.OperationCount), 0) AS OperationCount, ISNULL(SUM(r.OperationSum), 0) AS OperationSum,
        ISNULL(SUM(r.Penalty), 0) AS Penalty, ISNULL(SUM(r.Tax), 0) AS Tax, ISNULL(SUM(r.GosTax), 0) AS GosTax
    FROM (SELECT GroupNumber, RowNumber FROM dbo.ReportOperationPositionSet
        UNION SELECT GroupNumber, RowNumber FROM dbo.ReportOperationSet) p
    LEFT JOIN dbo.ReportOperationSet r ON r.GroupNumber = p.GroupNumber AND r.RowNumber = p.RowNumber
        AND (@inspectorateId IS NULL OR r.Inspectorate_Id = @inspectorateId) AND r.OperationDate BETWEEN @beginDate AND @endDate
        AND (@personType IS NULL OR r.PersonType = @personType)
    GROUP BY p.GroupNumber, p.RowNumber
)
GO
CREATE TABLE dbo.ReportOperationWebApiServiceSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL, PersonType int NULL, GroupNumber int NOT NULL, RowNumber int NOT NULL
)
GO
CREATE FUNCTION dbo.fnReportOperationWebApiService (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2, @personType int)
RETURNS TABLE AS RETURN (
    SELECT GroupNumber, RowNumber
    FROM dbo.ReportOperationWebApiServiceSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND OperationDate BETWEEN @beginDate AND @endDate
        AND (@personType IS NULL OR PersonType = @personType)
    GROUP BY GroupNumber, RowNumber
)
GO
CREATE TABLE dbo.ReportOperationKbkSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    OperationDate datetime2 NOT NULL, Code nvarchar(20) NULL, PaymentGroup nvarchar(255) NULL, KbkNote nvarchar(255) NULL
)
GO
CREATE FUNCTION dbo.fnReportOperationKbk (@beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Code, PaymentGroup, KbkNote
    FROM dbo.ReportOperationKbkSet
    WHERE OperationDate BETWEEN @beginDate AND @endDate
    GROUP BY Code, PaymentGroup, KbkNote
)
GO
CREATE TABLE dbo.ReportOperationInspectorateSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    OperationDate datetime2 NOT NULL, Code nvarchar(20) NULL, GroupNumber int NOT NULL, RowNumber int NOT NULL,
    OperationCount int NULL, OperationSum decimal(18,2) NULL, Penalty decimal(18,2) NULL, Tax decimal(18,2) NULL, GosTax decimal(18,2) NULL
)
GO
CREATE FUNCTION dbo.fnReportOperationInspectorate (@beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Code, GroupNumber, RowNumber, SUM(OperationCount) AS OperationCount, SUM(OperationSum) AS OperationSum,
        SUM(Penalty) AS Penalty, SUM(Tax) AS Tax, SUM(GosTax) AS GosTax
    FROM dbo.ReportOperationInspectorateSet
    WHERE OperationDate BETWEEN @beginDate AND @endDate
    GROUP BY Code, GroupNumber, RowNumber
)
GO
CREATE TABLE dbo.CheckupOperationSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL, IsTempRegistration bit NULL, IsCheckupForOtherInsp bit NOT NULL
)
GO
CREATE VIEW dbo.vwCheckupOperation AS
SELECT Id, Inspectorate_Id, OperationDate, IsTempRegistration, IsCheckupForOtherInsp FROM dbo.CheckupOperationSet
GO

-- Payment registers

CREATE TABLE dbo.ReportPaymentGPSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, PaymentDate datetime2 NOT NULL, PaymentGroup_Id bigint NULL, OKATO_Id bigint NULL, KBK nvarchar(20) NULL,
    RowType int NULL, PersonName nvarchar(255) NULL
)
GO
CREATE FUNCTION dbo.fnReportPaymentGP (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2, @paymentGroupId bigint, @okatoId bigint, @kbk nvarchar(20))
RETURNS TABLE AS RETURN (
    SELECT RowType, PersonName, PaymentDate
    FROM dbo.ReportPaymentGPSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND PaymentDate BETWEEN @beginDate AND @endDate
        AND (@paymentGroupId IS NULL OR PaymentGroup_Id = @paymentGroupId) AND (@okatoId IS NULL OR OKATO_Id = @okatoId)
        AND (@kbk IS NULL OR KBK = @kbk)
)
GO
CREATE TABLE dbo.ReportPaymentGPCurrentDistSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, PaymentDate datetime2 NOT NULL, PaymentGroup_Id bigint NULL, OKATO_Id bigint NULL,
    RowType int NULL, PersonName nvarchar(255) NULL
)
GO
CREATE FUNCTION dbo.fnReportPaymentGPCurrentDist (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2, @paymentGroupId bigint, @okatoId bigint)
RETURNS TABLE AS RETURN (
    SELECT RowType, PersonName, PaymentDate
    FROM dbo.ReportPaymentGPCurrentDistSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND PaymentDate BETWEEN @beginDate AND @endDate
        AND (@paymentGroupId IS NULL OR PaymentGroup_Id = @paymentGroupId) AND (@okatoId IS NULL OR OKATO_Id = @okatoId)
)
GO
CREATE TABLE dbo.ReportPaymentNVSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, PaymentDate datetime2 NOT NULL, RowType int NULL, PersonName nvarchar(255) NULL
)
GO
CREATE FUNCTION dbo.fnReportPaymentNV (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT RowType, PersonName, PaymentDate
    FROM dbo.ReportPaymentNVSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND PaymentDate BETWEEN @beginDate AND @endDate
)
GO
CREATE TABLE dbo.ReportPaymentGPUSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PaymentDate datetime2 NOT NULL, PaymentGroup_Id bigint NULL, RowType int NULL, InspectorateCodeForOrder bigint NULL, PositionNumber int NULL
)
GO
CREATE FUNCTION dbo.fnReportPaymentGPU (@beginDate datetime2, @endDate datetime2, @paymentGroupId bigint)
RETURNS TABLE AS RETURN (
    SELECT RowType, InspectorateCodeForOrder, PositionNumber
    FROM dbo.ReportPaymentGPUSet
    WHERE PaymentDate BETWEEN @beginDate AND @endDate AND (@paymentGroupId IS NULL OR PaymentGroup_Id = @paymentGroupId)
)
GO
CREATE TABLE dbo.ReportPaymentNVUSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PaymentDate datetime2 NOT NULL, RowType int NULL, InspectorateCodeForOrder bigint NULL, PositionNumber int NULL
)
GO
CREATE FUNCTION dbo.fnReportPaymentNVU (@beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT RowType, InspectorateCodeForOrder, PositionNumber
    FROM dbo.ReportPaymentNVUSet
    WHERE PaymentDate BETWEEN @beginDate AND @endDate
)
GO
-- Positions of the register of services; the summary positions are read by the consolidated reports
CREATE TABLE dbo.ReportPaymentSDPositionSet (
    PositionNumber int NOT NULL PRIMARY KEY,
    Code nvarchar(20) NOT NULL
)
GO
INSERT INTO dbo.ReportPaymentSDPositionSet (PositionNumber, Code) VALUES (1, N'Свод СБ')
GO
INSERT INTO dbo.ReportPaymentSDPositionSet (PositionNumber, Code) VALUES (2, N'Свод ГП')
GO
INSERT INTO dbo.ReportPaymentSDPositionSet (PositionNumber, Code) VALUES (3, N'Свод Ш')
GO
CREATE TABLE dbo.ReportPaymentSDSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, PaymentDate datetime2 NOT NULL, PositionNumber int NOT NULL, PaymentSum decimal(18,2) NULL
)
GO
CREATE FUNCTION dbo.fnReportPaymentSD (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT p.PositionNumber, p.Code, ISNULL((SELECT SUM(s.PaymentSum) FROM dbo.ReportPaymentSDSet s
        WHERE s.PositionNumber = p.PositionNumber AND (@inspectorateId IS NULL OR s.Inspectorate_Id = @inspectorateId)
            AND s.PaymentDate BETWEEN @beginDate AND @endDate), 0) AS PeriodPaymentSum
    FROM dbo.ReportPaymentSDPositionSet p
)
GO
CREATE TABLE dbo.ReportPaymentSDByInspectorateSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, InspectorateCode bigint NULL, PaymentDate datetime2 NOT NULL, PositionNumber int NOT NULL, PaymentSum decimal(18,2) NULL
)
GO
CREATE FUNCTION dbo.fnReportPaymentSDByInspectorate (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2, @positionNumber int)
RETURNS TABLE AS RETURN (
    SELECT InspectorateCode, PositionNumber, ISNULL(SUM(PaymentSum), 0) AS PeriodPaymentSum
    FROM dbo.ReportPaymentSDByInspectorateSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND PaymentDate BETWEEN @beginDate AND @endDate
        AND PositionNumber = @positionNumber
    GROUP BY InspectorateCode, PositionNumber
)
GO
CREATE TABLE dbo.ReportPaymentPayerSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, PaymentDate datetime2 NOT NULL, PaymentGroup_Id bigint NULL, PersonType bigint NULL,
    RowType int NULL, PersonName nvarchar(255) NULL, PersonAddress nvarchar(255) NULL
)
GO
CREATE FUNCTION dbo.fnReportPaymentPayer (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2, @paymentGroupId bigint, @personType bigint)
RETURNS TABLE AS RETURN (
    SELECT RowType, PersonName, PersonAddress
    FROM dbo.ReportPaymentPayerSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND PaymentDate BETWEEN @beginDate AND @endDate
        AND (@paymentGroupId IS NULL OR PaymentGroup_Id = @paymentGroupId) AND (@personType IS NULL OR PersonType = @personType)
)
GO
CREATE TABLE dbo.ReportPaymentKBKSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, PaymentDate datetime2 NOT NULL, PaymentGroup_Id bigint NULL, RowType int NULL, Name nvarchar(255) NULL
)
GO
CREATE FUNCTION dbo.fnReportPaymentKBK (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2, @paymentGroupId bigint)
RETURNS TABLE AS RETURN (
    SELECT RowType, Name
    FROM dbo.ReportPaymentKBKSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND PaymentDate BETWEEN @beginDate AND @endDate
        AND (@paymentGroupId IS NULL OR PaymentGroup_Id = @paymentGroupId)
)
GO
CREATE TABLE dbo.ReportPaymentSDByMonthSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, CurrentMonth datetime2 NOT NULL, PositionNumber int NOT NULL, PaymentSum decimal(18,2) NULL
)
GO
CREATE FUNCTION dbo.fnReportPaymentSDByMonth (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2, @positionNumber int)
RETURNS TABLE AS RETURN (
    SELECT CurrentMonth, SUM(PaymentSum) AS PeriodPaymentSum
    FROM dbo.ReportPaymentSDByMonthSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND CurrentMonth BETWEEN @beginDate AND @endDate
        AND PositionNumber = @positionNumber
    GROUP BY CurrentMonth
)
GO
CREATE TABLE dbo.ReportPaymentSDByYearSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, CurrentYear datetime2 NOT NULL, PositionNumber int NOT NULL, PaymentSum decimal(18,2) NULL
)
GO
CREATE FUNCTION dbo.fnReportPaymentSDByYear (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2, @positionNumber int)
RETURNS TABLE AS RETURN (
    SELECT CurrentYear, SUM(PaymentSum) AS PeriodPaymentSum
    FROM dbo.ReportPaymentSDByYearSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND CurrentYear BETWEEN @beginDate AND @endDate
        AND PositionNumber = @positionNumber
    GROUP BY CurrentYear
)
GO

-- Checkup diagram: plan, fact, blanks and state duty of checkups by person group (1, 2)

CREATE TABLE dbo.CheckupDiagramSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, CheckupDate datetime2 NOT NULL, PersonGroup_Id int NOT NULL,
    TractorsAndOther int NULL, Trailer int NULL, ForageAgricalturalMachines int NULL, GrainAgricalturalMachines int NULL, OtherAgricalturalMachines int NULL, TractorsAndOtherFact int NULL, TrailerFact int NULL, ForageAgricalturalMachinesFact int NULL, GrainAgricalturalMachinesFact int NULL, OtherAgricalturalMachinesFact int NULL,
    CountBlanksTractorsAndOther int NULL, CountBlanksTrailer int NULL, CountBlanksForageAgricalturalMachines int NULL, CountBlanksGrainAgricalturalMachines int NULL, CountBlanksOtherAgricalturalMachines int NULL, GosTaxTractorsAndOther decimal(18,2) NULL, GosTaxTrailer decimal(18,2) NULL, GosTaxForageAgricalturalMachines decimal(18,2) NULL, GosTaxGrainAgricalturalMachines decimal(18,2) NULL, GosTaxOtherAgricalturalMachines decimal(18,2) NULL
)
GO
CREATE FUNCTION dbo.fnGetCheckupDiagram (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT PersonGroup_Id, TractorsAndOther, Trailer, ForageAgricalturalMachines, GrainAgricalturalMachines, OtherAgricalturalMachines, TractorsAndOtherFact, TrailerFact, ForageAgricalturalMachinesFact,
        GrainAgricalturalMachinesFact, OtherAgricalturalMachinesFact, CountBlanksTractorsAndOther, CountBlanksTrailer, CountBlanksForageAgricalturalMachines, CountBlanksGrainAgricalturalMachines, CountBlanksOtherAgricalturalMachines,
        GosTaxTractorsAndOther, GosTaxTrailer, GosTaxForageAgricalturalMachines, GosTaxGrainAgricalturalMachines, GosTaxOtherAgricalturalMachines
    FROM dbo.CheckupDiagramSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND CheckupDate BETWEEN @beginDate AND @endDate
)
GO
CREATE TABLE dbo.CheckupDiagram36Set (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, CheckupDate datetime2 NOT NULL, PersonGroup_Id int NOT NULL,
    TractorsAndOther int NULL, Trailer int NULL, ForageAgricalturalMachines int NULL, GrainAgricalturalMachines int NULL, OtherAgricalturalMachines int NULL, TractorsAndOtherFact int NULL, TrailerFact int NULL, ForageAgricalturalMachinesFact int NULL, GrainAgricalturalMachinesFact int NULL, OtherAgricalturalMachinesFact int NULL,
    CountBlanksTractorsAndOther int NULL, CountBlanksTrailer int NULL, CountBlanksForageAgricalturalMachines int NULL, CountBlanksGrainAgricalturalMachines int NULL, CountBlanksOtherAgricalturalMachines int NULL, GosTaxTractorsAndOther decimal(18,2) NULL, GosTaxTrailer decimal(18,2) NULL, GosTaxForageAgricalturalMachines decimal(18,2) NULL, GosTaxGrainAgricalturalMachines decimal(18,2) NULL, GosTaxOtherAgricalturalMachines decimal(18,2) NULL
)
GO
CREATE FUNCTION dbo.fnGetCheckupDiagram36 (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT PersonGroup_Id, TractorsAndOther, Trailer, ForageAgricalturalMachines, GrainAgricalturalMachines, OtherAgricalturalMachines, TractorsAndOtherFact, TrailerFact, ForageAgricalturalMachinesFact,
        GrainAgricalturalMachinesFact, OtherAgricalturalMachinesFact, CountBlanksTractorsAndOther, CountBlanksTrailer, CountBlanksForageAgricalturalMachines, CountBlanksGrainAgricalturalMachines, CountBlanksOtherAgricalturalMachines,
        GosTaxTractorsAndOther, GosTaxTrailer, GosTaxForageAgricalturalMachines, GosTaxGrainAgricalturalMachines, GosTaxOtherAgricalturalMachines
    FROM dbo.CheckupDiagram36Set
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND CheckupDate BETWEEN @beginDate AND @endDate
)
GO

-- DER20 statements of a year

CREATE TABLE dbo.DER20_1Set (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Year int NOT NULL, Name nvarchar(255) NOT NULL, [Plan] int NULL, [Fact] int NULL
)
GO
CREATE FUNCTION dbo.fnDER20_1 (@year int)
RETURNS TABLE AS RETURN (
    SELECT Name, SUM([Plan]) AS [Plan], SUM([Fact]) AS [Fact]
    FROM dbo.DER20_1Set
    WHERE Year = @year
    GROUP BY Name
)
GO
CREATE TABLE dbo.DER20_2Set (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Year int NOT NULL, Name nvarchar(255) NOT NULL, [Count] int NULL
)
GO
CREATE FUNCTION dbo.fnDER20_2 (@year int)
RETURNS TABLE AS RETURN (
    SELECT Name, SUM([Count]) AS [Count]
    FROM dbo.DER20_2Set
    WHERE Year = @year
    GROUP BY Name
)
GO
CREATE TABLE dbo.DER20_3Set (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Year int NOT NULL, Name nvarchar(255) NOT NULL, [Sum] decimal(18,2) NULL
)
GO
CREATE FUNCTION dbo.fnDER20_3 (@year int)
RETURNS TABLE AS RETURN (
    SELECT Name, SUM([Sum]) AS [Sum]
    FROM dbo.DER20_3Set
    WHERE Year = @year
    GROUP BY Name
)
GO
CREATE TABLE dbo.DER20_4Set (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Year int NOT NULL, Name nvarchar(255) NOT NULL, [Count] int NULL
)
GO
CREATE FUNCTION dbo.fnDER20_4 (@year int)
RETURNS TABLE AS RETURN (
    SELECT Name, SUM([Count]) AS [Count]
    FROM dbo.DER20_4Set
    WHERE Year = @year
    GROUP BY Name
)
GO
CREATE TABLE dbo.DER20_5Set (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Year int NOT NULL, Name nvarchar(255) NOT NULL, [Count] int NULL
)
GO
CREATE FUNCTION dbo.fnDER20_5 (@year int)
RETURNS TABLE AS RETURN (
    SELECT Name, SUM([Count]) AS [Count]
    FROM dbo.DER20_5Set
    WHERE Year = @year
    GROUP BY Name
)
GO

-- OKOPF reports

CREATE TABLE dbo.ReportOperationOkopfSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL, Name nvarchar(255) NOT NULL, OperationCount int NULL
)
GO
CREATE FUNCTION dbo.fnReportOperationOkopf (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Name, SUM(OperationCount) AS OperationCount
    FROM dbo.ReportOperationOkopfSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND OperationDate BETWEEN @beginDate AND @endDate
    GROUP BY Name
)
GO
CREATE TABLE dbo.ReportAccrualOkopfSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL, Name nvarchar(255) NOT NULL, AccrualSum decimal(18,2) NULL
)
GO
CREATE FUNCTION dbo.fnReportAccrualOkopf (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Name, SUM(AccrualSum) AS AccrualSum
    FROM dbo.ReportAccrualOkopfSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND OperationDate BETWEEN @beginDate AND @endDate
    GROUP BY Name
)
GO

-- Operations by person

CREATE TABLE dbo.ReportOperationByPersonSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationType_Id bigint NULL, OperationDate datetime2 NOT NULL,
    InspectorateCode bigint NULL, PersonName nvarchar(255) NULL, PersonNumber bigint NULL, OperationName nvarchar(255) NULL
)
GO
CREATE FUNCTION dbo.fnReportOperationByPerson (@inspectorateId bigint, @operationTypeId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT InspectorateCode, PersonName, PersonNumber, OperationName, OperationDate
    FROM dbo.ReportOperationByPersonSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@operationTypeId IS NULL OR OperationType_Id = @operationTypeId)
        AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND (@endDate IS NULL OR OperationDate <= @endDate)
)
GO
CREATE TABLE dbo.ReportOperationByPersonInnKbkSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationType_Id bigint NULL, OperationDate datetime2 NOT NULL,
    InspectorateCode bigint NULL, PersonName nvarchar(255) NULL, PersonNumber bigint NULL, OperationName nvarchar(255) NULL
)
GO
CREATE FUNCTION dbo.fnReportOperationByPersonInnKbk (@inspectorateId bigint, @operationTypeId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT InspectorateCode, PersonName, PersonNumber, OperationName, OperationDate
    FROM dbo.ReportOperationByPersonInnKbkSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@operationTypeId IS NULL OR OperationType_Id = @operationTypeId)
        AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND (@endDate IS NULL OR OperationDate <= @endDate)
)
GO

-- Consolidated reports: each function reads dated rows of its own table; per inspectorate they are summed

CREATE TABLE dbo.ReportMediumCarByOwnerGroupSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL,
    CarsApkCount int NULL, CarsJuridicalCount int NULL, CarsPhysicalCount int NULL
)
GO
CREATE FUNCTION dbo.fnReportMediumCarByOwnerGroup (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Inspectorate_Id,
        SUM(CarsApkCount) AS CarsApkCount,
        SUM(CarsJuridicalCount) AS CarsJuridicalCount,
        SUM(CarsPhysicalCount) AS CarsPhysicalCount
    FROM dbo.ReportMediumCarByOwnerGroupSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate
    GROUP BY Inspectorate_Id
)
GO

CREATE TABLE dbo.ReportMediumCarRegistrationNewOldSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL,
    RegistrationNewCount int NULL, RegistrationOldCount int NULL
)
GO
CREATE FUNCTION dbo.fnReportMediumCarRegistrationNewOld (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Inspectorate_Id,
        SUM(RegistrationNewCount) AS RegistrationNewCount,
        SUM(RegistrationOldCount) AS RegistrationOldCount
    FROM dbo.ReportMediumCarRegistrationNewOldSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate
    GROUP BY Inspectorate_Id
)
GO

CREATE TABLE dbo.ReportMediumOperationSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL,
    DeregistrationCount int NULL, WriteOffCount int NULL, CertificateCount int NULL, CertificateNationalCount int NULL,
    CertificateChangeCount int NULL, CertificateChangeInTimeCount int NULL, MortgageCount int NULL, AdministrativeViolationCount int NULL,
    PrescriptionCount int NULL, PenaltySum decimal(18,2) NULL, CanceledPenaltySum decimal(18,2) NULL, GostaxSum decimal(18,2) NULL
)
GO
CREATE FUNCTION dbo.fnReportMediumOperation (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Inspectorate_Id,
        SUM(DeregistrationCount) AS DeregistrationCount,
        SUM(WriteOffCount) AS WriteOffCount,
        SUM(CertificateCount) AS CertificateCount,
        SUM(CertificateNationalCount) AS CertificateNationalCount,
        SUM(CertificateChangeCount) AS CertificateChangeCount,
        SUM(CertificateChangeInTimeCount) AS CertificateChangeInTimeCount,
        SUM(MortgageCount) AS MortgageCount,
        SUM(AdministrativeViolationCount) AS AdministrativeViolationCount,
        SUM(PrescriptionCount) AS PrescriptionCount,
        SUM(PenaltySum) AS PenaltySum,
        SUM(CanceledPenaltySum) AS CanceledPenaltySum,
        SUM(GostaxSum) AS GostaxSum
    FROM dbo.ReportMediumOperationSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate
    GROUP BY Inspectorate_Id
)
GO

CREATE TABLE dbo.ReportMediumKCHSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL,
    CheckupShownCount int NULL, CheckupNotDoneCount int NULL, CheckupDoneCount int NULL, CheckupDoneApkCount int NULL,
    CheckupDoneJuridicalCount int NULL, CheckupDonePhysicalCount int NULL
)
GO
CREATE FUNCTION dbo.fnReportMediumKCH (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Inspectorate_Id,
        SUM(CheckupShownCount) AS CheckupShownCount,
        SUM(CheckupNotDoneCount) AS CheckupNotDoneCount,
        SUM(CheckupDoneCount) AS CheckupDoneCount,
        SUM(CheckupDoneApkCount) AS CheckupDoneApkCount,
        SUM(CheckupDoneJuridicalCount) AS CheckupDoneJuridicalCount,
        SUM(CheckupDonePhysicalCount) AS CheckupDonePhysicalCount
    FROM dbo.ReportMediumKCHSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate
    GROUP BY Inspectorate_Id
)
GO

-- Checkups of cars registered in another region than @regionCode

CREATE TABLE dbo.ReportMediumKCHOtherRegionSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL, CarRegionCode nvarchar(10) NULL,
    CheckupShownOtherRegionCount int NULL, CheckupNotDoneOtherRegionCount int NULL, CheckupDoneOtherRegionCount int NULL
)
GO
CREATE FUNCTION dbo.fnReportMediumKCHOtherRegion (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2, @regionCode nvarchar(10))
RETURNS TABLE AS RETURN (
    SELECT Inspectorate_Id,
        SUM(CheckupShownOtherRegionCount) AS CheckupShownOtherRegionCount,
        SUM(CheckupNotDoneOtherRegionCount) AS CheckupNotDoneOtherRegionCount,
        SUM(CheckupDoneOtherRegionCount) AS CheckupDoneOtherRegionCount
    FROM dbo.ReportMediumKCHOtherRegionSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate AND CarRegionCode <> @regionCode
    GROUP BY Inspectorate_Id
)
GO

CREATE TABLE dbo.ReportPersonCreateSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL,
    PhysicalCount int NULL, JuridicalCount int NULL
)
GO
CREATE FUNCTION dbo.fnReportPersonCreate (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Inspectorate_Id,
        SUM(PhysicalCount) AS PhysicalCount,
        SUM(JuridicalCount) AS JuridicalCount
    FROM dbo.ReportPersonCreateSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate
    GROUP BY Inspectorate_Id
)
GO

CREATE TABLE dbo.ReportCarRegistrationByInspectorateSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL,
    CarCount int NULL, TrailerCount int NULL
)
GO
CREATE FUNCTION dbo.fnReportCarRegistrationByInspectorate (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Inspectorate_Id AS Id, SUM(CarCount) AS CarCount, SUM(TrailerCount) AS TrailerCount
    FROM dbo.ReportCarRegistrationByInspectorateSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate
    GROUP BY Inspectorate_Id
)
GO

CREATE TABLE dbo.ReportCarDeregistrationByInspectorateSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL,
    CarCount int NULL, TrailerCount int NULL
)
GO
CREATE FUNCTION dbo.fnReportCarDeregistrationByInspectorate (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Inspectorate_Id AS Id, SUM(CarCount) AS CarCount, SUM(TrailerCount) AS TrailerCount
    FROM dbo.ReportCarDeregistrationByInspectorateSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate
    GROUP BY Inspectorate_Id
)
GO

CREATE TABLE dbo.ReportAttractionSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL,
    AttractionsTotalCount int NULL
)
GO
CREATE FUNCTION dbo.fnReportAttraction (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Inspectorate_Id,
        SUM(AttractionsTotalCount) AS AttractionsTotalCount
    FROM dbo.ReportAttractionSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate
    GROUP BY Inspectorate_Id
)
GO

CREATE TABLE dbo.GetEPGUStatementByInspectorateSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL, InspectorateCode bigint NULL,
    ExamineeCount int NULL
)
GO
CREATE FUNCTION dbo.fnGetEPGUStatementByInspectorate (@inspectorateCode bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT InspectorateCode AS Inspectorate, ExamineeCount
    FROM dbo.GetEPGUStatementByInspectorateSet
    WHERE (@inspectorateCode IS NULL OR InspectorateCode = @inspectorateCode) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate
)
GO

CREATE TABLE dbo.GetExamineeExamByInspectorateSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL,
    ExamineeCount int NULL
)
GO
CREATE FUNCTION dbo.fnGetExamineeExamByInspectorate (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Inspectorate_Id,
        SUM(ExamineeCount) AS ExamineeCount
    FROM dbo.GetExamineeExamByInspectorateSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate
    GROUP BY Inspectorate_Id
)
GO

CREATE TABLE dbo.ReportWorkOnLineSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL, InspectorateCode bigint NULL,
    RaidCount int NULL, WorkOnLineCount int NULL, ViolationCount int NULL
)
GO
CREATE FUNCTION dbo.fnReportWorkOnLine (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Inspectorate_Id, InspectorateCode, SUM(RaidCount) AS RaidCount,
        SUM(WorkOnLineCount) AS WorkOnLineCount,
        SUM(ViolationCount) AS ViolationCount
    FROM dbo.ReportWorkOnLineSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate
    GROUP BY Inspectorate_Id, InspectorateCode
)
GO

CREATE TABLE dbo.ReportCarRegistrationSubSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL, IsReregistration bit NOT NULL,
    TotalCount int NULL
)
GO
CREATE FUNCTION dbo.fnReportCarRegistrationSub (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT TotalCount, IsReregistration
    FROM dbo.ReportCarRegistrationSubSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate
)
GO

-- KHMAO: @isPhysical 1 for physical persons, 0 for juridical

CREATE TABLE dbo.ReportMediumOperationKHMAOSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL, IsPhysical bit NOT NULL,
    RegistrationCount int NULL, DeregistrationCount int NULL, CheckupCount int NULL, AdmissionTicketCount int NULL,
    TempRegistrationCount int NULL, CertificateTotalCount int NULL, ProtocolCount int NULL, PrescriptionCount int NULL,
    FineSum decimal(18,2) NULL, ProtocolATCount int NULL, PrescriptionATCount int NULL, FineATSum decimal(18,2) NULL,
    ProtocolTaxiCount int NULL, PrescriptionTaxiCount int NULL, FineTaxiSum decimal(18,2) NULL, AttractionRegistrationCount int NULL,
    AttractionDeregistrationCount int NULL, AttractionChangeCount int NULL, AdmissionTicketATCount int NULL, CheckupATCount int NULL,
    PsmToTradeOrgCount int NULL, TaxiLicenseCount int NULL, PsmDataChangeCount int NULL, AggregateCertificateCount int NULL
)
GO
CREATE FUNCTION dbo.fnReportMediumOperationKHMAO (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2, @isPhysical bit)
RETURNS TABLE AS RETURN (
    SELECT Inspectorate_Id,
        SUM(RegistrationCount) AS RegistrationCount,
        SUM(DeregistrationCount) AS DeregistrationCount,
        SUM(CheckupCount) AS CheckupCount,
        SUM(AdmissionTicketCount) AS AdmissionTicketCount,
        SUM(TempRegistrationCount) AS TempRegistrationCount,
        SUM(CertificateTotalCount) AS CertificateTotalCount,
        SUM(ProtocolCount) AS ProtocolCount,
        SUM(PrescriptionCount) AS PrescriptionCount,
        SUM(FineSum) AS FineSum,
        SUM(ProtocolATCount) AS ProtocolATCount,
        SUM(PrescriptionATCount) AS PrescriptionATCount,
        SUM(FineATSum) AS FineATSum,
        SUM(ProtocolTaxiCount) AS ProtocolTaxiCount,
        SUM(PrescriptionTaxiCount) AS PrescriptionTaxiCount,
        SUM(FineTaxiSum) AS FineTaxiSum,
        SUM(AttractionRegistrationCount) AS AttractionRegistrationCount,
        SUM(AttractionDeregistrationCount) AS AttractionDeregistrationCount,
        SUM(AttractionChangeCount) AS AttractionChangeCount,
        SUM(AdmissionTicketATCount) AS AdmissionTicketATCount,
        SUM(CheckupATCount) AS CheckupATCount,
        SUM(PsmToTradeOrgCount) AS PsmToTradeOrgCount,
        SUM(TaxiLicenseCount) AS TaxiLicenseCount,
        SUM(PsmDataChangeCount) AS PsmDataChangeCount,
        SUM(AggregateCertificateCount) AS AggregateCertificateCount
    FROM dbo.ReportMediumOperationKHMAOSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate AND IsPhysical = @isPhysical
    GROUP BY Inspectorate_Id
)
GO

CREATE TABLE dbo.ReportMediumKHMAOGetTransitSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL, IsPhysical bit NOT NULL
)
GO
CREATE FUNCTION dbo.fnReportMediumKHMAOGetTransit (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2, @isPhysical bit)
RETURNS TABLE AS RETURN (
    SELECT Id, Inspectorate_Id
    FROM dbo.ReportMediumKHMAOGetTransitSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate AND IsPhysical = @isPhysical
)
GO

CREATE TABLE dbo.ReportMediumKHMAOTaxiLicenseReturnedSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL
)
GO
CREATE FUNCTION dbo.fnReportMediumKHMAOTaxiLicenseReturned (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Id, Inspectorate_Id
    FROM dbo.ReportMediumKHMAOTaxiLicenseReturnedSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate
)
GO

CREATE TABLE dbo.GetConsolidatedReportAnalisationCarCountSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL,
    TotalCount int NULL, RegistrationCount int NULL, NewRegistrationCount int NULL, ReregistrationCount int NULL,
    DeregistrationCount int NULL, DeregistrationChangeOwnerCount int NULL, DeregistrationWriteOffCount int NULL, TempRegistration int NULL
)
GO
CREATE FUNCTION dbo.fnGetConsolidatedReportAnalisationCarCount (@beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT r.Inspectorate_Id AS Id, i.ShortPrintName,
        SUM(r.TotalCount) AS TotalCount,
        SUM(r.RegistrationCount) AS RegistrationCount,
        SUM(r.NewRegistrationCount) AS NewRegistrationCount,
        SUM(r.ReregistrationCount) AS ReregistrationCount,
        SUM(r.DeregistrationCount) AS DeregistrationCount,
        SUM(r.DeregistrationChangeOwnerCount) AS DeregistrationChangeOwnerCount,
        SUM(r.DeregistrationWriteOffCount) AS DeregistrationWriteOffCount,
        SUM(r.TempRegistration) AS TempRegistration
    FROM dbo.GetConsolidatedReportAnalisationCarCountSet r
    LEFT JOIN dbo.InspectorateSet i ON i.Id = r.Inspectorate_Id
    WHERE r.OperationDate BETWEEN @beginDate AND @endDate
    GROUP BY r.Inspectorate_Id, i.ShortPrintName
)
GO

CREATE TABLE dbo.GetConsolidatedReportAnalisationCarSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL,
    TotalCount int NULL, RegistrationCount int NULL, NewRegistrationCount int NULL, ReregistrationCount int NULL,
    DeregistrationCount int NULL, DeregistrationChangeOwnerCount int NULL, DeregistrationWriteOffCount int NULL, TempRegistration int NULL
)
GO
CREATE FUNCTION dbo.fnGetConsolidatedReportAnalisationCar (@beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT r.Inspectorate_Id AS Id, i.ShortPrintName,
        SUM(r.TotalCount) AS TotalCount,
        SUM(r.RegistrationCount) AS RegistrationCount,
        SUM(r.NewRegistrationCount) AS NewRegistrationCount,
        SUM(r.ReregistrationCount) AS ReregistrationCount,
        SUM(r.DeregistrationCount) AS DeregistrationCount,
        SUM(r.DeregistrationChangeOwnerCount) AS DeregistrationChangeOwnerCount,
        SUM(r.DeregistrationWriteOffCount) AS DeregistrationWriteOffCount,
        SUM(r.TempRegistration) AS TempRegistration
    FROM dbo.GetConsolidatedReportAnalisationCarSet r
    LEFT JOIN dbo.InspectorateSet i ON i.Id = r.Inspectorate_Id
    WHERE r.OperationDate BETWEEN @beginDate AND @endDate
    GROUP BY r.Inspectorate_Id, i.ShortPrintName
)
GO

-- Cars of the inspectorate registered by @endDate (region 36)

CREATE TABLE dbo.ReportCarByInspectorate36Set (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL,
    CarCount int NULL
)
GO
CREATE FUNCTION dbo.fnReportCarByInspectorate36 (@inspectorateId bigint, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT SUM(CarCount) AS TotalCount
    FROM dbo.ReportCarByInspectorate36Set
    WHERE Inspectorate_Id = @inspectorateId AND OperationDate <= @endDate
)
GO

CREATE TABLE dbo.GetConsolidationReportCompareYearsSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL,
    TotalCount int NULL, RegistrationCount int NULL, CheckupCount int NULL, TotalCount36 int NULL
)
GO
CREATE FUNCTION dbo.fnGetConsolidationReportCompareYears (@beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Inspectorate_Id AS Id,
        SUM(TotalCount) AS TotalCount,
        SUM(RegistrationCount) AS RegistrationCount,
        SUM(CheckupCount) AS CheckupCount,
        SUM(TotalCount36) AS TotalCount36
    FROM dbo.GetConsolidationReportCompareYearsSet
    WHERE OperationDate BETWEEN @beginDate AND @endDate
    GROUP BY Inspectorate_Id
)
GO

CREATE TABLE dbo.GetConsolidationReportCompareYears36Set (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL,
    TotalCount int NULL, RegistrationCount int NULL, CheckupCount int NULL, TotalCount36 int NULL
)
GO
CREATE FUNCTION dbo.fnGetConsolidationReportCompareYears36 (@beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Inspectorate_Id AS Id,
        SUM(TotalCount) AS TotalCount,
        SUM(RegistrationCount) AS RegistrationCount,
        SUM(CheckupCount) AS CheckupCount,
        SUM(TotalCount36) AS TotalCount36
    FROM dbo.GetConsolidationReportCompareYears36Set
    WHERE OperationDate BETWEEN @beginDate AND @endDate
    GROUP BY Inspectorate_Id
)
GO

CREATE TABLE dbo.KCH1ForShortReportSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL,
    AllCar int NULL, AllAPK int NULL, AllCheckup int NULL, APKCheckup int NULL
)
GO
CREATE FUNCTION dbo.fnKCH1ForShortReport (@inspectorateId bigint, @beginDate datetime2, @endDate datetime2)
RETURNS TABLE AS RETURN (
    SELECT Inspectorate_Id AS Id,
        SUM(AllCar) AS AllCar,
        SUM(AllAPK) AS AllAPK,
        SUM(AllCheckup) AS AllCheckup,
        SUM(APKCheckup) AS APKCheckup
    FROM dbo.KCH1ForShortReportSet
    WHERE (@inspectorateId IS NULL OR Inspectorate_Id = @inspectorateId) AND (@beginDate IS NULL OR OperationDate >= @beginDate) AND OperationDate <= @endDate
    GROUP BY Inspectorate_Id
)
GO

CREATE TABLE dbo.TempRegistrationSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL, IsCheckup bit NOT NULL
)
GO
CREATE VIEW dbo.vwTempRegistration AS
SELECT Id, Inspectorate_Id, OperationDate, IsCheckup FROM dbo.TempRegistrationSet
GO

CREATE TABLE dbo.AdministrativeViolationSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL, Paid decimal(18,2) NULL
)
GO
CREATE VIEW dbo.vwAdministrativeViolation AS
SELECT Id, Inspectorate_Id, OperationDate, Paid FROM dbo.AdministrativeViolationSet
GO

CREATE TABLE dbo.LeasingSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Inspectorate_Id bigint NULL, OperationDate datetime2 NOT NULL
)
GO
CREATE VIEW dbo.vwLeasing AS
SELECT Id, Inspectorate_Id, OperationDate FROM dbo.LeasingSet
GO
