using System;
using System.Collections.Generic;
using Domain.Enums;

namespace Domain.Rules;

/// <summary>
/// Avalia golpes técnicos a partir dos votos dos juízes.
///
/// <para>
/// Os votos passam por <see cref="ValidadorDeVotoDeJuizes"/>; confirmado o quórum, os impactos
/// recentes viram Head/Body Tech.
/// </para>
/// </summary>
public sealed class ValidadorDeGolpeTecnico
{
    private readonly TimeSpan _duracao;
    private readonly ValidadorDeVotoDeJuizes _votos;
    private DateTime? _impactoCabeca;
    private DateTime? _impactoTronco;

    public ValidadorDeGolpeTecnico(TimeSpan duracao)
    {
        _duracao = duracao;
        // Votes and impacts use the same duration, so both expire after the same span.
        _votos = new ValidadorDeVotoDeJuizes(duracao);
    }

    public IReadOnlyList<DeviceEnum> Votos => _votos.Votos;

    public bool RegistrarVoto(DeviceEnum juiz, DateTime instante) =>
        _votos.Registrar(juiz, instante);

    public void RegistrarImpacto(HitEnum regiao, DateTime instante)
    {
        // Only the latest impact per region is kept. Any region other than Head or Body is
        // ignored.
        if (regiao is HitEnum.Head)
            _impactoCabeca = instante;
        else if (regiao is HitEnum.Body)
            _impactoTronco = instante;
    }

    /// <summary>
    /// Retorna as regiões convertidas para golpe técnico quando o quórum é confirmado.
    ///
    /// <para>
    /// Cabeça e tronco compartilham o mesmo quórum; por isso, se a cabeça confirma, um impacto
    /// recente em tronco também recebe cobertura.
    /// </para>
    /// </summary>
    public IReadOnlyList<HitEnum> Avaliar(DateTime instante, int limiar)
    {
        // Expiring first keeps stale impacts and votes out of this evaluation.
        Expirar(instante);

        var confirmadas = new List<HitEnum>(2);
        if (_impactoCabeca is not null)
            confirmadas.Add(HitEnum.HeadTech);

        if (_impactoTronco is not null)
            confirmadas.Add(HitEnum.BodyTech);

        // With no pending impact the quorum is not tried, so the votes stay unconfirmed and can
        // still confirm a later impact.
        if (confirmadas.Count == 0 || !_votos.TentarConfirmar(limiar))
            return Array.Empty<HitEnum>();

        // Impacts are cleared only after confirmation. A failed quorum keeps them until they
        // expire.
        _impactoCabeca = null;
        _impactoTronco = null;
        return confirmadas;
    }

    public void Expirar(DateTime instante)
    {
        _votos.Expirar(instante);

        // An impact exactly one duration old counts as expired.
        if (_impactoCabeca is not null && instante - _impactoCabeca.Value >= _duracao)
            _impactoCabeca = null;

        if (_impactoTronco is not null && instante - _impactoTronco.Value >= _duracao)
            _impactoTronco = null;
    }

    public void Reiniciar()
    {
        _votos.Reiniciar();
        _impactoCabeca = null;
        _impactoTronco = null;
    }
}
