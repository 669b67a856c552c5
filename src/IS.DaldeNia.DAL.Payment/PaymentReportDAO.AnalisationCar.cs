/*
 * Builds per-inspectorate vehicle registration report rows for a date range by calling database
 * table functions through the shared _unitOfWork and mapping the results onto
 * ConsolidatedReportAnalisationCarView. Each method follows the same path: widen the dates to
 * whole days, run the query, add zero-filled rows for the region's inspectorates that the query
 * did not return, then sort by Id. The region code is used only in the padding step, so query rows
 * from other inspectorates are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data.Domain.Payment.Views;
using IS.DaldeNia.DAL.NSI;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Payment
{
    public partial class PaymentReportDAO : AbstractDAO
    {
        /// <summary>
        /// Количество регистрационных действий с машинами по инспекциям
        /// </summary>
        /// <param name="beginDate">дата начала</param>
        /// <param name="endDate">дата конца</param>
        /// <param name="regionCode">код региона</param>
        /// <returns>сводный отчет по машинам</returns>
        public List<ConsolidatedReportAnalisationCarView> GetConsolidatedReportAnalisationCarCounts(DateTime beginDate, DateTime endDate, Byte regionCode)
        {
            // Widening to start and end of day makes the range cover both boundary dates in full,
            // so a report for a single day still matches records at any time on that day.
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();

            List<ConsolidatedReportAnalisationCarView> result;

            // The dates are passed as {0} and {1} placeholders to ExecuteQuery rather than joined
            // into the SQL text.
            result = _unitOfWork.ExecuteQuery<ConsolidatedReportAnalisationCarView>("SELECT * FROM dbo.fnGetConsolidatedReportAnalisationCarCount ({0}, {1})",
                         beginDate, endDate)
                     .ToList();

            var daoInspectorate = new InspectorateDAO(_unitOfWork);

            // This padding gives every inspectorate in the region a row even when it had no
            // registration actions; those rows carry its short name and zero in every count.
            foreach (var inspectorate in daoInspectorate.GetAllWithoutZeroInspectorate(regionCode))
            {
                // SingleOrDefault throws if the query returned two rows with the same Id. The
                // lookup scans the whole list for each inspectorate.
                if (result.SingleOrDefault(x => x.Id == inspectorate.Id) == null)
                {
                    result.Add(new ConsolidatedReportAnalisationCarView()
                    {
                        DeregistrationChangeOwnerCount = 0,
                        RegistrationCount = 0,
                        TotalCount = 0,
                        NewRegistrationCount = 0,
                        ReregistrationCount = 0,
                        DeregistrationCount = 0,
                        Id = inspectorate.Id,
                        ShortPrintName = inspectorate.ShortInspectorateName,
                        TempRegistration = 0,
                        DeregistrationWriteOffCount = 0
                    });
                }
            }

            // Example: the query returns Ids 1 and 3 and the region has 1, 2 and 3; a zero row for
            // 2 is appended, and sorting gives 1, 2, 3.
            return result.OrderBy(x => x.Id).ToList();
        }

        /// <summary>
        /// Сводный отчет по регистрационным действиям с машинами по инспекциям
        /// </summary>
        /// <param name="beginDate">дата начала</param>
        /// <param name="endDate">дата конца</param>
        /// <param name="regionCode">код региона</param>
        /// <returns>сводный отчет по машинам</returns>
        public List<ConsolidatedReportAnalisationCarView> GetConsolidatedReportAnalisationCar(DateTime beginDate, DateTime endDate, Byte regionCode)
        {
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();

            List<ConsolidatedReportAnalisationCarView> result;

            // This differs from the method above only in the table function it calls; the padding
            // and sorting are the same.
            result = _unitOfWork.ExecuteQuery<ConsolidatedReportAnalisationCarView>("SELECT * FROM dbo.fnGetConsolidatedReportAnalisationCar ({0}, {1})",
                         beginDate, endDate)
                     .ToList();

            var daoInspectorate = new InspectorateDAO(_unitOfWork);

            foreach (var inspectorate in daoInspectorate.GetAllWithoutZeroInspectorate(regionCode))
            {
                if (result.SingleOrDefault(x => x.Id == inspectorate.Id) == null)
                {
                    result.Add(new ConsolidatedReportAnalisationCarView()
                    {
                        DeregistrationChangeOwnerCount = 0,
                        RegistrationCount = 0,
                        TotalCount = 0,
                        NewRegistrationCount = 0,
                        ReregistrationCount = 0,
                        DeregistrationCount = 0,
                        Id = inspectorate.Id,
                        ShortPrintName = inspectorate.ShortInspectorateName,
                        TempRegistration = 0,
                        DeregistrationWriteOffCount = 0
                    });
                }
            }

            return result.OrderBy(x => x.Id).ToList();
        }
        
        /// <summary>
        /// Общее количество машин по инспекциям на дату конца периода (отчет 36)
        /// </summary>
        /// <param name="beginDate">дата начала</param>
        /// <param name="endDate">дата конца</param>
        /// <param name="regionCode">код региона</param>
        /// <returns>сводный отчет по машинам</returns>
        public List<ConsolidatedReportAnalisationCarView> GetTotalCountsFor36(DateTime beginDate, DateTime endDate, Byte regionCode)
        {
            // beginDate is normalized but never used below, because the total is taken as of the
            // period's end only.
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();
            
            List<ConsolidatedReportAnalisationCarView> result;

            // Returns one row per inspectorate with a non-zero Code. The outer ISNULL gives 0 when
            // fnReportCarByInspectorate36 returns no row, and the inner one gives 0 when it
            // returns a NULL total. The subquery must return at most one row per inspectorate.
            // NOLOCK reads the inspectorate table without taking shared locks.
            result = _unitOfWork.ExecuteQuery<ConsolidatedReportAnalisationCarView>(@"SELECT i.Id, i.ShortPrintName,			
			                                                        ISNULL((SELECT ISNULL(TotalCount, 0) FROM fnReportCarByInspectorate36(i.Id,{0})),0) AS TotalCount			
		                                                            FROM InspectorateSet i (NOLOCK)
		                                                            WHERE 
			                                                        i.Code <> 0", endDate)
                     .ToList();

            var daoInspectorate = new InspectorateDAO(_unitOfWork);

            // Since the query already covers every inspectorate with a non-zero code, this step
            // only adds a row when GetAllWithoutZeroInspectorate returns an Id that the query did
            // not.
            foreach (var inspectorate in daoInspectorate.GetAllWithoutZeroInspectorate(regionCode))
            {
                if (result.SingleOrDefault(x => x.Id == inspectorate.Id) == null)
                {
                    result.Add(new ConsolidatedReportAnalisationCarView()
                    {
                        DeregistrationChangeOwnerCount = 0,
                        RegistrationCount = 0,
                        TotalCount = 0,
                        NewRegistrationCount = 0,
                        ReregistrationCount = 0,
                        DeregistrationCount = 0,
                        Id = inspectorate.Id,
                        ShortPrintName = inspectorate.ShortInspectorateName,
                        TempRegistration = 0,
                        DeregistrationWriteOffCount = 0
                    });
                }
            }

            // Sorting here orders the query rows and any appended zero rows together by Id.
            return result.OrderBy(x => x.Id).ToList();
        }
    }
}
