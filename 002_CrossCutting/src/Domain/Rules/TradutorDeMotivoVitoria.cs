using System;
using CrossCutting.Settings.Labels.Interfaces;
using Domain.Enums;

namespace Domain.Rules;

/// <summary>
/// Exibe as decisões do Regulamento no rodapé das decisões do operador.
///
/// <para>
/// É stateless – os labels vêm pelo parâmetro, como interface – e a linha fica limpa quando o
/// motivo está ausente.
/// </para>
/// </summary>
public static class TradutorDeMotivoVitoria
{
    /// <summary>
    /// Texto a exibir no rodapé do modal do operador. Todo motivo responde um label próprio.
    /// </summary>
    public static string Traduzir(MotivoVitoriaEnum? motivo, ILabelsMotivoVitoria labels)
    {
        // An absent reason returns empty before labels is checked, so a null labels argument does
        // not throw on this path.
        if (motivo is null or MotivoVitoriaEnum.NaoInformado)
            return string.Empty;

        // From here on, a null labels argument throws ArgumentNullException.
        ArgumentNullException.ThrowIfNull(labels);

        // Each reason reads its own label. An enum member without a case falls to the empty string
        // and leaves the footer blank.
        return motivo switch
        {
            MotivoVitoriaEnum.MaisPontos => labels.MaisPontos,
            MotivoVitoriaEnum.DiferencaDePontos => labels.DiferencaDePontos,
            MotivoVitoriaEnum.GamJeomMaximo => labels.GamJeomMaximo,
            MotivoVitoriaEnum.LimiteGoldenRound => labels.LimiteGoldenRound,
            MotivoVitoriaEnum.DesempatePorTecnica => labels.DesempatePorTecnica,
            MotivoVitoriaEnum.DesempatePorCabeca => labels.DesempatePorCabeca,
            MotivoVitoriaEnum.DesempatePorTronco => labels.DesempatePorTronco,
            MotivoVitoriaEnum.DesempatePorPunho => labels.DesempatePorPunho,
            MotivoVitoriaEnum.DesempatePorGamJeom => labels.DesempatePorGamJeom,
            MotivoVitoriaEnum.DesempatePorGolpes => labels.DesempatePorGolpes,
            MotivoVitoriaEnum.DesempatePorGiroDeCabeca => labels.DesempatePorGiroDeCabeca,
            MotivoVitoriaEnum.DesempatePorPrimeiroPonto => labels.DesempatePorPrimeiroPonto,
            MotivoVitoriaEnum.DesempatePorPrimeiroHit => labels.DesempatePorPrimeiroHit,
            MotivoVitoriaEnum.DecisaoDeSuperioridade => labels.DecisaoDeSuperioridade,
            MotivoVitoriaEnum.BarraDeVida => labels.BarraDeVida,
            MotivoVitoriaEnum.RoundsVencidos => labels.RoundsVencidos,
            MotivoVitoriaEnum.InterrupcaoPeloArbitro => labels.InterrupcaoPeloArbitro,
            MotivoVitoriaEnum.Desistencia => labels.Desistencia,
            MotivoVitoriaEnum.Desclassificacao => labels.Desclassificacao,
            MotivoVitoriaEnum.DesclassificacaoPorConduta => labels.DesclassificacaoPorConduta,
            _ => string.Empty,
        };
    }
}
