using Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Data.Mapping
{
    // FightMap configura o mapeamento da entidade Fight para o SQLite
    // O EF Core usa esse mapeamento para gerar as queries SQL: SELECT, INSERT, UPDATE e DELETE
    // ToTable("Fights") = nome da tabela no banco | HasKey = chave primária | HasMaxLength = varchar(x) | HasDefaultValue = default da coluna
    public class FightMap : IEntityTypeConfiguration<Fight>
    {
        public void Configure(EntityTypeBuilder<Fight> builder)
        {
            // Nome da tabela no banco de dados
            builder.ToTable("Fights");

            // Chave primária — o banco gera automaticamente (AutoIncrement)
            builder.HasKey(x => x.Id);

            builder.Property(x => x.Id)
                .ValueGeneratedOnAdd();

            // MatchNumber: número/identificador da luta (obrigatório, máx 10 chars)
            builder.Property(x => x.MatchNumber)
                .IsRequired()
                .HasMaxLength(10);

            // BlueAthleteName: nome do atleta azul (obrigatório, máx 100 chars)
            builder.Property(x => x.BlueAthleteName)
                .IsRequired()
                .HasMaxLength(100);

            // RedAthleteName: nome do atleta vermelho (obrigatório, máx 100 chars)
            builder.Property(x => x.RedAthleteName)
                .IsRequired()
                .HasMaxLength(100);

            // BlueSigla: sigla do atleta azul (opcional, máx 10 chars)
            builder.Property(x => x.BlueSigla)
                .HasMaxLength(10);

            // RedSigla: sigla do atleta vermelho (opcional, máx 10 chars)
            builder.Property(x => x.RedSigla)
                .HasMaxLength(10);

            // BlueLogoAcademia: imagem BLOB opcional da academia/equipe do atleta azul
            builder.Property(x => x.BlueLogoAcademia);

            // RedLogoAcademia: imagem BLOB opcional da academia/equipe do atleta vermelho
            builder.Property(x => x.RedLogoAcademia);

            // CreatedAt: data/hora de criação (obrigatório)
            builder.Property(x => x.CreatedAt)
                .IsRequired();

            // IsActive: flag de exclusão lógica (soft delete) — true = ativo, false = excluído
            builder.Property(x => x.IsActive)
                .IsRequired()
                .HasDefaultValue(true);
        }
    }
}
