/*
 * Contract for localized captions on the final fight decision screen. Each member is a get-only
 * string, so every language implementation must supply a value for all of them.
 */
namespace CrossCutting.Settings.Labels.Interfaces;

/// <summary>
/// Textos da consolidação final da luta.
/// </summary>
public interface ILabelsDecisaoFinal
{
    string Titulo { get; }
    string Luta { get; }
    string Round { get; }
    string Azul { get; }
    string Vermelho { get; }
    string Pontos { get; }
    string GamJeom { get; }
    string Rounds { get; }
    string Vencedor { get; }
    string Decisao { get; }
    string Sugerida { get; }
    string Confirmar { get; }
    string VoltarALuta { get; }
    string SelecioneOVencedor { get; }
    string AguardandoDecisao { get; }
    string ConfirmarEncerramentoManual { get; }
}
