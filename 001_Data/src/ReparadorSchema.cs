using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Data
{
    /// <summary>
    /// Garante que o SQLite preserve todas as colunas usadas pelo modelo; valida e cria a tabela Fights esperada pelo EF Core.
    /// </summary>
    public static class ReparadorSchema
    {
        private static readonly (string Nome, string Tipo)[] ColunasFights =
        {
            ("MatchNumber", "TEXT NOT NULL DEFAULT ''"),
            ("BlueAthleteName", "TEXT NOT NULL DEFAULT ''"),
            ("RedAthleteName", "TEXT NOT NULL DEFAULT ''"),
            ("BlueSigla", "TEXT NULL"),
            ("RedSigla", "TEXT NULL"),
            ("BlueLogoAcademia", "BLOB NULL"),
            ("RedLogoAcademia", "BLOB NULL"),
            ("CreatedAt", "TEXT NOT NULL DEFAULT ''"),
            ("IsActive", "INTEGER NOT NULL DEFAULT 1"),
            ("IdLutaWt", "TEXT NULL"),
            ("IdAzulWt", "TEXT NULL"),
            ("IdVermelhoWt", "TEXT NULL")
        };

        public static void RepararFights(DbConnection connection)
        {
            if (connection.State != System.Data.ConnectionState.Open)
            {
                connection.Open();
            }

            // EnsureCreated não recria Fights quando o arquivo já existe no formato legado; por isso
            // o reparo procura as colunas ausentes e aplica ALTER TABLE sem tocar nos demais dados.
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = @"
                CREATE TABLE IF NOT EXISTS Fights (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    MatchNumber TEXT NOT NULL,
                    BlueAthleteName TEXT NOT NULL,
                    RedAthleteName TEXT NOT NULL,
                    BlueSigla TEXT NULL,
                    RedSigla TEXT NULL,
                    BlueLogoAcademia BLOB NULL,
                    RedLogoAcademia BLOB NULL,
                    CreatedAt TEXT NOT NULL,
                    IsActive INTEGER NOT NULL DEFAULT 1
                );
            ";
                cmd.ExecuteNonQuery();
            }

            GarantirColunasFights(connection);
        }

        public static void GarantirColunasFights(DbConnection connection)
        {
            if (connection.State != System.Data.ConnectionState.Open)
            {
                connection.Open();
            }

            HashSet<string> colunasExistentes = ObterColunas(connection, "Fights");

            foreach ((string nome, string tipo) in ColunasFights)
            {
                if (colunasExistentes.Contains(nome))
                {
                    continue;
                }

                using DbCommand cmd = connection.CreateCommand();
                cmd.CommandText = $"ALTER TABLE Fights ADD COLUMN {nome} {tipo}";
                cmd.ExecuteNonQuery();
            }
        }

        public static HashSet<string> ObterColunas(DbConnection connection, string tabela)
        {
            HashSet<string> colunas = new(StringComparer.OrdinalIgnoreCase);
            using DbCommand cmd = connection.CreateCommand();
            cmd.CommandText = $"PRAGMA table_info({tabela})";
            using DbDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                colunas.Add(reader.GetString(1));
            }
            return colunas;
        }
    }
}
