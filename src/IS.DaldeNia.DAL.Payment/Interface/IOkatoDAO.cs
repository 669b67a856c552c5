/*
 * Extends the generic OKATO data access contract with FindDefaultForSite, which takes two optional
 * ids.
 */
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.DAL.Payment.Interface
{
    public interface IOkatoDAO : IAbstractDAO<OKATO>
    {
        OKATO FindDefaultForSite(long? exceptId, long? inspectorate_id);
        }
}
