/*
 * Reads payment groups with their KBK navigation eager-loaded, and looks up the payment group that
 * a KBK code belongs to.
 */
using System.Linq;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using System.Data.Entity;

namespace IS.DaldeNia.DAL.Payment
{
    public class PaymentGroupDAO : AbstractDAO<PaymentGroup>
    {
        public PaymentGroupDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Queries that go through DbSetView also get each group's KBK data.
        /// </summary>
        protected override IQueryable<PaymentGroup> DbSetView
        {
            get
            {
                return DbSet.Include(x => x.KBK);
            }
        }

        /// <summary>
        /// Получить группу по КБК
        /// </summary>
        /// <param name="kbk">КБК</param>
        /// <returns></returns>
        public PaymentGroup GetGroupOnKBK(string kbk)
        {
            // Takes the first KBK whose Code equals kbk, with its PaymentGroup included; null is
            // returned when no code matches.
            KBK value = _unitOfWork.DbSet<KBK>().Include(x => x.PaymentGroup).FirstOrDefault(x => x.Code == kbk);
            if (value != null)
            {
                return value.PaymentGroup;
            }
            return null;
        }
    }
}
