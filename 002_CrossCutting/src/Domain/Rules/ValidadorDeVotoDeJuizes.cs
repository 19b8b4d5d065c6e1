using System;
using System.Collections.Generic;
using Domain.Enums;

namespace Domain.Rules;

/// <summary>
/// Janela de votos dos juízes para confirmar um ponto.
///
/// <para>
/// A janela abre no primeiro voto e expira após a duração configurada. Enquanto está aberta, cada
/// juiz pode votar uma única vez. O quórum exige ao menos um voto, qualquer que seja o limiar.
/// </para>
/// </summary>
public sealed class ValidadorDeVotoDeJuizes
{
    private readonly TimeSpan _duracao;
    private readonly List<DeviceEnum> _votos = new();
    private DateTime? _abertaEm;

    public ValidadorDeVotoDeJuizes(TimeSpan duracao) => _duracao = duracao;

    public IReadOnlyList<DeviceEnum> Votos => _votos;

    public bool Confirmada { get; private set; }

    /// <summary>
    /// Registra o juiz informado no ponto. Retorna falso se o juiz já votou.
    /// </summary>
    public bool Registrar(DeviceEnum juiz, DateTime instante)
    {
        // Expiring before the duplicate check lets a judge from an expired window vote again.
        Expirar(instante);

        if (_votos.Contains(juiz))
        {
            if (!Confirmada)
                return false;

            // Com a janela já confirmada, um novo voto do mesmo juiz abre uma nova janela.
            Reiniciar();
        }

        // The window starts at the first vote, and later votes do not extend it.
        _abertaEm ??= instante;

        _votos.Add(juiz);
        return true;
    }

    /// <summary>
    /// A threshold of zero or below still needs one vote.
    /// </summary>
    public bool AtingiuQuorum(int limiar) => _votos.Count >= Math.Max(1, limiar);

    /// <summary>
    /// Confirma a janela na primeira vez em que ela atinge o limiar; as chamadas seguintes
    /// retornam falso.
    /// </summary>
    public bool TentarConfirmar(int limiar)
    {
        // Confirms at most once per window. After that, only a repeat vote from a judge who
        // already voted, or expiry, opens a new window.
        if (Confirmada || !AtingiuQuorum(limiar))
            return false;

        Confirmada = true;
        return true;
    }

    public bool Expirar(DateTime instante)
    {
        // The window expires exactly at the duration. Example: a 1 s window opened at 10.0 s
        // expires at 11.0 s.
        if (_abertaEm is not { } abertura || instante - abertura < _duracao)
            return false;

        Reiniciar();
        return true;
    }

    public void Reiniciar()
    {
        _votos.Clear();
        _abertaEm = null;
        Confirmada = false;
    }
}
