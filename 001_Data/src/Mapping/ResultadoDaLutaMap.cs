using Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Data.Mapping
{
    // Mapeamento do resultado confirmado da luta (tabela `resultados_luta`).
    public class ResultadoDaLutaMap : IEntityTypeConfiguration<ResultadoDaLuta>
    {
        public void Configure(EntityTypeBuilder<ResultadoDaLuta> builder)
        {
            builder.ToTable("resultados_luta");
            builder.HasKey(x => x.Id);

            builder.Property(x => x.Id).ValueGeneratedOnAdd();
            builder.Property(x => x.FightId).IsRequired();
            builder.Property(x => x.Vencedor).IsRequired();
            builder.Property(x => x.Motivo).IsRequired();
            builder.Property(x => x.CodigoDecisao).IsRequired();
            builder.Property(x => x.RoundFinal).IsRequired();
            builder.Property(x => x.PontosAzul).IsRequired();
            builder.Property(x => x.PontosVermelho).IsRequired();
            builder.Property(x => x.GamJeomAzul).IsRequired();
            builder.Property(x => x.GamJeomVermelho).IsRequired();
            builder.Property(x => x.RoundsAzul).IsRequired();
            builder.Property(x => x.RoundsVermelho).IsRequired();
            builder.Property(x => x.ConfirmadoEm).IsRequired();

            // Índice composto (FightId, ConfirmadoEm); não é UNIQUE, para manter o histórico de confirmações.
            builder.HasIndex(x => new { x.FightId, x.ConfirmadoEm });
        }
    }
}
