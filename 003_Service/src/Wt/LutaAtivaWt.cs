using Domain.Entities;
using Domain.Enums;
using System.Text.Json;

namespace Service.Wt;

/// <summary>A luta que o transmissor está levando para a World Taekwondo.</summary>
/// <param name="FightId">A luta local — e a sessão da caixa de saída.</param>
/// <param name="Identidade">A identificação da luta na WT.</param>
/// <param name="Finalizada">Se o operador já a finalizou no computador.</param>
/// <param name="Estado">Onde o placar dela estava quando as ações vigentes foram enviadas.</param>
public sealed record LutaAtivaWt(
    int FightId,
    IdentidadeLutaWt Identidade,
    bool Finalizada,
    EstadoPlacarWt Estado);
