/*
 * Implements IAbstractDAO<RemainseOnPersonView> with no data behind it, and each of its fourteen
 * members throws NotImplementedException when called. An instance satisfies the interface type
 * wherever one is required. Any read, write, delete or validation through it fails at run time.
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
        /// Unlike FakeAllPersonViewNewDAO, this class has no Obsolete attribute, so referring to it
        /// raises no compiler warning.
        /// </summary>
        public class FakePaymentMoneyRemienseViewNewDAO : IAbstractDAO<RemainseOnPersonView>
        {
            public RemainseOnPersonView Add(RemainseOnPersonView entity)
            {
                throw new NotImplementedException();
            }

            public RemainseOnPersonView Create()
            {
                throw new NotImplementedException();
            }

            public void Delete(RemainseOnPersonView entity)
            {
                throw new NotImplementedException();
            }

            public void Delete(long id)
            {
                throw new NotImplementedException();
            }

            public void DeleteAndCommit(RemainseOnPersonView entity)
            {
                throw new NotImplementedException();
            }

            public void DeleteAndCommit(long id)
            {
                throw new NotImplementedException();
            }

            public void DeleteFromLocal(RemainseOnPersonView entity)
            {
                throw new NotImplementedException();
            }

            public List<RemainseOnPersonView> GetAll()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// GetById and the other id lookups ignore the id and throw before any query, whatever
            /// its value.
            /// </summary>
            public RemainseOnPersonView GetById(long id)
            {
                throw new NotImplementedException();
            }

            public RemainseOnPersonView GetByIdWithoutItems(long id)
            {
                throw new NotImplementedException();
            }

            public RemainseOnPersonView GetLocalById(long id)
            {
                throw new NotImplementedException();
            }

            public RemainseOnPersonView GetLocalByIdWithAllowIssueInContext(long id)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Both Validate overloads throw instead of returning an empty result, so neither can
            /// report that nothing failed validation.
            /// </summary>
            public IEnumerable<DbEntityValidationResult> Validate()
            {
                throw new NotImplementedException();
            }

            public DbEntityValidationResult Validate(RemainseOnPersonView item)
            {
                throw new NotImplementedException();
            }
        }
    }
}
