/*
 * Reads known-payment records through the unit of work's entity sets, and each query picks which
 * related entities to load eagerly. GetAllByPerson loads KBK, OKATO and the person's region. The
 * DbSetView override supplies a wider include set, while GetById loads a narrower set and then
 * pulls the linked payments into the context. A duplicate check matches bank identity, payment id
 * and person number.
 */
namespace IS.DaldeNia.DAL.Payment
{
    using global::IS.DaldeNia.Platform.Core.Data;
    using global::IS.DaldeNia.Platform.DAL.Common;
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    /// <summary>
    /// Класс доступа к данным известных платежей
    /// </summary>
    public class KnownPaymentDAO : AbstractDAO<KnownPayment> 
    {

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="context">Контекст</param>
        public KnownPaymentDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Получить известные платежи
        /// </summary>
        /// <param name="idPerson">Идентификатор лица</param>
        /// <returns>Коллекция записей</returns>
        public IList<KnownPayment> GetAllByPerson(long idPerson)
        {
            // Filters on the related person's Id, so records with no person never match.
            return this._unitOfWork.DbSet<KnownPayment>()
                .Where(x => x.Person.Id == idPerson)
                .Include(x => x.KBK)
                .Include(x => x.OKATO)
                .Include(x => x.Person.Region).ToList();
        }

        protected override IQueryable<KnownPayment> DbSetView
        {
            get { return DbSet.Include(x => x.PaymentGroup)
                              .Include(x => x.OKATO)
                              .Include(x => x.PaymentDocumentType)
                              .Include(x => x.Inspectorate)
                              .Include(x => x.Payment)
                              .Include(x => x.Inspector); }
        }   

        public override KnownPayment GetById(long id)
        {
            // Single throws when no record or more than one record has this id, so a missing id
            // ends in an exception, not null.
            var model = DbSet.Include(x => x.OKATO)
                             .Include(x => x.PaymentDocumentType)
                             .Include(x => x.Inspectorate)
                             .Where(x => x.Id == id).Single();
            // Load only tracks the matching payments in the context and returns nothing, so the
            // payments are not part of the returned value.
            _unitOfWork.DbSet<Payment>().Where(x => x.PaymentDocument.Id == model.Id).Load();
            return model;
        }

         /// <summary>
        /// Проверка наличия УИН
        /// </summary>
        public bool IsExistsEqualGISGMPPayment(string GISGMPBankIdentity, string GISGMPPaymentId, long personNumber)
        {
            // True when at least one record matches all three values; the person is matched by
            // Number, not by Id.
            if (DbSet.FirstOrDefault(x => (x.GISGMPBankIdentity == GISGMPBankIdentity) && (x.GISGMPPaymentId == GISGMPPaymentId) && (x.Person.Number == personNumber))==null)
                return false;
            else
                return true;
        }
    }
}
