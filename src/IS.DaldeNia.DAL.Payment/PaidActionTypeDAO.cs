/*
 * Loads the full PaidActionType table through the caller's unit of work.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Payment
{
    public class PaidActionTypeDAO : AbstractDAO<PaidActionType>
    {
        public PaidActionTypeDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Все типы оплачиваемых действий
        /// </summary>
        public List<PaidActionType> ReturnPaidActionTypes()
        {
            // ToList runs the query at once, with no filter or ordering, and an empty table gives
            // an empty list.
            return DbSet.ToList();
        }
    }
}
