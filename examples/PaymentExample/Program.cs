using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.DAL.Payment;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using SqlServerStandIn;

// The host application's part: the database (here the SQL Server stand-in on a new SQLite file),
// the signed-in user's inspectorate, a few rows; then two DAOs as the application calls them.
DbConfiguration.SetConfiguration(new StandInConfiguration());
var file = Path.Combine(Path.GetTempPath(), "daldenia-example-" + Guid.NewGuid() + ".db");
Environment.SetEnvironmentVariable(StandInConnectionFactory.FileSetting, file);

var unitOfWork = new UnitOfWork();
var inspectorate = new InspectorateDAO(unitOfWork).Add(new Inspectorate { Code = 1, ShortInspectorateName = "Инспекция №1" });
Current.Inspectorate_Id = inspectorate.Id;
Current.RegionCode = 89;

var okatoDao = new OkatoDAO(unitOfWork);
okatoDao.Add(new OKATO { Code = "71951000", Inspectorate = inspectorate, IsActive = true, IsDefault = true });
okatoDao.Add(new OKATO { Code = "71956000", Inspectorate = inspectorate, IsActive = false });
new BicDAO(unitOfWork).AddAll(new List<BIC> { new BIC { Code = "044525225", Name = "ПАО Сбербанк" } });

foreach (var okato in new OkatoDAO(new UnitOfWork(false)).Get())
    Console.WriteLine("ОКАТО {0} ({1}), по умолчанию: {2}", okato.Code, okato.Inspectorate.ShortInspectorateName, okato.IsDefault);
Console.WriteLine("БИК 044525225: {0}", new BicDAO(new UnitOfWork(false)).GetBankByCode("044525225"));
