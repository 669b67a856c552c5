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
    Inspector_Id bigint NULL REFERENCES dbo.InspectorSet (Id)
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
