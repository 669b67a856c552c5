/*
 * Maintains the BIC directory held in BICSet: it reads all entries, empties the table with a raw
 * TRUNCATE, adds a batch of entries with one save, and looks up a bank name by code.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Payment
{
    public class BicDAO : AbstractDAO<BIC>
    {
        public BicDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        public override List<BIC> GetAll()
        {
            return DbSet.ToList();
        }

        public void ClearAll()
        {
            _unitOfWork.ExecuteQuery<string>(ClearQuery());
            _unitOfWork.SaveChanges();
        }

        public void AddAll(List<BIC> bicList)
        {
            // Entries are only staged in the loop, and the single SaveChanges after it writes them
            // all together.
            foreach (var bic in bicList)
            {
                DbSet.Add(bic);
            }
            _unitOfWork.SaveChanges();
        }

        private string ClearQuery()
        {
            return "TRUNCATE TABLE [dbo].[BICSet]";
        }

        public string GetBankByCode(string code)
        {
            BIC bic = DbSet.FirstOrDefault(x => x.Code.Equals(code));
            // Returns null when no entry has this code.
            return bic?.Name;
        }
    }
}
