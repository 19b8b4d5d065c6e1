using System;

namespace Domain.Entities;

/// <summary>
/// One outgoing federation message in a queue, sent in Position order and tracking attempts and
/// HTTP errors.
/// </summary>
public class ItemCaixaSaidaWt
{
    public long Id { get; set; }
    public int FightId { get; set; }
    /// <summary>Posição ordinal na ordem de inserção.</summary>
    public int Position { get; set; }
    public DateTime CriadoEm { get; set; }
    /// <summary>
    /// Counts every attempt, while TentativasComErroHttp counts only those that ended in an HTTP
    /// error.
    /// </summary>
    public int Tentativas { get; set; }
    public int TentativasComErroHttp { get; set; }
    public DateTime? PrimeiroErroHttpEm { get; set; }
    public DateTime? EnviadoEm { get; set; }
    public DateTime? RecusadoEm { get; set; }
    public string UltimoErro { get; set; }

    /// <summary>Sessão de autenticação da federação à qual este item pertence.</summary>
    public string Sessao { get; set; } = string.Empty;
    /// <summary>Rota relativa do endpoint.</summary>
    public string Rota { get; set; } = string.Empty;
    public string Acao { get; set; } = string.Empty;
    public string IdLutaWt { get; set; } = string.Empty;
    public string Corpo { get; set; } = string.Empty;
}
