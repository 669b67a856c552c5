/*
 * Reads the payments of one payment document through the caller's unit of work.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Payment
{
    public class PaymentDAO : AbstractDAO<Platform.Core.Data.Payment>
    {
        public PaymentDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Платежи документа об оплате с оплаченными действиями
        /// </summary>
        public List<Platform.Core.Data.Payment> Load(long paymentDocumentId)
        {
            // Include loads each PaidAction in the same query, so it is available without further
            // loading, and an unknown document id gives an empty list.
            return DbSet.Include(x => x.PaidAction).Where(x => x.PaymentDocument.Id == paymentDocumentId).ToList();
        }
    }
}
