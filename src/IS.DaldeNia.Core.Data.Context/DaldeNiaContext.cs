/*
 * Defines the Entity Framework 6 model over the existing database reached through the "DaldeNia"
 * connection name, and UnitOfWork creates one instance per unit of work. The static constructor
 * turns off database initialization before any instance exists. OnModelCreating, which EF runs
 * once when the model is first built and then caches, names every table "<ClassName>Set" and then
 * lists the entities with their relationships and table overrides.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Core.Data.Context
{
    /// <summary>
    /// Контекст базы данных DaldeNia (база уже существует)
    /// </summary>
    public class DaldeNiaContext : DbContext
    {
        static DaldeNiaContext()
        {
            // With no initializer, EF neither creates nor checks the schema, so a model that
            // drifts from the tables fails only when a query runs.
            Database.SetInitializer<DaldeNiaContext>(null);
        }

        public DaldeNiaContext()
            : base("DaldeNia")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // This convention applies to each registered type, so OKATO maps to OKATOSet and
            // Payment to PaymentSet.
            modelBuilder.Types().Configure(x => x.ToTable(x.ClrType.Name + "Set"));

            modelBuilder.Entity<Inspectorate>();
            modelBuilder.Entity<OKATO>().HasOptional(x => x.Inspectorate).WithMany().HasForeignKey(x => x.Inspectorate_Id);
            modelBuilder.Entity<KBK>();
            modelBuilder.Entity<PaymentGroup>();
            modelBuilder.Entity<PaymentDocument>().HasOptional(x => x.Person).WithMany().HasForeignKey(x => x.Person_Id);
            // Explicit ToTable calls take precedence over the convention above, so these types use
            // the given names instead of KnownPaymentSet and similar.
            modelBuilder.Entity<KnownPayment>().ToTable("PaymentDocumentSet_KnownPayment");
            // AdjustmentPayment depends on exactly one UnknownPayment through the column
            // UnknownPayment_Id on its own table, and deleting an UnknownPayment deletes its
            // AdjustmentPayment.
            modelBuilder.Entity<UnknownPayment>().ToTable("PaymentDocumentSet_UnknownPayment")
                .HasOptional(x => x.AdjustmentPayment).WithRequired().Map(x => x.MapKey("UnknownPayment_Id")).WillCascadeOnDelete(true);
            modelBuilder.Entity<AdjustmentPayment>();
            modelBuilder.Entity<PaymentDocumentType>();
            modelBuilder.Entity<Payment>().HasOptional(x => x.PaidAction).WithMany().HasForeignKey(x => x.PaidAction_Id);
            modelBuilder.Entity<PaidAction>().HasOptional(x => x.InternalPaidActionType).WithMany().HasForeignKey(x => x.PaidActionType_Id);
            modelBuilder.Entity<PaidActionType>();
            modelBuilder.Entity<Person>();
            modelBuilder.Entity<PhysicalPerson>().ToTable("PersonSet_PhysicalPerson");
            modelBuilder.Entity<JuridicalPerson>().ToTable("PersonSet_JuridicalPerson");
            modelBuilder.Entity<Region>();
            modelBuilder.Entity<Inspector>();
            modelBuilder.Entity<BIC>();
            // Ids are not generated, so the caller must set RegionOption.Id before saving, and a
            // repeated Id violates the key.
            modelBuilder.Entity<RegionOption>().Property(x => x.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<ClaimCheck>();
        }
    }
}
