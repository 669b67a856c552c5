/*
 * Payment group with a lazily loadable collection of the budget classification codes it holds.
 */
using System.Collections.Generic;

namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Группа платежей
    /// </summary>
    public class PaymentGroup
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public virtual ICollection<KBK> KBK { get; set; }
    }
}
