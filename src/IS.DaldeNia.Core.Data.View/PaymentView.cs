/*
 * Carries a Platform.Core.Data.Payment entity together with text columns and a decimal price.
 */
namespace IS.DaldeNia.Core.Data.View
{
    /// <summary>
    /// Платеж документа об оплате
    /// </summary>
    public class PaymentView
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Written relative to the enclosing IS.DaldeNia namespace, so it resolves to
        /// IS.DaldeNia.Platform.Core.Data.Payment.
        /// </summary>
        public Platform.Core.Data.Payment Payment { get; set; }
        public string Action { get; set; }
        public string GrzCar { get; set; }
        public string MarkName { get; set; }
        public string CarName { get; set; }
        public string InspectorName { get; set; }
    }
}
