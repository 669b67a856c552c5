/*
 * Subclass of PaidActionTypeDAO that adds nothing; its constructor only passes the unit of work
 * on.
 */
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Payment
{
    public class PaidActionTypeWebDAO : PaidActionTypeDAO
    {
        public PaidActionTypeWebDAO(UnitOfWorkBase context)
            : base(context)
        { }
    }
}
