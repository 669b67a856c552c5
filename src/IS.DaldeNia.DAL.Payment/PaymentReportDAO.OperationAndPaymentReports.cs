namespace IS.DaldeNia.DAL.Payment
{
    using IS.DaldeNia.Core.Data;
    using IS.DaldeNia.Core.Data.Domain.Payment.Views;
    using IS.DaldeNia.Platform.Common;
    using IS.DaldeNia.Platform.DAL.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Класс доступа к данным по отчетам модуля оплата
    /// </summary>
    public partial class PaymentReportDAO : AbstractDAO
    {
        #region Методы по работе с данными отчетов

        /// <summary>
        /// Получить данные по операциям для первого отчета
        /// </summary>
        /// <param name="inspectorate_Id">Идентификатор инспектората</param>
        /// <param name="beginDate">Дата начала периода отчета</param>
        /// <param name="endDate">Дата окончания периода отчета</param>
        /// <param name="personType">Тип плательщика</param>
        /// <param name="isDiagramm">Признак отчета "Диаграмма"</param>
        /// <returns></returns>
        public List<ReportOperationView> ReportOperationMain(long? inspectorate_Id, DateTime beginDate, DateTime endDate,
            int? personType = null, bool isDiagramm = false)
        {
            // Both bounds pass through StartOfDay and EndOfDay before any query, and every method
            // in this class does the same, so all queries of one call see the same adjusted range.
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();

            List<ReportOperationView> result;

            if(isDiagramm)
            {
                // Diagram mode always passes null as the person type, so personType has no effect
                // here. Groups 4 and 5 are removed from the function output because both are
                // rebuilt below as single rows with RowNumber 0. Row 1 of group 12 is dropped in
                // both modes.
                result =
                    _unitOfWork.ExecuteQuery<ReportOperationView>(
                        "SELECT * FROM dbo.fnReportOperation ({0}, {1}, {2}, {3}) WHERE NOT (GroupNumber = 12 AND RowNumber = 1) " +
                        "AND NOT GroupNumber = 5 AND GroupNumber <> 4",
                        inspectorate_Id, beginDate, endDate, null)
                    .OrderBy(x => x.GroupNumber).ThenBy(x => x.RowNumber).ToList();
                
                // Строка 5 должна содержать сумму данных по строке 2-ой раздела "II Доходы от ОСБУ и СМБУ"
                var ordinaryList = result.Where(x => x.GroupNumber == 1 && x.RowNumber == 2 || x.GroupNumber == 2 && x.RowNumber == 2).ToList();
                // && binds tighter than ||, so the filter picks exactly rows 1/2 and 2/2. When
                // neither row exists, no group 5 row is added at all, rather than a zero row.
                // Example: OperationCount 3 in 1/2 and 4 in 2/2 gives 7 in 5/0, and the money
                // columns add up the same way.
                if (ordinaryList.Count > 0)
                {
                    result.Add(new ReportOperationView
                    {
                        GroupNumber = 5,
                        RowNumber = 0,
                        OperationCount = ordinaryList.Sum(x => x.OperationCount),
                        OperationSum = ordinaryList.Sum(x => x.OperationSum),
                        Penalty = ordinaryList.Sum(x => x.Penalty),
                        Tax = ordinaryList.Sum(x => x.Tax),
                        GosTax = ordinaryList.Sum(x => x.GosTax),
                    });
                }

                // Строка 4 должна содержать кол-во временных прописок в разделе "VI. Статистика связанная с представлением сведений о временных поездках граждан из России за границу заграничных паспортов и свидетельств"
                var reportOperationPerm = _unitOfWork.ExecuteQuery<ReportOperationView>(
                        @"SELECT
                        4 AS GroupNumber,
                        0 AS RowNumber,
                        COUNT(*) AS OperationCount,
                        0.00 AS OperationSum,
                        0.00 AS Penalty,
                        0.00 AS Tax,
                        0.00 AS GosTax
                    FROM vwCheckupOperation v
                    WHERE IsTempRegistration IS NOT NULL
                    AND IsCheckupForOtherInsp = 0
                    AND Inspectorate_Id = ISNULL({0}, v.Inspectorate_Id)
                    AND (OperationDate BETWEEN {1} AND {2})",
                        inspectorate_Id, beginDate, endDate)
                        .SingleOrDefault();
                // COUNT(*) without GROUP BY returns one row even when nothing matches, so a 4/0
                // row with count 0 is added in that case too. ISNULL({0}, v.Inspectorate_Id) makes
                // a null inspectorate_Id match every row whose Inspectorate_Id is not NULL.
                // BETWEEN includes both bounds.
                if (reportOperationPerm != null)
                {
                    result.Add(reportOperationPerm);
                }

                // Строка 13 должна содержать кол-во прописок по решениям других регионов в разделе "VIII. Статистика связанная с представлением информации об отсутствии оснований для регистрации и снятия с регистрационного учета по месту жительства (месту пребывания) граждан, прибывающих в Российскую Федерацию"
                var reportOperationPerm13 = _unitOfWork.ExecuteQuery<ReportOperationView>(
                        @"SELECT
                        13 AS GroupNumber,
                        0 AS RowNumber,
                        COUNT(*) AS OperationCount,
                        0.00 AS OperationSum,
                        0.00 AS Penalty,
                        0.00 AS Tax,
                        0.00 AS GosTax
                    FROM vwCheckupOperation v
                    WHERE IsCheckupForOtherInsp = 1
                    AND Inspectorate_Id = ISNULL({0}, v.Inspectorate_Id)
                    AND (OperationDate BETWEEN {1} AND {2})",
                        inspectorate_Id, beginDate, endDate)
                        .SingleOrDefault();
                // Group 13 requires IsCheckupForOtherInsp = 1 and has no IsTempRegistration
                // condition, while group 4 requires IsCheckupForOtherInsp = 0. No checkup row is
                // counted in both.
                if (reportOperationPerm13 != null)
                {
                    result.Add(reportOperationPerm13);
                }

                // Only GroupNumber is sorted here, and OrderBy is stable, so rows keep their
                // RowNumber order inside a group. The appended RowNumber 0 rows therefore land
                // after any function rows of the same group: function rows 13/1 and 13/2 stay
                // ahead of the added 13/0.
                result = result.OrderBy(x => x.GroupNumber).ToList();
            }
            else
            {
                // Normal mode passes personType through and keeps groups 4 and 5 as the function
                // returns them. Only row 1 of group 12 is excluded, and that is the one difference
                // from ReportOperationConsolidated.
                result =
                    _unitOfWork.ExecuteQuery<ReportOperationView>(
                        "SELECT * FROM dbo.fnReportOperation ({0}, {1}, {2}, {3}) WHERE NOT (GroupNumber = 12 AND RowNumber = 1)",
                        inspectorate_Id, beginDate, endDate, personType)
                    .OrderBy(x => x.GroupNumber).ThenBy(x => x.RowNumber).ToList();
            }
            return result;
        }

        /// <summary>
        /// Получить данные по операциям для первого отчета
        /// </summary>
        /// <param name="beginDate">Дата начала периода отчета</param>
        /// <param name="endDate">Дата окончания периода отчета</param>
        /// <returns></returns>
        public List<ReportServiceOperationView> ReportOperationForWebApi(DateTime beginDate, DateTime endDate)
        {
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();

            // No inspectorate or person type is ever passed here; the first and fourth arguments
            // are always null.
            return _unitOfWork.ExecuteQuery<ReportServiceOperationView>(
                    "SELECT * FROM dbo.fnReportOperationWebApiService ({0}, {1}, {2}, {3})",
                    null, beginDate, endDate, null)
                .OrderBy(x => x.GroupNumber).ThenBy(x => x.RowNumber).ToList();
        }

        /// <summary>
        /// Получить данные по операциям для второго отчета
        /// </summary>
        /// <param name="inspectorate_Id">Идентификатор инспектората</param>
        /// <param name="beginDate">Дата начала периода отчета</param>
        /// <param name="endDate">Дата окончания периода отчета</param>
        /// <param name="personType">Тип плательщика</param>
        /// <returns></returns>
        public List<ReportOperationView> ReportOperationConsolidated(long? inspectorate_Id, DateTime beginDate, DateTime endDate, int? personType = null)
        {
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();

            // Same function and sort as the non-diagram branch of ReportOperationMain, but row 1
            // of group 12 is kept.
            return _unitOfWork.ExecuteQuery<ReportOperationView>(
                "SELECT * FROM dbo.fnReportOperation ({0}, {1}, {2}, {3})",
                inspectorate_Id, beginDate, endDate, personType)
                .OrderBy(x => x.GroupNumber).ThenBy(x => x.RowNumber).ToList();
        }

        /// <summary>
        /// Получить данные по отчету "Информация о суммах платежей по КБК"
        /// </summary>
        /// <param name="beginDate">Дата начала периода отчета</param>
        /// <param name="endDate">Дата окончания периода отчета</param>
        /// <returns></returns>
        public List<ReportOperationKbkView> ReportOperationKbk(DateTime beginDate, DateTime endDate)
        {
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();

            // The sort happens in memory after all rows are read: by Code, then PaymentGroup, then
            // KbkNote.
            return _unitOfWork.ExecuteQuery<ReportOperationKbkView>(
                "SELECT * FROM dbo.fnReportOperationKbk ({0}, {1})", beginDate, endDate)
                .OrderBy(x => x.Code).ThenBy(x => x.PaymentGroup).ThenBy(x => x.KbkNote).ToList();
        }


        /// <summary>
        /// Получить данные по отчету "Распределение оплаты за платные государственные услуги в подразделениях центрального аппарата ФМС России"
        /// </summary>
        /// <param name="inspectorate_Id">Идентификатор инспектората</param>
        /// <param name="beginDate">Дата начала периода отчета</param>
        /// <param name="endDate">Дата окончания периода отчета</param>
        /// <param name="paymentGroup_Id">Идентификатор группы платежей</param>
        /// <param name="okato_Id">Идентификатор ОКАТО</param>
        /// <param name="kbk">Код КБК</param>
        /// <returns></returns>
        public List<ReportPaymentGPView> ReportPaymentGP(long inspectorate_Id, DateTime beginDate, DateTime endDate, 
            long? paymentGroup_Id, long? okato_Id, string kbk)
        {
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();

            // Ordering is done in SQL, and ToList keeps the rows in the order read.
            // inspectorate_Id is non-nullable here, unlike the register reports, so a specific
            // inspectorate must always be given.
            return _unitOfWork.ExecuteQuery<ReportPaymentGPView>(
                "SELECT * FROM dbo.fnReportPaymentGP ({0}, {1}, {2}, {3}, {4}, {5}) ORDER BY RowType, PersonName, PaymentDate",
                inspectorate_Id, beginDate, endDate, paymentGroup_Id, okato_Id, kbk).ToList();
        }

        /// <summary>
        /// Получить данные по отчету "Распределение оплаты за платные государственные услуги в системах ИБД-Ф"
        /// </summary>
        /// <param name="inspectorate_Id">Идентификатор инспектората</param>
        /// <param name="beginDate">Дата начала периода отчета</param>
        /// <param name="endDate">Дата окончания периода отчета</param>
        /// <param name="paymentGroup_Id">Идентификатор группы платежей</param>
        /// <param name="okato_Id">Идентификатор ОКАТО</param>
        /// <returns></returns>
        public List<ReportPaymentGPCurrentDistView> ReportPaymentGPCurrentDist(long inspectorate_Id, 
            DateTime beginDate, DateTime endDate, long? paymentGroup_Id, long? okato_Id)
        {
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();

            return _unitOfWork.ExecuteQuery<ReportPaymentGPCurrentDistView>(
                "SELECT * FROM dbo.fnReportPaymentGPCurrentDist ({0}, {1}, {2}, {3}, {4}) ORDER BY RowType, PersonName, PaymentDate",
                inspectorate_Id, beginDate, endDate, paymentGroup_Id, okato_Id).ToList();
        }

        /// <summary>
        /// Получить данные по отчету "Детализация платежей по недропользованию ИБД-Ф"
        /// </summary>
        /// <param name="inspectorate_Id">Идентификатор инспектората</param>
        /// <param name="beginDate">Дата начала периода отчета</param>
        /// <param name="endDate">Дата окончания периода отчета</param>
        /// <returns></returns>
        public List<ReportPaymentNVView> ReportPaymentNV(long inspectorate_Id, DateTime beginDate, DateTime endDate)
        {
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();

            return _unitOfWork.ExecuteQuery<ReportPaymentNVView>(
                "SELECT * FROM dbo.fnReportPaymentNV ({0}, {1}, {2}) ORDER BY RowType, PersonName, PaymentDate",
                inspectorate_Id, beginDate, endDate).ToList();
        }

        /// <summary>
        /// Получить данные по отчету "Детализация платежей по недропользованию ЦА ФМС России"
        /// </summary>
        /// <param name="beginDate">Дата начала периода отчета</param>
        /// <param name="endDate">Дата окончания периода отчета</param>
        /// <param name="paymentGroup_Id">Идентификатор группы платежей</param>
        /// <returns></returns>
        public List<ReportPaymentGPUView> ReportPaymentGPU(DateTime beginDate, DateTime endDate, long? paymentGroup_Id)
        {
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();

            // RowType is the first sort key, so rows are grouped by type before inspectorate order
            // and position apply.
            return _unitOfWork.ExecuteQuery<ReportPaymentGPUView>(
                "SELECT * FROM dbo.fnReportPaymentGPU ({0}, {1}, {2}) ORDER BY RowType, InspectorateCodeForOrder, PositionNumber",
                beginDate, endDate, paymentGroup_Id).ToList();
        }

        /// <summary>
        /// Получить данные по отчету "Детализация платежей по недропользованию ФМС России"
        /// </summary>
        /// <param name="beginDate">Дата начала периода отчета</param>
        /// <param name="endDate">Дата окончания периода отчета</param>
        /// <returns></returns>
        public List<ReportPaymentNVUView> ReportPaymentNVU(DateTime beginDate, DateTime endDate)
        {
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();

            return _unitOfWork.ExecuteQuery<ReportPaymentNVUView>(
                "SELECT * FROM dbo.fnReportPaymentNVU ({0}, {1}) ORDER BY RowType, InspectorateCodeForOrder, PositionNumber",
                beginDate, endDate).ToList();
        }

        /// <summary>
        /// Получить данные по отчету "РЕЕСТР министерств, ведомств, организаций оплаты за платные государственные услуги"
        /// </summary>
        /// <param name="inspectorate_Id">Идентификатор инспектората</param>
        /// <param name="beginDate">Дата начала периода отчета</param>
        /// <param name="endDate">Дата окончания периода отчета</param>
        /// <returns></returns>
        public List<ReportPaymentSDView> ReportPaymentSD(long? inspectorate_Id, DateTime beginDate, DateTime endDate)
        {
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();

            return _unitOfWork.ExecuteQuery<ReportPaymentSDView>(
                "SELECT * FROM dbo.fnReportPaymentSD ({0}, {1}, {2}) ORDER BY PositionNumber",
                inspectorate_Id, beginDate, endDate).ToList();
        }

        /// <summary>
        /// Получить данные по отчету "РЕЕСТР министерств, ведомств, организаций оплаты за платные государственные услуги по инспекторатам"
        /// </summary>
        /// <param name="inspectorate_Id">Идентификатор инспектората</param>
        /// <param name="beginDate">Дата начала периода отчета</param>
        /// <param name="endDate">Дата окончания периода отчета</param>
        /// <param name="positionNumber">Номер позиции</param>
        /// <returns></returns>
        public List<ReportPaymentSDView> ReportPaymentSDByInspectorate(long? inspectorate_Id, DateTime beginDate, DateTime endDate, int positionNumber)
        {
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();

            // positionNumber is required and goes as the fourth argument. Rows come back ordered
            // by InspectorateCode.
            return _unitOfWork.ExecuteQuery<ReportPaymentSDView>(
                "SELECT * FROM dbo.fnReportPaymentSDByInspectorate ({0}, {1}, {2}, {3}) ORDER BY InspectorateCode",
                inspectorate_Id, beginDate, endDate, positionNumber).ToList();
        }

        /// <summary>
        /// Получить данные по отчету "РЕЕСТР плательщиков оплаты за платные государственные услуги"
        /// </summary>
        /// <param name="inspectorate_Id">Идентификатор инспектората</param>
        /// <param name="beginDate">Дата начала периода отчета</param>
        /// <param name="endDate">Дата окончания периода отчета</param>
        /// <param name="paymentGroup_Id">Идентификатор группы платежей</param>
        /// <param name="personType">Тип плательщика</param>
        /// <returns></returns>
        public List<ReportPaymentPayerView> ReportPaymentPayer(long? inspectorate_Id, DateTime beginDate, DateTime endDate, long? paymentGroup_Id, long? personType = null)
        {
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();

            return _unitOfWork.ExecuteQuery<ReportPaymentPayerView>(
                "SELECT * FROM dbo.fnReportPaymentPayer ({0}, {1}, {2}, {3}, {4}) ORDER BY RowType, PersonName, PersonAddress",
                inspectorate_Id, beginDate, endDate, paymentGroup_Id, personType).ToList();
        }

        /// <summary>
        /// Получить данные по отчету "Реестр кодов бюджетной классификации (КБК)"
        /// </summary>
        /// <param name="inspectorate_Id">Идентификатор инспектората</param>
        /// <param name="beginDate">Дата начала периода отчета</param>
        /// <param name="endDate">Дата окончания периода отчета</param>
        /// <param name="paymentGroup_Id">Идентификатор группы платежей</param>
        /// <returns></returns>
        public List<ReportPaymentKBKView> ReportPaymentKBK(long? inspectorate_Id, DateTime beginDate, DateTime endDate, long? paymentGroup_Id)
        {
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();

            return _unitOfWork.ExecuteQuery<ReportPaymentKBKView>(
                "SELECT * FROM dbo.fnReportPaymentKBK ({0}, {1}, {2}, {3}) ORDER BY RowType, Name",
                inspectorate_Id, beginDate, endDate, paymentGroup_Id).ToList();
        }

        /// <summary>
        /// Получить данные для отчёта об объёме доходов от контрольных мероприятий
        /// </summary>
        /// <param name="beginDate">Дата начала периода</param>
        /// <param name="endDate">Дата окончания периода</param>
        /// <param name="inspectorate_Id">Идентификатор инспектората</param>
        /// <returns></returns>
        public List<CheckupDiagramViewConsolidatedReport> GetCheckupDiagram(DateTime beginDate, DateTime endDate, long? inspectorate_Id)
        {
            beginDate = beginDate.StartOfDay();
            endDate = endDate.EndOfDay();

            // Only the function name is built into the SQL text, from fnNameGetCheckupDiagram. The
            // values go as parameters in the order inspectorate, begin, end, which differs from
            // the order of this method's own parameters.
            return _unitOfWork.ExecuteQuery<CheckupDiagramViewConsolidatedReport>(
                "SELECT * FROM "+fnNameGetCheckupDiagram+" ({0}, {1},{2})",
                inspectorate_Id, beginDate, endDate).ToList();
        }

        #endregion
    }
}
