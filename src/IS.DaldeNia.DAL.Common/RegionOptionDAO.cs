/*
 * Looks up a RegionOption by key through the inherited AbstractDAO plumbing, over the unit of work
 * the caller supplies.
 */
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Common
{
    public class RegionOptionDAO : AbstractDAO<RegionOption>
    {
        public RegionOptionDAO(UnitOfWorkBase unitOfWork)
            : base(unitOfWork)
        {
        }

        /// <summary>
        /// Настройка региона по идентификатору
        /// </summary>
        public RegionOption Get(long id)
        {
            return GetById(id);
        }
    }
}
