/*
 * Repository for Person rows with only the inherited AbstractDAO operations.
 */
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.DAL.Common
{
    public class PersonDAO : AbstractDAO<Person>
    {
        public PersonDAO(UnitOfWorkBase unitOfWork)
            : base(unitOfWork)
        {
        }
    }
}
