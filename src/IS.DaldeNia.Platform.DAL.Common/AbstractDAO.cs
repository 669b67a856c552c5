/*
 * Generic repository over one Entity Framework DbSet taken from a shared UnitOfWorkBase. Add and
 * Delete save at once only when the unit of work has AutoCommit set, otherwise changes wait for a
 * later SaveChanges; the AndCommit variants always save. Reads use DbSetView, which subclasses can
 * widen with related data, or the bare set, and id lookups build an expression so that they
 * translate to SQL.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using System.Linq.Expressions;

namespace IS.DaldeNia.Platform.DAL.Common
{
    public abstract class AbstractDAO
    {
        protected UnitOfWorkBase _unitOfWork;

        protected AbstractDAO(UnitOfWorkBase unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }
    }

    public abstract class AbstractDAO<T> : AbstractDAO, IAbstractDAO<T> where T : class
    {
        protected AbstractDAO(UnitOfWorkBase unitOfWork)
            : base(unitOfWork)
        {
        }

        protected DbSet<T> DbSet
        {
            get { return _unitOfWork.DbSet<T>(); }
        }

        /// <summary>
        /// Набор для чтения записи со связанными данными
        /// </summary>
        protected virtual IQueryable<T> DbSetView
        {
            get { return DbSet; }
        }

        /// <summary>
        /// Builds x =&gt; x.Id == id; Convert lets an int Id compare with the long argument. T
        /// needs a property named Id, otherwise Expression.Property throws.
        /// </summary>
        private static Expression<Func<T, bool>> HasId(long id)
        {
            var x = Expression.Parameter(typeof(T), "x");
            var key = Expression.Property(x, "Id");
            return Expression.Lambda<Func<T, bool>>(Expression.Equal(key, Expression.Convert(Expression.Constant(id), key.Type)), x);
        }

        public T Add(T entity)
        {
            DbSet.Add(entity);
            if (_unitOfWork.AutoCommit)
                _unitOfWork.SaveChanges();
            return entity;
        }

        public T Create()
        {
            return DbSet.Create();
        }

        public void Delete(T entity)
        {
            DbSet.Remove(entity);
            if (_unitOfWork.AutoCommit)
                _unitOfWork.SaveChanges();
        }

        public virtual void Delete(long id)
        {
            Delete(GetByIdWithoutItems(id));
        }

        public void DeleteAndCommit(T entity)
        {
            DbSet.Remove(entity);
            _unitOfWork.SaveChanges();
        }

        public virtual void DeleteAndCommit(long id)
        {
            DeleteAndCommit(GetByIdWithoutItems(id));
        }

        public void DeleteFromLocal(T entity)
        {
            DbSet.Local.Remove(entity);
        }

        public virtual List<T> GetAll()
        {
            return DbSetView.ToList();
        }

        public virtual T GetById(long id)
        {
            // Single throws when no row, or more than one row, has the id.
            return DbSetView.Single(HasId(id));
        }

        public T GetByIdWithoutItems(long id)
        {
            return DbSet.Single(HasId(id));
        }

        public T GetLocalById(long id)
        {
            // Searches only entities the context already tracks, without a database query; Compile
            // turns the expression into a delegate for LINQ to Objects.
            return DbSet.Local.SingleOrDefault(HasId(id).Compile());
        }

        public T GetLocalByIdWithAllowIssueInContext(long id)
        {
            // Tracked entity first, then the database through DbSetView, which throws if the id is
            // absent.
            return GetLocalById(id) ?? GetById(id);
        }

        public IEnumerable<DbEntityValidationResult> Validate()
        {
            return _unitOfWork.Context.GetValidationErrors();
        }

        public DbEntityValidationResult Validate(T item)
        {
            return _unitOfWork.Context.Entry(item).GetValidationResult();
        }
    }
}
