/*
 * Extends TotalCounterBase with two nullable decimal totals, MoneySum and Residue.
 */
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Payment
{
    public class PaymentTotalCounter : TotalCounterBase
    {
        public decimal? MoneySum { get; set; }
        public decimal? Residue { get; set; }
    }
}
