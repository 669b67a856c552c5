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
    DatePresentation datetime2 NULL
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
CREATE TABLE dbo.RegionOptionSet (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ValueData nvarchar(255) NULL
)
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
-- The person's payment documents: residue after their payments, known (1) or unknown (0), group and KBK
CREATE FUNCTION dbo.fnGetPaymentByPerson (@personNumber bigint)
RETURNS TABLE AS RETURN (
    SELECT pd.Id, pd.Number, pd.MoneySum, pd.Inspectorate_Id, pd.PaymentDate AS DatePay,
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
    SELECT pe.Id, pe.Fullname AS FullName, pe.Number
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
