/*
 * Adds to PaidActionViewDAO one method that works on a list already in memory. The method applies
 * the dynamic filter built from the search dictionaries, then the dynamic ordering by sortBy with
 * defaultSortBy, and returns the result as a list.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data.View;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

namespace IS.DaldeNia.DAL.Payment
{
    public class PaidActionViewWebDAO : PaidActionViewDAO
    {
        public PaidActionViewWebDAO(UnitOfWorkBase context)
            : base(context)
        { }

        public List<PaidActionView> GetFilteredAndOrderData(List<PaidActionView> inputList, string sortBy, string defaultSortBy, IDictionary<string, SearchItem> searchBy, IDictionary<string, string> searchByType)
        {
            return inputList.WhereDynamic(searchBy, searchByType).OrderDynamic(sortBy, defaultSortBy).ToList();
        }
    }
}
