/*
 * Reads payer and payment data for a person or an inspectorate, mostly through raw SQL over the
 * table function fnGetPaymentByPerson, the function fnGetPayer and the view vwAllPayment. Values
 * go to _unitOfWork.ExecuteQuery as trailing arguments matched to positional {n} placeholders,
 * while sort, search and date fragments are concatenated into the SQL text itself. Each paged
 * method first runs a COUNT(*) over its inner query and then wraps the same query with GetPaging
 * or GetPagingForRemiense to cut out one page. Residue methods group the function's rows by
 * payment group and KBK, then fill SumOnOperation from an in-memory list of paid actions. Several
 * methods read ambient Current state, such as Inspectorate_Id, IsOnlineClient and
 * SelectedPersonInPersonDataForm, instead of taking it as a parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.NSI;
using System.Data.Entity;

namespace IS.DaldeNia.DAL.Payment
{
    /// <summary>
    /// Представление записей о платежах субъектов
    /// </summary>
    public class PaymentDocumentViewDAO : AbstractDAO<PersonPaymentView>
    {
        /// <summary>
        /// Every query in this class runs through the unit of work passed here, via its DbSet and
        /// ExecuteQuery members.
        /// </summary>
        public PaymentDocumentViewDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Просмотр всего документа на основе идентификатора субъекта
        /// </summary>
        /// <param name="personNumber">Номер субъекта</param>
        /// <returns></returns>
        public IList<PaymentDocument> GetAllByPersonNumber(long personNumber) {
            // Matches on Person.Number, not on the person's Id, and eager-loads
            // PaymentDocumentType and Person so both can be read after the list has been
            // materialised.
            return  _unitOfWork.DbSet<PaymentDocument>().Where(x => x.Person.Number == personNumber).Include(x => x.PaymentDocumentType).Include(x => x.Person).ToList();
        }

        /// <summary>
        /// Вывод всех фл/юл
        /// </summary>
        /// <returns></returns>
        public List<AllPersonView> GetAllPerson(bool onlyWithPayment, long? Inspectorate_Id, string GisGmpVersion = "2.0.1")
        {
            // The three arguments fill fnGetPayer's placeholders in order, and the FullName
            // ordering is done in SQL; GisGmpVersion is "2.0.1" when the caller omits it.
            return _unitOfWork.ExecuteQuery<AllPersonView>("SELECT * FROM [fnGetPayer]({0},{1},{2}) order by FullName", onlyWithPayment, Inspectorate_Id, GisGmpVersion).ToList();
        }

        /// <summary>
        /// Добавляет к выражению тругие условия извлечения данных для страничного разделения гридов.
        /// </summary>
        /// <param name="s"> Выражение к которому будут добавлены условия извлечения данных для страничного разделения гридов</param>
        /// <param name="start"> Начальный индекс </param>
        /// <param name="limit"> Конечный индекс</param>
        /// <param name="sort"> Сортировка</param>
        /// <returns> Возвращает выражение с добавленными условиями извлечения данных для страничного разделения гридов</returns>
        public static string GetPaging(string s, int start, int limit, string sort)
        {
            // Numbers the rows by sort with Id as a tie-breaker, so equal sort values still get a
            // fixed order; start is a zero-based offset, so start 20 with limit 10 keeps
            // _pagenumber 21 through 30. Because sort is spliced into the format string itself, it
            // must not contain braces. Placeholders inside s, such as {0}, survive as literal text
            // because string.Format does not re-parse its arguments, which leaves them to be bound
            // later by ExecuteQuery.
            return string.Format("select * from (select row_number() over(order by " + sort + ", Id) as _pagenumber, t.* from ({0}) t) q where _pagenumber between {1} and {2} order by " + sort, s, start + 1, start + limit, sort);
        }

      
        /// <summary>
        /// Загрузка одного субъекта
        /// </summary>
        /// <param name="id">Ид субъекта</param>
        /// <returns></returns>
        public AllPersonView GetAllPersonView(long id, string GisGmpVersion = "2.0.1")
        {
            // Passes 0 and NULL as the first two fnGetPayer arguments and then filters by Id;
            // Single throws when no row matches or when more than one does.
            return _unitOfWork.ExecuteQuery<AllPersonView>("SELECT * FROM [fnGetPayer](0,NULL,{1}) WHERE Id={0}", id, GisGmpVersion).Single();
        }

        /// <summary>
        /// Остаток платежей по субъекту
        /// </summary>
        /// <param name="personNumber">Номер</param>
        /// <param name="paidActionList">Список оплаченных действий</param>
        /// <returns></returns>
        public List<RemainseOnPersonView> GetAllRemiense(long personNumber, List<PaidAction> paidActionList) {
            
            // Sums Residue per payment group and KBK, with ISNULL turning an all-NULL group into
            // 0; the inspectorate filter comes from Current.Inspectorate_Id, not from a parameter.
            List<RemainseOnPersonView> result = _unitOfWork.ExecuteQuery<RemainseOnPersonView>(@"SELECT ISNULL(Sum(Residue), 0) AS Remiense, f.typePayment AS PaymentGroup, kbk AS KBK, TypePaymentId As PaymentGroup_Id
                                                                    FROM fnGetPaymentByPerson({0}) f
                                                                    WHERE f.typePayment IS NOT NULL AND Inspectorate_Id = {1}
                                                                    GROUP BY f.typePayment, kbk, TypePaymentId", personNumber, Current.Inspectorate_Id).ToList();
           
            // For each group, totals the Price of the paid actions whose InternalPaidActionType
            // has the same KBK and PaymentGroup_Id; for example, matching actions priced 100 and
            // 50 give 150, and no match gives 0.
            foreach (RemainseOnPersonView item in result) {
                item.SumOnOperation = paidActionList.Where(x => x.InternalPaidActionType.KBK == item.KBK && x.InternalPaidActionType.PaymentGroup_Id == item.PaymentGroup_Id).Sum(x => x.Price);
            }
            // SumOnOperation is filled first, but only groups whose remaining residue is nonzero
            // are returned, whatever their SumOnOperation.
            return result.Where(x => x.Remiense != 0).ToList();

        
        }

        /// <summary>
        /// Paged variant: the inspectorate comes from the argument, and search is appended after
        /// "WHERE 1 = 1", so it must be empty or start with AND or OR. Matching uses PaidActionType
        /// rather than InternalPaidActionType, and groups with zero residue are kept.
        /// </summary>
        public List<RemainseOnPersonView> GetAllRemienseWithPaging(long personNumber, long InspectorateId, List<PaidAction> paidActionList, int start, int limit, string search, string sort, out int count)
        {
            String selCountQuery = @"SELECT * FROM(SELECT ISNULL(Sum(Residue), 0) AS Remiense, f.typePayment AS PaymentGroup, kbk AS KBK, TypePaymentId As PaymentGroup_Id
                            FROM fnGetPaymentByPerson({0}) f
                            WHERE f.typePayment IS NOT NULL AND Inspectorate_Id = {1} GROUP BY f.typePayment, kbk, TypePaymentId) tt WHERE 1 = 1" + search;

             // Counts every group that passes the filter, not only the current page; both queries
             // bind personNumber to {0} and InspectorateId to {1}.
             count = _unitOfWork.ExecuteQuery<int>("SELECT COUNT(*) FROM (" + selCountQuery + ") t", personNumber, InspectorateId).First();
            
            List<RemainseOnPersonView> result = _unitOfWork.ExecuteQuery<RemainseOnPersonView>(GetPagingForRemiense(selCountQuery, start, limit, sort), personNumber, InspectorateId).ToList();

            foreach (RemainseOnPersonView item in result)
            {
                item.SumOnOperation = paidActionList.Where(x => x.PaidActionType.KBK == item.KBK && x.PaidActionType.PaymentGroup_Id == item.PaymentGroup_Id).Sum(x => x.Price);
            }
            return result;
        }

        /// <summary>
        /// Unlike GetPaging, no Id tie-breaker is added, because the grouped inner query has no Id
        /// column; sort must name one of its columns (Remiense, PaymentGroup, KBK,
        /// PaymentGroup_Id).
        /// </summary>
        public static string GetPagingForRemiense(string query, int start, int limit, string sort)
        {
            return string.Format("select * from (select row_number() over(order by " + sort + ") as _pagenumber, t.* from ({0}) t) q where _pagenumber between {1} and {2} order by " + sort, query, start + 1, start + limit, sort);
        }
        /// <summary>
        /// Получить остаток на ФИО, для конкретной группы платежей и КБК
        /// </summary>
        /// <param name="typePaymentId">Группа платежей</param>
        /// <param name="personNumber">ФИО</param>
        /// <param name="KBKList"></param>
        /// <returns></returns>
        public decimal GetResidueOnPersonNumber(long typePaymentId, long personNumber, List<string> KBKList, long inspectorate_Id)
        {
            // The query runs only when at least one KBK is non-blank; an empty list or a list of
            // blanks returns 0 without touching the database.
            if (KBKList.Any(x => !string.IsNullOrWhiteSpace(x)))
            {
                string _kbkString = string.Empty;
                // Indexes {0} and {1} are reserved for the person and the group, and each
                // non-blank KBK takes the next index; for example, ["a", " ", "b"] gives "{2},{3}"
                // with parameters [personNumber, typePaymentId, "a", "b"].
                List<object> parameters = new List<object> { personNumber, typePaymentId };
                foreach (var item in KBKList)
                {

                    if (!string.IsNullOrWhiteSpace(item))
                    {
                        string placeholder = "{" + parameters.Count + "}";
                        parameters.Add(item);
                        if (_kbkString == string.Empty)
                        {
                            _kbkString = placeholder;
                        }
                        else
                        {
                            _kbkString += "," + placeholder;
                        }
                    }
                }

                // Reads region option 160 through a separate unit of work; when its ValueData is
                // "1" and the client is online, the inspectorate filter is left out and payments
                // from every inspectorate are summed.
                bool AllPayments = new IS.DaldeNia.DAL.Common.RegionOptionDAO(new IS.DaldeNia.DAL.Common.UnitOfWork(false)).Get(160).ValueData == "1" && Current.IsOnlineClient;
                string sControl = string.Empty;
                if (!AllPayments)
                {
                    // inspectorate_Id is a long, so it is written straight into the SQL text
                    // instead of being added to parameters, which would shift the KBK indexes.
                    sControl = "AND Inspectorate_Id=" + inspectorate_Id;
                }

                // ISNULL(IsClosed, 0) = 0 counts rows with a NULL IsClosed as open, and
                // FirstOrDefault yields 0 if no row comes back.
                return _unitOfWork.ExecuteQuery<decimal>("SELECT ISNULL(Sum(Residue),0) FROM fnGetPaymentByPerson({0}) WHERE TypePaymentId={1} AND KBK IN (" + _kbkString + ")" + sControl + " AND ISNULL(IsClosed, 0) = 0", parameters.ToArray()).FirstOrDefault();
            }

            return 0;
        }

        /// <summary>
        /// Создает объект Юл/Фл, без обращения в базу данных
        /// </summary>
        /// <param name="personId"></param>
        /// <returns></returns>
        public AllPersonView GetPerson(long personId, Person person = null)
        {
            // The database is read only when no person was passed and no person is selected in
            // Current. Whenever a selection exists, it wins over the passed person for every
            // field, and Number.Value throws if the chosen Number is null.
            if(person == null && Current.SelectedPersonInPersonDataForm == null) 
                person = new PersonDAO(this._unitOfWork).GetById(personId);
            AllPersonView view = new AllPersonView();
            view.Id = Current.SelectedPersonInPersonDataForm != null ? Current.SelectedPersonInPersonDataForm.Id : person.Id;
            view.FullName = Current.SelectedPersonInPersonDataForm != null ? Current.SelectedPersonInPersonDataForm.Name : person.Fullname;
            view.Address = Current.SelectedPersonInPersonDataForm != null ? Current.SelectedPersonInPersonDataForm.Address : person.FullAddress;
            view.Number = Current.SelectedPersonInPersonDataForm != null ? Current.SelectedPersonInPersonDataForm.Number.Value : person.Number.Value;
            return view;
        }

        /// <summary>
        /// Выбрать документы о платежах
        /// </summary>
        /// <param name="personNumber">Номер субъекта</param>
        /// <returns></returns>
        public List<PersonPaymentView> GetAllPaymentByPersonNumber(long personNumber)
        {
            // Returns every row of the function for the person, with no filter or ordering.
            return _unitOfWork.ExecuteQuery<PersonPaymentView>("SELECT * FROM fnGetPaymentByPerson({0})", personNumber).ToList();
        }

        /// <summary>
        /// Выбрать документы о платежах, с сорировкой и фильтрацией, получает выражения для сортировки и фильтрации из аргументов соответственно.
        /// </summary>
        /// <param name="personNumber">Номер субъекта</param>
        /// <param name="sort">Выражение сортировки</param>
        /// <param name="search">Выражение фильтрации</param>
        /// <returns></returns>
        public List<PersonPaymentView> GetAllPaymentByPersonNumber(long personNumber, string sort, string search)
        {
            string _searchTemp = "";
            if (!string.IsNullOrEmpty(search))
            {
                // search is appended after "Where (1=1)", so it must begin with AND or OR.
                _searchTemp = " Where (1=1) " + search;
            }

            string _sortTemp = "";
            if (!string.IsNullOrEmpty(sort))
            {
                // Id is added after the caller's sort so that rows with equal sort values keep a
                // fixed order.
                _sortTemp = " Order by " + sort + ", Id";
            }

            string select = @"SELECT * FROM fnGetPaymentByPerson({0})" + _searchTemp + _sortTemp;

            return _unitOfWork.ExecuteQuery<PersonPaymentView>(select, personNumber).ToList();
        }

        /// <summary>
        /// Выбрать документы о платежах
        /// </summary>
        /// <param name="personNumber">Номер субъекта</param>
        /// <param name="sort">Выражение сортировки</param>
        /// <returns></returns>
        public List<PersonPaymentView> GetWithPagingForPerson(long personNumber, int start, int limit, string sort, out int count)
        {
            // The literal {0} in this text is bound to personNumber in both the count query and
            // the page query.
            String selCount = "SELECT * FROM fnGetPaymentByPerson({0})";

            // The total is computed before paging, so it covers all of the person's rows, not only
            // the page.
            count = _unitOfWork.ExecuteQuery<int>("SELECT COUNT(*) FROM (" + selCount + ") t", personNumber).First();

            string query = GetPaging(selCount, start, limit, sort);

            return _unitOfWork.ExecuteQuery<PersonPaymentView>(query, personNumber).ToList();
        }

        /// <summary>
        /// Выбрать документы о платежах и не равные текущему
        /// </summary>
        /// <param name="personNumber">Номер субъекта</param>
        /// <param name="number">Номер</param>
        /// <param name="sum">Сумма</param>
        /// <param name="id">Ид документа</param>
        /// <returns></returns>
        public List<PersonPaymentView> GetEquelsPaymentByPersonNumber(long personNumber, string number, decimal sum, long id)
        {
            // Returns rows with the same number and sum for the person, leaving out the row whose
            // Id equals id.
            return _unitOfWork.ExecuteQuery<PersonPaymentView>("SELECT * FROM fnGetPaymentByPerson({0}) where number={1} and MoneySum={2} and Id<>{3}", personNumber, number, sum, id).ToList();
        }

        /// <summary>
        /// Выбрать документы о платежах
        /// </summary>
        /// <param name="personNumber">Номер пенсионного дела</param>
        /// <param name="number">Номер документа</param>
        /// <param name="sum">Сумма</param>
        /// <returns></returns>
        public List<PersonPaymentView> GetEquelsPaymentByPersonNumber(long personNumber, string number, decimal sum)
        {
            return _unitOfWork.ExecuteQuery<PersonPaymentView>("SELECT * FROM fnGetPaymentByPerson({0}) where number={1} and MoneySum={2} ", personNumber, number, sum).ToList();
        }

        /// <summary>
        /// Выбрать документы о платежах
        /// </summary>
        /// <param name="personNumber">Номер пенсионного дела</param>
        /// <param name="number">Номер документа</param>
        /// <param name="sum">Сумма</param>
        /// <returns></returns>
        public long? GetEqualPaymentByPersonNumber(long personNumber, string number, decimal sum, DateTime datePay, string KBK, string OKATO)
        {
            PersonPaymentView view = null;

            // A number counts only when it is non-blank and is not "0" after trimming; otherwise
            // the match uses only sum, date, KBK and OKATO.
            if (!string.IsNullOrWhiteSpace(number) && number.Trim() != "0")
            {
                view = _unitOfWork.ExecuteQuery<PersonPaymentView>("SELECT * FROM fnGetPaymentByPerson({0}) where number={1} and MoneySum={2} and DatePay={3} and Kbk={4} and Okato={5}", personNumber, number, sum, datePay, KBK, OKATO).FirstOrDefault();
            }
            else
            {
                // {1} does not appear in this SQL, but number is still passed so that the
                // remaining placeholders keep their positions {2} through {5}.
                view = _unitOfWork.ExecuteQuery<PersonPaymentView>("SELECT * FROM fnGetPaymentByPerson({0}) where MoneySum={2} and DatePay={3} and Kbk={4} and Okato={5}", personNumber, number, sum, datePay, KBK, OKATO).FirstOrDefault();
            }
            // Only the first matching row's Id is returned, or null when nothing matches.
            if (view != null)
            {
                return view.Id;
            }
            return null;
        }

        /// <summary>
        /// Получить имя субъекта
        /// </summary>
        /// <param name="id">Идентификатор субъекта</param>
        /// <returns></returns>
        public string FullName(long id)
        {
            // Physical persons are checked first, and a name is built from surname, first name and
            // middle name separated by spaces; SingleOrDefault throws if more than one row shares
            // the id.
            PhysicalPerson physicalPerson = _unitOfWork.DbSet<PhysicalPerson>().SingleOrDefault(x => x.Id == id);

            if (physicalPerson != null)
            {
                return String.Format("{0} {1} {2}", physicalPerson.Surname, physicalPerson.Firstname, physicalPerson.Middlename);
            }

            JuridicalPerson juridicalPerson = _unitOfWork.DbSet<JuridicalPerson>().SingleOrDefault(x => x.Id == id);

            if (juridicalPerson != null)
            {
                return String.Format("{0}", juridicalPerson.Name);
            }

            // An empty string is returned when neither a physical nor a juridical person has this
            // id.
            return "";
        }

        /// <summary>
        /// Получить все документы о платежах по инспекции и фильтру даты
        /// </summary>
        /// <param name="Inspectorate_Id"></param>
        /// <param name="DatePresentationFrom"></param>
        /// <param name="DatePresentationTo"></param>
        /// <returns></returns>
        public List<PersonPaymentView> GetAllPayment(long? Inspectorate_Id, DateTime? DatePaymentFrom, DateTime? DatePaymentTo, DateTime? DatePresentationFrom, DateTime? DatePresentationTo)
        {
            string whereDateString = GetWhereConditionsForDateLimitation(DatePaymentFrom, DatePaymentTo, DatePresentationFrom, DatePresentationTo);

            // With no inspectorate, only the date conditions restrict the view, and "1=1" keeps
            // the appended AND clauses valid.
            if (Inspectorate_Id.HasValue)
            {
                return _unitOfWork.ExecuteQuery<PersonPaymentView>(@"SELECT * FROM vwAllPayment WHERE Inspectorate_Id={0} " + whereDateString, Inspectorate_Id.Value).ToList();
            }
            else
            {
                return _unitOfWork.ExecuteQuery<PersonPaymentView>(@"SELECT * FROM vwAllPayment WHERE 1=1 " + whereDateString).ToList();
            }
        }
       
        /// <summary>
        /// Each non-null bound adds one inclusive AND clause that compares against the date written
        /// as a quoted yyyyMMdd literal; null bounds add nothing, so all four null gives an empty
        /// string.
        /// </summary>
        private string GetWhereConditionsForDateLimitation(DateTime? DatePaymentFrom, DateTime? DatePaymentTo, DateTime? DatePresentationFrom, DateTime? DatePresentationTo)
        {
            string whereDateString = string.Empty;
            if (DatePaymentFrom.HasValue)
            {
                whereDateString += String.Format(" AND DatePay >='{0:yyyy}{0:MM}{0:dd}' ", DatePaymentFrom);
            }
            if (DatePaymentTo.HasValue)
            {
                whereDateString += String.Format(" AND DatePay <= '{0:yyyy}{0:MM}{0:dd}' ", DatePaymentTo);
            }
            if (DatePresentationFrom.HasValue)
            {
                whereDateString += String.Format(" AND DatePresentation >= '{0:yyyy}{0:MM}{0:dd}' ", DatePresentationFrom);
            }
            if (DatePresentationTo.HasValue)
            {
                whereDateString += String.Format(" AND DatePresentation <='{0:yyyy}{0:MM}{0:dd}' ", DatePresentationTo);
            }
            
            return whereDateString;
        }

        /// <summary>
        /// "{0} IS NULL OR" lets a null Inspectorate_Id match every inspectorate with a single
        /// query text. The name filter is a trimmed substring match on PersonFullName, and name ??
        /// string.Empty gives {1} a non-null value even when that clause is left out.
        /// </summary>
        public List<PersonPaymentView> GetPaymentDocumentsWithPaging(long? Inspectorate_Id, DateTime? DatePaymentFrom, DateTime? DatePaymentTo, DateTime? DatePresentationFrom, DateTime? DatePresentationTo, string name)
        {
            string querystr = @"SELECT * FROM vwAllPayment WHERE ({0} IS NULL OR Inspectorate_Id={0}) " + GetWhereConditionsForDateLimitation(DatePaymentFrom, DatePaymentTo, DatePresentationFrom, DatePresentationTo)
                + (!string.IsNullOrEmpty(name) ? " AND PersonFullName LIKE '%'+LTRIM(RTRIM({1}))+'%'" : "");

            return _unitOfWork.ExecuteQuery<PersonPaymentView>(querystr, Inspectorate_Id, name ?? string.Empty).ToList();
        }

        public override PersonPaymentView GetById(long id)
        {
            // Reads from vwAllPayment instead of the entity set; Single throws when no row has
            // this ID or when several do.
            return _unitOfWork.ExecuteQuery<PersonPaymentView>(@"SELECT * FROM vwAllPayment WHERE ID={0}", id).Single();
        }

        public List<PersonPaymentView> GetPaymentsByNumber(string number)
        {
            // Exact match on Number across all persons and inspectorates, with no ordering.
            return _unitOfWork.ExecuteQuery<PersonPaymentView>(@"SELECT * FROM vwAllPayment WHERE Number = {0}",
                number).ToList();
        }
    }
 }
