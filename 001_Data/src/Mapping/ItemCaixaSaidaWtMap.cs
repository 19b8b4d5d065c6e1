using Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Data.Mapping
{
    // Mapeamento do item persistido da caixa de saída WT.
    public class ItemCaixaSaidaWtMap : IEntityTypeConfiguration<ItemCaixaSaidaWt>
    {
        public void Configure(EntityTypeBuilder<ItemCaixaSaidaWt> builder)
        {
            builder.ToTable("itens_caixa_saida_wt");
            builder.HasKey(x => x.Id);

            builder.Property(x => x.Id).ValueGeneratedOnAdd();
            builder.Property(x => x.Sessao).IsRequired();
            builder.Property(x => x.Position).IsRequired();
            builder.Property(x => x.Rota).IsRequired();
            builder.Property(x => x.Acao).IsRequired();
            builder.Property(x => x.IdLutaWt).IsRequired();
            builder.Property(x => x.Corpo).IsRequired();
            builder.Property(x => x.CriadoEm).IsRequired();
            builder.Property(x => x.Tentativas).IsRequired().HasDefaultValue(0);
            builder.Property(x => x.UltimoErro);

            // Índices expressos no LINQ (sem SQL bruto no mapping).
            builder.HasIndex(x => new { x.Sessao, x.Position }).IsUnique();
            builder.HasIndex(x => new { x.EnviadoEm, x.RecusadoEm, x.Id });
            builder.HasIndex(x => x.FightId);
        }
    }
}
