/*
 * Payment documents and their kinds. KnownPayment and UnknownPayment derive from PaymentDocument
 * and share its number, sum, date, payer and inspectorate. A known payment carries its own KBK,
 * OKATO and group, while an unknown one links to an AdjustmentPayment that holds an OKATO and a
 * group. The Payment collection lists the parts of the document credited to paid actions.
 */
using System;
using System.Collections.Generic;

namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Документ об оплате
    /// </summary>
    public class PaymentDocument
    {
        public long Id { get; set; }
        public string Number { get; set; }
        public decimal? MoneySum { get; set; }
        public DateTime? PaymentDate { get; set; }
        public string GISGMPPaymentId { get; set; }
        public string PguId { get; set; }
        public long? Person_Id { get; set; }
        public virtual Person Person { get; set; }
        public virtual Inspectorate Inspectorate { get; set; }
        public virtual PaymentDocumentType PaymentDocumentType { get; set; }
        public virtual Inspector Inspector { get; set; }
        /// <summary>
        /// Named in the singular but a collection: each item is one Payment credited from this
        /// document.
        /// </summary>
        public virtual ICollection<Payment> Payment { get; set; }
    }

    /// <summary>
    /// Известный платеж
    /// </summary>
    public class KnownPayment : PaymentDocument
    {
        public virtual KBK KBK { get; set; }
        public virtual OKATO OKATO { get; set; }
        public virtual PaymentGroup PaymentGroup { get; set; }
        public string GISGMPBankIdentity { get; set; }
    }

    /// <summary>
    /// Невыясненный платеж
    /// </summary>
    public class UnknownPayment : PaymentDocument
    {
        public virtual AdjustmentPayment AdjustmentPayment { get; set; }
    }

    /// <summary>
    /// Уточнение невыясненного платежа
    /// </summary>
    public class AdjustmentPayment
    {
        public long Id { get; set; }
        public virtual OKATO OKATOAdjustment { get; set; }
        public virtual PaymentGroup PaymentGroup { get; set; }
    }

    /// <summary>
    /// Тип документа об оплате
    /// </summary>
    public class PaymentDocumentType
    {
        public long Id { get; set; }
        public string ShortName { get; set; }
    }
}
