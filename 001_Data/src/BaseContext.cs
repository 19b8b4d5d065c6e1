using Data.Mapping;
using Domain.Entities;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using System;
using System.Data.Common;
using System.IO;
using System.Linq;

namespace Data
{
    public class BaseContext : DbContext
    {
        public static string? CaminhoBackupBanco { get; private set; }
        public BaseContext(DbContextOptions<BaseContext> options) : base(options)
        {
            
        }

        public BaseContext()
        {
            // EnsureCreated + colunas extras executam no máximo uma vez por processo.
            if (!_schemaInitialized)
            {
                lock (_schemaLock)
                {
                    if (!_schemaInitialized)
                    {
                        Database.EnsureCreated();
                        EnsureFightsTableExists();
                        EnsureMatchLogsTableExists();
                        EnsureJudgesCountToConfirmColumnExists();
                        EnsureAcademiaLogoColumnsExist();
                        // Colunas dos Gam-Jeom tardios.
                        EnsureGamJeomLateColumnsExist();
                        EnsureJoystickConfigColumnExists();
                        EnsureGoldenRoundColumnsExist();
                        // Coluna para registrar o motivo da vitoria.
                        EnsureMotivoVitoriaColumnExists();
                        // Colunas WT das lutas e fila de envio.
                        EnsureColunasWtExistem();
                        EnsureCaixaSaidaWtExiste();
                        // Confirmacao de resultado no proprio SQLite.
                        EnsureResultadosLutaExiste();
                        // Coluna da cota de videos.
                        EnsureCotaDeVideoColumnExists();
                        // Garante os defaults das novas regras (3 pts, 15 pts, GJ tardio 10s, GR 2 pts)
                        // em bancos ja existentes.
                        EnsureNovasRegrasDefaultsExist();
                        _schemaInitialized = true;
                    }
                }
            }
        }

        /// <summary>
        /// Garante que a tabela Fights esteja íntegra e acessível. Durante upgrades o banco legado pode conter colunas
        /// parciais ou usar o schema antigo mesmo com o arquivo existindo. A rotina tenta reparar preservando dados;
        /// se continuar ilegível, o banco é renomeado para backup e o runtime gera uma estrutura limpa novamente.
        /// </summary>
        private void EnsureFightsTableExists()
        {
            try
            {
                // Ler uma linha com todas as colunas mapeadas dispara Microsoft.Data.Sqlite.SqliteException
                // se a tabela estiver formatada errado (no-such-column) ou não existir.
                _ = Fights.AsNoTracking().FirstOrDefault();
            }
            catch (Exception ex) when (IsSchemaRelatedException(ex))
            {
                RepararEstruturaFights();
            }
        }

        /// <summary>
        /// Aplica o reparo da estrutura de Fights sem apagar arquivos existentes; se a tabela continuar ilegível,
        /// preserva o banco em backup.
        /// </summary>
        private void RepararEstruturaFights()
        {
            try
            {
                ReparadorSchema.RepararFights(Database.GetDbConnection());
                _ = Fights.Count();
                return;
            }
            catch (Exception)
            {
                // O reparo preservador é tentado antes do backup definitivo, para evitar perda de dados reais.
            }

            PreservarBancoIlegivel();
        }

        private void PreservarBancoIlegivel()
        {
            try
            {
                DbConnection connection = Database.GetDbConnection();
                string caminhoBanco = string.IsNullOrEmpty(connection.DataSource)
                    ? ObterCaminhoBanco()
                    : connection.DataSource;

                connection.Close();
                SqliteConnection.ClearAllPools();

                if (File.Exists(caminhoBanco))
                {
                    string backup = Path.Combine(Path.GetDirectoryName(caminhoBanco)!, $"Database.{DateTime.Now:yyyyMMdd-HHmmss}.bak");
                    File.Move(caminhoBanco, backup);
                    CaminhoBackupBanco = backup;
                }

                Database.EnsureCreated();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private static string ObterCaminhoBanco()
        {
            string commonAppDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ZenlaNor");

            if (!Directory.Exists(commonAppDataDir))
            {
                Directory.CreateDirectory(commonAppDataDir);
            }

            return Path.Combine(commonAppDataDir, "Database.db");
        }

        private static bool IsSchemaRelatedException(Exception ex)
        {
            if (ex == null)
            {
                return false;
            }

            // Combina mensagem da exception principal com a inner para detectar a falha real do SQLite,
            // que costuma vir embrulhada em SqliteException com mensagem genérica.
            string combined = (ex.Message + " " + ex.InnerException?.Message).ToLowerInvariant();

            return ex is InvalidOperationException
                || combined.Contains("no such table")
                || combined.Contains("no such column");
        }

        // EnsureMatchLogsTableExists garante que a tabela MatchLogs seja criada se não existir no banco antigo
        // Os registros são cascateados automaticamente ao deletar uma luta (Fight) devido ao ON DELETE CASCADE
        private void EnsureMatchLogsTableExists()
        {
            try
            {
                var connection = Database.GetDbConnection();
                if (connection.State != System.Data.ConnectionState.Open)
                    connection.Open();
                
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = @"
                CREATE TABLE IF NOT EXISTS MatchLogs (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    FightId INTEGER NOT NULL,
                    Time TEXT NOT NULL,
                    Round INTEGER NOT NULL,
                    RoundTime TEXT NOT NULL,
                    Device INTEGER NULL,
                    Hit INTEGER NULL,
                    History INTEGER NOT NULL,
                    Athlete INTEGER NULL,
                    TotalBluePoints INTEGER NOT NULL,
                    TotalRedPoints INTEGER NOT NULL,
                    PointsAdded INTEGER NOT NULL,
                    FOREIGN KEY(FightId) REFERENCES Fights(Id) ON DELETE CASCADE
                );
                CREATE INDEX IF NOT EXISTS IX_MatchLogs_FightId ON MatchLogs(FightId);
            ";
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                // Ignora se problemas de DB aconteçam em tempo de boot
            }
        }


        // Garante que a coluna JUDGES_COUNT_REQUIRED exista e tenha valor (padrão 2).
        private void EnsureJudgesCountToConfirmColumnExists()
        {
            try
            {
                var connection = Database.GetDbConnection();
                if (connection.State != System.Data.ConnectionState.Open)
                    connection.Open();

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "PRAGMA table_info(TBL_GLOBAL_RULES)";
                    using (var reader = command.ExecuteReader())
                    {
                        bool hasColumn = false;
                        while (reader.Read())
                        {
                            if (reader.GetString(1) == "JUDGES_COUNT_REQUIRED")
                                hasColumn = true;
                        }
                        reader.Close();

                        if (!hasColumn)
                        {
                            using (var alterCommand = connection.CreateCommand())
                            {
                                alterCommand.CommandText = "ALTER TABLE TBL_GLOBAL_RULES ADD COLUMN JUDGES_COUNT_REQUIRED INTEGER DEFAULT 2";
                                alterCommand.ExecuteNonQuery();
                            }
                        }
                        else
                        {
                            using (var updateCommand = connection.CreateCommand())
                            {
                                updateCommand.CommandText = "UPDATE TBL_GLOBAL_RULES SET JUDGES_COUNT_REQUIRED = 2 WHERE JUDGES_COUNT_REQUIRED IS NULL OR JUDGES_COUNT_REQUIRED = 0";
                                updateCommand.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Ignora se problemas de DB aconteçam em tempo de boot
            }
        }

        private void EnsureJoystickConfigColumnExists()
        {
            TryAddColumn("TBL_GLOBAL_RULES", "JOYSTICK_CONFIG", "TEXT");
        }

        // Adiciona as colunas de Gam-Jeom Tardio se o banco for mais antigo.
        private void EnsureGamJeomLateColumnsExist()
        {
            TryAddColumn("MatchConfiguration", "GamJeomLateSeconds", "INTEGER DEFAULT 0");
            TryAddColumn("MatchConfiguration", "GamJeomLatePoints", "INTEGER DEFAULT 2");
            TryAddColumn("TBL_MATCH_CONFIGURATION", "GamJeomLateSeconds", "INTEGER DEFAULT 0");
            TryAddColumn("TBL_MATCH_CONFIGURATION", "GamJeomLatePoints", "INTEGER DEFAULT 2");
        }

        // Adiciona a coluna MotivoVitoria em MatchLogs.
        private void EnsureMotivoVitoriaColumnExists()
        {
            TryAddColumn("MatchLogs", "MotivoVitoria", "INTEGER NULL");
        }

        // Adiciona colunas WT das lutas.
        private void EnsureColunasWtExistem()
        {
            TryAddColumn("Fights", "IdLutaWt", "TEXT NULL");
            TryAddColumn("Fights", "IdAzulWt", "TEXT NULL");
            TryAddColumn("Fights", "IdVermelhoWt", "TEXT NULL");
        }

        // Fila de saída WT persistida no banco.
        private void EnsureCaixaSaidaWtExiste()
        {
            TryAddColumn("itens_caixa_saida_wt", "recusado_em", "TEXT NULL");
            TryAddColumn("itens_caixa_saida_wt", "tentativas_erro_http", "INTEGER NOT NULL DEFAULT 0");
            TryAddColumn("itens_caixa_saida_wt", "primeiro_erro_http_em", "TEXT NULL");

            try
            {
                var connection = Database.GetDbConnection();
                if (connection.State != System.Data.ConnectionState.Open)
                    connection.Open();

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = @"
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
    ";
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
            }
        }

        // Resultado confirmado da luta no SQLite (resiste ao fechamento do app).
        private void EnsureResultadosLutaExiste()
        {
            try
            {
                var connection = Database.GetDbConnection();
                if (connection.State != System.Data.ConnectionState.Open)
                    connection.Open();

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "\n        CREATE TABLE IF NOT EXISTS resultados_luta (\n            id INTEGER PRIMARY KEY AUTOINCREMENT,\n            fight_id INTEGER NOT NULL,\n            vencedor INTEGER NOT NULL,\n            motivo INTEGER NOT NULL,\n            codigo_decisao TEXT NOT NULL,\n            round_final INTEGER NOT NULL,\n            pontos_azul INTEGER NOT NULL,\n            pontos_vermelho INTEGER NOT NULL,\n            gam_jeom_azul INTEGER NOT NULL,\n            gam_jeom_vermelho INTEGER NOT NULL,\n            rounds_azul INTEGER NOT NULL,\n            rounds_vermelho INTEGER NOT NULL,\n            confirmado_em TEXT NOT NULL,\n            FOREIGN KEY(fight_id) REFERENCES Fights(Id) ON DELETE CASCADE\n        );\n        CREATE INDEX IF NOT EXISTS ix_resultados_luta_fight ON resultados_luta(fight_id);\n    ";
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
            }
        }
        private void EnsureCotaDeVideoColumnExists()
        {
            TryAddColumn("MatchConfiguration", "CotaDeVideo", "INTEGER DEFAULT 1");
            TryAddColumn("TBL_MATCH_CONFIGURATION", "CotaDeVideo", "INTEGER DEFAULT 1");
        }


        // Colunas do Golden Round.
        private void EnsureGoldenRoundColumnsExist()
        {
            TryAddColumn("MatchConfiguration", "PontosGoldenRound", "INTEGER DEFAULT 2");
            TryAddColumn("TBL_MATCH_CONFIGURATION", "PontosGoldenRound", "INTEGER DEFAULT 2");
        }

        // Helper para tentar adicionar coluna via ALTER TABLE
        private void TryAddColumn(string table, string column, string definition)
        {
            try
            {
                var connection = Database.GetDbConnection();
                if (connection.State != System.Data.ConnectionState.Open)
                    connection.Open();

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = $"ALTER TABLE {table} ADD COLUMN {column} {definition}";
                    command.ExecuteNonQuery();
                }
            }
            catch
            {
                // Ignora se a coluna já existe ou a tabela não existe
            }
        }


        // Adiciona as colunas de logo da academia em Fights se faltarem.
        private void EnsureAcademiaLogoColumnsExist()
        {
            try
            {
                var connection = Database.GetDbConnection();
                if (connection.State != System.Data.ConnectionState.Open)
                    connection.Open();

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "PRAGMA table_info(Fights)";
                    using (var reader = command.ExecuteReader())
                    {
                        bool hasBlueLogoAcademia = false;
                        bool hasRedLogoAcademia = false;

                        while (reader.Read())
                        {
                            string columnName = reader.GetString(1);
                            if (columnName == "BlueLogoAcademia") hasBlueLogoAcademia = true;
                            if (columnName == "RedLogoAcademia") hasRedLogoAcademia = true;
                        }
                        reader.Close();

                        if (!hasBlueLogoAcademia)
                        {
                            using (var alterCommand = connection.CreateCommand())
                            {
                                alterCommand.CommandText = "ALTER TABLE Fights ADD COLUMN BlueLogoAcademia BLOB";
                                alterCommand.ExecuteNonQuery();
                            }
                        }

                        if (!hasRedLogoAcademia)
                        {
                            using (var alterCommand = connection.CreateCommand())
                            {
                                alterCommand.CommandText = "ALTER TABLE Fights ADD COLUMN RedLogoAcademia BLOB";
                                alterCommand.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Ignora se problemas de DB aconteçam em tempo de boot
            }
        }

        // Aplica defaults validos em instalacoes antigas: HEAD_POINTS minimo 3, DIFFERENTIAL_SCORE 15,
        // Gam-Jeom tardio 10s e Golden Round 2 pontos.
        private void EnsureNovasRegrasDefaultsExist()
        {
            try
            {
                var connection = Database.GetDbConnection();
                if (connection.State != System.Data.ConnectionState.Open)
                    connection.Open();

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "UPDATE TBL_GLOBAL_RULES SET HEAD_POINTS = 3 WHERE HEAD_POINTS < 3";
                    command.ExecuteNonQuery();

                    using (var cmdMatch = connection.CreateCommand())
                    {
                        cmdMatch.CommandText = "UPDATE TBL_MATCH_CONFIGURATION SET DIFFERENTIAL_SCORE = 15 WHERE DIFFERENTIAL_SCORE = 0 OR DIFFERENTIAL_SCORE IS NULL";
                        cmdMatch.ExecuteNonQuery();

                        using (var cmdGj = connection.CreateCommand())
                        {
                            cmdGj.CommandText = "UPDATE TBL_MATCH_CONFIGURATION SET GamJeomLateSeconds = 10 WHERE GamJeomLateSeconds = 0";
                            cmdGj.ExecuteNonQuery();

                            using (var cmdGr = connection.CreateCommand())
                            {
                                cmdGr.CommandText = "UPDATE TBL_MATCH_CONFIGURATION SET PontosGoldenRound = 2 WHERE PontosGoldenRound IS NULL OR PontosGoldenRound <= 0";
                                cmdGr.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Defaults tolerantes: se as colunas ainda nao existem ou o SQLite reclamar, apenas segue.
            }
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (!optionsBuilder.IsConfigured)
            {
                var caminhoBanco = ObterCaminhoBanco();
                optionsBuilder.UseSqlite($"Data Source={caminhoBanco};");
            }
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<GlobalRulesModel>(new GlobalRulesModelMap().Configure);
            modelBuilder.Entity<Fight>(new FightMap().Configure);
            modelBuilder.Entity<MatchLog>(new MatchLogMap().Configure);
            modelBuilder.Entity<ItemCaixaSaidaWt>(new ItemCaixaSaidaWtMap().Configure);
            modelBuilder.Entity<ResultadoDaLuta>(new ResultadoDaLutaMap().Configure);
            modelBuilder.Entity<MatchConfiguration>(new MatchConfigurationMap().Configure);
        }

        public DbSet<GlobalRulesModel> GlobalRules { get; set; }
        public DbSet<Fight> Fights { get; set; }
        public DbSet<MatchLog> MatchLogs { get; set; }
        public DbSet<ItemCaixaSaidaWt> ItensCaixaSaidaWt { get; set; }
        public DbSet<ResultadoDaLuta> ResultadosDasLutas { get; set; }

        // Guardas para que EnsureCreated + reparos de schema rodem uma vez por processo.
        private static bool _schemaInitialized = false;
        private static readonly object _schemaLock = new();
    }
}
