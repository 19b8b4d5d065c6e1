using Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Data.Mapping
{
    // Mapeamento do resultado confirmado da luta (tabela `resultados_luta`).
    /// <summary>
    /// Confirmed results are separate from the fight row; nothing here limits a fight to one result, so
    /// more than one can exist.
    /// </summary>
    public class ResultadoDaLutaMap : IEntityTypeConfiguration<ResultadoDaLuta>
    {
        public const string Tabela = "resultados_luta";

        public const string ScriptCriacao = """
            CREATE TABLE IF NOT EXISTS resultados_luta (
                id INTEGER PRIMARY KEY AUTOINCREMENT,
                fight_id INTEGER NOT NULL,
                vencedor INTEGER NOT NULL,
                motivo INTEGER NOT NULL,
                codigo_decisao TEXT NOT NULL,
                round_final INTEGER NOT NULL,
                pontos_azul INTEGER NOT NULL,
                pontos_vermelho INTEGER NOT NULL,
                gam_jeom_azul INTEGER NOT NULL,
                gam_jeom_vermelho INTEGER NOT NULL,
                rounds_azul INTEGER NOT NULL,
                rounds_vermelho INTEGER NOT NULL,
                confirmado_em TEXT NOT NULL,
                FOREIGN KEY(fight_id) REFERENCES Fights(Id) ON DELETE CASCADE
            );
            CREATE INDEX IF NOT EXISTS ix_resultados_luta_fight ON resultados_luta(fight_id);
        """;

        public void Configure(EntityTypeBuilder<ResultadoDaLuta> builder)
        {
            builder.ToTable(Tabela);
            builder.HasKey(x => x.Id);

            builder.Property(x => x.Id).HasColumnName("id").ValueGeneratedOnAdd();
            builder.Property(x => x.FightId).HasColumnName("fight_id").IsRequired();
            builder.Property(x => x.Vencedor).HasColumnName("vencedor").IsRequired();
            builder.Property(x => x.Motivo).HasColumnName("motivo").IsRequired();
            builder.Property(x => x.CodigoDecisao).HasColumnName("codigo_decisao").IsRequired();
            builder.Property(x => x.RoundFinal).HasColumnName("round_final").IsRequired();
            builder.Property(x => x.PontosAzul).HasColumnName("pontos_azul").IsRequired();
            builder.Property(x => x.PontosVermelho).HasColumnName("pontos_vermelho").IsRequired();
            builder.Property(x => x.GamJeomAzul).HasColumnName("gam_jeom_azul").IsRequired();
            builder.Property(x => x.GamJeomVermelho).HasColumnName("gam_jeom_vermelho").IsRequired();
            builder.Property(x => x.RoundsAzul).HasColumnName("rounds_azul").IsRequired();
            builder.Property(x => x.RoundsVermelho).HasColumnName("rounds_vermelho").IsRequired();
            builder.Property(x => x.ConfirmadoEm).HasColumnName("confirmado_em").IsRequired();
            // Relation without navigation properties on either side, so the result is reached only
            // through its fight id; cascade matches ON DELETE CASCADE in the script.
            builder.HasOne<Fight>().WithMany().HasForeignKey(x => x.FightId).OnDelete(DeleteBehavior.Cascade);
            // Same name as the index in the script, so a schema created by either path ends up with
            // one index, not two.
            builder.HasIndex(x => x.FightId).HasDatabaseName("ix_resultados_luta_fight");

            // Índice composto (FightId, ConfirmadoEm); não é UNIQUE, para manter o histórico de confirmações.
            builder.HasIndex(x => new { x.FightId, x.ConfirmadoEm });
        }
    }
}
