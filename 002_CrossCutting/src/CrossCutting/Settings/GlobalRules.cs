using Domain.Entities;
using Domain.Rules;

namespace CrossCutting.Settings;

/// <summary>
/// The scoring rules in force. It starts with the default rules until the program installs the
/// TBL_GLOBAL_RULES row with SetInstance.
/// </summary>
public static class GlobalRules
{
    private static volatile GlobalRulesModel _instance = new()
    {
        PunchPoints = PontuacaoPadrao.Soco,
        BodyPoints = PontuacaoPadrao.Tronco,
        HeadPoints = PontuacaoPadrao.Cabeca,
        BodyTechPoints = PontuacaoPadrao.TroncoComGiro,
        HeadTechPoints = PontuacaoPadrao.CabecaComGiro,
        JudgesCountToConfirm = PontuacaoPadrao.ConfirmacaoDeJuizes,
        Language = LanguageEnum.Portuguese
    };

    public static GlobalRulesModel GetInstance() => _instance;

    public static void SetInstance(GlobalRulesModel rules) => _instance = rules;
}
