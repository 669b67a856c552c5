using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.DAL.Common
{
    public class InspectorateDAO : AbstractDAO<Inspectorate>
    {
        public InspectorateDAO(UnitOfWorkBase unitOfWork)
            : base(unitOfWork)
        {
        }

        /// <summary>
        /// Инспекции региона (всех регионов при null), кроме инспекции с кодом 0
        /// </summary>
        public List<Inspectorate> GetAllWithoutZeroInspectorate(byte? regionCode = null)
        {
            return GetAll(regionCode).Where(x => x.Code != 0).ToList();
        }

        /// <summary>
        /// Инспекции региона (всех регионов при null)
        /// </summary>
        public List<Inspectorate> GetAll(byte? regionCode)
        {
            return DbSet.Where(x => regionCode == null || x.RegionCode == regionCode).ToList();
        }
    }
}
