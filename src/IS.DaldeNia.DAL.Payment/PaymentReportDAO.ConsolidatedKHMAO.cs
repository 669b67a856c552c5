/*
 * Builds a per-inspectorate consolidated report for the same date span one year earlier than the
 * one requested. ReportConsolidatedKHMAO first lists the inspectorates to report on, one row each.
 * It then runs five database-function queries through the class's _unitOfWork. Two return
 * operation totals and two return deregistration-with-transit counts, each pair split by a flag
 * into a physical (1) and a juridical (0) set, and the fifth counts returned taxi licenses. Each
 * query row is matched to a report row by Inspectorate_Id and copied into the Ph or Jr columns,
 * and combined columns are summed from the two halves.
 */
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
        /// <summary>
        /// When inspectorate_Id is given, the report has one row for that inspectorate and the same
        /// id filters every query. When it is null, rows come from every inspectorate returned for
        /// regionCode, and the null id is passed to the queries unchanged.
        /// </summary>
        public List<Core.Data.ReportConsolidatedKHMAOView> ReportConsolidatedKHMAO(long? inspectorate_Id, DateTime beginDate, DateTime endDate, byte? regionCode) 
        {
            // The bounds go through DateHelper before the year shift, so whatever day alignment it
            // applies carries into the shifted range.
            beginDate = DateHelper.StartOfDay(beginDate);
            endDate = DateHelper.EndOfDay(endDate);
            
            // Both ends move back exactly one year, so the report describes the previous year's
            // matching span. As AddYears does, a leap-day bound clamps to the last day of February
            // in the earlier year.
            beginDate = beginDate.AddYears(-1);
            endDate = endDate.AddYears(-1);

            List<Core.Data.ReportConsolidatedKHMAOView> itemList = new List<Core.Data.ReportConsolidatedKHMAOView>();
            
            List<Inspectorate> inspectorateList = new List<Inspectorate>();
            // regionCode is used only on this path and is ignored when an explicit inspectorate is
            // given.
            if (!inspectorate_Id.HasValue)
            {
                // Inspectorate lookups run on a new UnitOfWork(false) rather than the DAO's
                // _unitOfWork, so they are separate from the report queries below.
                Platform.DAL.Common.InspectorateDAO inspectorateDAO = new Platform.DAL.Common.InspectorateDAO(new Common.UnitOfWork(false));
                inspectorateList = inspectorateDAO.GetAll(regionCode);
            }
            else
            {
                Platform.DAL.Common.InspectorateDAO inspectorateDAO = new Platform.DAL.Common.InspectorateDAO(new Common.UnitOfWork(false));
                Inspectorate inspectorate = inspectorateDAO.GetById(inspectorate_Id.Value);
                inspectorateList.Add(inspectorate);
            }

            // Rows are seeded with only the id and short name. An inspectorate with no data in any
            // query still appears, and the loop below fills its values with defaults.
            foreach (Inspectorate item in inspectorateList)
            {
                itemList.Add(new Core.Data.ReportConsolidatedKHMAOView 
                {
                    Inspectorate_Id = item.Id,
                    InspectorateName = item.ShortInspectorateName
                });
            }

            // The fourth argument picks the set: 1 feeds the Ph columns and 0 the Jr columns.
            // Result columns map by name onto the view, so the function's column names must match
            // its properties.
            List<Core.Data.ReportConsolidatedKHMAOView> physicalOperations = _unitOfWork.ExecuteQuery<Core.Data.ReportConsolidatedKHMAOView>(
                "SELECT * FROM dbo.fnReportMediumOperationKHMAO ({0}, {1}, {2}, 1)", inspectorate_Id, beginDate, endDate).ToList();
            List<Core.Data.ReportConsolidatedKHMAOView> juridicalOperations = _unitOfWork.ExecuteQuery<Core.Data.ReportConsolidatedKHMAOView>(
                "SELECT * FROM dbo.fnReportMediumOperationKHMAO ({0}, {1}, {2}, 0)", inspectorate_Id, beginDate, endDate).ToList();
            // The count is aliased to DeregistrationWithTransitCount so it lands on that property,
            // and grouping yields one row per inspectorate.
            List<Core.Data.ReportConsolidatedKHMAOView> physicalTransits = _unitOfWork.ExecuteQuery<Core.Data.ReportConsolidatedKHMAOView>(
                "SELECT Inspectorate_Id, Count(*) as DeregistrationWithTransitCount FROM dbo.fnReportMediumKHMAOGetTransit ({0}, {1}, {2}, 1) GROUP BY Inspectorate_id", inspectorate_Id, beginDate, endDate).ToList();
            List<Core.Data.ReportConsolidatedKHMAOView> juridicalTransits = _unitOfWork.ExecuteQuery<Core.Data.ReportConsolidatedKHMAOView>(
                "SELECT Inspectorate_id, Count(*) as DeregistrationWithTransitCount FROM dbo.fnReportMediumKHMAOGetTransit ({0}, {1}, {2}, 0) GROUP BY Inspectorate_id", inspectorate_Id, beginDate, endDate).ToList();
            // This function takes no physical/juridical flag, so the returned-taxi-license count
            // is a single figure per inspectorate.
            List<Core.Data.ReportConsolidatedKHMAOView> taxiLicensesReturned = _unitOfWork.ExecuteQuery<Core.Data.ReportConsolidatedKHMAOView>(
                "SELECT Inspectorate_Id, Count(*) as TaxiLicenseReturnedCount FROM dbo.fnReportMediumKHMAOTaxiLicenseReturned ({0}, {1}, {2}) GROUP BY Inspectorate_id", inspectorate_Id, beginDate, endDate).ToList();

            foreach (var p in itemList)
            {
                // Each lookup is a linear scan that keeps only the first matching row. A missing
                // row becomes an empty view, so its default property values are copied instead of
                // dereferencing null. Query rows for inspectorates outside itemList are never
                // read.
                var physical = physicalOperations.Where(x => x.Inspectorate_Id == p.Inspectorate_Id).FirstOrDefault() ?? new Core.Data.ReportConsolidatedKHMAOView();
                var juridical = juridicalOperations.Where(x => x.Inspectorate_Id == p.Inspectorate_Id).FirstOrDefault() ?? new Core.Data.ReportConsolidatedKHMAOView();
                var physicalTransit = physicalTransits.Where(x => x.Inspectorate_Id == p.Inspectorate_Id).FirstOrDefault() ?? new Core.Data.ReportConsolidatedKHMAOView();
                var juridicalTransit = juridicalTransits.Where(x => x.Inspectorate_Id == p.Inspectorate_Id).FirstOrDefault() ?? new Core.Data.ReportConsolidatedKHMAOView();
                var taxiLicenseReturned = taxiLicensesReturned.Where(x => x.Inspectorate_Id == p.Inspectorate_Id).FirstOrDefault() ?? new Core.Data.ReportConsolidatedKHMAOView();

                p.RegistrationCountPh = physical.RegistrationCount;
                p.DeregistrationCountPh = physical.DeregistrationCount;
                // The transit count comes from the separate transit query, not from the operations
                // row used for the other Ph columns.
                p.DeregistrationWithTransitCountPh = physicalTransit.DeregistrationWithTransitCount;
                p.CheckupCountPh = physical.CheckupCount;
                p.AdmissionTicketCountPh = physical.AdmissionTicketCount;
                p.TempRegistrationCountPh = physical.TempRegistrationCount;
                p.CertificateTotalCountPh = physical.CertificateTotalCount;
                p.ProtocolCountPh = physical.ProtocolCount;
                p.PrescriptionCountPh = physical.PrescriptionCount;
                p.FineSumPh = physical.FineSum;
                p.ProtocolATCountPh = physical.ProtocolATCount;
                p.PrescriptionATCountPh = physical.PrescriptionATCount;
                p.FineATSumPh = physical.FineATSum;
                p.ProtocolTaxiCountPh = physical.ProtocolTaxiCount;
                p.PrescriptionTaxiCountPh = physical.PrescriptionTaxiCount;
                p.FineTaxiSumPh = physical.FineTaxiSum;
                p.AttractionRegistrationCountPh = physical.AttractionRegistrationCount;
                p.AttractionDeregistrationCountPh = physical.AttractionDeregistrationCount;
                p.AttractionChangeCountPh = physical.AttractionChangeCount;
                p.AdmissionTicketATCountPh = physical.AdmissionTicketATCount;
                p.CheckupATCountPh = physical.CheckupATCount;
                p.PsmToTradeOrgCountPh = physical.PsmToTradeOrgCount;
                p.TaxiLicenseCountPh = physical.TaxiLicenseCount;
                p.PsmDataChangeCountPh = physical.PsmDataChangeCount;
                p.AggregateCertificateCountPh = physical.AggregateCertificateCount;
        
                p.DeregistrationCountJr = juridical.DeregistrationCount;
                p.RegistrationCountJr = juridical.RegistrationCount;
                // The transit query also supplies the juridical transit count, for the same reason
                // as on the physical side.
                p.DeregistrationWithTransitCountJr = juridicalTransit.DeregistrationWithTransitCount;
                p.CheckupCountJr = juridical.CheckupCount;
                p.AdmissionTicketCountJr = juridical.AdmissionTicketCount;
                p.TempRegistrationCountJr = juridical.TempRegistrationCount;
                p.CertificateTotalCountJr = juridical.CertificateTotalCount;
                p.ProtocolCountJr = juridical.ProtocolCount;
                p.PrescriptionCountJr = juridical.PrescriptionCount;
                p.FineSumJr = juridical.FineSum;
                p.ProtocolATCountJr = juridical.ProtocolATCount;
                p.PrescriptionATCountJr = juridical.PrescriptionATCount;
                p.FineATSumJr = juridical.FineATSum;
                p.ProtocolTaxiCountJr = juridical.ProtocolTaxiCount;
                p.PrescriptionTaxiCountJr = juridical.PrescriptionTaxiCount;
                p.FineTaxiSumJr = juridical.FineTaxiSum;
                p.AttractionRegistrationCountJr = juridical.AttractionRegistrationCount;
                p.AttractionDeregistrationCountJr = juridical.AttractionDeregistrationCount;
                p.AttractionChangeCountJr = juridical.AttractionChangeCount;
                p.AdmissionTicketATCountJr = juridical.AdmissionTicketATCount;
                p.CheckupATCountJr = juridical.CheckupATCount;
                p.PsmToTradeOrgCountJr = juridical.PsmToTradeOrgCount;
                p.TaxiLicenseCountJr = juridical.TaxiLicenseCount;
                p.PsmDataChangeCountJr = juridical.PsmDataChangeCount;
                p.AggregateCertificateCountJr = juridical.AggregateCertificateCount;

                // Combined columns are plain sums of the two halves; for example, FineSumPh 1500
                // and FineSumJr 3000 give FineSum 4500. Only the columns from
                // CertificateTotalCount onward get a combined value here. The registration,
                // deregistration, transit, checkup, admission-ticket and temporary-registration
                // counts stay split.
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

                // This value is copied straight from the flagless query, so it has no Ph or Jr
                // counterpart and no sum.
                p.TaxiLicenseReturnedCount = taxiLicenseReturned.TaxiLicenseReturnedCount;
            }

            // Rows come back in the order the inspectorate DAO supplied them, not the order of any
            // query result.
            return itemList;
        }
    }
}
