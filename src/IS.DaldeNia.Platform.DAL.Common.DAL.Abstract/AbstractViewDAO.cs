/*
 * Base for read-only views: a subclass turns query parameters into SQL text in GetMainQueryString,
 * and GetList runs that text through the unit of work and maps the rows to T.
 */
using System.Collections.Generic;
using IS.DaldeNia.Platform.Core.Data.Infrastructure;

namespace IS.DaldeNia.Platform.DAL.Common.DAL.Abstract
{
    /// <summary>
    /// Представление, читаемое запросом, который строится по параметрам
    /// </summary>
    public abstract class AbstractViewDAO<T> : AbstractDAO
    {
        protected AbstractViewDAO(UnitOfWorkBase unitOfWork)
            : base(unitOfWork)
        {
        }

        protected abstract string GetMainQueryString(BaseQueryParam param);

        public List<T> GetList(BaseQueryParam param)
        {
            return _unitOfWork.ExecuteQueryWithoutBuildQuery<T>(GetMainQueryString(param));
        }
    }
}
