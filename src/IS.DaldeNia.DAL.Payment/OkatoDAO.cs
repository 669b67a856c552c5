namespace IS.DaldeNia.DAL.Payment
{
    using global::IS.DaldeNia.DAL.Payment.Interface;
    using global::IS.DaldeNia.Platform.Core.Data;
    using global::IS.DaldeNia.Platform.DAL.Common;
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    /// <summary>
    /// Класс, реализующий интерфейс <see cref="IOkatoDAO"/>.
    /// </summary>
    public class OkatoDAO : AbstractDAO<OKATO>, IOkatoDAO
    {
        public OkatoDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Получить все записи
        /// </summary>
        /// <returns>Коллекция записей</returns>
        public override List<OKATO> GetAll()
        {
            return _unitOfWork.DbSet<OKATO>().Include(x => x.Inspectorate).ToList();
        }

        /// <summary>
        /// Получить все записи
        /// </summary>
        /// <returns>Коллекция записей</returns>
        public List<OKATO> Get(bool onlyActive = true)
        {
            // The IsActive filter runs in memory after all records are loaded.
            var items = GetAll();
            if (onlyActive)
                return items.Where(x => x.IsActive).ToList();
            else
                return items;
        }

        /// <summary>
        /// Получить все записи со свойством Inspectorate, присвоенным null
        /// </summary>
        /// <returns>Коллекция записей</returns>
        public List<OKATO> GetAllWithotInspectorate()
        {
            var data = _unitOfWork.DbSet<OKATO>().ToList();
            // Records are loaded without Include, and the navigation property is cleared on each
            // returned object.
            data.ForEach(x => x.Inspectorate = null);
            return data;
        }


        protected override IQueryable<OKATO> DbSetView
        {
            // Queries built on this view get Inspectorate eagerly loaded.
            get { return DbSet.Include(x => x.Inspectorate); }
        }

        /// <summary>
        /// Получить все записи по ID инспекции
        /// </summary>
        /// <returns>Коллекция записей</returns>
        public List<OKATO> GetByInspectorateId(long inspectorate_Id)
        {
            return DbSet.Where(x => x.Inspectorate.Id == inspectorate_Id && x.IsActive).ToList();
        }

        /// <summary>
        /// Получить все записи по умолчанию по ID инспекции
        /// </summary>
        /// <returns>Коллекция записей</returns>
        public List<OKATO> GetDefaultByInspectorateId(long inspectorate_Id)
        {
            return DbSet.Where(x => x.Inspectorate.Id == inspectorate_Id && x.IsActive && x.IsDefault).ToList();
        }

        /// <summary>
        /// Получить запись по коду и ID инспекции
        /// </summary>
        /// <returns>Запись</returns>
        public OKATO GetOKATOOnCode(string code, long? inspectorate_Id)
        {
            // Unlike the other lookups, this does not filter on IsActive.
            return DbSet.FirstOrDefault(x => x.Code == code && 
                x.Inspectorate.Id == inspectorate_Id);
        }

        public List<OKATO> GetByCodeOrInspectorateId(string code, long? inspectorate_id)
        {
            // OR means a record matching either the code or the inspectorate is returned.
            return DbSet.Where(x => x.Code == code || x.Inspectorate.Id == inspectorate_id).ToList();
        }

        /// <summary>
        /// Деактивировать запись
        /// </summary>
        /// <param name="id">Идентификатор записи</param>
        public void DeactivateAndCommit(long id)
        {
            try
            {
                OKATO model = this.GetById(id);
                model.IsActive = false;
                _unitOfWork.SaveChanges();
            }
            catch (Exception e)
            {
                // Any failure is rethrown with this message, including GetById finding no record
                // or a failing save.
                throw new ApplicationException("Невозможно удалить запись. Вероятно, запись используется другими таблицами.", e);
            }

        }
        /// <summary>
        /// Получить количество известных платежей с данным ОКАТО
        /// </summary>
        /// <param name="id">Идентификатор записи</param>
        public int GetCountPayments(long id)
        {
            // Counts payments for the record whatever its IsActive value.
            return _unitOfWork.DbSet<KnownPayment>().Count(x => x.OKATO.Id == id);
        }

        /// <summary>
        /// Снять признак "по умолчанию" со всех остальных записей инспекции
        /// </summary>
        /// <param name="id">Идентификатор записи</param>
        public void SetNotDefaultAllOKATO(long id, long? inspectorate_id)
        {
            // Only marks the loaded entities. Nothing is saved here, so the caller must call
            // SaveChanges. The record with the given id keeps its flag.
            foreach (var item in _unitOfWork.DbSet<OKATO>().Where(x => x.Inspectorate.Id == inspectorate_id && x.Id != id).ToList())
            {
                item.IsDefault = false;
            }
        }

        /// <summary>
        /// Получить ОКТМО по умолчанию для сайта в разрезе ИФНС
        /// </summary>
        /// <param name="exceptId">Ид ОКТМО-исключения</param>
        /// <param name="inspectorateId">Ид ИФНС</param>
        /// <returns>ОКТМО</returns>
        public OKATO FindDefaultForSite(long? exceptId, long? inspectorateId)
        {
            // A null inspectorateId selects only records with no inspectorate, and a null exceptId
            // excludes nothing. Otherwise the record with exceptId is skipped. If several records
            // match, the first one returned is not ordered.
            return inspectorateId == null ?
                exceptId == null ?
                    DbSet.Where(x => x.Inspectorate_Id == null && x.IsDefaultForSite).FirstOrDefault() :
                    DbSet.Where(x => x.Inspectorate_Id == null && x.IsDefaultForSite && x.Id != exceptId).FirstOrDefault() :
                exceptId == null ?
                    DbSet.Where(x => x.Inspectorate_Id == inspectorateId && x.IsDefaultForSite).FirstOrDefault() :
                    DbSet.Where(x => x.Inspectorate_Id == inspectorateId && x.IsDefaultForSite && x.Id != exceptId).FirstOrDefault();
        }

        /// <summary>
        /// Получить все записи по ID инспекции или по коду
        /// </summary>
        /// <returns>Коллекция записей</returns>
        public List<OKATO> GetByInspectorateIdOrCode(string code, long inspectorate_Id)
        {
            // Same condition as GetByCodeOrInspectorateId, but the inspectorate id is not
            // nullable.
            return DbSet.Where(x => x.Inspectorate.Id == inspectorate_Id || x.Code == code).ToList();
        }
    }
}
