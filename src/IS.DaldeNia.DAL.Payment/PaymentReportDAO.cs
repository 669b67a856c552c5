/*
 * Loads data for payment and analytics reports by running SQL table functions and views through
 * the shared _unitOfWork and shaping the rows into view lists. GetConsolidatedReportShort starts
 * from one row per Id and overlays registration, leasing and operation counts, then computes
 * checkup percentages. The two analytics methods seed one row per inspectorate from the
 * inspectorate list and fill it from two queries, both over the window shifted one year back. Two
 * private properties choose a table function name by Current.RegionCode each time they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Domain.Registration.Views;
using IS.DaldeNia.DAL.NSI;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.DAL.Common;
using Inspectorate = IS.DaldeNia.Platform.Core.Data.Inspectorate;

namespace IS.DaldeNia.DAL.Payment
{
	/// <summary>
	/// Доступ к данным для работы с отчетами
	/// </summary>
	public partial class PaymentReportDAO : AbstractDAO
	{
		/// <summary>
		/// The given unit of work is handed to AbstractDAO, and every query in this class runs
		/// through it as _unitOfWork.
		/// </summary>
		public PaymentReportDAO(UnitOfWorkBase unitOfWork)
			: base(unitOfWork)
		{
		}

		/// <summary>
		/// Returns the function with suffix 36 when Current.RegionCode equals 36 and the general
		/// function otherwise. The check runs on each read, so it follows the region current at
		/// call time.
		/// </summary>
		private string fnNameGetConsolidationReportCompareYears
        {
            get
            {
                if(Current.RegionCode==36)
                {
                    return "dbo.fnGetConsolidationReportCompareYears36";
                }
                else
                {
                    return "dbo.fnGetConsolidationReportCompareYears";
                }
            }
        }

        /// <summary>
        /// Uses the same region switch as above to pick the checkup diagram function.
        /// </summary>
        private string fnNameGetCheckupDiagram
        {
            get
            {
                if (Current.RegionCode == 36)
                {
                    return "dbo.fnGetCheckupDiagram36";
                }
                else
                {
                    return "dbo.fnGetCheckupDiagram";
                }
            }
        }

		/// <summary>
		/// Получить данные для отчета «Работа инспектории государственного автомобильного надзора».
		/// Отчет 27
		/// Отчет 28
		/// Отчет 29
		/// Отчет 30
		/// Отчет 31
		/// Отчет 32
		/// Полок отчета 1
		/// Полок отчета 2
		/// Полок отчета 3
		/// </summary>
		/// <param name="beginDate">Начало периода</param>
		/// <param name="endDate">Конец периода</param>
		/// <returns>Список записей по операциям</returns>
		public List<ReportOperationView> ReportOperationInspectorate(DateTime beginDate, DateTime endDate)
		{
			// преобразуем дату начала и конца
			beginDate = DateHelper.StartOfDay(beginDate);
			endDate = DateHelper.EndOfDay(endDate);

			// Rows come back ordered by Code, and callers receive them in that order.
			return _unitOfWork.ExecuteQuery<ReportOperationView>(
				"SELECT * FROM dbo.fnReportOperationInspectorate ({0}, {1}) ORDER BY Code",
				beginDate, endDate).ToList();
		}

        /// <summary>
		/// Получить данные для отчета 'Консолидированный отчет за (Месяц) (Год)'.
		/// Форма 1-ОСАГО
		/// </summary>
		/// <param name="beginDate">Начало периода</param>
		/// <param name="endDate">Конец периода</param>
		/// <returns>Список данных отчета 19</returns>
		public List<CheckupConsolidationReportShortView> GetConsolidatedReportShort(long? inspectorate_Id, DateTime beginDate, DateTime endDate, byte regionCode)
		{
			// преобразуем дату начала и конца
			beginDate = DateHelper.StartOfDay(beginDate);
			endDate = DateHelper.EndOfDay(endDate);

			// This list forms the result. Later steps only update its rows by Id, so an Id missing
			// here never appears in the output. Id must also be unique in this list, because
			// SingleOrDefault throws when two rows match.
			var carsCountListShort = _unitOfWork.ExecuteQuery<CheckupConsolidationReportShortView>(
				"SELECT * FROM dbo.fnKCH1ForShortReport ({0},{1}, {2})", inspectorate_Id, beginDate, endDate).ToList();

            // The normalized dates are passed on together with regionCode, which this method uses
            // only here. Rows from that call with no matching Id are ignored.
            foreach (var carsCount in GetConsolidatedReportAnalisationCar(beginDate, endDate, regionCode))
            {
                var item = carsCountListShort.SingleOrDefault(x => x.Id == carsCount.Id);
                if(item!=null)
                {
                    item.RegistrationCount = carsCount.RegistrationCount;
                    item.ReregistrationCount = carsCount.ReregistrationCount;
                    item.DeregistrationChangeOwnerCount= carsCount.DeregistrationChangeOwnerCount;
                    item.DeregistrationWriteOffCount = carsCount.DeregistrationWriteOffCount;
                }
            }

			// Inspectorate_Id is aliased as Id so the counts line up with the rows above. The ({2}
			// IS NULL OR ...) test makes a null inspectorate_Id count leasing for all
			// inspectorates.
			var leasingCounts = _unitOfWork.ExecuteQuery<CheckupConsolidationReportShortView>(
					"SELECT  Inspectorate_Id AS Id,COUNT(*) AS LeasingCount FROM vwLeasing WHERE OperationDate BETWEEN {0} AND {1} AND ({2} IS NULL OR Inspectorate_Id = {2})GROUP BY Inspectorate_Id",
					beginDate, endDate, inspectorate_Id).ToList();

			foreach (var item in leasingCounts)
			{
				CheckupConsolidationReportShortView checkupConsolidationReportShortView = carsCountListShort.SingleOrDefault(x => x.Id == item.Id);
				if (checkupConsolidationReportShortView != null)
				{
					checkupConsolidationReportShortView.LeasingCount = item.LeasingCount;
				}
			}

			//!!!Нашел именно такой способ, потому как иначе медленно работало
			foreach (var item in carsCountListShort)
			{
				// ReportOperationConsolidated is called once per row. Single needs exactly one
				// statistic for each RowNumber and GroupNumber pair and throws otherwise.
				var operationStatistic = ReportOperationConsolidated(item.Id, beginDate, endDate);
				item.MorgaggeCount = operationStatistic.Single(x => x.RowNumber == 0 && x.GroupNumber == 5).OperationCount;
				item.GaveCertificateCount = operationStatistic.Single(x => x.RowNumber == 0 && x.GroupNumber == 6).OperationCount;
				item.ChangeCertificateCount = operationStatistic.Single(x => x.RowNumber == 2 && x.GroupNumber == 6).OperationCount;
				// The zero check avoids dividing by zero and reports 0 instead. Example: 37
				// checkups of 120 cars gives 37 / 120 * 100 = 30.8333..., rounded to 30.83.
				if (item.AllCar != 0)
				{
					item.ProccentChechup = decimal.Round(((decimal)item.AllCheckup / (decimal)item.AllCar) * 100, 2);
				}
				else
				{
					item.ProccentChechup = 0;
				}
				// Applies the same rule to the APK share, dividing APKCheckup by AllAPK.
				if (item.AllAPK != 0)
				{
					item.ProccentChechupAPK = decimal.Round(((decimal)item.APKCheckup / (decimal)item.AllAPK) * 100, 2);
				}
				else
				{
					item.ProccentChechupAPK = 0;
				}
			}
			
			return carsCountListShort;
		}

        /// <summary>
        /// Анализ работы подразделения ГИБДД по регистрационному учету 
        /// Форма 5-ТС (1)
        /// Форма 6-ТС(1)
        /// </summary>
        /// <param name="inspectorate_Id">Id.</param>
        /// <param name="beginDate">Начало периода</param>
        /// <param name="endDate">Конец периода</param>
        /// <returns></returns>
        public List<ReportMediumView> AccountingAndCertificatesForAnalytics(long? inspectorate_Id, DateTime beginDate, DateTime endDate)
        {
            // преобразуем дату начала и конца
            beginDate = DateHelper.StartOfDay(beginDate);
            endDate = DateHelper.EndOfDay(endDate);
            // After normalization both bounds are moved one year back, so every query in this
            // method sees only the prior-year window.
            beginDate = beginDate.AddYears(-1);
            endDate = endDate.AddYears(-1);

            var result = new List<ReportMediumView>();
            var inspectoratesList = new List<Inspectorate>();

            // A null inspectorate_Id means all inspectorates from GetAllWithoutZeroInspectorate,
            // called here without a region code.
            if (!inspectorate_Id.HasValue)
            {
                inspectoratesList =
                    new Platform.DAL.Common.InspectorateDAO(new UnitOfWork()).GetAllWithoutZeroInspectorate();
            }
            else
            {
                inspectoratesList.Add(new Platform.DAL.Common.InspectorateDAO(new UnitOfWork()).GetById(inspectorate_Id.Value));
            }

            foreach (var item in inspectoratesList)
            {
                // Rows are seeded from the inspectorate list with plan values, so each listed
                // inspectorate gets a row even when the queries return nothing for it.
                result.Add(new ReportMediumView
                {
                    Inspectorate_Id = item.Id,
                    InspectorateName = item.ShortInspectorateName,
					PenaltyPlan = item.PenaltyPlan,
					GostaxPlan  = item.GostaxPlan
                });
            }

            var resultCarsQuantity = _unitOfWork.ExecuteQuery<ReportMediumView>(
                "SELECT * FROM dbo.fnReportMediumCarByOwnerGroup ({0}, {1}, {2})", inspectorate_Id, beginDate, endDate).ToList();

            // Only the two certificate columns are selected from fnReportMediumOperation, so the
            // other view properties stay unset.
            var resultCertificates =
              _unitOfWork.ExecuteQuery<ReportMediumView>(
                "SELECT Inspectorate_Id, CertificateCount, CertificateChangeCount FROM dbo.fnReportMediumOperation ({0}, {1}, {2})",
                 inspectorate_Id, beginDate, endDate).ToList();

			foreach (var item in result)
			{
				// A missing query row becomes an empty view, and GetValueOrDefault turns its null
				// counts into 0.
				var carsQuantity = resultCarsQuantity.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReportMediumView();
				var certificates = resultCertificates.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReportMediumView();

                item.CarsApkCount = carsQuantity.CarsApkCount.GetValueOrDefault();
                item.CarsJuridicalCount = carsQuantity.CarsJuridicalCount.GetValueOrDefault();
                item.CarsPhysicalCount = carsQuantity.CarsPhysicalCount.GetValueOrDefault();

                item.CertificateCount = certificates.CertificateCount.GetValueOrDefault();
                item.CertificateChangeCount = certificates.CertificateChangeCount.GetValueOrDefault();
			}

            return result;           
        }

        /// <summary>
        /// Анализ работы подразделения ГИБДД по регистрационному учету
        /// Форма 8-ТС (1)
        /// Форма 9-ТС (1)
        /// </summary>
        /// <param name="inspectorate_Id">Id.</param>
        /// <param name="beginDate">Начало периода</param>
        /// <param name="endDate">Конец периода</param>
        /// <returns></returns>
        public List<ReportMediumView> CheckupsAndRegistrationsForAnalytics(long? inspectorate_Id, DateTime beginDate, DateTime endDate)
        {
            // преобразуем дату начала и конца
            beginDate = DateHelper.StartOfDay(beginDate);
            endDate = DateHelper.EndOfDay(endDate);
            // As in AccountingAndCertificatesForAnalytics, the whole window is shifted one year
            // back.
            beginDate = beginDate.AddYears(-1);
            endDate = endDate.AddYears(-1);

            var result = new List<ReportMediumView>();
            var inspectoratesList = new List<Inspectorate>();

            if (!inspectorate_Id.HasValue)
            {
                inspectoratesList = new Platform.DAL.Common.InspectorateDAO(new UnitOfWork()).GetAllWithoutZeroInspectorate();
            }
            else
            {
                inspectoratesList.Add(new Platform.DAL.Common.InspectorateDAO(new UnitOfWork()).GetById(inspectorate_Id.Value));
            }

            foreach (var item in inspectoratesList)
            {
                result.Add(new ReportMediumView
                {
                    Inspectorate_Id = item.Id,
                    InspectorateName = item.ShortInspectorateName,
					PenaltyPlan = item.PenaltyPlan,
					GostaxPlan  = item.GostaxPlan
                });
            }

            // New and old registration counts come from this function, and shown and done checkup
            // counts come from fnReportMediumKCH.
            var resultCarsQuantity = _unitOfWork.ExecuteQuery<ReportMediumView>(
                "SELECT * FROM dbo.fnReportMediumCarRegistrationNewOld ({0}, {1}, {2})", inspectorate_Id, beginDate, endDate).ToList();

            var resultCheckup =
              _unitOfWork.ExecuteQuery<ReportMediumView>(
                "SELECT Inspectorate_Id, CheckupShownCount, CheckupDoneCount FROM dbo.fnReportMediumKCH ({0}, {1}, {2})",
                 inspectorate_Id, beginDate, endDate).ToList();

			foreach (var item in result)
			{
				// Uses the same matching rule: the first row with the inspectorate's Id, or zeros
				// when there is none.
				var carsQuantity = resultCarsQuantity.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReportMediumView();
				var checkup = resultCheckup.Where(x => x.Inspectorate_Id == item.Inspectorate_Id).FirstOrDefault() ?? new ReportMediumView();

                item.RegistrationNewCount = carsQuantity.RegistrationNewCount.GetValueOrDefault();
                item.RegistrationOldCount = carsQuantity.RegistrationOldCount.GetValueOrDefault();
                item.CheckupShownCount = checkup.CheckupShownCount.GetValueOrDefault();
                item.CheckupDoneCount = checkup.CheckupDoneCount.GetValueOrDefault();
			}

            // Result order follows the inspectorate list.
            return result;
        }
    }
}
