/*
 * Contract implemented by AbstractDAO<T>: adding, creating and deleting entities (saving at once
 * or per the unit of work's AutoCommit), id lookups in the database or among tracked entities, and
 * Entity Framework validation.
 */
using System.Collections.Generic;
using System.Data.Entity.Validation;

namespace IS.DaldeNia.Platform.DAL.Common
{
    public interface IAbstractDAO<T> where T : class
    {
        T Add(T entity);
        T Create();
        void Delete(T entity);
        void Delete(long id);
        void DeleteAndCommit(T entity);
        void DeleteAndCommit(long id);
        void DeleteFromLocal(T entity);
        List<T> GetAll();
        T GetById(long id);
        T GetByIdWithoutItems(long id);
        T GetLocalById(long id);
        T GetLocalByIdWithAllowIssueInContext(long id);
        IEnumerable<DbEntityValidationResult> Validate();
        DbEntityValidationResult Validate(T item);
    }
}
