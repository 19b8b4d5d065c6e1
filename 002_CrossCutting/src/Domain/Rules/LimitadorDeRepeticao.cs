using System;

namespace Domain.Rules;

/// <summary>
/// Limita a frequência com que um evento é aceito.
///
/// <para>
/// Cada chamada aceita reinicia a janela do intervalo.
/// </para>
/// </summary>
public sealed class LimitadorDeRepeticao
{
    private readonly TimeSpan _intervalo;
    private DateTime? _ultimoAceito;

    public LimitadorDeRepeticao(TimeSpan intervalo) => _intervalo = intervalo;

    /// <summary>
    /// Indica se o evento deve ser processado e, se sim, marca o instante como o último aceito.
    /// </summary>
    public bool Aceitar(DateTime instante)
    {
        // An event exactly one interval after the last accepted one passes, and rejected events
        // never move the window. Example: with 500 ms, 0 is accepted, 499 is rejected and 500 is
        // accepted.
        if (_ultimoAceito is { } anterior && instante - anterior < _intervalo)
            return false;

        _ultimoAceito = instante;
        return true;
    }

    /// <summary>
    /// After this the next event is accepted whatever its time.
    /// </summary>
    public void Reiniciar() => _ultimoAceito = null;
}
