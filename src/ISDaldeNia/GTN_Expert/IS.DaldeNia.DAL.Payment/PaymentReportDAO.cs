using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Domain.Payment.Views;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.Common;
 
namespace IS.DaldeNia.DAL.Payment
{
    public partial class PaymentReportDAO : AbstractDAO
    {
    }
}
