/*
 * Flat row types for payment lists, payer lists and per-person balances. They have auto-properties
 * only, and many numeric and date fields are nullable, so null stays apart from zero or a default
 * date.
 */
using System;

namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Документ об оплате в списке (vwAllPayment, fnGetPaymentByPerson)
    /// </summary>
    public class PersonPaymentView
    {
        public long Id { get; set; }
        public string Number { get; set; }
        public decimal? MoneySum { get; set; }
        public long? Inspectorate_Id { get; set; }
        public decimal? Residue { get; set; }
        /// <summary>
        /// KnownOrUnknown is an int? whose values are not defined here, and nothing maps it to the
        /// KnownPayment and UnknownPayment types.
        /// </summary>
        public int? KnownOrUnknown { get; set; }
        public string TypePayment { get; set; }
        public string Kbk { get; set; }
        public long? TypePaymentId { get; set; }
        public DateTime? DatePay { get; set; }
        public DateTime? DatePresentation { get; set; }
        public string PersonFullName { get; set; }
        public string Okato { get; set; }
        public bool? IsClosed { get; set; }
    }

    /// <summary>
    /// Плательщик (fnGetPayer)
    /// </summary>
    public class AllPersonView
    {
        public long Id { get; set; }
        public string FullName { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// Number is non-nullable, while PaymentDocumentQueryParam.PersonNumber is long?, so a
        /// filter that takes it from a row always has a value.
        /// </summary>
        public long Number { get; set; }
    }

    /// <summary>
    /// Остаток средств субъекта по группе платежей и КБК
    /// </summary>
    public class RemainseOnPersonView
    {
        public long Id { get; set; }
        public decimal? Remiense { get; set; }
        public string PaymentGroup { get; set; }
        public string KBK { get; set; }
        public long? PaymentGroup_Id { get; set; }
        /// <summary>
        /// Remiense and SumOnOperation are separate stored values, and nothing here relates them.
        /// </summary>
        public decimal? SumOnOperation { get; set; }
    }
}
