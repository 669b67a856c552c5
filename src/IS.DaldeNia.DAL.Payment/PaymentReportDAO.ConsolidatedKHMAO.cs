using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IS.DaldeNia.DAL.Payment
{
    public partial class PaymentReportDAO : AbstractDAO
    {
        public List<Core.Data.ReportConsolidatedKHMAOView> ReportConsolidatedKHMAO(long? inspectorate_Id, DateTime beginDate, DateTime endDate, byte? regionCode) 
        {
            beginDate = DateHelper.StartOfDay(beginDate);
            endDate = DateHelper.EndOfDay(endDate);
            
            beginDate = beginDate.AddYears(-1);
            endDate = endDate.AddYears(-1);

            List<Core.Data.ReportConsolidatedKHMAOView> itemList = new List<Core.Data.ReportConsolidatedKHMAOView>();
            
            List<Inspectorate> inspectorateList = new List<Inspectorate>();
            if (!inspectorate_Id.HasValue)
            {
                Platform.DAL.Common.InspectorateDAO inspectorateDAO = new Platform.DAL.Common.InspectorateDAO(new Common.UnitOfWork(false));
                inspectorateList = inspectorateDAO.GetAll(regionCode);
            }
            else
            {
                Platform.DAL.Common.InspectorateDAO inspectorateDAO = new Platform.DAL.Common.InspectorateDAO(new Common.UnitOfWork(false));
                Inspectorate inspectorate = inspectorateDAO.GetById(inspectorate_Id.Value);
                inspectorateList.Add(inspectorate);
            }

            foreach (Inspectorate item in inspectorateList)
            {
                itemList.Add(new Core.Data.ReportConsolidatedKHMAOView 
                {
                    Inspectorate_Id = item.Id,
                    InspectorateName = item.ShortInspectorateName
                });
            }

            List<Core.Data.ReportConsolidatedKHMAOView> result = _unitOfWork.ExecuteQuery<Core.Data.ReportConsolidatedKHMAOView>(
                "SELECT * FROM dbo.fnReportMediumOperationKHMAO ({0}, {1}, {2}, 1)", inspectorate_Id, beginDate, endDate).ToList();
            List<Core.Data.ReportConsolidatedKHMAOView> result1 = _unitOfWork.ExecuteQuery<Core.Data.ReportConsolidatedKHMAOView>(
                "SELECT * FROM dbo.fnReportMediumOperationKHMAO ({0}, {1}, {2}, 0)", inspectorate_Id, beginDate, endDate).ToList();
            List<Core.Data.ReportConsolidatedKHMAOView> result2 = _unitOfWork.ExecuteQuery<Core.Data.ReportConsolidatedKHMAOView>(
                "SELECT Inspectorate_Id, Count(*) as DeregistrationWithTransitCount FROM dbo.fnReportMediumKHMAOGetTransit ({0}, {1}, {2}, 1) GROUP BY Inspectorate_id", inspectorate_Id, beginDate, endDate).ToList();
            List<Core.Data.ReportConsolidatedKHMAOView> result3 = _unitOfWork.ExecuteQuery<Core.Data.ReportConsolidatedKHMAOView>(
                "SELECT Inspectorate_id, Count(*) as DeregistrationWithTransitCount FROM dbo.fnReportMediumKHMAOGetTransit ({0}, {1}, {2}, 0) GROUP BY Inspectorate_id", inspectorate_Id, beginDate, endDate).ToList();
            List<Core.Data.ReportConsolidatedKHMAOView> result4 = _unitOfWork.ExecuteQuery<Core.Data.ReportConsolidatedKHMAOView>(
                "SELECT Inspectorate_Id, Count(*) as TaxiLicenseReturnedCount FROM dbo.fnReportMediumKHMAOTaxiLicenseReturned ({0}, {1}, {2}) GROUP BY Inspectorate_id", inspectorate_Id, beginDate, endDate).ToList();

            foreach (var p in itemList)
            {
                var zob = result.Where(x => x.Inspectorate_Id == p.Inspectorate_Id).FirstOrDefault() ?? new Core.Data.ReportConsolidatedKHMAOView();
                var zob1 = result1.Where(x => x.Inspectorate_Id == p.Inspectorate_Id).FirstOrDefault() ?? new Core.Data.ReportConsolidatedKHMAOView();
                var zob2 = result2.Where(x => x.Inspectorate_Id == p.Inspectorate_Id).FirstOrDefault() ?? new Core.Data.ReportConsolidatedKHMAOView();
                var zob3 = result3.Where(x => x.Inspectorate_Id == p.Inspectorate_Id).FirstOrDefault() ?? new Core.Data.ReportConsolidatedKHMAOView();
                var zob4 = result4.Where(x => x.Inspectorate_Id == p.Inspectorate_Id).FirstOrDefault() ?? new Core.Data.ReportConsolidatedKHMAOView();

                p.RegistrationCountPh = zob.RegistrationCount;
                p.DeregistrationCountPh = zob.DeregistrationCount;
                p.DeregistrationWithTransitCountPh = zob2.DeregistrationWithTransitCount;
                p.CheckupCountPh = zob.CheckupCount;
                p.AdmissionTicketCountPh = zob.AdmissionTicketCount;
                p.TempRegistrationCountPh = zob.TempRegistrationCount;
                p.CertificateTotalCountPh = zob.CertificateTotalCount;
                p.ProtocolCountPh = zob.ProtocolCount;
                p.PrescriptionCountPh = zob.PrescriptionCount;
                p.FineSumPh = zob.FineSum;
                p.ProtocolATCountPh = zob.ProtocolATCount;
                p.PrescriptionATCountPh = zob.PrescriptionATCount;
                p.FineATSumPh = zob.FineATSum;
                p.ProtocolTaxiCountPh = zob.ProtocolTaxiCount;
                p.PrescriptionTaxiCountPh = zob.PrescriptionTaxiCount;
                p.FineTaxiSumPh = zob.FineTaxiSum;
                p.AttractionRegistrationCountPh = zob.AttractionRegistrationCount;
                p.AttractionDeregistrationCountPh = zob.AttractionDeregistrationCount;
                p.AttractionChangeCountPh = zob.AttractionChangeCount;
                p.AdmissionTicketATCountPh = zob.AdmissionTicketATCount;
                p.CheckupATCountPh = zob.CheckupATCount;
                p.PsmToTradeOrgCountPh = zob.PsmToTradeOrgCount;
                p.TaxiLicenseCountPh = zob.TaxiLicenseCount;
                p.PsmDataChangeCountPh = zob.PsmDataChangeCount;
                p.AggregateCertificateCountPh = zob.AggregateCertificateCount;
        
                p.DeregistrationCountJr = zob1.DeregistrationCount;
                p.RegistrationCountJr = zob1.RegistrationCount;
                p.DeregistrationWithTransitCountJr = zob3.DeregistrationWithTransitCount;
                p.CheckupCountJr = zob1.CheckupCount;
                p.AdmissionTicketCountJr = zob1.AdmissionTicketCount;
                p.TempRegistrationCountJr = zob1.TempRegistrationCount;
                p.CertificateTotalCountJr = zob1.CertificateTotalCount;
                p.ProtocolCountJr = zob1.ProtocolCount;
                p.PrescriptionCountJr = zob1.PrescriptionCount;
                p.FineSumJr = zob1.FineSum;
                p.ProtocolATCountJr = zob1.ProtocolATCount;
                p.PrescriptionATCountJr = zob1.PrescriptionATCount;
                p.FineATSumJr = zob1.FineATSum;
                p.ProtocolTaxiCountJr = zob1.ProtocolTaxiCount;
                p.PrescriptionTaxiCountJr = zob1.PrescriptionTaxiCount;
                p.FineTaxiSumJr = zob1.FineTaxiSum;
                p.AttractionRegistrationCountJr = zob1.AttractionRegistrationCount;
                p.AttractionDeregistrationCountJr = zob1.AttractionDeregistrationCount;
                p.AttractionChangeCountJr = zob1.AttractionChangeCount;
                p.AdmissionTicketATCountJr = zob1.AdmissionTicketATCount;
                p.CheckupATCountJr = zob1.CheckupATCount;
                p.PsmToTradeOrgCountJr = zob1.PsmToTradeOrgCount;
                p.TaxiLicenseCountJr = zob1.TaxiLicenseCount;
                p.PsmDataChangeCountJr = zob1.PsmDataChangeCount;
                p.AggregateCertificateCountJr = zob1.AggregateCertificateCount;

                p.CertificateTotalCount = p.CertificateTotalCountPh + p.CertificateTotalCountJr;
                p.ProtocolCount = p.ProtocolCountPh + p.ProtocolCountJr;
                p.PrescriptionCount = p.PrescriptionCountPh + p.PrescriptionCountJr;
                p.FineSum = p.FineSumPh + p.FineSumJr;
                p.ProtocolATCount = p.ProtocolATCountPh + p.ProtocolATCountJr;
                p.PrescriptionATCount = p.PrescriptionATCountPh + p.PrescriptionATCountJr;
                p.FineATSum = p.FineATSumPh + p.FineATSumJr;
                p.ProtocolTaxiCount = p.ProtocolTaxiCountPh + p.ProtocolTaxiCountJr;
                p.PrescriptionTaxiCount = p.PrescriptionTaxiCountPh + p.PrescriptionTaxiCountJr;
                p.FineTaxiSum = p.FineTaxiSumPh + p.FineTaxiSumJr;
                p.AttractionRegistrationCount = p.AttractionRegistrationCountPh + p.AttractionRegistrationCountJr;
                p.AttractionDeregistrationCount = p.AttractionDeregistrationCountPh + p.AttractionDeregistrationCountJr;
                p.AttractionChangeCount = p.AttractionChangeCountPh + p.AttractionChangeCountJr;
                p.AdmissionTicketATCount = p.AdmissionTicketATCountPh + p.AdmissionTicketATCountJr;
                p.CheckupATCount = p.CheckupATCountPh + p.CheckupATCountJr;
                p.PsmToTradeOrgCount = p.PsmToTradeOrgCountPh + p.PsmToTradeOrgCountJr;
                p.TaxiLicenseCount = p.TaxiLicenseCountPh + p.TaxiLicenseCountJr;
                p.PsmDataChangeCount = p.PsmDataChangeCountPh + p.PsmDataChangeCountJr;
                p.AggregateCertificateCount = p.AggregateCertificateCountPh + p.AggregateCertificateCountJr;

                p.TaxiLicenseReturnedCount = zob4.TaxiLicenseReturnedCount;
            }

            return itemList;
        }
    }
}
