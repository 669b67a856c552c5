/*
 * Reads statistical report data for the payment module by calling SQL table-valued functions
 * through _unitOfWork.ExecuteQuery and turning each result into a list of view objects. Most
 * methods are single pass-throughs. They either take a year or pass a date range through
 * DateHelper.StartOfDay and EndOfDay, then hand the filters to a function as positional query
 * arguments, sometimes sorting the rows in SQL. GetCheckupDiagram is the exception. It runs one
 * grouped query per calendar month and adds zero-valued rows so that each month lists person
 * groups 1 and 2 even without data. None of these methods writes a field, so they can be called in
 * any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.NSI;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Core.Data.Domain.Common;
using IS.DaldeNia.Core.Data.Context;
using IS.DaldeNia.Core.Data.Domain.NSI;
using IS.DaldeNia.Core.Data.Domain.Payment;
using IS.DaldeNia.Core.Data.Domain.Payment.Views;

namespace IS.DaldeNia.DAL.Payment
{
    public partial class PaymentReportDAO : AbstractDAO
    {
        /// <summary>
        /// Получить план осмотра
        /// </summary>
        /// <param name="year"></param>
        /// <param name="inspectorate_Id"></param>
        public List<CheckupDiagramViewConsolidatedReport> GetCheckupDiagram(int year, long? inspectorate_Id)
        {
            // The list collects rows for all twelve months in month order. Within a month, the
            // fetched rows come first and any padding rows follow.
            var list = new List<CheckupDiagramViewConsolidatedReport>();
            // Runs one database round trip per month, i goes from 1 to 12, so a call always issues
            // exactly twelve queries.
            for (int i = 1; i < 13; i++)
            {
                // The month range runs from the first day to the last day of the month. new
                // DateTime throws ArgumentOutOfRangeException if year is outside 1..9999.
                var monthBegin = DateHelper.StartOfDay(new DateTime(year, i, 1));
                // DaysInMonth accounts for leap years: February gives 29 in a leap year and 28
                // otherwise, and April gives 30.
                var monthEnd = DateHelper.EndOfDay(new DateTime(year, i, DateTime.DaysInMonth(year, i)));
                // Sums every plan, fact, blank-count and state-tax column per PersonGroup_Id over
                // the month. The function name comes from fnNameGetCheckupDiagram, and the
                // inspectorate and range fill placeholders {0} to {2}. Because of the GROUP BY,
                // there is one row per person group that the function returned for the month.
                var collection =
               _unitOfWork.ExecuteQuery<CheckupDiagramViewConsolidatedReport>(@"SELECT  SUM(TractorsAndOther)AS TractorsAndOther,
																	SUM(Trailer) AS Trailer, 
																	SUM(ForageAgricalturalMachines )AS ForageAgricalturalMachines,
																	SUM(GrainAgricalturalMachines) AS GrainAgricalturalMachines,
																	SUM(OtherAgricalturalMachines) AS OtherAgricalturalMachines,

																	SUM(TractorsAndOtherFact) AS TractorsAndOtherFact,
																	SUM(TrailerFact) AS TrailerFact, 
																	SUM(ForageAgricalturalMachinesFact) AS ForageAgricalturalMachinesFact, 
																	SUM(GrainAgricalturalMachinesFact) AS GrainAgricalturalMachinesFact,
																	SUM(OtherAgricalturalMachinesFact) AS OtherAgricalturalMachinesFact,

																	SUM(CountBlanksTractorsAndOther)  AS CountBlanksTractorsAndOther,
																	SUM(CountBlanksTrailer) AS CountBlanksTrailer, 
																	SUM(CountBlanksForageAgricalturalMachines) AS CountBlanksForageAgricalturalMachines,
																	SUM(CountBlanksGrainAgricalturalMachines) AS CountBlanksGrainAgricalturalMachines,
																	SUM(CountBlanksOtherAgricalturalMachines) AS CountBlanksOtherAgricalturalMachines,

																	SUM(GosTaxTractorsAndOther)  AS GosTaxTractorsAndOther,
																	SUM(GosTaxTrailer) AS GosTaxTrailer,
																	SUM(GosTaxForageAgricalturalMachines) AS GosTaxForageAgricalturalMachines, 
																	SUM(GosTaxGrainAgricalturalMachines) AS GosTaxGrainAgricalturalMachines,
																	SUM(GosTaxOtherAgricalturalMachines) AS GosTaxOtherAgricalturalMachines,
																	PersonGroup_Id 
																	FROM " + fnNameGetCheckupDiagram + " ({0}, {1},{2}) Group by PersonGroup_Id", inspectorate_Id,monthBegin, monthEnd).ToList();
                // The query does not return the month, so each fetched row is stamped with the
                // loop month before it is added.
                foreach (var b in collection)
                {
                    b.Month = i;

                    list.Add(b);
                }
                // With exactly one group present, a zero row is added for the missing one so the
                // month still has a pair. When the count is two or more, nothing is added.
                if (collection.Count ==1)
                {
                    // If the existing row has PersonGroup_Id 1, the padding row gets 2. For any
                    // other id, including 2, the padding row gets 1. Example: a single row with
                    // group 2 in March adds a zero row with group 1 and Month 3.
                    var otherPersonGroup_Id = collection[0].PersonGroup_Id == 1 ? 2 : 1;
                    list.Add(new CheckupDiagramViewConsolidatedReport
                    {
                        PersonGroup_Id = otherPersonGroup_Id,
                        CountBlanksForageAgricalturalMachines = 0,
                        CountBlanksGrainAgricalturalMachines = 0,
                        CountBlanksOtherAgricalturalMachines = 0,
                        CountBlanksTractorsAndOther = 0,
                        CountBlanksTrailer = 0,
                        GosTaxForageAgricalturalMachines = 0,
                        GosTaxGrainAgricalturalMachines = 0,
                        GosTaxOtherAgricalturalMachines = 0,
                        GosTaxTractorsAndOther = 0,
                        GosTaxTrailer = 0,
                        ForageAgricalturalMachines = 0,
                        ForageAgricalturalMachinesFact = 0,
                        GrainAgricalturalMachines = 0,
                        GrainAgricalturalMachinesFact = 0,
                        OtherAgricalturalMachines = 0,
                        OtherAgricalturalMachinesFact = 0,
                        TractorsAndOther = 0,
                        TractorsAndOtherFact = 0,
                        Trailer = 0,
                        TrailerFact = 0,
                        Month = i
                    });
                }
                // With no rows at all, two zero rows are added in the order group 1, then group 2,
                // both carrying the loop month.
                if (collection.Count == 0)
                {
                    list.Add(new CheckupDiagramViewConsolidatedReport
                    {
                        PersonGroup_Id = 1,
                        CountBlanksForageAgricalturalMachines = 0,
                        CountBlanksGrainAgricalturalMachines = 0,
                        CountBlanksOtherAgricalturalMachines = 0,
                        CountBlanksTractorsAndOther = 0,
                        CountBlanksTrailer = 0,
                        GosTaxForageAgricalturalMachines = 0,
                        GosTaxGrainAgricalturalMachines = 0,
                        GosTaxOtherAgricalturalMachines = 0,
                        GosTaxTractorsAndOther = 0,
                        GosTaxTrailer = 0,
                        ForageAgricalturalMachines = 0,
                        ForageAgricalturalMachinesFact = 0,
                        GrainAgricalturalMachines = 0,
                        GrainAgricalturalMachinesFact = 0,
                        OtherAgricalturalMachines = 0,
                        OtherAgricalturalMachinesFact = 0,
                        TractorsAndOther = 0,
                        TractorsAndOtherFact = 0,
                        Trailer = 0,
                        TrailerFact = 0,
                        Month = i
                    });
                    // Second padding row, identical to the first except that PersonGroup_Id is 2.
                    list.Add(new CheckupDiagramViewConsolidatedReport
                    {
                        PersonGroup_Id = 2,
                        CountBlanksForageAgricalturalMachines = 0,
                        CountBlanksGrainAgricalturalMachines = 0,
                        CountBlanksOtherAgricalturalMachines = 0,
                        CountBlanksTractorsAndOther = 0,
                        CountBlanksTrailer = 0,
                        GosTaxForageAgricalturalMachines = 0,
                        GosTaxGrainAgricalturalMachines = 0,
                        GosTaxOtherAgricalturalMachines = 0,
                        GosTaxTractorsAndOther = 0,
                        GosTaxTrailer = 0,
                        ForageAgricalturalMachines = 0,
                        ForageAgricalturalMachinesFact = 0,
                        GrainAgricalturalMachines = 0,
                        GrainAgricalturalMachinesFact = 0,
                        OtherAgricalturalMachines = 0,
                        OtherAgricalturalMachinesFact = 0,
                        TractorsAndOther = 0,
                        TractorsAndOtherFact = 0,
                        Trailer = 0,
                        TrailerFact = 0,
                        Month = i
                    });
                }
                
            }
            // Example: if only January and March have data for group 1, the list holds 24 rows.
            // For January and March these are the fetched group 1 row followed by a zero group 2
            // row. Every other month gets two zero rows.
            return list;
        }

                /// <summary>
        /// Ведомость выполнения объемов работ по проведению осмотров тракторов и прицепов за {0}  финансовый год(по регионам)
        /// </summary>
        public List<DER20_1View> ReportOperationDER20_1(int year)
        {
            // Passes the year as the function's only argument and returns every column. There is
            // no ORDER BY, so rows come in whatever order fnDER20_1 yields.
            return _unitOfWork.ExecuteQuery<DER20_1View>("Select * from fnDER20_1({0})", year).ToList();
        }

                        /// <summary>
        /// Количество налогоплательщиков, которым исчислен транспортный налог за 20{0} г. (по данным ТО г. Москвы с 21.09.2012г.)
        /// </summary>
        public List<DER20_2View> ReportOperationDER20_2(int year)
        {
            // Same shape as the other DER20 readers: the year is the single argument, all columns
            // are returned, and the order is not fixed in SQL.
            return _unitOfWork.ExecuteQuery<DER20_2View>("Select * from fnDER20_2({0})", year).ToList();
        }

                /// <summary>
        /// Затраты, осуществленные инспекциями за 20{0} г. труда(по данным ТО г. Москвы с 21.09.2012г.)
        /// </summary>
        public List<DER20_3View> ReportOperationDER20_3(int year)
        {
            // The year is the single argument to fnDER20_3, and the rows map to DER20_3View as
            // returned.
            return _unitOfWork.ExecuteQuery<DER20_3View>("Select * from fnDER20_3({0})", year).ToList();
        }

                        /// <summary>
        /// Перечень дефектов(распределение),обнаруженных в ходе осмотров за 20{0} год(по данным УФАС по г.Москве)
        /// </summary>
        public List<DER20_4View> ReportOperationDER20_4(int year)
        {
            // The year is the single argument to fnDER20_4, and the rows map to DER20_4View as
            // returned.
            return _unitOfWork.ExecuteQuery<DER20_4View>("Select * from fnDER20_4({0})", year).ToList();
        }

                /// <summary>
        /// Ведомость остатков количества ТС за IV квартал 20{0} г.(по данным УФАС по г.Москве)
        /// </summary>
        public List<DER20_5View> ReportOperationDER20_5(int year)
        {
            // The year is the single argument to fnDER20_5, and the rows map to DER20_5View as
            // returned.
            return _unitOfWork.ExecuteQuery<DER20_5View>("Select * from fnDER20_5({0})", year).ToList();
        }
        
        /// <summary>
        /// Сведения о начислениях платежей за декларационные сервисы по месяцам
        /// </summary>
        /// <param name="inspectorate_Id"></param>
        /// <param name="beginDate">Дата начала периода</param>
        /// <param name="endDate">Дата окончания периода</param>
        /// <param name="positionNumber">0 - по начислениям, 1 - по операциям</param>
        public List<ReportPaymentSDMonthView> ReportPaymentSDByMonth(long? inspectorate_Id, DateTime beginDate, DateTime endDate,int positionNumber)
        {
            // The range bounds pass through DateHelper before querying. The parameters are
            // reassigned locally, so the caller's values are untouched because DateTime is a value
            // type.
            beginDate = DateHelper.StartOfDay(beginDate);
            endDate = DateHelper.EndOfDay(endDate);

            // Splits the function's CurrentMonth date into separate Month and Year columns so they
            // bind to ReportPaymentSDMonthView. positionNumber is passed through unchanged as the
            // fourth argument.
            return _unitOfWork
                .ExecuteQuery<ReportPaymentSDMonthView>(@"SELECT MONTH(CurrentMonth) as Month, YEAR(CurrentMonth) as Year, PeriodPaymentSum  FROM dbo.fnReportPaymentSDByMonth ({0}, {1}, {2}, {3})", 
                    inspectorate_Id, beginDate, endDate, positionNumber)
                .ToList();
        }

        /// <summary>
        /// Сведения о начислениях платежей за декларационные сервисы по годам
        /// </summary>
        /// <param name="inspectorate_Id"></param>
        /// <param name="beginDate">Дата начала периода</param>
        /// <param name="endDate">Дата окончания периода</param>
        /// <param name="positionNumber">0 - по начислениям, 1 - по операциям</param>
        public List<ReportPaymentSDMonthView> ReportPaymentSDByYear(long? inspectorate_Id, DateTime beginDate, DateTime endDate, int positionNumber)
        {
            // Same range handling as the monthly variant.
            beginDate = DateHelper.StartOfDay(beginDate);
            endDate = DateHelper.EndOfDay(endDate);

            // Reuses ReportPaymentSDMonthView for yearly totals. Year comes from CurrentYear, and
            // Month holds whatever month that date carries rather than a meaningful period.
            return _unitOfWork
                .ExecuteQuery<ReportPaymentSDMonthView>(@"SELECT MONTH(CurrentYear) as Month, YEAR(CurrentYear) as Year, PeriodPaymentSum  FROM dbo.fnReportPaymentSDByYear ({0}, {1}, {2}, {3})",
                    inspectorate_Id, beginDate, endDate, positionNumber)
                .ToList();
        }

        /// <summary>
        /// Отчет по операциям по ОКОПФ/ТО/Дата операции
        /// </summary>
        /// <param name="inspectorate_Id"></param>
        /// <param name="beginDate">Дата начала периода</param>
        /// <param name="endDate">Дата окончания периода</param>
        public List<ReportOperationOkopfView> ReportOperationRegionOkopf(long? inspectorate_Id, DateTime beginDate, DateTime endDate)
        {
            // Both bounds pass through DateHelper before the inspectorate and range go to the
            // function.
            beginDate = DateHelper.StartOfDay(beginDate);
            endDate = DateHelper.EndOfDay(endDate);

            // Returns all columns of the operations function, sorted by Name in SQL, so the caller
            // receives rows already in name order.
            return _unitOfWork.ExecuteQuery<ReportOperationOkopfView>
                (@"SELECT * FROM dbo.fnReportOperationOkopf ({0}, {1}, {2}) ORDER BY Name"
                , inspectorate_Id, beginDate, endDate)
                    .ToList();
        }

                /// <summary>
        /// Отчет по начислениям по ОКОПФ/ТО/Дата операции
        /// </summary>
        /// <param name="inspectorate_Id"></param>
        /// <param name="beginDate">Дата начала периода</param>
        /// <param name="endDate">Дата окончания периода</param>
        public List<ReportAccrualOkopfView> ReportAccrualRegionOkopf(long? inspectorate_Id, DateTime beginDate, DateTime endDate)
        {
            // Same range handling as the operations report.
            beginDate = DateHelper.StartOfDay(beginDate);
            endDate = DateHelper.EndOfDay(endDate);

            // Mirrors ReportOperationRegionOkopf but reads accruals. It also sorts by Name, so
            // both reports list rows in the same order.
            return _unitOfWork.ExecuteQuery<ReportAccrualOkopfView>
                (@"SELECT * FROM dbo.fnReportAccrualOkopf ({0}, {1}, {2}) ORDER BY Name"
                , inspectorate_Id, beginDate, endDate)
                    .ToList();
        }

        /// <summary>
        /// Отчет об операциях по физическим лицам
        /// </summary>
        /// <param name="inspectorate_Id">Фильтр: ID Инспекции</param>
        /// <param name="operationType_Id">Фильтр: ID Типа Операции</param>
        /// <param name="beginDate">Фильтр: Дата начала периода</param>
        /// <param name="endDate">Фильтр: Дата окончания периода</param>
        public List<ReportOperationByPersonView> ReportOperationByPerson(long? inspectorate_Id, long? operationType_Id, DateTime? beginDate, DateTime? endDate)
        {
            // The bounds are nullable here and are passed to DateHelper as nullable values. The
            // query receives whatever DateHelper returns for them.
            beginDate = DateHelper.StartOfDay(beginDate);
            endDate = DateHelper.EndOfDay(endDate);

            // The inspectorate and operation type filters go in as {0} and {1}, and the range goes
            // in as {2} and {3}. The five-column ORDER BY groups rows by inspectorate, then
            // person, then operation, with dates ascending last.
            return _unitOfWork.ExecuteQuery<ReportOperationByPersonView>
                    (@"SELECT * FROM dbo.fnReportOperationByPerson ({0}, {1}, {2}, {3}) 
                        ORDER BY InspectorateCode, PersonName, PersonNumber, OperationName, OperationDate"
                    , inspectorate_Id, operationType_Id, beginDate, endDate)
                .ToList();
        }

        /// <summary>
        /// Same filters and sort as ReportOperationByPerson, but it reads a separate function. The
        /// filters follow the same positional order.
        /// </summary>
        public List<ReportOperationByPersonView> ReportOperationByPersonWithInnKbk(long? inspectorate_Id, long? operationType_Id, DateTime? beginDate, DateTime? endDate)
        {
            // Nullable bounds are handled as in ReportOperationByPerson.
            beginDate = DateHelper.StartOfDay(beginDate);
            endDate = DateHelper.EndOfDay(endDate);

            // The rows bind to ReportOperationByPersonView, and the ORDER BY names the same five
            // columns. fnReportOperationByPersonInnKbk must therefore return those columns in its
            // output.
            return _unitOfWork.ExecuteQuery<ReportOperationByPersonView>
                    (@"SELECT * FROM dbo.fnReportOperationByPersonInnKbk ({0}, {1}, {2}, {3}) 
                        ORDER BY InspectorateCode, PersonName, PersonNumber, OperationName, OperationDate"
                    , inspectorate_Id, operationType_Id, beginDate, endDate)
                .ToList();
        }

    }
}
