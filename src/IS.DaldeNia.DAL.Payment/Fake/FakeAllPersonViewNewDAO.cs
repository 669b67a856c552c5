/*
 * Stands in as an IAbstractDAO<AllPersonView> that has no data source behind it. Every one of its
 * fourteen members throws NotImplementedException as soon as it is called, from Add and Create
 * through the Get, Delete and Validate methods. Code that only needs an object of this interface
 * type can hold an instance. Any actual read, write, delete or validation through it fails at run
 * time, so callers must never reach these methods.
 */
using System;
using System.Collections.Generic;
using IS.DaldeNia.Platform.DAL.Common;
using System.Data.Entity.Validation;
using IS.DaldeNia.Core.Data;

namespace IS.DaldeNia.DAL.Payment
{
    namespace Fake
    {
        /// <summary>
        /// The Obsolete attribute makes the compiler warn at every reference to this class; it
        /// changes nothing at run time.
        /// </summary>
        [Obsolete("Фейковый класс для работы контроллеров возвращающих view. После перехода на новую архитектуру удалить")]
        public class FakeAllPersonViewNewDAO : IAbstractDAO<AllPersonView>
        {

            public AllPersonView Add(AllPersonView entity)
            {
                throw new NotImplementedException();
            }

            public AllPersonView Create()
            {
                throw new NotImplementedException();
            }

            public void Delete(AllPersonView entity)
            {
                throw new NotImplementedException();
            }

            public void Delete(long id)
            {
                throw new NotImplementedException();
            }

            public void DeleteAndCommit(AllPersonView entity)
            {
                throw new NotImplementedException();
            }

            public void DeleteAndCommit(long id)
            {
                throw new NotImplementedException();
            }

            public void DeleteFromLocal(AllPersonView entity)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Throws instead of returning an empty list, so a caller that enumerates all records
            /// gets an exception rather than zero rows.
            /// </summary>
            public List<AllPersonView> GetAll()
            {
                throw new NotImplementedException();
            }

            public AllPersonView GetById(long id)
            {
                throw new NotImplementedException();
            }

            public AllPersonView GetByIdWithoutItems(long id)
            {
                throw new NotImplementedException();
            }

            public AllPersonView GetLocalById(long id)
            {
                throw new NotImplementedException();
            }

            public AllPersonView GetLocalByIdWithAllowIssueInContext(long id)
            {
                throw new NotImplementedException();
            }

            public IEnumerable<DbEntityValidationResult> Validate()
            {
                throw new NotImplementedException();
            }

            public DbEntityValidationResult Validate(AllPersonView item)
            {
                throw new NotImplementedException();
            }
        }
    }
}
