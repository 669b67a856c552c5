/*
 * Register base whose GetAll reads a database view by raw SQL instead of the DbSet; subclasses
 * supply the view name and the ORDER BY text, which are concatenated into the query.
 */
using System.Collections.Generic;

namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Реестр: список записей из представления базы данных
    /// </summary>
    public abstract class AbstractRegisterDAO<T> : AbstractDAO<T> where T : class
    {
        protected AbstractRegisterDAO(UnitOfWorkBase unitOfWork)
            : base(unitOfWork)
        {
        }

        protected abstract string registerName { get; }

        protected abstract string viewName { get; }

        protected abstract string orderBy { get; }

        public override List<T> GetAll()
        {
            return _unitOfWork.ExecuteQueryWithoutBuildQuery<T>("SELECT * FROM " + viewName + " ORDER BY " + orderBy);
        }
    }
}
