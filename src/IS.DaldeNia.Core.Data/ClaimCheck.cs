using System;

namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Квитанция проверки требования
    /// </summary>
    public class ClaimCheck
    {
        public long Id { get; set; }
        public DateTime OperationDate { get; set; }
    }
}
