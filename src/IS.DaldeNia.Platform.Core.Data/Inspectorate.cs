/*
 * Inspectorate entity; the Column attribute stores ShortInspectorateName in the ShortPrintName
 * column, and InspectorateDAO filters on RegionCode.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Инспекция
    /// </summary>
    public class Inspectorate
    {
        public long Id { get; set; }
        public int Code { get; set; }
        [Column("ShortPrintName")]
        public string ShortInspectorateName { get; set; }
        public decimal? PenaltyPlan { get; set; }
        public decimal? GostaxPlan { get; set; }
        public byte? RegionCode { get; set; }
    }
}
