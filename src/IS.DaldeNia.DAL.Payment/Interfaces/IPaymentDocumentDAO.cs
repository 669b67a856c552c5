/*
 * Declares two lookups by a GisGmp payment id string: one returns a PaymentDocument and the other
 * a count.
 */
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Payment.Interfaces
{
    public interface IPaymentDocumentDAO
    {
        PaymentDocument PaymentsByGisGmpPaymentId(string payment_Id);
        int CountPaymentsByGisGmpPaymentId(string payment_Id);
    }
}
