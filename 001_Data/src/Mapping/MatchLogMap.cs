using Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Data.Mapping
{
    /// <summary>
    /// Each row logs one scoring event with both running totals, so the score at any point can be read
    /// without summing earlier rows.
    /// </summary>
    public class MatchLogMap : IEntityTypeConfiguration<MatchLog>
    {
        public void Configure(EntityTypeBuilder<MatchLog> builder)
        {
            builder.ToTable("MatchLogs");

            builder.HasKey(x => x.Id);

            builder.Property(x => x.Id)
                .ValueGeneratedOnAdd();

            builder.Property(x => x.FightId)
                .IsRequired();

            builder.Property(x => x.Time)
                .IsRequired();

            builder.Property(x => x.Round)
                .IsRequired();

            builder.Property(x => x.RoundTime)
                .IsRequired();

            builder.Property(x => x.Device);

            builder.Property(x => x.Hit);

            builder.Property(x => x.History)
                .IsRequired();

            builder.Property(x => x.Athlete);

            builder.Property(x => x.TotalBluePoints)
                .IsRequired();

            builder.Property(x => x.TotalRedPoints)
                .IsRequired();

            builder.Property(x => x.PointsAdded)
                .IsRequired();

            // MotivoVitoria é opcional.
            builder.Property(x => x.MotivoVitoria);

            // Deleting a fight deletes its whole log; the foreign key is required, so a log row cannot
            // exist without its fight.
            builder.HasOne(x => x.Fight)
                .WithMany(f => f.MatchLogs)
                .HasForeignKey(x => x.FightId)
                .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
