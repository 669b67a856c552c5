/*
 * Builds display rows for the payments of one payment document. The payments and the document's
 * paid action views are both loaded on this DAO's unit of work. GetPaymentViewList then turns each
 * payment into a PaymentView, taking Code and Name from the matching paid action type and the
 * action, car and inspector details from the matching paid action view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data.View;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.DAL.Common;

namespace IS.DaldeNia.DAL.Payment
{
    public class PaymentViewDAO : AbstractDAO<PaymentView>
    {
        public PaymentViewDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        public List<PaymentView> GetPaymentViewByPaymentDocumentId(long PaymentDocumentId)
        {

            List<Platform.Core.Data.Payment> paymentList = new PaymentDAO(_unitOfWork).Load(PaymentDocumentId);
            List<PaidActionView> paymentActionListView = new PaidActionViewDAO(_unitOfWork).GetPaidActionViewOnDocument(PaymentDocumentId);
            return GetPaymentViewList(paymentList, paymentActionListView);
        }


        private List<PaymentView> GetPaymentViewList(List<Platform.Core.Data.Payment> paymentList, List<PaidActionView> paymentActionListView)
        {
            List<PaymentView> paymentViewList = new List<PaymentView>();
      
            // The type list is read once per call, through a new UnitOfWork(false) rather than
            // through _unitOfWork.
            List<PaidActionType> paidActionTypes = new PaidActionTypeDAO(new Common.UnitOfWork(false)).ReturnPaidActionTypes();

            foreach (Platform.Core.Data.Payment payment in paymentList)
            {
                PaymentView item = new PaymentView
                {
                    Code = payment.PaidAction.PaidActionType_Id == null ? null : paidActionTypes.Where(x => x.Id == payment.PaidAction.PaidActionType_Id).Single().Code,
                    Name = payment.PaidAction.PaidActionType_Id == null ? null : paidActionTypes.Where(x => x.Id == payment.PaidAction.PaidActionType_Id).Single().Name,                  
                    Price = payment.Price.Value,
                    Id = payment.Id,
                    Payment = new Platform.Core.Data.Payment()
                };

                // If no view matches, the row keeps default values for Action, GrzCar, MarkName,
                // CarName and InspectorName.
                PaidActionView paidActionView = paymentActionListView.FirstOrDefault(x => x.Id == payment.PaidAction_Id);
                if (paidActionView != null)
                {
                    // The space after the colon is part of the date format, so two spaces separate
                    // the name from the date.
                    item.Action = string.Format("{0} {1: dd.MM.yyyy HH:mm:ss}", paidActionView.Name, paidActionView.OperationDate);
                    item.GrzCar = paidActionView.GrzCar;
                    item.MarkName = paidActionView.MarkName;
                    item.CarName = paidActionView.CarName;
                    item.InspectorName = paidActionView.OperationInspectorFullName;
                }

                paymentViewList.Add(item);
            }
            return paymentViewList;
        }
    }
}
