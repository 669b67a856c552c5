/*
 * Register over the vwClaimCheck view. The three overridden properties configure the base register
 * DAO, and deletion is handed to ClaimCheckDAO.
 */
using IS.DaldeNia.Core.Data.Domain.Payment.Views;
using IS.DaldeNia.Platform.Core.Data.Consts;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Payment
{
    public class ClaimCheckViewDAO : AbstractRegisterDAO<ClaimCheckView>
    {
        public ClaimCheckViewDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        protected override string registerName
        {
            get { return LogReportConsts.KV; }
        }

        protected override string viewName
        {
            get { return "vwClaimCheck"; }
        }

        protected override string orderBy
        {
            get { return "OperationDate"; }
        }

        public override void DeleteAndCommit(long id)
        {
            // A new ClaimCheckDAO on the same unit of work deletes and commits by Id, so the
            // delete acts on the ClaimCheck entity set and not on the view.
            var claimCheckDao = new ClaimCheckDAO(_unitOfWork);
            claimCheckDao.DeleteAndCommit(id);
        }
    }
}
