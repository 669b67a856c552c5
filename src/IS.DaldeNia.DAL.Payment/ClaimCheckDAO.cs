/*
 * Reads the ClaimCheck rows whose OperationDate falls inside a date range, using a raw query with
 * placeholders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Payment
{
    public class ClaimCheckDAO : AbstractDAO<ClaimCheck>
    {
        public ClaimCheckDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        public List<ClaimCheck> GetByDateRange(DateTime beginDate, DateTime endDate)
        {
            // BETWEEN includes both ends, so rows dated exactly beginDate or endDate are returned.
            var query = "SELECT * FROM [DaldeNia].[dbo].[ClaimCheckSet] WHERE OperationDate Between {0} and {1};";
            return _unitOfWork.ExecuteQuery<ClaimCheck>(query, beginDate, endDate).ToList();
        }
    }
}
