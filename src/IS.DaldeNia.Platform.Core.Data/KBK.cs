/*
 * Code entry whose virtual PaymentGroup link lets Entity Framework load the group lazily.
 */
namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Код бюджетной классификации
    /// </summary>
    public class KBK
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public virtual PaymentGroup PaymentGroup { get; set; }
    }
}
