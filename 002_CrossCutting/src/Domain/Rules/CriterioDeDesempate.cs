using System;
using Domain.Entities;
using Domain.Enums;

namespace Domain.Rules;

/// <summary>
/// Um critério de desempate, ou seja, uma medida que decide um empate em uma luta.
/// <para>
/// O critério só diz <i>o que</i> se mede: para a luta, o par de valores (Azul, Vermelho).
/// </para>
/// <para>
/// Por padrão, o de maior valor é o melhor. Critérios com "<see cref="MenorVence"/>"
/// invertem isso e o de menor valor é o melhor.
/// </para>
/// </summary>
public sealed record CriterioDeDesempate(
    MotivoVitoriaEnum Motivo,
    Func<CurrentMatch, (int Azul, int Vermelho)> Medir,
    bool MenorVence = false
);
