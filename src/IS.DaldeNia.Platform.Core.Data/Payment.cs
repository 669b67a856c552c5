/*
 * Entities that tie payment documents to what they pay for: a Payment is the share of one
 * PaymentDocument credited to one PaidAction, and each PaidAction points to its PaidActionType by
 * id.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Платеж: часть документа об оплате, зачтенная на оплачиваемое действие
    /// </summary>
    public class Payment
    {
        public long Id { get; set; }
        public decimal? Price { get; set; }
        public long? PaidAction_Id { get; set; }
        public virtual PaidAction PaidAction { get; set; }
        public virtual PaymentDocument PaymentDocument { get; set; }
    }

    /// <summary>
    /// Оплачиваемое действие
    /// </summary>
    public class PaidAction
    {
        public long Id { get; set; }
        public long? PaidActionType_Id { get; set; }
        public virtual PaidActionType InternalPaidActionType { get; set; }
        /// <summary>
        /// A read-only alias of InternalPaidActionType; NotMapped keeps it out of the model, so
        /// LINQ to Entities queries must use InternalPaidActionType instead.
        /// </summary>
        [NotMapped]
        public PaidActionType PaidActionType
        {
            get { return InternalPaidActionType; }
        }
        public long? Operation_Id { get; set; }
        public decimal? Price { get; set; }
    }

    /// <summary>
    /// Тип оплачиваемого действия
    /// </summary>
    public class PaidActionType
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string KBK { get; set; }
        public long? PaymentGroup_Id { get; set; }
    }
}
