/*
 * Reads and deletes UnknownPayment entities through Entity Framework. DbSetView eager-loads the
 * adjustment payment with its OKATO adjustment and payment group, plus the document type,
 * inspectorate, payment and inspector. GetById starts from DbSetView and also loads the matching
 * Payment rows into the context, GetByIdForJS loads only the adjustment payment, and Delete
 * removes one entity.
 */
using System;
using System.Linq;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using System.Data.Entity;
using System.Collections.Generic;

namespace IS.DaldeNia.DAL.Payment
{
    public class UnknownPaymentDAO : AbstractDAO<UnknownPayment>
    {
        public UnknownPaymentDAO(UnitOfWorkBase context)
            : base(context)
        { }

        protected override IQueryable<UnknownPayment> DbSetView
        {
            get
            {
                return DbSet.Include(x => x.AdjustmentPayment).Include(x => x.AdjustmentPayment.OKATOAdjustment)
                             .Include(x=> x.AdjustmentPayment.PaymentGroup)
                             .Include(x => x.PaymentDocumentType)
                             .Include(x => x.Inspectorate)
                             .Include(x => x.Payment)
                             .Include(x => x.Inspector);
            }
        }

        public override UnknownPayment GetById(long id)
        {
            UnknownPayment unknownPayment = DbSetView.Include(x => x.AdjustmentPayment.OKATOAdjustment)
                                                  .Include(x => x.PaymentDocumentType)
                                                  .Include(x => x.Inspectorate)
                                                  .Single(x => x.Id == id);
            // Load tracks the Payment rows whose PaymentDocument.Id equals this entity's id
            // without returning them, so relationship fix-up can attach them to entities already
            // loaded.
            _unitOfWork.DbSet<Platform.Core.Data.Payment>().Where(x => x.PaymentDocument.Id == unknownPayment.Id).Load();
            
            return unknownPayment;
        }

        public UnknownPayment GetByIdForJS(long id)
        {
            return DbSet.Include(x => x.AdjustmentPayment)
                        .Single(x => x.Id == id);
        }

        public override void Delete(long id)
        {
            // Single throws if the id is missing. Remove only marks the entity as deleted in the
            // context, and nothing reaches the database until changes are saved.
            var document = DbSet.Include(x => x.AdjustmentPayment).Single(x => x.Id == id);
            DbSet.Remove(document);
        }
    }
}
