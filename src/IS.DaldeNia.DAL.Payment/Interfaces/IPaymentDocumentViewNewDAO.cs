/*
 * Declares one query that returns PersonPaymentView rows for a person number, a number, a sum and
 * an id.
 */
using System.Collections.Generic;
using IS.DaldeNia.Core.Data;
namespace IS.DaldeNia.DAL.Payment.Interfaces
{
    public interface IPaymentDocumentViewNewDAO
    {
        List<PersonPaymentView> GetEquelsPaymentByPersonNumber(long personNumber, string number, decimal sum, long id);
    }
}
