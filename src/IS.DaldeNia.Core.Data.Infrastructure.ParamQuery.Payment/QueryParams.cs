/*
 * Filter objects for a payer search, a person's remaining funds and payment document lists, each
 * extending BaseQueryParam with plain settable properties and no validation.
 */
using System;
using System.Collections.Generic;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure;

namespace IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Payment
{
    /// <summary>
    /// Параметры поиска плательщиков
    /// </summary>
    public class AllPersonQueryParam : BaseQueryParam
    {
        public string Name { get; set; }
        public bool OnlyWithPayments { get; set; }
        public long? InspectorateId { get; set; }
        public string GisGmpVersion { get; set; }
    }

    /// <summary>
    /// Параметры остатков средств субъекта
    /// </summary>
    public class PaymentMoneyRemienseQueryParam : BaseQueryParam
    {
        public long PersonNumber { get; set; }
        public long InspectorateId { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until a caller assigns a list.
        /// </summary>
        public List<PaidAction> PaidActions { get; set; }
    }

    /// <summary>
    /// Параметры списка документов об оплате
    /// </summary>
    public class PaymentDocumentQueryParam : BaseQueryParam
    {
        /// <summary>
        /// Nullable flags and bounds give each field three states: true, false or unset. Nothing
        /// here checks that a From date comes before its To date.
        /// </summary>
        public bool? IsQueryByPerson { get; set; }
        public long? PersonNumber { get; set; }
        public bool? OnlyWithResidue { get; set; }
        public long? InspectorateId { get; set; }
        public DateTime? DatePaymentFrom { get; set; }
        public DateTime? DatePaymentTo { get; set; }
        public DateTime? DatePresentationFrom { get; set; }
        public DateTime? DatePresentationTo { get; set; }
        public string Name { get; set; }
    }
}
