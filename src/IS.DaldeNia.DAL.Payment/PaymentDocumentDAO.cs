/*
 * Reads and looks up PaymentDocument records for the payment data layer, on top of a generic base
 * DAO that works over a unit-of-work context. Most full-entity queries start from DbSetView, which
 * loads related data eagerly; existence checks, the PGU lookup and the projections use the bare
 * DbSet. Several lookups fetch only a few columns and wrap them in new, detached PaymentDocument
 * objects whose other properties keep their defaults.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using System.Data.Entity;
using IS.DaldeNia.DAL.Payment.Interfaces;
using IS.DaldeNia.Core.Data;

namespace IS.DaldeNia.DAL.Payment
{
    public class PaymentDocumentDAO : AbstractDAO<PaymentDocument>, IPaymentDocumentDAO
    {
        public PaymentDocumentDAO(UnitOfWorkBase context) : base(context)
        {
        }
        /// <summary>
        /// Eagerly loads inspectorate, document type, inspector, and each payment with its paid
        /// action, so callers can read these without extra loading.
        /// </summary>
        protected override IQueryable<PaymentDocument> DbSetView
        {
            get
            {
                return DbSet.Include(x => x.Inspectorate).Include(x => x.PaymentDocumentType).Include(x => x.Payment.Select(e => e.PaidAction)).Include(x => x.Inspector);
            }

        }

        /// <summary>
        /// Получить данные о платежном документе по представлению, например - по PersonPaymentView
        /// </summary>
        /// <param name="view">PersonPaymentView</param>
        /// <returns>Платежный документ иил null</returns>
        public PaymentDocument GetByView(PersonPaymentView view)
        {
            // Matches only on view.Id and returns null when no document has that Id.
            return DbSetView.Include(x => x.Payment).FirstOrDefault(x => x.Id == view.Id);
        }


        /// <summary>
        ///  Получить данные о платежном документе по ид действия
        ///  </summary>
        ///  <param name="idPaidAction"></param>
        ///  <returns>Платежный документ </returns>
        public PaymentDocument Get(long idPaidAction)
        {
            // Returns the first document with at least one payment whose paid action has this id;
            // with several matches the query sets no order.
            return DbSetView.FirstOrDefault(x => x.Payment.Where(e => e.PaidAction.Id == idPaidAction).Count() > 0);
        }

        public bool HavePaymentAddedOtherInspectorate(long personId)
        {
            // True when the person has any document registered under an inspectorate other than
            // Current.Inspectorate_Id.
            return DbSet.FirstOrDefault(x => x.Person_Id == personId && x.Inspectorate.Id != Current.Inspectorate_Id) != null;
        }

        /// <summary>
        /// Получить тип и номер документа об оплате по платежу (Payment.Id)
        /// </summary>
        /// <param name="payment_Id"></param>
        /// <returns></returns>
        public PaymentDocument GetOnPayment(long payment_Id)
        {
            // Only the type's ShortName and the Number are selected, so the returned object
            // carries just these two values; null when no document holds that payment.
            var result = DbSet.Where(x => x.Payment.Any(e => e.Id == payment_Id))
                .Select(x => new
                    {
                        x.PaymentDocumentType.ShortName,
                        x.Number
                    })
                .FirstOrDefault();

            if (result != null)
            {
                return new PaymentDocument()
                {
                    Number = result.Number,
                    PaymentDocumentType = new PaymentDocumentType { ShortName = result.ShortName }
                };
            }

            return null;
        }


        /// <summary>
        /// Подсчитать платежи с таким GISGMPID
        /// </summary>
        /// <returns></returns>
        public int CountPaymentsByGisGmpPaymentId(string payment_Id)
        {
            // Counts documents, not individual payments, whose GISGMPPaymentId equals the
            // argument.
            return DbSetView.Where(x => x.GISGMPPaymentId == payment_Id).Count();
        }

        public PaymentDocument PaymentsByGisGmpPaymentId(string payment_Id)
        {
            // First matching document with related data loaded, or null; no order is applied.
            return DbSetView.Where(x => x.GISGMPPaymentId == payment_Id).FirstOrDefault();
        }


        /// <summary>
        /// Получение списка платежей по ID операции
        /// </summary>
        /// <param name="operation_Id"></param>
        /// <returns></returns>
        public List<PaymentDocument> GetOnOperation(long operation_Id)
        {
            // Any() keeps each document once, even when several of its payments belong to the
            // operation.
            var docs = DbSet.Where(x => x.Payment.Any(e => e.PaidAction.Operation_Id == operation_Id))
                .Select(x => new { x.Id, x.PaymentDocumentType.ShortName, x.Number, x.MoneySum, x.PaymentDate }).ToList();
            // The list is returned empty rather than null when nothing matches.
            var result = new List<PaymentDocument>();
            if (docs.Count > 0)
            {
                foreach (var d in docs)
                {
                    var pd = new PaymentDocument
                    {
                        Id = d.Id,
                        Number = d.Number,
                        MoneySum = d.MoneySum,
                        PaymentDate = d.PaymentDate,
                        PaymentDocumentType = new PaymentDocumentType { ShortName = d.ShortName }
                    };
                    result.Add(pd);
                }
            }
            return result;
        }

        public bool IsExistPaymentDocumnetOnGISGMPId(string gisgmpId)
        {
            // True if at least one document has this GIS GMP id.
            if (DbSet.FirstOrDefault(x => x.GISGMPPaymentId == gisgmpId) != null)
            {
                return true;
            }
            return false;
        }

        public List<PaymentDocument> GetByPguId(string pguId)
        {
            // Uses the bare DbSet, so related entities are not eagerly loaded.
            return DbSet.Where(x => x.PguId == pguId).ToList();
        }
    }
}
