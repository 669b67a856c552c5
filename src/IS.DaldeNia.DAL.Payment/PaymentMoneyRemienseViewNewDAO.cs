/*
 * Builds the SQL for a person's remaining funds per payment group and KBK, together with the total
 * price of the requested paid actions. The actions are turned into an inline UNION table that is
 * left-joined to fnGetPaymentByPerson. Each group row then shows both the residue and the sum the
 * operation needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Payment;
using IS.DaldeNia.Core.Data.Interfaces.Repositories.PaymentRepositories;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common.DAL.Abstract;

namespace IS.DaldeNia.DAL.Payment
{
    public class PaymentMoneyRemienseViewNewDAO : AbstractViewDAO<RemainseOnPersonView>
    {
        public PaymentMoneyRemienseViewNewDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        protected string errorMassage { get { return "Ошибка получения данных по остаткам средств:"; } }

        protected override string GetMainQueryString(BaseQueryParam param)
        {
            try
            {
                if (!(param is PaymentMoneyRemienseQueryParam))
                    throw new Exception("Параметры не являются PaymentMoneyRemienseQueryParam.");

                PaymentMoneyRemienseQueryParam p = (PaymentMoneyRemienseQueryParam)param;

                return GetRemienseByPersonQuery(p.PersonNumber, p.InspectorateId, p.PaidActions);
            }
            catch (Exception ex)
            {
                throw new Exception(errorMassage, ex);
            }
        }

        protected string GetRemienseByPersonQuery(long personNumber, long inspectorateId, List<PaidAction> paidActions)
        {
            string q = string.Empty;
            // Placeholders {0} and {1} hold the person and the inspectorate, so the action values
            // start at index 2.
            var args = new List<object> { personNumber, inspectorateId };

            if (paidActions?.Count > 0)
            {
                // Actions that share a KBK and payment group become one row, and their prices are
                // summed.
                foreach (var group in paidActions.GroupBy(x => new { x.InternalPaidActionType.KBK, x.InternalPaidActionType.PaymentGroup_Id }).Select(x => new
                {
                    x.Key.KBK,
                    x.Key.PaymentGroup_Id,
                    Price = x.Sum(y => y.Price)
                }).ToList())
                {
                    // The indexes come from args.Count before the values are added, so two groups
                    // give {2},{3},{4} and then {5},{6},{7}.
                    q += "SELECT {" + args.Count + "} AS KBK, {" + (args.Count + 1) + "} AS PaymentGroup_Id, {" + (args.Count + 2) + "} AS Price UNION ";
                    args.Add(group.KBK);
                    args.Add(group.PaymentGroup_Id);
                    args.Add(group.Price);
                }

                // Removes the trailing " UNION ", which is seven characters long.
                q = q.Substring(0, q.Length - 7);
            }
            else
            {
                // With no actions, a single all-NULL row keeps the derived table valid. The join
                // then matches nothing, so SumOnOperation becomes 0.
                q = "SELECT NULL AS KBK, NULL AS PaymentGroup_Id, NULL AS Price";
            }

            // Residue is summed per payment group, KBK and price, and a missing sum or price is
            // reported as 0. Rows without a payment type are left out.
            var query = @"SELECT * FROM (SELECT CAST(0 AS BIGINT) AS Id, ISNULL(SUM(Residue), 0) AS Remiense, f.typePayment AS PaymentGroup, f.kbk AS KBK, TypePaymentId AS PaymentGroup_Id, CAST(ISNULL(pa.Price, 0) AS DECIMAL(18,2)) AS SumOnOperation 
                FROM fnGetPaymentByPerson({0}) f LEFT JOIN (SELECT * FROM (" + q + @")t) AS pa ON pa.KBK = f.KBK AND pa.PaymentGroup_Id = f.TypePaymentId WHERE f.typePayment IS NOT NULL 
                AND Inspectorate_Id = {1} GROUP BY f.typePayment, f.kbk, f.TypePaymentId, pa.Price) ff ";

            return _unitOfWork.BuildQueryString(query, args.ToArray());
        }
    }
}
