using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Settings;

/// <summary>
/// Escolhe qual dispositivo DirectInput cabe a cada juiz.
/// </summary>
public static class SeletorDeJoystick
{
    /// <summary>
    /// O dispositivo de um juiz: o vínculo salvo, se aquele dispositivo estiver mesmo conectado;
    /// senão, um dispositivo ainda não usado por outro juiz. Nulo quando nada serve,
    /// e o juiz fica sem controle.
    /// </summary>
    public static Guid? Selecionar(
        IReadOnlyList<Guid> disponiveis,
        int juiz,
        IReadOnlyDictionary<int, Guid> vinculos
    )
    {
        // The judge number is 1-based. A judge with a saved binding gets only that device, or
        // nothing when it is absent.
        if (vinculos.TryGetValue(juiz, out Guid vinculado))
        {
            // O dispositivo do vínculo precisa estar mesmo conectado.
            return disponiveis.Contains(vinculado) ? vinculado : null;
        }

        // Sem vínculo: o juiz recebe um dispositivo ainda não usado por outro juiz.
        HashSet<Guid> jaUsados = vinculos.Values.ToHashSet();
        // Primeiro, o dispositivo na posição de mesmo número que o juiz, se estiver livre.
        int preferido = juiz - 1;
        // Judge 2 with devices [A,B] and no bindings gets B, which is index 1.
        if (preferido >= 0 && preferido < disponiveis.Count
            && !jaUsados.Contains(disponiveis[preferido]))
        {
            return disponiveis[preferido];
        }

        // If the preferred slot is missing or taken, the first free device in list order is used.
        foreach (Guid dispositivo in disponiveis)
        {
            if (!jaUsados.Contains(dispositivo))
            {
                return dispositivo;
            }
        }
        return null;
    }
}
