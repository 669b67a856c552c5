/*
 * Territory code belonging to an inspectorate: Inspectorate_Id is the foreign key behind the
 * Inspectorate navigation, and three flags mark active and default entries.
 */
namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// ОКАТО (ОКТМО)
    /// </summary>
    public class OKATO
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public long? Inspectorate_Id { get; set; }
        public Inspectorate Inspectorate { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }
        public bool IsDefaultForSite { get; set; }
    }
}
