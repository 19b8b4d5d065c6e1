/*
 * Checks the SQLite schema that the program's EF context builds or repairs, with each test on its
 * own temporary database file. The context and raw SQL queries open the same file, so what EF
 * writes is read back column by column and compared as strings; this pins column names,
 * nullability, defaults and index names apart from the entity mapping. One test starts from an
 * older Fights table and expects RepararFights to bring it up to date with its rows intact.
 */
using Data;
using Data.Mapping;
using Domain.Entities;
using Domain.Enums;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Tests.Data;

public class BancoTests : IDisposable
{
    /// <summary>
    /// A fresh file name per instance, and xUnit builds a new instance for each test, so every test
    /// starts on an empty database.
    /// </summary>
    private readonly string _arquivo = Path.Combine(Path.GetTempPath(), $"banco-{Guid.NewGuid():N}.db");

    private BaseContext Contexto() =>
        new(new DbContextOptionsBuilder<BaseContext>().UseSqlite($"Data Source={_arquivo}").Options);

    /// <summary>
    /// Returns each row as its columns joined with "|", with database nulls as "null", so
    /// assertions compare whole rows as strings.
    /// </summary>
    private List<string> Consultar(string sql)
    {
        using var conexao = new SqliteConnection($"Data Source={_arquivo}");
        conexao.Open();
        using var comando = conexao.CreateCommand();
        comando.CommandText = sql;
        using var leitor = comando.ExecuteReader();
        var linhas = new List<string>();
        while (leitor.Read())
            linhas.Add(string.Join("|", Enumerable.Range(0, leitor.FieldCount).Select(i => leitor.IsDBNull(i) ? "null" : leitor.GetValue(i).ToString())));
        return linhas;
    }

    /// <summary>
    /// Runs statements for their effect through Consultar; any rows are discarded.
    /// </summary>
    private void Executar(string sql) => Consultar(sql);

    public void Dispose()
    {
        // Pooled connections can keep the file open, so the pools are cleared before the delete.
        SqliteConnection.ClearAllPools();
        File.Delete(_arquivo);
    }

    [Fact]
    public void A_new_database_gets_every_table_and_keeps_null_columns_nullable()
    {
        using (var contexto = Contexto())
        {
            contexto.Database.EnsureCreated();
            contexto.Fights.Add(new Fight { MatchNumber = "001", BlueAthleteName = "A", RedAthleteName = "B", CreatedAt = DateTime.Now, IsActive = true });
            contexto.Set<MatchConfiguration>().Add(new MatchConfiguration { GamJeomLatePoints = 0, PontosGoldenRound = 0, CotaDeVideo = 0 });
            contexto.SaveChanges();
        }

        // A zero that the entity was given is stored, not replaced by the column's default.
        Assert.Equal(["0|0|0"], Consultar("SELECT GamJeomLatePoints, PontosGoldenRound, CotaDeVideo FROM TBL_MATCH_CONFIGURATION"));

        // Superset, so any other tables in the file do not fail the test.
        var tabelas = Consultar("SELECT name FROM sqlite_master WHERE type = 'table'");
        Assert.Superset(new HashSet<string> { "Fights", "MatchLogs", "TBL_GLOBAL_RULES", "TBL_MATCH_CONFIGURATION", "itens_caixa_saida_wt", "resultados_luta" }, tabelas.ToHashSet());
        // The seeded fight set neither field, so both columns must accept null.
        Assert.Equal(["null|null"], Consultar("SELECT IdLutaWt, BlueSigla FROM Fights"));
        Assert.Contains(Consultar("PRAGMA index_list(itens_caixa_saida_wt)"), x => x.Contains("ix_itens_caixa_saida_wt_fila"));
    }

    [Fact]
    public void An_old_Fights_table_is_repaired_without_losing_rows()
    {
        Executar("""
            CREATE TABLE Fights (Id INTEGER PRIMARY KEY AUTOINCREMENT, MatchNumber TEXT NOT NULL, BlueAthleteName TEXT NOT NULL, RedAthleteName TEXT NOT NULL, CreatedAt TEXT NOT NULL);
            INSERT INTO Fights (MatchNumber, BlueAthleteName, RedAthleteName, CreatedAt) VALUES ('012', 'Ana', 'Bia', '2025-05-01 10:00:00');
            """);

        using var contexto = Contexto();
        // Before repair the entity asks for columns the old table lacks, so the query fails.
        Assert.ThrowsAny<Exception>(() => contexto.Fights.AsNoTracking().ToList());
        ReparadorSchema.RepararFights(contexto.Database.GetDbConnection());

        var luta = Assert.Single(contexto.Fights.AsNoTracking().ToList());
        // The old row survives, with IsActive given true and IdLutaWt left null.
        Assert.Equal(("012", "Ana", true, null), (luta.MatchNumber, luta.BlueAthleteName, luta.IsActive, luta.IdLutaWt));
        Assert.Contains("IdVermelhoWt", ReparadorSchema.ObterColunas(contexto.Database.GetDbConnection(), "Fights"));
    }

    [Fact]
    public void Outbox_and_result_rows_saved_through_EF_read_back_under_the_creation_SQL_columns()
    {
        // Builds Fights on the empty file first; the two other tables then come from their own
        // creation scripts rather than from EnsureCreated.
        using (var contexto = Contexto())
            ReparadorSchema.RepararFights(contexto.Database.GetDbConnection());
        Executar(ItemCaixaSaidaWtMap.ScriptCriacao + ResultadoDaLutaMap.ScriptCriacao);
        Executar("INSERT INTO Fights (MatchNumber, BlueAthleteName, RedAthleteName, CreatedAt) VALUES ('1', 'A', 'B', '2025-01-01')");

        using (var contexto = Contexto())
        {
            contexto.ItensCaixaSaidaWt.Add(new ItemCaixaSaidaWt { FightId = 1, Sessao = "s", Position = 1, Rota = "actions", Acao = "MATCH_LOADED", IdLutaWt = "m-1", Corpo = "{}", CriadoEm = DateTime.Now });
            // Vencedor Red and Motivo GamJeomMaximo are expected below as the integers 2 and 3.
            contexto.ResultadosDasLutas.Add(new ResultadoDaLuta { FightId = 1, Vencedor = AthleteWinnerEnum.Red, Motivo = MotivoVitoriaEnum.GamJeomMaximo, CodigoDecisao = "PUN", RoundFinal = 2, ConfirmadoEm = DateTime.UtcNow });
            contexto.SaveChanges();
        }

        // Columns EF did not set come back with their defaults: tentativas 0 and ultimo_erro null.
        Assert.Equal(["1|m-1|0|null"], Consultar("SELECT fight_id, id_luta_wt, tentativas, ultimo_erro FROM itens_caixa_saida_wt"));
        Assert.Equal(["1|2|3|PUN|2"], Consultar("SELECT fight_id, vencedor, motivo, codigo_decisao, round_final FROM resultados_luta"));
    }
}
