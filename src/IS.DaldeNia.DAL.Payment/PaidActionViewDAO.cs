/*
 * Reads rows of the vwPaidAction view by person, payment or payment document, running raw SQL
 * through the unit of work held by AbstractDAO. Get filters a person's actions by payment code,
 * then GetPaidActionsWithResidue keeps only rows whose payment differs from the price and records
 * the difference in Residue. The report methods first build their SQL text with BuildQueryString
 * and then execute it. GetSumBeforePeriod gives the paid total before the period whose rows
 * GetPersonPaidActions returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Entity;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.Common;
 
namespace IS.DaldeNia.DAL.Payment
{
    public class PaidActionViewDAO : AbstractDAO<PaidActionView>
    {
 
        public PaidActionViewDAO(UnitOfWorkBase context) : base(context)
        {
 
        }
 
        public List<PaidActionView> Get(long personNumber, string KBK)
        {
            // The same KBK value fills both {1} slots, so a row matches on either its current or
            // its old code. Only the listed columns are selected, so other properties keep their
            // defaults.
            List<PaidActionView> paidActionView = _unitOfWork.ExecuteQuery<PaidActionView>(
                "Select Id,Name,PaidName,Price,PaidActionTypeId,SumPayment,WorkNumber,GrzCar,Svr From vwPaidAction  "
                + "where PersonNumber={0} and (PaidActionTypeKBK={1} or PaidActionTypeOldKBK={1})",
                personNumber, KBK).ToList();
            return GetPaidActionsWithResidue(paidActionView);
        }
 
        private List<PaidActionView> GetPaidActionsWithResidue(List<PaidActionView> paidActionView)
        {
            List<PaidActionView> result = new List<PaidActionView>();
 
            foreach (var p in paidActionView)
            {
                // Rows with Price equal to SumPayment are fully paid and dropped. For Price 500
                // and SumPayment 300, Residue is 200. An overpayment gives a negative Residue.
                if (p.Price != p.SumPayment)
                {
                    var withSameId = paidActionView.Where(x => x.Id == p.Id);
 
                    // The match always includes p itself, so a count above one means a repeated Id
                    // in the fetched list. Such a list is rejected whole with an error asking for
                    // the duplicates to be removed.
                    if (withSameId.Count() > 1)
                    {
                        throw new InvalidOperationException(
                            String.Format(
                                "Имеется несколько оплаченных действий с одинаковым Id ({0}).\r\n" +
                                "Необходимо удалить повторяющиеся записи.", p.Id));
                    }
 
                    // Single returns p itself, so Residue is written onto the fetched object, not
                    // onto a copy.
                    var _paidActionView = withSameId.Single(x => x.Id == p.Id);
                    _paidActionView.Residue = p.Price - p.SumPayment;
                    result.Add(_paidActionView);
                }
            }
 
            return result;
        }
 
        public string GetAction(Platform.Core.Data.Payment payment)
        {
            try
            {
                // Any exception from the database lookup leads to a search among the entities
                // already tracked in Local. If that also finds no single match, Single throws to
                // the caller.
                payment = _unitOfWork.DbSet<Platform.Core.Data.Payment>().Include(x => x.PaidAction).Single(x => x.Id == payment.Id);
            }
            catch (Exception)
            {
                payment = _unitOfWork.DbSet<Platform.Core.Data.Payment>().Local.Single(x => x.Id == payment.Id);
            }
            if (payment.PaidAction != null)
            {
                var pa = _unitOfWork.ExecuteQuery<PaidActionView>("Select * From vwPaidAction  where Id = {0} ", payment.PaidAction.Id).FirstOrDefault();
                // The result is the name and operation date joined by a comma. It is null when the
                // view has no row for the action.
                return pa == null ? null : string.Format("{0},{1}", pa.Name, pa.OperationDate);
            }
            return null;
        }
 
        public List<PaidActionView> GetPaidActionViewOnDocument(long docId)
        {
            // Joining PaymentSet returns the actions paid by the payments of the given document.
            // An action paid by several of those payments appears once per payment.
            return _unitOfWork.ExecuteQuery<PaidActionView>(
                @"Select vw.Name,vw.GrzCar,vw.OperationInspectorFullName,vw.InspectorateCode, vw.MarkName,vw.CarName, vw.Id,p.PaymentDocument_Id,vw.OperationDate From vwPaidAction vw
                                                                JOIN PaymentSet p on p.PaidAction_Id = vw.Id
                                                                WHERE p.PaymentDocument_Id = {0} ",
                docId).ToList();
        }
        #region Реализация методов для PaidActionByPersonReport

        public List<PaidActionView> GetPersonPaidActions(long? inspectorateCode, long personNumber, DateTime startDate, DateTime endDate)
        {
            string sqlQuery = GetQueryGetPersonPaidActions(inspectorateCode, personNumber, startDate, endDate);
            return _unitOfWork.ExecuteQuery<PaidActionView>(sqlQuery).ToList();
        }

        /// <summary>
        /// The inspectorate condition is added only when a code is given. Otherwise all of the
        /// person's inspectorates are covered.
        /// </summary>
        protected string GetQueryGetPersonPaidActions(long? inspectorateCode, long personNumber, DateTime startDate, DateTime endDate)
        {
            startDate = DateHelper.StartOfDay(startDate);
            endDate = DateHelper.EndOfDay(endDate);

            if (inspectorateCode.HasValue)
            {
                return _unitOfWork.BuildQueryString(
                    "SELECT PaidName, Price, OperationDate, SumPayment FROM vwPaidAction "
                    + "WHERE OperationDate >= {0} AND OperationDate <= {1} AND PersonNumber = {2} AND InspectorateCode = {3}",
                    startDate, endDate, personNumber, inspectorateCode);
            }
            return _unitOfWork.BuildQueryString(
                 "SELECT PaidName, Price, OperationDate, SumPayment FROM vwPaidAction "
                 + "WHERE OperationDate >= {0} AND OperationDate <= {1} AND PersonNumber = {2}",
                 startDate, endDate, personNumber);
        }

        public decimal GetSumBeforePeriod(long? inspectorateCode, long personNumber, DateTime startDate)
        {
            string sqlQuery = GetQueryGetSumBeforePeriod(inspectorateCode, personNumber, startDate);
            // SUM over no matching rows yields NULL, which becomes 0 here.
            return _unitOfWork.ExecuteQuery<decimal?>(sqlQuery).FirstOrDefault() ?? 0M;
        }

        /// <summary>
        /// The strict "&lt;" on the adjusted start date keeps this total apart from the rows that
        /// GetPersonPaidActions selects with "&gt;=" for the same start.
        /// </summary>
        protected string GetQueryGetSumBeforePeriod(long? inspectorateCode, long personNumber, DateTime startDate)
        {
            startDate = DateHelper.StartOfDay(startDate);

            if (inspectorateCode.HasValue)
            {
                return _unitOfWork.BuildQueryString(
                    "SELECT SUM(SumPayment) FROM vwPaidAction WHERE OperationDate < {0} AND InspectorateCode = {1} "
                    + "AND PersonNumber = {2}",
                    startDate, inspectorateCode, personNumber);
            }
            return _unitOfWork.BuildQueryString(
                "SELECT SUM(SumPayment) FROM vwPaidAction WHERE OperationDate < {0} AND PersonNumber = {1}",
                startDate, personNumber);

        }

        #endregion
    }
}
