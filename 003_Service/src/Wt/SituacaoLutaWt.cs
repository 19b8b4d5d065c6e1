/*
 * Possible stages of a WT fight, from unknown or available to finished.
 */
using Domain.Enums;

namespace Service.Wt;

public enum SituacaoLutaWt
{
    Desconhecida,
    Disponivel,
    Carregada,
    EmAndamento,
    Finalizada
}
