/*
 * Data access for AdjustmentPayment records that adds an existence check by Id to the shared base
 * DAO.
 */
using System.Linq;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Payment
{
    public class AdjustmentPaymentDAO : AbstractDAO<AdjustmentPayment>
    {
        public AdjustmentPaymentDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        public bool Exists(long id)
        {
            // Returns true when a row with this Id is found and false when none is.
            return DbSet.SingleOrDefault(x => x.Id == id) != null;
        }
    }
}
