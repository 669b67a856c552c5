/*
 * Flat row of a paid action with its type, payment totals and operation details, without
 * navigation properties. Every field except Id is nullable, so rows lacking those values still
 * fit, while a row must always have an Id.
 */
using System;

namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Оплачиваемое действие с данными операции (vwPaidAction)
    /// </summary>
    public class PaidActionView
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string PaidName { get; set; }
        public decimal? Price { get; set; }
        public long? PaidActionTypeId { get; set; }
        public string PaidActionTypeKBK { get; set; }
        public string PaidActionTypeOldKBK { get; set; }
        public decimal? SumPayment { get; set; }
        public decimal? Residue { get; set; }
        public DateTime? OperationDate { get; set; }
        public long? PersonNumber { get; set; }
        public long? InspectorateCode { get; set; }
        public string WorkNumber { get; set; }
        public string GrzCar { get; set; }
        public string Svr { get; set; }
        public string MarkName { get; set; }
        public string CarName { get; set; }
        public string OperationInspectorFullName { get; set; }
        public long? PaymentDocument_Id { get; set; }
    }
}
