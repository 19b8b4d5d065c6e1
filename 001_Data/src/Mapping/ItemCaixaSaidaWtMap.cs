using Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Data.Mapping
{
    // Mapeamento do item persistido da caixa de saída WT.
    /// <summary>
    /// Maps the outbox of fight updates queued for the external results service; the creation script
    /// and this mapping must keep the same table, column and index names.
    /// </summary>
    public class ItemCaixaSaidaWtMap : IEntityTypeConfiguration<ItemCaixaSaidaWt>
    {
        public const string Tabela = "itens_caixa_saida_wt";

        /// <summary>
        /// Every statement uses IF NOT EXISTS, so running the script again on an existing database
        /// changes nothing, and it never alters columns on a table already there.
        /// </summary>
        public const string ScriptCriacao = """
            CREATE TABLE IF NOT EXISTS itens_caixa_saida_wt (
                id INTEGER PRIMARY KEY AUTOINCREMENT,
                fight_id INTEGER NOT NULL,
                sessao TEXT NOT NULL,
                position INTEGER NOT NULL,
                rota TEXT NOT NULL,
                acao TEXT NOT NULL,
                id_luta_wt TEXT NOT NULL,
                corpo TEXT NOT NULL,
                criado_em TEXT NOT NULL,
                tentativas INTEGER NOT NULL DEFAULT 0,
                tentativas_erro_http INTEGER NOT NULL DEFAULT 0,
                primeiro_erro_http_em TEXT NULL,
                enviado_em TEXT NULL,
                recusado_em TEXT NULL,
                ultimo_erro TEXT NULL
            );
            CREATE UNIQUE INDEX IF NOT EXISTS ux_itens_caixa_saida_wt_sessao_position ON itens_caixa_saida_wt(sessao, position);
            CREATE INDEX IF NOT EXISTS ix_itens_caixa_saida_wt_fila ON itens_caixa_saida_wt(enviado_em, recusado_em, id);
            CREATE INDEX IF NOT EXISTS ix_itens_caixa_saida_wt_fight ON itens_caixa_saida_wt(fight_id);
        """;

        public void Configure(EntityTypeBuilder<ItemCaixaSaidaWt> builder)
        {
            builder.ToTable(Tabela);
            builder.HasKey(x => x.Id);

            builder.Property(x => x.Id).HasColumnName("id").ValueGeneratedOnAdd();
            builder.Property(x => x.FightId).HasColumnName("fight_id").IsRequired();
            builder.Property(x => x.Sessao).HasColumnName("sessao").IsRequired();
            builder.Property(x => x.Position).HasColumnName("position").IsRequired();
            builder.Property(x => x.Rota).HasColumnName("rota").IsRequired();
            builder.Property(x => x.Acao).HasColumnName("acao").IsRequired();
            builder.Property(x => x.IdLutaWt).HasColumnName("id_luta_wt").IsRequired();
            builder.Property(x => x.Corpo).HasColumnName("corpo").IsRequired();
            builder.Property(x => x.CriadoEm).HasColumnName("criado_em").IsRequired();
            builder.Property(x => x.Tentativas).HasColumnName("tentativas").IsRequired().HasDefaultValue(0);
            builder.Property(x => x.TentativasComErroHttp).HasColumnName("tentativas_erro_http").IsRequired();
            // These four columns stay nullable; a null sent or refused time leaves the item still
            // waiting.
            builder.Property(x => x.PrimeiroErroHttpEm).HasColumnName("primeiro_erro_http_em");
            builder.Property(x => x.EnviadoEm).HasColumnName("enviado_em");
            builder.Property(x => x.RecusadoEm).HasColumnName("recusado_em");
            builder.Property(x => x.UltimoErro).HasColumnName("ultimo_erro");

            // Índices expressos no LINQ (sem SQL bruto no mapping).
            // Matches the unique index in the script: a second item with the same session and position
            // fails on save instead of being queued twice.
            builder.HasIndex(x => new { x.Sessao, x.Position }).IsUnique().HasDatabaseName("ux_itens_caixa_saida_wt_sessao_position");
            builder.HasIndex(x => new { x.EnviadoEm, x.RecusadoEm, x.Id }).HasDatabaseName("ix_itens_caixa_saida_wt_fila");
            builder.HasIndex(x => x.FightId).HasDatabaseName("ix_itens_caixa_saida_wt_fight");
        }
    }
}
